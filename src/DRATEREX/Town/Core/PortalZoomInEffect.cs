/*
 * Plays the portal entry effect. It hides the main UI and disables raycast input, then zooms and
 * moves the orthographic camera onto a point while a white overlay fades in, and finally calls
 * back. Awake and every focus change stop any zoom and restore the default camera, UI and
 * transparent overlay.
 */
using UnityEngine;
using SVGImporter;
using DG.Tweening;

namespace DRATEREX.Town.Core
{
    public class PortalZoomInEffect : MonoBehaviour
    {
        [SerializeField]
        private new Camera camera;
        [SerializeField]
        private SVGRenderer whiteScreen;

        private Sequence zoomSequence;

        private void Awake()
        {
            ResetToDefault();
        }

        private void OnApplicationFocus(bool isFocus)
        {
            // Killing without completing means a zoom cut short by a focus change never fires its
            // callback.
            TryKillSequence();
            ResetToDefault();
        }

        private void OnDestroy()
        {
            TryKillSequence();
        }

        private void TryKillSequence()
        {
            if (zoomSequence != null)
            {
                zoomSequence.Kill();
                zoomSequence = null;
            }
        }

        private void ResetToDefault()
        {
            MainUI.Instance.Show();

            whiteScreen.color = new Color(1f, 1f, 1f, 0f); ;
            // Re-enables the taps that ZoomToTarget disables for the duration of the zoom.
            camera.GetComponent<ZenvoRix.DPRaycastCamera>().enabled = true;

            // Fixed default framing that each zoom starts from.
            camera.transform.position = new Vector3(0, 0, -20);
            camera.orthographicSize = 12.3f;
        }

        public void ZoomToTarget(Vector2 target, TweenCallback onCompleteAction)
        {
            MainUI.Instance.Hide();
            camera.GetComponent<ZenvoRix.DPRaycastCamera>().enabled = false;

            zoomSequence = DOTween.Sequence();

            // The zoom to size 5 and the move both take 1 s from time 0. The white fade starts at
            // 0.3 s and lasts 0.7 s, so all three end together at 1 s.
            zoomSequence.Append(ZoomInCamera()).Join(MoveCameraToTarget(target)).Insert(0.3f, AnimateWhiteIn())
                .OnComplete(onCompleteAction);
        }

        private Tweener MoveCameraToTarget(Vector2 target)
        {
            var pos = camera.transform.position;
            pos.x = target.x;
            // Only x and y follow the target; the camera keeps its depth.
            pos.y = target.y;

            return camera.transform.DOMove(pos, 1.0f);
        }

        private Tweener ZoomInCamera()
        {
            return DOTween.To(GetCameraSize, SetCameraSize, 5.0f, 1.0f);
        }

        private float GetCameraSize()
        {
            return camera.orthographicSize;
        }

        private void SetCameraSize(float size)
        {
            camera.orthographicSize = size;
        }

        private Tweener AnimateWhiteIn()
        {
            // Runs when the sequence is built, so the renderer is enabled while still fully
            // transparent.
            whiteScreen.enabled = true;
            return DOTween.ToAlpha(GetWhiteScreenColor, SetWhiteScreenColor, 1f, 0.7f);
        }

        private Color GetWhiteScreenColor()
        {
            return whiteScreen.color;
        }

        private void SetWhiteScreenColor(Color backgroundColor)
        {
            whiteScreen.color = backgroundColor;
        }
    }
}
