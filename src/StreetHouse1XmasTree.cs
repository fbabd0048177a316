/*
 * Draggable tree that plays a star or ball sound when a matching item is attached to any owned
 * area except the one at index 5. Sounds stay off until the scene reports it is initialized, and
 * again after Reset, so attachments made before that event are silent.
 */
using UnityEngine;

public class StreetHouse1XmasTree : ItemDraggable
{
    [SerializeField]
    private ItemDraggable[] stars;
    [SerializeField]
    private ItemDraggable[] balls;

    private ActionAreaAttach bottomArea;
    private bool isCanPlaySound;

    #region Initialize
    public override void Initialize()
    {
        base.Initialize();
        // Unsubscribing first keeps repeated Initialize calls from adding the handler twice.
        LocalSceneManager.Instance.OnSceneInitialized -= OnSceneInitialized;
        LocalSceneManager.Instance.OnSceneInitialized += OnSceneInitialized;
        // The area at index 5 must be an ActionAreaAttach, or this cast throws.
        bottomArea = (ActionAreaAttach)ownedAreas[5];
    }

    private void OnSceneInitialized()
    {
        isCanPlaySound = true;
    }

    public override void Reset()
    {
        base.Reset();
        isCanPlaySound = false;
    }
    #endregion

    #region Action
    protected override void OnItemAttachedToOwnedArea(ActionAreaAttach area, ItemDraggable item)
    {
        base.OnItemAttachedToOwnedArea(area, item);
        if (area != bottomArea && isCanPlaySound)
        {
            PlayItemPositionedSound(item);
        }
    }

    private void PlayItemPositionedSound(ItemDraggable item)
    {
        foreach (var starItem in stars)
        {
            // Items are matched by ItemId, so any item sharing a listed item's ID counts. Stars
            // are checked before balls, and only the first match plays a sound.
            if (item.ItemId == starItem.ItemId)
            {
                ItemSoundManager.Instance.PlayCustomItemSound("ChristmasStar", transform, false);
                return;
            }
        };
        foreach (var ballItem in balls)
        {
            if (item.ItemId == ballItem.ItemId)
            {
                ItemSoundManager.Instance.PlayCustomItemSound("ChristmasBall", transform, false);
                return;
            }
        }
    }
    #endregion
}
