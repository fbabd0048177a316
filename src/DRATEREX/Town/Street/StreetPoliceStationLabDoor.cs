/*
 * Opens and closes a lab door animation, swapping screen, collider and rod visuals. The rod and
 * stair drop areas stay disabled while the door moves. Touches are refused during the animation or
 * while either area holds an item. When the animation completes, the stair area comes back in both
 * states, and the rod area comes back only when the door is open.
 */
using UnityEngine;
using DRATEREX.Town.Core;
using SVGImporter;

namespace DRATEREX.Town.Street
{
    public class StreetPoliceStationLabDoor : SaveableObjectStatic
    {
        [SerializeField] private ActionAreaAttach rodArea;
        [SerializeField] private ActionAreaAttach stairArea;
        [SerializeField] private GameObject openedScreen;
        [SerializeField] private GameObject frontRod;
        [SerializeField] private GameObject openedCollider;
        [SerializeField] private GameObject closedCollider;
        [SerializeField] StreetSVGAnimator doorAnimator;
        private bool isOpen;

        public override void Initialize()
        {
            base.Initialize();
            // The rod area starts disabled, matching the closed door.
            rodArea.ToggleArea(ObjectState.InActive);
        }

        public void OnTouch()
        {
            if (doorAnimator.isPlaying || stairArea.PossessedObjects.Count > 0 || rodArea.PossessedObjects.Count > 0)
            {
                return;
            }
            
            ToggleDoor();
        }

        private void ToggleDoor()
        {
            isOpen = !isOpen;
            // The screen and colliders switch at the start of the animation, not at its end.
            openedScreen.SetActive(isOpen);
            openedCollider.SetActive(isOpen);
            closedCollider.SetActive(!isOpen);

            doorAnimator.direction = isOpen;
            doorAnimator.Restart();
            // The front rod hides as soon as opening starts, but on closing it reappears only
            // after the animation ends.
            if (isOpen)
            {
                frontRod.gameObject.SetActive(false);
            }
            rodArea.ToggleArea(ObjectState.InActive);
            stairArea.ToggleArea(ObjectState.InActive);
            // The listener is added for each toggle and removed in the handler, so it runs once
            // per animation. The touch guard stops a second subscription from stacking while the
            // door is playing.
            doorAnimator.OnComplete.AddListener(OnDoorAnimationComplete);
            LocalSceneManager.Instance.SoundPlayer.Play(!isOpen ? "SFX_Auto_Gate_Close" : "SFX_Auto_Gate_Open");
        }

        private void OnDoorAnimationComplete(StreetSVGAnimator animator)
        {
            doorAnimator.OnComplete.RemoveListener(OnDoorAnimationComplete);
            if (isOpen)
            {
                rodArea.ToggleArea(ObjectState.Active);
            }

            stairArea.ToggleArea(ObjectState.Active);
            if (!isOpen)
            {
                frontRod.gameObject.SetActive(true);
            }
        }
    }
}
