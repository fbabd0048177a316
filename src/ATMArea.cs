/*
 * Runs an ATM that dispenses the first object it holds. Play is the entry point: with nothing held
 * it shows a no-money screen animation and an error sound. Otherwise it hides the held item and
 * plays the screen animation, and when that animation completes it tweens the item from a start
 * point to an end point and shows it again. tweenerMoney serves as a busy flag for Play and is
 * cleared when the item is taken away.
 */
using DG.Tweening;
using SVGImporter;
using UnityEngine;

public class ATMArea : ActionAreaAttach {
    [SerializeField] private Transform moneyMoveStartPoint;
    [SerializeField] private Transform moneyMoveEndPoint;
    [SerializeField] private float moneyMoveDuration = 0.5f;
    [SerializeField] private StreetSVGAnimator atmScreenAnimator;
    [SerializeField] private StreetSVGAnimator atmNoMoneyScreenAnimator;

    private Tweener tweenerMoney;

    public override void OnDestroy() {
        base.OnDestroy();
        if (tweenerMoney != null) tweenerMoney.Kill(false);
    }

    public override bool TriggerAction(ItemDraggable item, bool useTween = true, Vector2? desiredPosition = null) {
        bool result = base.TriggerAction(item, useTween, desiredPosition);
        if (result) {
            // A newly attached item is hidden so it stays out of sight until Play dispenses it.
            EnableItem(false);
        }
        return result;
    }

    protected override void OnActionInterrupted(ItemDraggable itemDraggable) {
        base.OnActionInterrupted(itemDraggable);
        atmScreenAnimator.gameObject.SetActive(false);
        tweenerMoney = null;
    }

    public void Play() {
        // A set tweenerMoney means the money has already come out; only OnActionInterrupted clears
        // it, so Play does nothing until the item is removed.
        if (tweenerMoney != null) return;
        if (possessedObjects.Count < 1) {
            /// Play no money sound and animation
            if (atmNoMoneyScreenAnimator.isPlaying == false) {
                LocalSceneManager.Instance.SoundPlayer.Play("ATMError", transform);
                atmNoMoneyScreenAnimator.gameObject.SetActive(true);
                atmNoMoneyScreenAnimator.Restart();
                // The listener removes itself in OnNoMoneyAnimatorComplete, so each run adds it
                // exactly once.
                atmNoMoneyScreenAnimator.onComplete.AddListener(OnNoMoneyAnimatorComplete);
            }
            return;
        }
        // A running screen animation means a dispense is already under way.
        if (atmScreenAnimator.isPlaying || possessedObjects.Count < 1) return;
        EnableItem(false);

        LocalSceneManager.Instance.SoundPlayer.Play("ATM", transform);
        atmScreenAnimator.gameObject.SetActive(true);
        atmScreenAnimator.Restart();
        atmScreenAnimator.onComplete.AddListener(MoveMoney);
    }

    private void OnNoMoneyAnimatorComplete(StreetSVGAnimator svgAnimator) {
        atmNoMoneyScreenAnimator.onComplete.RemoveListener(OnNoMoneyAnimatorComplete);
        atmNoMoneyScreenAnimator.gameObject.SetActive(false);
    }

    private void MoveMoney(StreetSVGAnimator svgAnimator) {
        svgAnimator.onComplete.RemoveListener(MoveMoney);
        // Only the first held object is dispensed. It is placed at the start point before the
        // tween so the move always begins at the slot.
        SaveableObject tempMoney = possessedObjects[0];
        tempMoney.transform.rotation = moneyMoveStartPoint.rotation;
        tempMoney.transform.position = moneyMoveStartPoint.position;

        tweenerMoney = tempMoney.transform.DOMove(moneyMoveEndPoint.position, moneyMoveDuration);
        tweenerMoney.OnComplete(OnMoneyMoveComplete);
    }

    private void OnMoneyMoveComplete() {
        EnableItem(true);
    }

    private void EnableItem(bool enableItem) {
        // This expects at least one held ItemDraggable; both callers reach it only after an attach
        // succeeded or the count check passed.
        ItemDraggable tempItem = possessedObjects[0] as ItemDraggable;
        tempItem.ToggleObject(enableItem);
    }
}
