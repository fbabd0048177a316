/*
 * Moves one camera, animatorCamera, between three reference cameras by copying their orthographic
 * size and world position, either over time or at once. Each move first kills the previous camera
 * tween, so only one runs at a time. Initialize snaps the camera to the first reference, and
 * OnDestroy kills any running tween.
 */
using UnityEngine;
using DG.Tweening;

using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class StartSceneAnimatorCamera : MonoBehaviour, IInitializeable
    {
        [SerializeField]
        private Camera animatorCamera;
        [SerializeField]
        private Camera cameraPosition01;
        [SerializeField]
        private Camera cameraPosition02;
        [SerializeField]
        private Camera cameraPosition03;

        private Tween animatorCameraTween;

        #region proeprties
        public Camera CameraPosition01
        {
            get
            {
                return cameraPosition01;
            }
        }

        public Camera CameraPosition02
        {
            get
            {
                return cameraPosition02;
            }
        }

        public Camera CameraPosition03
        {
            get
            {
                return cameraPosition03;
            }
        }
        #endregion

        #region init
        public void Initialize()
        {
            MoveCameraToPositionImmediately(cameraPosition01);
        }
        #endregion

        #region animation management
        private void OnDestroy()
        {
            TryKillCameraTween();
        }
        #endregion

        /// <summary>
        /// The sequence waits for delay, then tweens size and position together over duration with
        /// InOutSine. With delay 0.5 and duration 1, the move ends 1.5 seconds after the call. The
        /// sequence does not loop.
        /// </summary>
        public void MoveCameraToPosition(Camera cameraPosition, float duration, float delay = 0f)
        {
            TryKillCameraTween();

            Sequence sequence = DOTween.Sequence();
            Tweener tweener = animatorCamera.DOOrthoSize(cameraPosition.orthographicSize, duration).SetEase(Ease.InOutSine);
            Tweener tweener01 = animatorCamera.transform.DOMove(cameraPosition.transform.position, duration).SetEase(Ease.InOutSine);

            sequence.AppendInterval(delay);
            sequence.Append(tweener);
            sequence.Join(tweener01);

            animatorCameraTween = sequence;
        }

        public void MoveCameraToPositionImmediately(Camera cameraPosition)
        {
            // Killing first keeps a running move from overwriting the snapped values on later
            // frames.
            TryKillCameraTween();

            animatorCamera.orthographicSize = cameraPosition.orthographicSize;
            animatorCamera.transform.position = cameraPosition.transform.position;
        }

        private void TryKillCameraTween()
        {
            if (animatorCameraTween != null)
            {
                animatorCameraTween.Kill();
            }
        }
    }
}
