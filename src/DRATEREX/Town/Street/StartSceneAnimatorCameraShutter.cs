/*
 * Fades a white SVG shutter in and out over the scene, with optional callbacks when it is fully
 * opaque and when it is fully clear again. One tween handle is shared by every method: each one
 * that starts or resets the shutter first kills the previous tween, so only the latest animation
 * drives the alpha. Initialize hides the shutter at once, and OnDestroy kills any running tween.
 */
using System;

using System.Linq;
using UnityEngine;
using DG.Tweening;

using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
	public class StartSceneAnimatorCameraShutter : MonoBehaviour, IInitializeable
	{
		#region Fields

        [SerializeField]
        private SVGImporter.SVGRenderer svgShutter;

        /// <summary>
        /// Holds the last colour written to the renderer; the RGB is always white and only the
        /// alpha changes.
        /// </summary>
        private Color shutterCurrentColor;

        /// <summary>
        /// Points to the sequence most recently built by AnimateShutterInAndOut; it is replaced on
        /// every call and is not cleared after being killed.
        /// </summary>
        private Tween animatorCameraShutterTween;

		#endregion
		
        public void Initialize()
        {
            HideShutterImmediately();
        }
        
        #region Monobehaviour

        private void OnDestroy()
        {
            TryKillCameraShutterTween();
        }

		#endregion
		
		#region Public methods

		public void AnimateShutterInAndOut(Action OnShutterAnimatedIn, Action OnShutterAnimatedOut)
		{
			TryKillCameraShutterTween();

            // The fade-in starts from the current alpha rather than from 0, so a restart in the
            // middle of a fade carries on without a visible jump.
            float logoShutterCurrentA = svgShutter.color.a;
			Sequence animatorCameraShutterSequence = DOTween.Sequence();
			Tweener flashScreenShowShutterTweener = DOVirtual.Float(logoShutterCurrentA, 1f, 0.35f, UpdateSvgShutterAlpha)
										.SetEase(Ease.InOutCubic);
			Tweener flashScreenFinalShowShutterTweener = DOVirtual.Float(1f, 0f, 0.35f, UpdateSvgShutterAlpha)
										.SetEase(Ease.InOutCubic);				
			
            // Timeline: fade in 0.35s, then the "in" callback, then a 0.1s hold, then fade out
            // 0.35s, then the "out" callback, about 0.8s in total when starting from alpha 0.
            animatorCameraShutterSequence.Append(flashScreenShowShutterTweener);
			// Either callback may be null; a null one is simply left out of the sequence.
			if (OnShutterAnimatedIn != null)
			{
				animatorCameraShutterSequence.AppendCallback(() =>
				{
					OnShutterAnimatedIn();
				});
			}

			animatorCameraShutterSequence.AppendInterval(0.1f);
			animatorCameraShutterSequence.Append(flashScreenFinalShowShutterTweener);
			if (OnShutterAnimatedOut != null)
			{
				animatorCameraShutterSequence.AppendCallback(() =>
				{
					OnShutterAnimatedOut();
				});
			}

			animatorCameraShutterTween = animatorCameraShutterSequence;
		}

        private void UpdateSvgShutterAlpha(float alpha)
        {
            // This replaces any tint set on the renderer with pure white at the given alpha.
            shutterCurrentColor = new Color(1f, 1f, 1f, alpha);
            svgShutter.color = shutterCurrentColor;
        }
        
        public void HideShutterImmediately()
        {
            TryKillCameraShutterTween();
            UpdateSvgShutterAlpha(0);
        }
        
        private void TryKillCameraShutterTween()
        {
            if (animatorCameraShutterTween != null)
            {
                animatorCameraShutterTween.Kill();
            }
        }

		#endregion
	}
}
