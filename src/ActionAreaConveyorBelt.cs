/*
 * Moves items dropped on a conveyor belt toward a target point and reports them to a linked cash
 * register for pricing. An item landing right of the target and at least closeIgnore away gets a
 * linear tween to the target while the belt animation plays, and its price is added when the tween
 * completes. Other items are priced at once. The belt animation stops when no tween remains.
 */
using System.Collections.Generic;
using DG.Tweening;
using SVGImporter;
using UnityEngine;

public class ActionAreaConveyorBelt : ActionAreaAttach {
    [SerializeField] private Transform moveTarget;
    [SerializeField] private float duration = 1;
    [SerializeField] private float closeIgnore;
    [SerializeField] private StreetSVGAnimator svgLegacyAnimator;
    [SerializeField] private CashRegisterArea cashRegisterArea;

    /// <summary>
    /// Parallel to listTweener: index i holds the item moved by listTweener[i].
    /// </summary>
    private List<ItemDraggable> listItemDraggable;
    private List<Tweener> listTweener;

    public override void OnDestroy() {
        base.OnDestroy();
        // listTweener is created in Initialize, so this loop expects Initialize to have run.
        for (int i = 0; i < listTweener.Count; i++) {
            listTweener[i].Kill(false);
        }
    }

    public override void Initialize() {
        base.Initialize();
        listItemDraggable = new List<ItemDraggable>();
        listTweener = new List<Tweener>();
    }

    protected override void OnActionInterrupted(ItemDraggable itemDraggable) {
        base.OnActionInterrupted(itemDraggable);
        // Removing an item mid-move kills its tween and drops both entries at the same index so
        // the two lists stay aligned.
        int indexPossessedItem = listItemDraggable.IndexOf(itemDraggable);
        if (indexPossessedItem >= 0) {
            listTweener[indexPossessedItem].Kill(false);
            listTweener.RemoveAt(indexPossessedItem);
            listItemDraggable.RemoveAt(indexPossessedItem);
            StopSvgAnimator();
        }
        cashRegisterArea.RemoveItemPrice(itemDraggable);
    }

    protected override void PositionItem(ItemDraggable itemDraggable, bool useTween, Vector2? desiredPosition) {
        base.PositionItem(itemDraggable, useTween, desiredPosition);
        // Without a tween the item snaps straight to the target.
        if (!useTween) itemDraggable.transform.position = moveTarget.position;
    }

    /// <summary> Moves the draggable towards the target when it enters the conveyor belt. </summary>
    protected override void OnItemPositioned(ItemDraggable itemDraggable) {
        base.OnItemPositioned(itemDraggable);
        Vector3 vector3Delta = itemDraggable.transform.position - moveTarget.position;
        // Example: with closeIgnore 0.5, an item 0.3 away skips the move and is priced immediately
        // below.
        if (vector3Delta.magnitude >= closeIgnore) {  // Dont animate if its to close
            Vector3 pos = itemDraggable.transform.position;
            // Items at or left of the target fall through and are priced without moving.
            if (pos.x > moveTarget.position.x) {  // It's to the right of the target
                if (!svgLegacyAnimator.isPlaying) {
                    svgLegacyAnimator.Play();
                }
                Tweener tempTweener = itemDraggable.transform.DOMove(moveTarget.position, duration).SetEase(Ease.Linear);
                listTweener.Add(tempTweener);
                listItemDraggable.Add(itemDraggable);
                tempTweener.OnComplete(
                    () => {
                        tempTweener.Kill(false);
                        // Entries are removed by reference, because earlier removals may have
                        // shifted the indexes.
                        listTweener.Remove(tempTweener);     // Remove it after completing the animation
                        listItemDraggable.Remove(itemDraggable);
                        StopSvgAnimator();
                        cashRegisterArea.AddItemPrice(itemDraggable, true);
                    }
                );
                return;
            }
        }
        cashRegisterArea.AddItemPrice(itemDraggable, false);
    }

    private void StopSvgAnimator() {
        // The belt stops only once no item is still moving.
        if (listTweener.Count <= 0) {
            svgLegacyAnimator.Stop();
        }
    }
}
