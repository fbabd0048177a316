/*
 * A caller runs Initialize to hide the intro object, then Play starts a coroutine that shows it,
 * waits duration seconds of scaled game time, hides it, clears the playing flag and finally raises
 * OnComplete.
 */
using System;
using System.Collections;
using UnityEngine;

namespace DRATEREX.Starter2.Core
{
    /// <summary>
    /// Plays the intro: shows the intro object, waits for its length over the frames, hides it and
    /// raises OnComplete once.
    /// </summary>
    public class DPStarterPlayer : MonoBehaviour
    {
        public event Action OnComplete;

        [SerializeField] private GameObject intro;
        [SerializeField] private float duration = 2f;
        private bool isPlaying;

        public void Initialize()
        {
            if (intro != null)
            {
                intro.SetActive(false);
            }
        }

        public void Play()
        {
            // A second Play during a run is ignored, so two coroutines never toggle the intro at
            // once.
            if (isPlaying)
            {
                return;
            }

            isPlaying = true;
            StartCoroutine(PlayRoutine());
        }

        private IEnumerator PlayRoutine()
        {
            DPStarterLogHelper.Log("Intro started.");

            if (intro != null)
            {
                intro.SetActive(true);
            }

            yield return new WaitForSeconds(duration);

            if (intro != null)
            {
                intro.SetActive(false);
            }

            // The flag is cleared before OnComplete, so a handler may call Play again to restart
            // the intro.
            isPlaying = false;
            DPStarterLogHelper.Log("Intro complete.");

            if (OnComplete != null)
            {
                OnComplete();
            }
        }
    }
}
