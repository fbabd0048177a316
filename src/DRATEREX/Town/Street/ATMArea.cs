/*
 * Runs an ATM area that holds a dropped item and plays it back out as money. When an item is
 * attached it is deactivated; Play then shows either the error screen, if nothing is held, or the
 * ATM screen. When the ATM screen animation completes, MoveMoney slides the held item from the
 * start point to the end point and re-enables it. tweenerMoney is shared state: once set, Play
 * does nothing until OnActionInterrupted clears it.
 */
using DG.Tweening;
using DRATEREX.Town.Core;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SVGImporter;

namespace DRATEREX.Town.Street
{
  public class ATMArea : ActionAreaAttach
  {
    [SerializeField]
    private Transform moneyMoveStartPoint;

    [SerializeField]
    private Transform moneyMoveEndPoint;

    [SerializeField]
    private StreetSVGAnimator atmScreenAnimator;

    [SerializeField]
    private StreetSVGAnimator atmNoMoneyScreenAnimator;

    [SerializeField]
    private float moneyMoveDuration = 0.5f;

    /// <summary>
    /// Non-null from the first money move until the action is interrupted, so it also blocks
    /// repeated payouts for the same item.
    /// </summary>
    private Tweener tweenerMoney;

    protected override void OnDestroy()
    {
      base.OnDestroy();
      if (tweenerMoney != null)
      {
        tweenerMoney.Kill();
      }
    }

    public override bool TriggerAction(ItemDraggable item, bool useTween = true, Vector2? desiredPosition = null)
    {
      bool isTriggered = base.TriggerAction(item, useTween, desiredPosition);
      if (isTriggered)
      {
        // The held item stays inactive until the money animation finishes and OnMoneyMoveComplete
        // turns it back on.
        EnableItem(false);
      }
      return isTriggered;
    }

    protected override void OnActionInterrupted(ItemDraggable itemDraggable)
    {
      base.OnActionInterrupted(itemDraggable);
      atmScreenAnimator.gameObject.SetActive(false);
      // Clearing the tween reference lets Play run again for the next item attached.
      tweenerMoney = null;
    }

    public void Play()
    {
      if (tweenerMoney != null)
      {
        return;
      }

      if (possessedObjects.Count < 1)
      {
        // Without this check, repeated taps would stack duplicate OnComplete listeners on the
        // error animator.
        if(!atmNoMoneyScreenAnimator.isPlaying)
        {
          LocalSceneManager.Instance.SoundPlayer.Play("ATMError", transform);
          atmNoMoneyScreenAnimator.gameObject.SetActive(true);
          atmNoMoneyScreenAnimator.Restart();
          // The listener removes itself in OnNoMoneyAnimatorComplete, so it fires once per error
          // display.
          atmNoMoneyScreenAnimator.OnComplete.AddListener(OnNoMoneyAnimatorComplete);
        }
        return;
      }

      if (atmScreenAnimator.isPlaying || possessedObjects.Count < 1)
      {
        return;
      }

      EnableItem(false);
      LocalSceneManager.Instance.SoundPlayer.Play("ATM", transform);
      atmScreenAnimator.gameObject.SetActive(true);
      atmScreenAnimator.Restart();
      atmScreenAnimator.OnComplete.AddListener(MoveMoney);
    }

    private void OnNoMoneyAnimatorComplete(StreetSVGAnimator svgAnimator)
    {
      atmNoMoneyScreenAnimator.OnComplete.RemoveListener(OnNoMoneyAnimatorComplete);
      atmNoMoneyScreenAnimator.gameObject.SetActive(false);
    }

    private void MoveMoney(StreetSVGAnimator svgAnimator)
    {
      // Removing the listener first makes the handler one-shot; otherwise the next Restart would
      // move the money again.
      svgAnimator.OnComplete.RemoveListener(MoveMoney);

      SaveableObject groceryItem = possessedObjects[0];
      groceryItem.transform.rotation = moneyMoveStartPoint.rotation;
      groceryItem.transform.position = moneyMoveStartPoint.position;
      tweenerMoney = groceryItem.transform.DOMove(moneyMoveEndPoint.position, moneyMoveDuration);
      tweenerMoney.OnComplete(OnMoneyMoveComplete);
    }

    private void OnMoneyMoveComplete()
    {
      EnableItem(true);
    }

    private void EnableItem(bool enableItem)
    {
      ObjectState objectState = enableItem ? ObjectState.Active : ObjectState.InActive;
      // Always acts on the first held item, which is also the one MoveMoney moves.
      ItemDraggable draggable = possessedObjects[0] as ItemDraggable;
      draggable.ToggleObject(objectState, true);
    }
  }
}
