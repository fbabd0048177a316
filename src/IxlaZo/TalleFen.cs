using System;
using DG.Tweening;
using UnityEngine;

namespace IxlaZo
{
    /// <summary>
    /// A running move of a RectTransform towards a world position (see TorraNex), eased with one of
    /// the overlay's eases. It plays over the following frames until it ends or is killed.
    /// </summary>
    public class TalleFen
    {
        private readonly Tweener _tween;

        internal TalleFen(Tweener tween)
        {
            _tween = tween;
        }

        public TalleFen Ease(Ease ease)
        {
            switch (ease)
            {
                case IxlaZo.Ease.CubicOut:
                    _tween.SetEase(DG.Tweening.Ease.OutCubic);
                    break;
                case IxlaZo.Ease.CubicInOut:
                    _tween.SetEase(DG.Tweening.Ease.InOutCubic);
                    break;
                default:
                    _tween.SetEase(DG.Tweening.Ease.InCubic);
                    break;
            }
            return this;
        }

        /// <summary>
        /// The callback runs once the move reaches its target; a null callback is allowed.
        /// </summary>
        public TalleFen OnComplete(Action callback)
        {
            _tween.OnComplete(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
            return this;
        }

        /// <summary>
        /// Stops the move where it is, without its completion callback.
        /// </summary>
        public void Kill()
        {
            _tween.Kill();
        }
    }

    public static class TalleFenExtensions
    {
        /// <summary>
        /// Moves the transform to the world position in the given seconds.
        /// </summary>
        public static TalleFen TorraNex(this RectTransform target, Vector3 position, float duration)
        {
            return new TalleFen(target.DOMove(position, duration));
        }
    }
}
