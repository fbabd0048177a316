// Stand-in for DOTween Pro's components: DOTweenAnimation (one tween of its own transform set up in
// the inspector, which DotweenHelper pauses, restarts and kills) and DOTweenPath (waypoints and a
// duration, which SharedStreetCar reads; with autoPlay it moves its own transform along them).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum DOTweenAnimationType
    {
        Move,
        LocalMove,
        Rotate,
        LocalRotate,
        Scale
    }

    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType;
        public Vector3 endValueV3;
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool autoPlay = true;
        public bool autoKill = true;

        [NonSerialized]
        private Tween tween;

        private void Start()
        {
            if (autoPlay) CreateTween();
        }

        public void DOPause()
        {
            tween.Pause();
        }

        /// <summary>Plays from the start values again (creating the tween if it was never made).</summary>
        public void DORestart()
        {
            if (!tween.IsActive()) CreateTween();
            else tween.Restart();
        }

        public void DOKill()
        {
            tween.Kill();
            tween = null;
        }

        private void CreateTween()
        {
            switch (animationType)
            {
                case DOTweenAnimationType.Move: tween = transform.DOMove(endValueV3, duration); break;
                case DOTweenAnimationType.LocalMove: tween = transform.DOLocalMove(endValueV3, duration); break;
                case DOTweenAnimationType.Rotate: tween = transform.DORotate(endValueV3, duration); break;
                case DOTweenAnimationType.LocalRotate: tween = transform.DOLocalRotate(endValueV3, duration); break;
                default: tween = transform.DOScale(endValueV3, duration); break;
            }
            tween.SetEase(easeType).SetLoops(loops, loopType).SetDelay(delay);
            tween.autoKill = autoKill;
        }
    }

    public class DOTweenPath : MonoBehaviour
    {
        /// <summary>The waypoints, in world space.</summary>
        public List<Vector3> wps = new List<Vector3>();
        public float duration = 1f;
        public PathType pathType;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        /// <summary>Off unless the scene sets it, so a path kept only as data moves nothing.</summary>
        public bool autoPlay;

        private void Start()
        {
            if (autoPlay && wps.Count > 0)
            {
                transform.DOPath(wps.ToArray(), duration, pathType).SetEase(easeType).SetLoops(loops, loopType);
            }
        }
    }
}
