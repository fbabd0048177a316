/*
 * Drives a console with a keyboard animation, two swinging pointers, a screen, a hand shank lever
 * and two alarms. Touching the screen or the keyboard switches the keyboard, pointers, screen and
 * console sound together between running and paused. The hand shank turns both alarms on or off
 * along with it. When the alarms report a toggle that leaves both off while the lever is still
 * forward, the lever is pulled back to match.
 */
using UnityEngine;
using DG.Tweening;
using DRATEREX.Town.Core;
using SVGImporter;

namespace DRATEREX.Town.Street
{
    public class StreetPoliceStationConsole : SaveableObjectStatic
    {
        [SerializeField] private GameObject screen;
        [SerializeField] private StreetSVGAnimator keyboard;
        [SerializeField] private StreetSVGAnimator handShank;
        [SerializeField] private StreetPoliceStationPointer leftPointer;
        [SerializeField] private StreetPoliceStationPointer rightPointer;
        [SerializeField] private StreetPoliceStationAlarm leftAlarm;
        [SerializeField] private StreetPoliceStationAlarm rightAlarm;

        public override void Initialize()
        {
            base.Initialize();
            // Alarm events can move the lever only after Initialize has subscribed to them.
            leftAlarm.onAlarmToggle.AddListener(OnAlarmToggle);
            rightAlarm.onAlarmToggle.AddListener(OnAlarmToggle);
        }

        public void OnScreenTouch()
        {
            OnKeyboardTouch();
        }

        public void OnKeyboardTouch()
        {
            // The keyboard's isPlaying is the single switch that decides whether everything is
            // paused or started.
            if (keyboard.isPlaying)
            {
                keyboard.Pause();
                leftPointer.Pause();
                rightPointer.Pause();
                screen.SetActive(false);
                LocalSceneManager.Instance.SoundPlayer.Stop("SFX_Console_On");
                return;
            }

            keyboard.Play();
            leftPointer.Play();
            rightPointer.Play();
            screen.SetActive(true);
            LocalSceneManager.Instance.SoundPlayer.Play("SFX_Console_On", transform);
        }

        public void OnHandShankTouch()
        {
            // Touches during the lever animation are dropped.
            if (!handShank.isPlaying)
            {
                ToggleHandShnk();
            }
        }

        private void OnAlarmToggle()
        {
            // Example: with the lever forward, the alarms are switched off one by one. Once both
            // are off, the lever returns and both alarms get toggled off again.
            if (handShank.direction && !leftAlarm.IsOn && !rightAlarm.IsOn)
            {
                ToggleHandShnk();
            }
        }

        private void ToggleHandShnk()
        {
            var toggleTo = !handShank.direction;
            // Direction is written before the alarms are toggled. Any alarm event fired while they
            // are being turned off therefore sees direction false and does not flip the lever a
            // second time.
            handShank.direction = toggleTo;
            handShank.Restart();

            leftAlarm.Toggle(toggleTo);
            rightAlarm.Toggle(toggleTo);

            LocalSceneManager.Instance.SoundPlayer.Play(!toggleTo ? "SFX_Console_Trigger_Off" : "SFX_Console_Trigger_On");
        }
    }
}
