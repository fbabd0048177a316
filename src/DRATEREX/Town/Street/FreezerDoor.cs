/*
 * Switches a freezer door between its open and closed colliders, plays its SVG animation and
 * sound, and enables the action areas inside only while the door is open. On opening, the areas
 * are switched on only after the animation finishes, through a one-shot OnComplete listener. On
 * closing, they are switched off at once, before the animation plays. The initial area state is
 * applied once the scene manager reports that the scene is initialized.
 */
using UnityEngine;
using DRATEREX.Town.Core;
using SVGImporter;

namespace DRATEREX.Town.Street
{
    public class FreezerDoor : MonoBehaviour, IInitializeable
    {
        [SerializeField]
        private Collider2D doorClose;

        [SerializeField]
        private Collider2D doorOpen;

        /// <summary>
        /// Serialized starting state; both the collider swap and the area state are derived from
        /// it.
        /// </summary>
        [SerializeField]
        private bool isDoorOpen;

        [SerializeField]
        private SoundPlayerHelper soundHelperPlayer;

        [SerializeField]
        private StreetSVGAnimator svgLegacyAnimator;

        [SerializeField]
        private ActionAreaAttach[] areas;

        private bool initialized;

        public void Initialize()
        {
            // Prevents subscribing to OnSceneInitialized more than once.
            if (initialized)
            {
                return;
            }

            initialized = true;
            LocalSceneManager.Instance.OnSceneInitialized += OnSceneInited;
        }

        public void Toggle()
        {
            // The colliders are set from the value before it flips. Closing an open door enables
            // doorClose and disables doorOpen; opening does the reverse.
            doorClose.enabled = isDoorOpen;
            doorOpen.enabled = !isDoorOpen;

            isDoorOpen = !isDoorOpen;

            svgLegacyAnimator.direction = isDoorOpen;
            if (isDoorOpen)
            {
                soundHelperPlayer.PlayByName("FreezerOpen");
                // Removing before adding means that repeated openings never stack duplicate
                // listeners.
                svgLegacyAnimator.OnComplete.RemoveListener(OnAnimationComplete);
                svgLegacyAnimator.OnComplete.AddListener(OnAnimationComplete);
            }
            else
            {
                soundHelperPlayer.PlayByName("FreezerClose");
                SetArea(isDoorOpen);
            }

            svgLegacyAnimator.Play();
        }

        private void OnSceneInited()
        {
            SetArea(isDoorOpen);
        }

        private void OnAnimationComplete(StreetSVGAnimator svgAnimator)
        {
            // One-shot: the listener removes itself so later close animations do not trigger it
            // again.
            svgAnimator.OnComplete.RemoveListener(OnAnimationComplete);
            SetArea(isDoorOpen);
        }

        private void SetArea(bool enableArea)
        {
            ObjectState state = enableArea ? ObjectState.Active : ObjectState.InActive;

            for (int i = 0; i < areas.Length; i++)
            {
                areas[i].ToggleArea(state, true);
            }
        }
    }
}
