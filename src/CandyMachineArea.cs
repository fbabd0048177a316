/*
 * Stores candy items on a row of position points and drops them one at a time. Held items are
 * hidden and laid out on posionPoints in hold order. DropCandy plays the machine animation and
 * moves the first item to the exit point. There it shows the item, hands it to targetActionArea if
 * that area accepts it, and plays the animation in reverse. The remaining items slide one point
 * forward, and isTweening blocks another drop until the reverse animation ends.
 */
using DG.Tweening;
using SVGImporter;
using UnityEngine;

public class CandyMachineArea : ActionAreaAttach {
    [SerializeField] private ActionAreaAttach targetActionArea;
    [SerializeField] private Transform exitPoint;
    [SerializeField] private float duration = 1;
    [SerializeField] private StreetSVGAnimator svgAnimator;
    [SerializeField] private SoundPlayerHelper soundPlayerHelper;
    [SerializeField] private SimpleParticlePlayer simpleParticlePlayer;

    [SerializeField] private Transform[] posionPoints;

    private bool isTweening;

    public override void Initialize() {
        base.Initialize();
        // The layout runs again when the scene finishes initializing, so items already held at
        // that point are placed on their points.
        LocalSceneManager.Instance.OnSceneInitialized += ArrangeCandy;
    }

    private void ArrangeCandy() {
        for (int i = 0; i < possessedObjects.Count; i++) {
            ItemDraggable itemDraggable = possessedObjects[i] as ItemDraggable;
            itemDraggable.transform.position = posionPoints[GetPositionID(i)].position;
            itemDraggable.transform.rotation = posionPoints[GetPositionID(i)].rotation;
        }
    }

    private int GetPositionID(int index) {
        // Indexes past the last point share the last one; with 3 points, index 5 maps to 2.
        return index >= posionPoints.Length ? posionPoints.Length - 1 : index;
    }

    public void DropCandy() {
        // isTweening is cleared only in OnAnimationComplete, after the reverse animation.
        if (isTweening || PossessedObjects.Count < 1) return;
        soundPlayerHelper.PlayOnceByName("CandyMachine");
        isTweening = true;

        ItemDraggable item = possessedObjects[0] as ItemDraggable;

        svgAnimator.direction = true;
        svgAnimator.Play();
        svgAnimator.onComplete.AddListener(OnDropAnimationComplete);
        item.transform.DOLocalRotate(exitPoint.localRotation.eulerAngles, duration / 2, RotateMode.Fast);
        item.transform.DOMove(exitPoint.position, duration).OnComplete(
           () => {
               item.ToggleObject(true);
               if (targetActionArea.CanItemTriggerArea(item)) {
                   // The item is released from this machine before being attached to the target
                   // area.
                   InterruptAction(item);
                   targetActionArea.TriggerAction(item);
               }
               svgAnimator.direction = false;
               svgAnimator.Play();
               svgAnimator.onComplete.AddListener(OnAnimationComplete);
           }
        );
        // The loop starts at 1 because item 0 is leaving; each remaining item moves to the point
        // before its own, so item 2 goes to point 1.
        for (int i = 1; i < possessedObjects.Count; i++) {
            ItemDraggable otherItem = possessedObjects[i] as ItemDraggable;
            otherItem.transform.DOMove(posionPoints[GetPositionID(i) - 1].position, 1);
        }
    }

    private void OnDropAnimationComplete(StreetSVGAnimator streetSVGAnimator) {
        simpleParticlePlayer.Play();
    }

    private void OnAnimationComplete(StreetSVGAnimator streetSVGAnimator) {
        isTweening = false;
        simpleParticlePlayer.Stop();
        streetSVGAnimator.onComplete.RemoveListener(OnAnimationComplete);
    }

    public override bool TriggerAction(ItemDraggable item, bool useTween = true, Vector2? desiredPosition = null) {
        // Items are accepted only while a free point remains; with 4 points, at most 4 candies are
        // held.
        if (possessedObjects.Count >= posionPoints.Length) return false;
        return base.TriggerAction(item, useTween, desiredPosition);
    }

    protected override void OnItemPositioned(ItemDraggable itemDraggable) {
        base.OnItemPositioned(itemDraggable);
        ArrangeCandy();
        // Held candies stay hidden until they are dropped.
        itemDraggable.ToggleObject(false);
    }
}
