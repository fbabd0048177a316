using DG.Tweening;
using DRATEREX.Town.Core;
using System.Collections;
using UnityEngine;


namespace DRATEREX.Town.Street
{
  /// <summary>
  /// Trash can destroy area that lifts low items above its rim before the base drop and shrinks
  /// them as they fall in. The sound plays once positioning starts, either at once or after the
  /// lift.
  /// </summary>
  public class StreetStreet1TrashCan : ActionAreaDestroy
  {
    [SerializeField]
    private Transform topPoint;

    private IEnumerator hooverCheck;
    private IEnumerator hooverUpdate;

    private Tweener moveTweener;

    protected override void OnDestroy()
    {
      base.OnDestroy();
      // Kills the lift tween only while it is still running.
      if (moveTweener != null && moveTweener.IsPlaying())
      {
        moveTweener.Kill();
      }
    }

    protected override void PositionItem(ItemDraggable itemDraggable, bool useTween, Vector2? desiredPosition = null)
    {
      Vector3 knotPosition = itemDraggable.transform.position;
      // Items below the rim are first moved to half a unit above topPoint over 0.3 seconds so they
      // drop in from above.
      if (useTween && knotPosition.y < topPoint.position.y)
      {
        moveTweener = itemDraggable.transform.DOMove(topPoint.position + new Vector3(0, 0.5f, 0), 0.3f, false).OnComplete(() => {
          base.PositionItem(itemDraggable, useTween, desiredPosition);
          LocalSceneManager.Instance.SoundPlayer.Play("Trashcan", transform);
        });
      }

      else
      {
        base.PositionItem(itemDraggable, useTween, desiredPosition);
        LocalSceneManager.Instance.SoundPlayer.Play("Trashcan", transform);
      }
    }

    protected override void StartPositionItemSequence(ItemDraggable itemDraggable, Vector2 targetPosition)
    {
      base.StartPositionItemSequence(itemDraggable, targetPosition);
      // The scale to 0.3 over 0.5 seconds is joined to this item's own positioning sequence, so it
      // plays together with that sequence's movement.
      itemDraggableSequences[itemDraggable].Join(itemDraggable.transform.DOScale(0.3f, 0.5f));
    }
  }
}
