/*
 * Toggles a freezer door by swapping which of two colliders is enabled, playing a sound and
 * running an SVG animation in the matching direction. Attached action areas are disabled at once
 * on closing but enabled only after the opening animation completes. Initialize subscribes once to
 * scene initialization, which sets the areas to the serialized starting state.
 */
using UnityEngine;
using UnityEngine.Events;
using SVGImporter;

public class FreezerDoor : MonoBehaviour, IInitializeable
{
    [SerializeField] private Collider2D doorClose;
    [SerializeField] private Collider2D doorOpen;
    [SerializeField] private bool isDoorOpen;
    [SerializeField] private SoundPlayerHelper soundHelperPlayer;
    [SerializeField] private StreetSVGAnimator svgLegacyAnimator;
    [SerializeField] private ActionAreaAttach[] areas;

    #region IInitializeable

    private bool initialized;

    public void Initialize()
    {
        if (initialized)
        {
            return;
        }

        initialized = true;

        LocalSceneManager.Instance.OnSceneInitialized += OnSceneInited;
    }

    #endregion IInitializeable

    public void Toggle()
    {
        // Colliders are set from the state before the flip: a closed door (false) disables
        // doorClose, enables doorOpen, then becomes open.
        doorClose.enabled = isDoorOpen;
        doorOpen.enabled = !isDoorOpen;
        isDoorOpen = !isDoorOpen;

        svgLegacyAnimator.direction = isDoorOpen;

        if (isDoorOpen == true)
        {
            soundHelperPlayer.PlayByName("FreezerOpen");

            // Removing first keeps a single registration if Toggle runs again before the animation
            // completes.
            svgLegacyAnimator.onComplete.RemoveListener(OnAnimationComplete);
            svgLegacyAnimator.onComplete.AddListener(OnAnimationComplete);
        }
        else
        {
            soundHelperPlayer.PlayByName("FreezerClose");

            SetArea(isDoorOpen);
        }

        svgLegacyAnimator.Play();
    }

    #region PRIVATE METHODS

    private void OnSceneInited()
    {
        SetArea(isDoorOpen);
    }

    private void OnAnimationComplete(StreetSVGAnimator svgAnimator)
    {
        // The handler is one-shot and uses the door state at completion time.
        svgAnimator.onComplete.RemoveListener(OnAnimationComplete);

        SetArea(isDoorOpen);
    }

    private void SetArea(bool enableArea)
    {
        for (int a = 0; a < areas.Length; a++)
        {
            areas[a].ToggleArea(enableArea);
        }
    }

    #endregion PRIVATE METHODS
}
