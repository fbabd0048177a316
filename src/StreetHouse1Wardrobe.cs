/*
 * Wardrobe whose first two owned areas are enabled only while at least one door is open. This is
 * rechecked each time a door animation finishes. An item attached to an owned area is shown or
 * hidden according to whether that area is enabled.
 */
using UnityEngine;

public class StreetHouse1Wardrobe : SaveableObjectStatic
{
    [SerializeField]
    private DoorMechanism leftDoor;
    [SerializeField]
    private DoorMechanism rightDoor;

    public override void Initialize()
    {
        base.Initialize();
        ToggleAreas(false);
    }

    protected override void OnItemAttachedToOwnedArea(ActionAreaAttach area, ItemDraggable item)
    {
        base.OnItemAttachedToOwnedArea(area, item);
        item.ToggleObject(area.IsAreaEnabled());
    }

    public void OnDoorAnimationFinished()
    {
        if (leftDoor.IsOpen || rightDoor.IsOpen)
        {
            ToggleAreas(true);
        }
        else
        {
            ToggleAreas(false);
        }
    }

    private void ToggleAreas(bool isEnable)
    {
        for (int i = 0; i < 2; i++)
        {
            ownedAreas[i].ToggleArea(isEnable);
        }
    }
}
