/*
 * Sets the draw order of the toilet door. After a toggle that leaves it closed, the door sits one
 * above the toilet front. When its animation ends with direction true, it drops to one above the
 * toilet back.
 */
using UnityEngine;

namespace DRATEREX.Town.Street
{
    public class StreetHouse1ToiletDoor : DoorMechanism
    {
        [SerializeField] private SVGImporter.SVGRenderer toiletBack;
        [SerializeField] private SVGImporter.SVGRenderer toiletFront;
        [SerializeField] private SVGImporter.SVGRenderer toiletDoor;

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
            if (animation.direction)
            {
                toiletDoor.sortingOrder = toiletBack.sortingOrder + 1;
            }
        }
    }
}
