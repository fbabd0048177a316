/*
 * Stores candies in slots and drops them one at a time. Each stored item is deactivated and laid
 * out on posionPoints by its index. DropCandy moves the first item to the exit point while the
 * rest shift down one slot, then plays the animator forward and later in reverse. isTweening
 * blocks another drop until the reverse animation completes.
 */
using DG.Tweening;
using DRATEREX.Town.Core;
using UnityEngine;
using SVGImporter;


namespace DRATEREX.Town.Street
{
  public class CandyMachineArea : ActionAreaAttach
  {
    [SerializeField]
    private float duration = 1f;

    [SerializeField]
    private ActionAreaAttach targetActionArea;
    [SerializeField]
    private Transform exitPoint;
    [SerializeField]
    private StreetSVGAnimator svgAnimator;
    [SerializeField]
    private SoundPlayerHelper soundPlayerHelper;
    [SerializeField]
    private SimpleParticlePlayer simpleParticlePlayer;

    [SerializeField]
    private Transform[] posionPoints;

    private bool isTweening;

    public override void Initialize()
    {
      base.Initialize();
      // Items held at load are arranged once the scene has finished initializing.
      LocalSceneManager.Instance.OnSceneInitialized += ArrangeCandy;
    }

    private void ArrangeCandy()
    {
      for (int i = 0; i < possessedObjects.Count; ++i)
      {
        ItemDraggable item = possessedObjects[i] as ItemDraggable;
        item.transform.position = posionPoints[GetPositionID(i)].position;
        item.transform.rotation = posionPoints[GetPositionID(i)].rotation;
      }
    }

    private int GetPositionID(int index)
    {
      // Clamps to the last slot, for example index 5 with 4 points gives slot 3.
      return index >= posionPoints.Length ? posionPoints.Length - 1 : index;
    }

    public void DropCandy()
    {
      if (isTweening || PossessedObjects.Count < 1)
      {
        return;
      }
      soundPlayerHelper.PlayOnceByName("CandyMachine");
      isTweening = true;

      ItemDraggable item = possessedObjects[0] as ItemDraggable;

      svgAnimator.direction = true;
      svgAnimator.Play();
      svgAnimator.OnComplete.AddListener(OnDropAnimationComplete);

      item.transform.DOLocalRotate(exitPoint.localRotation.eulerAngles, duration / 2, RotateMode.Fast);
      item.transform.DOMove(exitPoint.position, duration).OnComplete(() =>
      {
        item.ToggleObject(ObjectState.Active, true);
        // The dropped candy is handed to the target area only if that area accepts it.
        if (targetActionArea.CanItemTriggerArea(item, false))
        {
          InterruptAction(item);
          targetActionArea.TriggerAction(item);
        }

        svgAnimator.direction = false;
        svgAnimator.Play();
        svgAnimator.OnComplete.AddListener(OnAnimationComplete);
      });

      for (int i = 1; i < possessedObjects.Count; ++i)
      {
        ItemDraggable secondItem = possessedObjects[i] as ItemDraggable;
        // Each remaining candy moves down one slot: with three held, item 1 goes to slot 0 and
        // item 2 to slot 1.
        secondItem.transform.DOMove(posionPoints[GetPositionID(i)-1].position, 1f);
      }
    }

    private void OnDropAnimationComplete(StreetSVGAnimator streetSVGAnimator)
    {
      streetSVGAnimator.OnComplete.RemoveListener(OnDropAnimationComplete);
      simpleParticlePlayer.Play();
    }

    private void OnAnimationComplete(StreetSVGAnimator streetSVGAnimator)
    {
      // Cleared only here, after the reverse animation, so a drop cannot start while the machine
      // is still closing.
      isTweening = false;
      simpleParticlePlayer.Stop();
      streetSVGAnimator.OnComplete.RemoveListener(OnAnimationComplete);
    }

    public override bool TriggerAction(ItemDraggable item, bool useTween = true, Vector2? desiredPosition = null)
    {
      // Refuses new candy once every slot is filled, for example a fourth item when there are 4
      // points already holding 4.
      if(possessedObjects.Count >= posionPoints.Length)
      {
        return false;
      }
      return base.TriggerAction(item, useTween, desiredPosition);
    }

    protected override void OnItemPositioned(ItemDraggable itemDraggable)
    {
      base.OnItemPositioned(itemDraggable);
      ArrangeCandy();
      // Candy inside the machine is inactive until DropCandy activates it at the exit point.
      itemDraggable.ToggleObject(ObjectState.InActive, true);
    }
  }
}
