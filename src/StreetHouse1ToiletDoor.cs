/*
 * A door that restacks its renderer around the toilet renderers. After a toggle that leaves it
 * closed, the door is drawn just above the front renderer. When OnAnimationPlayedOver runs with a
 * true direction flag, it is drawn just above the back renderer.
 */
using SVGImporter;
using UnityEngine;

public class StreetHouse1ToiletDoor : DoorMechanism
{
    [SerializeField]
    private SVGImporter.SVGRenderer toiletBack;
    [SerializeField]
    private SVGImporter.SVGRenderer toiletFront;
    [SerializeField]
    private SVGImporter.SVGRenderer toiletDoor;

    public override void ToggleDoor()
    {
        base.ToggleDoor();
        if (!isOpen)
        {
            toiletDoor.sortingOrder = toiletFront.sortingOrder + 1;
        }
    }

    public void OnAnimationPlayedOver()
    {
        if (animation.direction == true)
        {
            toiletDoor.sortingOrder = toiletBack.sortingOrder + 1;
        }
    }
}
