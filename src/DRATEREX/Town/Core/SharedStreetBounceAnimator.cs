/*
 * Makes the object's vertical scale pulse forever around its resting height, using a DOTween yo-yo
 * loop that is started on Start and killed on destroy.
 */
using UnityEngine;
using DG.Tweening;

namespace DRATEREX.Town.Core
{
    public class SharedStreetBounceAnimator : MonoBehaviour
    {
        [Range(1f, 1.1f)]
        [SerializeField] private float bounceFactor = 1.05f;
        [SerializeField] private float duration = 0.7f;

        private void Start()
        {
            // Starting at 2 minus the factor keeps the pulse centred on 1; with the default 1.05
            // the Y scale swings between 0.95 and 1.05.
            transform.localScale = new Vector3(1f, 2f - bounceFactor, 1f);
            transform.DOScaleY(bounceFactor, duration)
                .SetEase(Ease.Linear)
                .SetLoops(-1, LoopType.Yoyo);
        }

        private void OnDestroy()
        {
            // The loop is infinite, so it has to be killed here or the tween would go on targeting
            // the destroyed transform.
            transform.DOKill();
        }
    }
}
