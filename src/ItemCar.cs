/*
 * Draggable car whose Reset also stops sounds in any owned street car-attach areas and ends an
 * active drag, while TryToAttach is overridden with an empty body so calling it does nothing.
 */
using UnityEngine;
using SVGImporter;
using PuzzleGame.Data;

public class ItemCar : ItemDraggable
{

    public override void Reset()
    {
        base.Reset();

        for (int i = 0; i < ownedAreas.Count; i++)
        {
            if(ownedAreas[i] is StreetStreet1CarAttachArea)
            {
                (ownedAreas[i] as StreetStreet1CarAttachArea).TryStopSound();
            }
            
        }

        if(drag != null)
        {
            drag.ForceStopDragging();
        }
    }

    public override void TryToAttach(bool isTriggerAnimalHand = true)
    {

    }
}
