using DRATEREX.Town.Core;
using System.Collections.Generic;
using UnityEngine;
using SVGImporter;

namespace DRATEREX.Town.Street
{
  /// <summary>
  /// Basketball hoop area that restarts the net animations once a thrown item drops to the net's
  /// height. If a fallback area is set, each positioned item is released and passed on to it
  /// without a tween, so the ball falls through.
  /// </summary>
  public class StreetStreet1BasketBallStand : ActionAreaAttach
  {
    [SerializeField]
    private List<StreetSVGAnimator> animators;

    [SerializeField]
    private Transform netPosition;

    private bool isStartChecking;

    private ItemDraggable currentItem;

    protected override void OnActionTriggered(ItemDraggable itemDraggable)
    {
      base.OnActionTriggered(itemDraggable);
      currentItem = itemDraggable;
      // Enables the per-frame check in Update, which runs until the item reaches the net.
      isStartChecking = true;
      LocalSceneManager.Instance.SoundPlayer.Play("BasketballNet", transform);
    }

    protected override void OnItemPositioned(ItemDraggable itemDraggable)
    {
      base.OnItemPositioned(itemDraggable);
      if (fallbackArea != null)
      {
        OnActionInterrupted(itemDraggable);
        fallbackArea.TriggerAction(itemDraggable, false);
      }
    }

    private void Update()
    {
      if(isStartChecking)
      {
        Vector3 knotPosition = currentItem.transform.position;
        if (knotPosition.y <= netPosition.position.y)
        {
          foreach (StreetSVGAnimator svgAnimator in animators)
          {
            svgAnimator.Restart();
          }
          // Turning the check off makes the net animations restart only once per throw.
          isStartChecking = false;
        } 
      }
    }
  }
}
