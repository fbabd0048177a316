/*
 * Coordinates a toilet's door, splash effect and flush through three owned areas taken by index: a
 * check area, an animal slot and an item slot. Hovering over the check area opens a closed door,
 * marks it auto-opened and schedules a short delayed close. Attaching an item opens the door if
 * needed and disables the check area and the tap collider. Detaching re-enables both and schedules
 * a flush, after which an auto-opened door closes once both slots are empty.
 */
using System;
using UnityEngine;

public class StreetHouse1Toilet : SaveableObjectStatic
{
    [SerializeField]
    private DoorMechanism doorMechanism;
    [SerializeField]
    private SimpleParticlePlayer particle;
    [SerializeField]
    private BoxCollider2D toiletTapCollider;

    private ActionAreaAttach checkArea;
    private ActionAreaAttachSlot animalSlot;
    private ActionAreaAttachSlot itemSlot;

    private bool isAutoOpen = false;

    #region Initialize
    public override void Initialize()
    {
        base.Initialize();

        // Depends on the order of ownedAreas: indices 0, 1 and 2 must hold these area types, or
        // the casts throw.
        checkArea = (ActionAreaAttach)ownedAreas[0];
        animalSlot = (ActionAreaAttachSlot)ownedAreas[1];
        itemSlot = (ActionAreaAttachSlot)ownedAreas[2];
    }
    #endregion

    #region Action
    protected override void OnItemAttachedToOwnedArea(ActionAreaAttach area, ItemDraggable item)
    {
        if (!doorMechanism.IsOpen)
        {
            doorMechanism.ToggleDoor(true);
        }
        base.OnItemAttachedToOwnedArea(area, item);
        checkArea.ToggleArea(false);
        // Cancels any pending hover close, so the door stays open while an item is inside.
        CancelInvoke(nameof(CloseTheDoor));
        toiletTapCollider.enabled = false;
    }

    protected override void OnItemHoveringInOwnedArea(ActionAreaAttach area, ItemDraggable item)
    {
        base.OnItemHoveringInOwnedArea(area, item);
        if (area == checkArea)
        {
            if (!doorMechanism.IsOpen && !doorMechanism.IsAnimating)
            {
                // Only a closed, idle door is toggled. isAutoOpen records that hovering opened it,
                // which later permits the automatic close.
                doorMechanism.ToggleDoor();
                isAutoOpen = true;
            }

            if (doorMechanism.IsOpen && isAutoOpen)
            {
                // The 0.2 s timer is restarted on every hover callback, so the door closes 0.2 s
                // after the hovering stops.
                CancelInvoke(nameof(CloseTheDoor));
                Invoke(nameof(CloseTheDoor), 0.2f);
            }
        }
    }

    protected override void OnItemDetachedFromOwnedArea(ActionAreaAttach area, ItemDraggable item)
    {
        base.OnItemDetachedFromOwnedArea(area, item);
        // Leaving the animal slot gets no splash. Any other detach plays the particles and the
        // splash sound.
        if (area == animalSlot)
        {

        }
        else
        {
            particle.Play();
            LocalSceneManager.Instance.SoundPlayer.Play("WaterSplash", transform);
        }
        // Clearing both pending invokes restarts the sequence: the flush comes 0.5 s after the
        // last detach, then FlushedOver 1 s later, 1.5 s in total.
        CancelInvoke(nameof(FlushedOver));
        CancelInvoke(nameof(FlushTheToilet));
        Invoke(nameof(FlushTheToilet), 0.5f);
        checkArea.ToggleArea(true);
        toiletTapCollider.enabled = true;
    }

    private void FlushTheToilet()
    {
        LocalSceneManager.Instance.SoundPlayer.Play("Toilet", transform);
        CancelInvoke(nameof(FlushedOver));
        Invoke(nameof(FlushedOver), 1f);
    }

    public void FlushedOver()
    {
        // A door not marked auto-open is left open, and so is one with anything still in either
        // slot.
        if (isAutoOpen && animalSlot.PossessedObjects.Count <= 0 && itemSlot.PossessedObjects.Count <= 0)
        {
            CloseTheDoor();
            isAutoOpen = false;
        }
    }

    private void CloseTheDoor()
    {
        if (doorMechanism.IsOpen)
        {
            doorMechanism.ToggleDoor();
        }
    }
    #endregion
}
