/*
 * Keeps an alarm that, while on, runs a light animation and holds the id of the alarm sound it
 * started. Toggle sets the state directly and starts or stops the light and the sound together.
 * OnTouch flips the state and then raises onAlarmToggle.
 */
using DRATEREX.Town.Core;
using SVGImporter;
using UnityEngine;
using UnityEngine.Events;

namespace DRATEREX.Town.Street
{
    /// <summary>
    /// Alarm light of the police console. The console lever switches it; a tap switches it alone
    /// and reports the change through onAlarmToggle.
    /// </summary>
    public class StreetPoliceStationAlarm : MonoBehaviour
    {
        private const string SoundAlarm = "SFX_Console_Alarm";

        [SerializeField]
        private StreetSVGAnimator lightAnimator;

        public UnityEvent onAlarmToggle = new UnityEvent();

        private bool isOn;
        /// <summary>
        /// -1 means no sound is held. Toggle(true) stores the player's id here, and Toggle(false)
        /// stops that id and resets this to -1.
        /// </summary>
        private int soundId = -1;

        public bool IsOn
        {
            get { return isOn; }
        }

        public void Toggle(bool on)
        {
            // Repeating the current state does nothing, so the sound is not started a second time
            // and a stored id is not stopped twice.
            if (isOn == on)
            {
                return;
            }

            isOn = on;
            if (isOn)
            {
                lightAnimator.Play();
                soundId = LocalSceneManager.Instance.SoundPlayer.Play(SoundAlarm, transform);
            }
            else
            {
                lightAnimator.Stop();
                lightAnimator.UpdateMesh();
                LocalSceneManager.Instance.SoundPlayer.Stop(soundId);
                soundId = -1;
            }
        }

        public void OnTouch()
        {
            Toggle(!isOn);
            // Raised after Toggle, so listeners already read the new IsOn.
            onAlarmToggle.Invoke();
        }
    }
}
