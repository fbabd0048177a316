/*
 * A saveable radio that switches on and off when its raycast receiver is touched. Turning it on
 * plays a radio track chosen by the current scene, starts every child effect and loops a squash
 * animation on the model. Turning it off switches back to the scene's background sound and stops
 * both. The on flag is written into RadioSaveData, and on load it is replayed through Toggle so
 * sound, particles and animation match it.
 */
using UnityEngine;
using DRATEREX.Town.Core;
using DG.Tweening;
using ZenvoRix;

namespace DRATEREX.Town.Street
{
    public class Radio : SaveableObjectStatic
    {
        [SerializeField] private DPRaycastReceiver receiver;
        [SerializeField] private Transform model;

        private EffectController[] musicParticles;
        private bool isOn;

        public override void Initialize()
        {
            base.Initialize();
            // Removing first keeps repeated Initialize calls from adding duplicate touch handlers.
            receiver.OnTouch -= HandleOnTouch;
            receiver.OnTouch += HandleOnTouch;
            musicParticles = GetComponentsInChildren<EffectController>();
            // With no model assigned, the radio's own transform is animated.
            model = model == null ? transform : model;
        }

        private void HandleOnTouch(DPRaycastHit touch)
        {
            Toggle();
        }

        private void Toggle()
        {
            isOn = !isOn;

            if (isOn)
            {
                // The Park scene gets its own radio and background sounds; every other scene uses
                // the in-house ones.
                if (LocationTypeHelper.GetCurrentSceneName() == "Park")
                {
                    StreetMusicPlayer.Instance.PlayParkRadioSound();
                }
                else
                {
                    StreetMusicPlayer.Instance.PlayHouse1RadioSound();
                }

                for (int i = 0; i < musicParticles.Length; i++)
                {
                    musicParticles[i].Play();
                }

                PlayOnAnimation();
            }
            else
            {
                if (LocationTypeHelper.GetCurrentSceneName() == "Park")
                {
                    StreetMusicPlayer.Instance.PlayOutsideBackgroundSound();
                }
                else
                {
                    StreetMusicPlayer.Instance.PlayInHouseBackgroundSound();
                }

                for (int i = 0; i < musicParticles.Length; i++)
                {
                    musicParticles[i].Stop();
                }

                StopOnAnimation();
            }
        }

        public override void ApplySaveData(SaveData data)
        {
            base.ApplySaveData(data);

            // Toggles only on a mismatch, so applying the current state again changes nothing.
            if ((data as RadioSaveData).isOn != isOn)
            {
                Toggle();
            }
        }

        public override SaveData GetSaveData()
        {
            RadioSaveData data = new RadioSaveData(base.GetSaveData());
            data.isOn = isOn;
            return data;
        }

        private void PlayOnAnimation()
        {
            // Clearing first stops a second loop from stacking on a running one.
            StopOnAnimation();
            // Each half-cycle lasts 0.25 seconds, and a loop count of -1 repeats the yoyo until
            // StopOnAnimation.
            model.DOScale(new Vector3(1.07f, 0.93f), 0.25f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }

        private void StopOnAnimation()
        {
            // DOKill stops every tween on the model, and the scale is reset so the model is not
            // left squashed.
            model.DOKill();
            model.localScale = Vector3.one;
        }

        private void OnDestroy()
        {
            StopOnAnimation();
        }
    }
}
