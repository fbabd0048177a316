/*
 * Lays out draggable animals in a horizontal row centered on the container's origin, spaced by
 * animalWidth and ordered by where each was dropped. listAnimal holds that order. Placing,
 * interrupting or force-triggering an item changes the list, then repositions the row, optionally
 * with half-second tweens, and sends the row length to the dock's content borders. After a forced
 * placement the row is re-sorted by each animal's saved lastDockPosition.
 */
using DG.Tweening;

public class AnimalDockArea : ActionAreaAttach
{
    [UnityEngine.SerializeField]
    private AnimalDock animalDock;

    [UnityEngine.SerializeField]
    private UnityEngine.Transform animalContainer;

    [UnityEngine.SerializeField]
    private float animalWidth = 2.5f;

    public float AnimalWidth { get { return animalWidth; } }

    private System.Collections.Generic.List<ItemDraggable> listAnimal;

    /// <summary>
    /// Set once destruction begins, so ResetOtherAnimalPosition stops moving animals.
    /// </summary>
    private bool isDestorying = false;

    protected override void OnDestroy()
    {
        isDestorying = true;

        foreach (var saveObj in PossessedObjects)
        {
            var animal = saveObj as Animal;

            if (animal != null)
            {
                // Turns dragging and the first raycast receiver's collider back on, since
                // MoveAnimals in the dock button turns them off while the dock is closed.
                animal.Drag.enabled = true;
                animal.Drag.Settings.raycastReceivers[0].GetComponent<UnityEngine.Collider2D>().enabled = true;
            }
        }

        base.OnDestroy();
    }

    public override void Initialize()
    {
        base.Initialize();

        listAnimal = new System.Collections.Generic.List<ItemDraggable>();
        LocalSceneManager.Instance.OnSceneInitialized += OnSceneInitialized;
    }

    private void OnSceneInitialized()
    {
        // Snaps the row into place without tweens once the scene is ready.
        ResetOtherAnimalPosition(null, false);
    }

    protected override void OnActionInterrupted(ItemDraggable itemDraggable)
    {
        base.OnActionInterrupted(itemDraggable);
        listAnimal.Remove(itemDraggable);
        ResetOtherAnimalPosition(null, true);
    }

    public override bool ForceTriggerAction(ItemDraggable item, UnityEngine.Vector2? desiredPosition)
    {
        var triggerd = base.ForceTriggerAction(item, desiredPosition);

        if (triggerd)
            ApplySavedPositionOrder();
        
        return triggerd;
    }

    protected override void PositionItem(ItemDraggable itemDraggable, bool useTween, UnityEngine.Vector2? desiredPosition = default)
    {
        var itemTransform = itemDraggable.transform;
        // Reparenting first makes the local target position relative to the row container.
        itemTransform.parent = animalContainer;
        itemTransform.localRotation = UnityEngine.Quaternion.identity;
        // Inserting before the target is computed means the layout already counts this animal.
        int animalIndex = InsertAnimal(itemDraggable);
        var targetPosition = GetTargetPosition(itemDraggable, animalIndex);

        if (useTween)
        {
            // Dragging stays off until the move tween finishes, so the animal can't be picked up
            // mid-flight.
            itemDraggable.Drag.enabled = false;

            itemTransform.DOLocalMove(targetPosition, 0.5f).
                OnComplete(
                    () =>
                    {
                        OnItemPositioned(itemDraggable);
                        itemDraggable.Drag.enabled = true;
                    });

            ResetOtherAnimalPosition(itemDraggable, useTween);
        }
        else
        {
            itemTransform.localPosition = targetPosition;
            OnItemPositioned(itemDraggable);
        }

        itemDraggable.SetSortingLayerValueAndOrder(UnityEngine.SortingLayer.GetLayerValueFromName("Dock"), 1);
    }

    protected override void OnItemPositioned(ItemDraggable itemDraggable)
    {
        base.OnItemPositioned(itemDraggable);
        // Attaches a scroll child bound to the dock's scroll view, which the dock button disables
        // before sliding the dock.
        DPScrollViewChild dpScrollViewChild = itemDraggable.gameObject.AddComponent<DPScrollViewChild>();
        dpScrollViewChild.Init(animalDock.dpScrollView);
    }

    public void SaveAnimalDockPosition()
    {
        for (int i = 0; i < listAnimal.Count; i++)
        {
            var animal = listAnimal[i] as Animal;
            animal.LastDockPosition = i;
        }
    }

    private void ApplySavedPositionOrder()
    {
        // Sorts by ascending lastDockPosition. List.Sort is unstable, so animals with equal values
        // may swap places.
        listAnimal.Sort(SortBySavedOrder);
        ResetOtherAnimalPosition(null, false);
    }

    public int SortBySavedOrder(ItemDraggable a, ItemDraggable b)
    {
        var aData = a.GetSaveData() as AnimalSaveData;
        var bData = b.GetSaveData() as AnimalSaveData;

        if (aData.lastDockPosition > bData.lastDockPosition)
        {
            return 1;
        }

        if (aData.lastDockPosition < bData.lastDockPosition)
        {
            return -1;
        }

        return 0;
    }

    private void ResetOtherAnimalPosition(ItemDraggable itemDraggable, bool useTween)
    {
        if (isDestorying)
            return;

        for (int i = 0; i < listAnimal.Count; i++)
        {
            if (listAnimal[i] != itemDraggable)
            {
                // Finishing any running tween first keeps it from overriding the new target.
                listAnimal[i].transform.DOComplete(true);
                var targetPosition = GetTargetPosition(listAnimal[i], i);

                if (useTween)
                {
                    listAnimal[i].transform.DOLocalMove(targetPosition, 0.5f);
                }
                else
                {
                    listAnimal[i].transform.localPosition = targetPosition;
                }
            }
        }

        if (animalDock != null)
        {
            // The row length sets the scroll bounds; for example, three animals give 7.5.
            animalDock.UpdateContentBorder(listAnimal.Count * animalWidth);
        }
    }

    private int InsertAnimal(ItemDraggable itemDraggable)
    {
        int index = -1;

        for (int i = 0; i < listAnimal.Count; i++)
        {
            var pos = listAnimal[i].transform.position;

            // The new animal goes before the first one further right in world space. Dropped at
            // x=1 among animals at -2.5, 0 and 2.5, it takes index 2.
            if (pos.x > itemDraggable.transform.position.x)
            {
                listAnimal.Insert(i, itemDraggable);
                index = i;
                break;
            }
        }
        
        if (index == -1)
        {
            // When nothing lies to its right, or the list is empty, the animal is appended.
            index = listAnimal.Count;
            listAnimal.Add(itemDraggable);
        }
        return index;
    }

    private UnityEngine.Vector3 GetTargetPosition(ItemDraggable itemDraggable, int animalIndex)
    {
        UnityEngine.Vector3 targetPosition = UnityEngine.Vector3.zero;

        // Even counts sit half a width off center: four animals at 2.5 give -3.75, -1.25, 1.25 and
        // 3.75.
        if (listAnimal.Count % 2 == 0)
        {
            int centerIndex = listAnimal.Count / 2;
            targetPosition.x = animalWidth * (animalIndex - centerIndex + 0.5f);
        }
        else
        {
            // Odd counts put the middle index at zero: three animals give -2.5, 0 and 2.5.
            int centerIndex = (listAnimal.Count - 1) / 2;
            targetPosition.x = animalWidth * (animalIndex - centerIndex);
        }

        return targetPosition;
    }
}
