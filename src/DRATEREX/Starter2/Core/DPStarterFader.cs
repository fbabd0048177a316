/*
 * FadeOut starts a coroutine that fades the background colour to zero alpha, one step each frame.
 */
using System;
using System.Collections;
using UnityEngine;

namespace DRATEREX.Starter2.Core
{
    /// <summary>
    /// Fades the starter's background out over the frames, then calls back.
    /// </summary>
    public class DPStarterFader : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer background;

        public void FadeOut(float duration, Action onComplete)
        {
            // Stops an earlier fade so two fades cannot compete; that fade's callback then never
            // runs.
            StopAllCoroutines();
            StartCoroutine(FadeRoutine(duration, onComplete));
        }

        private IEnumerator FadeRoutine(float duration, Action onComplete)
        {
            // Starts from the current colour, so a second call carries on from a partial fade.
            Color from = background.color;
            Color to = new Color(from.r, from.g, from.b, 0f);
            float elapsed = 0f;

            // With duration 0 or less the loop is skipped, and the colour and callback are set at
            // once. With 0.5 seconds at 60 fps it takes about 30 frames.
            while (elapsed < duration)
            {
                elapsed += Time.deltaTime;
                background.color = Color.Lerp(from, to, elapsed / duration);
                yield return null;
            }

            // Sets exactly zero alpha after the last lerp step.
            background.color = to;

            if (onComplete != null)
            {
                onComplete();
            }
        }
    }
}
