using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace DRATEREX.Base.Tween
{
    public enum DPTweenEaseType
    {
        OutBack,
        InQuint
    }

    public static class DPTweenTransform
    {
        /// <summary>
        /// Scales the transform to the given scale in the given seconds; onComplete (may be null)
        /// runs at the end. The tween belongs to the transform, so its DPTweenObjManager stops it.
        /// </summary>
        public static void DPScale(Transform transform, Vector3 scale, float duration, DPTweenEaseType easeType, UnityAction onComplete)
        {
            Tweener tween = transform.DOScale(scale, duration).SetEase(easeType == DPTweenEaseType.OutBack ? Ease.OutBack : Ease.InQuint);
            if (onComplete != null)
            {
                tween.OnComplete(() => onComplete());
            }
        }
    }

    /// <summary>
    /// Put on an object whose tweens may be stopped together.
    /// </summary>
    public class DPTweenObjManager : MonoBehaviour
    {
        /// <summary>
        /// Stops every tween of this object; complete jumps each to its end first.
        /// </summary>
        public void StopAll(bool complete)
        {
            transform.DOKill(complete);
        }
    }
}
