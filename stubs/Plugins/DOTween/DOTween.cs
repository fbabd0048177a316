// Stand-in for DOTween's entry points (DOTween, DOVirtual) and its update loop: a hidden
// DontDestroyOnLoad object whose Update steps every playing top-level tween by the frame's time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenFactory.Value(null, () => getter(), v => setter(v), s => endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return TweenFactory.Value(null, () => getter(), v => setter(v), s => endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return TweenFactory.Value(null, () => getter(), v => setter(v), s => endValue, duration, TweenFactory.LerpColor);
        }

        /// <summary>Tweens only the alpha of a colour.</summary>
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return TweenFactory.Value(null, () => getter(), v => setter(v), s => new Color(s.r, s.g, s.b, endValue), duration, TweenFactory.LerpColor);
        }
    }

    public static class DOVirtual
    {
        /// <summary>Tweens a virtual float from one value to another, handing each value to the callback.</summary>
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            CoreTweener t = new CoreTweener(null, duration);
            t.apply = (e, loop) => onVirtualUpdate(from + (to - from) * (loop + e));
            return t;
        }

        /// <summary>Calls back once the delay has passed.</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback)
        {
            // Like every tween here, this is stepped by the scaled Time.deltaTime, so Unity's time
            // scale stretches the delay. DOTween's DelayedCall takes an ignoreTimeScale argument
            // that defaults to true.
            return DOTween.Sequence().AppendInterval(delay).OnComplete(callback);
        }
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenDriver driver;

        internal static void Add(Tween t)
        {
            if (driver == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                // The object is hidden from the hierarchy here, while DOTween's own [DOTween]
                // object shows under DontDestroyOnLoad in play mode.
                go.hideFlags = HideFlags.HideAndDontSave;
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenDriver>();
            }
            tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        internal static IEnumerable<Tween> WithTarget(object target)
        {
            return tweens.FindAll(t => t.active && target != null && Equals(t.target, target));
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.isPlaying && !t.isComplete)
                {
                    t.Goto(t.position + deltaTime * t.timeScale, true);
                }
                if (t.active && (t.TargetLost || (t.isComplete && t.autoKill)))
                {
                    t.DoKill();
                }
            }
        }

        internal static void Clear(DOTweenDriver owner)
        {
            if (driver != owner) return;
            foreach (Tween t in tweens)
            {
                t.active = false;
                t.isPlaying = false;
            }
            tweens.Clear();
        }
    }

    /// <summary>The hidden object that steps the tweens once a frame.</summary>
    internal sealed class DOTweenDriver : MonoBehaviour
    {
        private void Update()
        {
            TweenManager.Update(Time.deltaTime);
        }

        private void OnDestroy()
        {
            TweenManager.Clear(this);
        }
    }

    internal static class TweenFactory
    {
        /// <summary>A tweener from the value read at start-up to the end computed from it.</summary>
        internal static Tweener Value<T>(object target, Func<T> getter, Action<T> setter, Func<T, T> endFromStart, float duration, Func<T, T, float, T> lerp)
        {
            CoreTweener t = new CoreTweener(target, duration);
            T start = default(T), end = default(T);
            t.setup = () =>
            {
                start = getter();
                end = endFromStart(start);
            };
            t.apply = (e, loop) => setter(lerp(start, end, loop + e));
            return t;
        }

        internal static Color LerpColor(Color a, Color b, float t)
        {
            return a + (b - a) * t;
        }
    }
}
