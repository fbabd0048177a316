/*
 * Shows each door tap helper only while its matching animator's direction flag is true; CheckState
 * syncs both helpers to those flags.
 */
using SVGImporter;
using UnityEngine;

public class EntranceDoor : MonoBehaviour {
    [SerializeField] private ObjectTapHelper closeDoorTapHelper;
    [SerializeField] private ObjectTapHelper openDoorTapHelper;
    [SerializeField] private StreetSVGAnimator closeDoorAnimator;
    [SerializeField] private StreetSVGAnimator openDoorAnimator;

    public void CheckState() {
        closeDoorTapHelper.gameObject.SetActive(closeDoorAnimator.direction);
        openDoorTapHelper.gameObject.SetActive(openDoorAnimator.direction);
    }
}
