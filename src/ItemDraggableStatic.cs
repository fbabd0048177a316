/*
 * A draggable item that goes back to its saved place instead of being dropped. While dragged it
 * locks the camera rather than following the item, and it skips scaling. On release it skips the
 * attach search and asks the first area that reported it to take it back at the position restored
 * from save data. That position round-trips through ApplySaveData and GetSaveData.
 */
using DG.Tweening;

public class ItemDraggableStatic : ItemDraggable
{
    private PositionData? defaultPosition = null;

    private Sequence movebackSequence;

    private ActionArea parentArea;

    protected override void OnDestroy()
    {
        base.OnDestroy();

        TryKillSequence();
    }

    protected override void HandleOnDragStartSpecificActions()
    {
        transform.rotation = UnityEngine.Quaternion.identity;

        TryKillSequence();

        LocalSceneManager.Instance.CameraController.LockCameraMovement();

        if (onDragStartSound != null)
        {
            ItemSoundManager.Instance.PlayCustomItemSound(onDragStartSound.name, transform);
        }
        else
        {
            ItemSoundManager.Instance.PlayGeneralPickUp(transform);
        }
    }

    protected override void HandleOnDragEndSpecificActions()
    {
        MoveBackToInitialPlace();

        LocalSceneManager.Instance.CameraController.UnlockCameraMovement();

        if (onDraggingSoundId != -1)
        {
            ItemSoundManager.Instance.StopCustomItemSound(onDraggingSoundId);
            onDraggingSoundId = -1;
        }
    }

    /// <summary>
    /// Only the first area is kept, and later triggers do not replace it.
    /// </summary>
    public override void OnItemTriggeredArea(ActionArea area)
    {
        if (parentArea == null)
        {
            parentArea = area;
        }
    }

    private void MoveBackToInitialPlace()
    {
        // Nothing happens until both a saved position and an area exist.
        if (defaultPosition != null && parentArea != null)
        {
            var position = defaultPosition.Value.position;
            parentArea.TriggerAction(this, true, (UnityEngine.Vector2)position);
        }
    }

    private void OnItemPlacedBack(ItemDraggable item)
    {
        movebackSequence = null;
    }

    public override void ApplySaveData(SaveData data)
    {
        // Read before the base applies the data; the cast requires ItemSaveData.
        defaultPosition = (data as ItemSaveData).Position;
        base.ApplySaveData(data);
    }

    public override SaveData GetSaveData()
    {
        ItemSaveData saveData = (ItemSaveData)base.GetSaveData();

        // Written back only when one was loaded; otherwise the base value stays.
        if (defaultPosition != null)
        {
            saveData.Position = defaultPosition.Value;
        }

        return saveData;
    }

    protected void TryKillSequence()
    {
        if (movebackSequence != null && movebackSequence.IsActive())
        {
            movebackSequence.Kill();
        }
    }
}
