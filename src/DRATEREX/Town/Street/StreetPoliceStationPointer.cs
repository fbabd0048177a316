/*
 * Swings an object back and forth around its local Z axis, paused and resumed on request.
 */
using UnityEngine;
using DG.Tweening;

namespace DRATEREX.Town.Street
{
    public class StreetPoliceStationPointer : MonoBehaviour
    {
        [SerializeField] private float angle;
        [SerializeField] private float duration;
        private Tweener tween;

        private void OnDestroy()
        {
            if (tween != null)
            {
                tween.Kill();
            }
        }

        public void Play()
        {
            if (tween == null)
            {
                // The tween is built on the first Play only, and later calls resume it. Example:
                // angle 30 and duration 0.5 rotate the object to -30 degrees in half a second and
                // back, looping forever.
                tween = transform.DOLocalRotate(new Vector3(0f, 0f, -angle), duration).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
                return;
            }

            tween.Play();
        }

        public void Pause()
        {
            if (tween != null)
            {
                tween.Pause();
            }
        }
    }
}
