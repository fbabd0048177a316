/*
 * Shows the close-door tap target only while the close animator's direction is true, and sets the
 * open-door tap target from the open animator in the same way. CheckState has to be called after
 * the animators change direction to keep the targets in step.
 */
using DG.Tweening;
using UnityEngine;
using DRATEREX.Town.Core;
using SVGImporter;

namespace DRATEREX.Town.Street
{
    public class EntranceDoor : MonoBehaviour
    {
        [SerializeField]
        private ObjectTapHelper closeDoorTapHelper;
        [SerializeField]
        private ObjectTapHelper openDoorTapHelper;

        [SerializeField]
        private StreetSVGAnimator closeDoorAnimator;
        [SerializeField]
        private StreetSVGAnimator openDoorAnimator;

        public void CheckState()
        {
            closeDoorTapHelper.gameObject.SetActive(closeDoorAnimator.direction);
            openDoorTapHelper.gameObject.SetActive(openDoorAnimator.direction);
        }
    }
}
