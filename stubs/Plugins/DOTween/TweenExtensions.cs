// Stand-in for DOTween's tween settings (SetEase, SetLoops, SetDelay, callbacks...) and controls
// (Kill, Complete, Pause, Play, Restart, IsActive, IsPlaying). Settings return the tween for chaining.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.ease = ease;
                t.customEase = null;
            }
            return t;
        }

        /// <summary>Eases by a curve whose time and value run from 0 to 1.</summary>
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (t != null && animCurve != null) t.customEase = animCurve.Evaluate;
            return t;
        }

        /// <summary>Loops -1 means forever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && t.parent == null) t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && t.parent == null) t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.parent == null) t.delay = Math.Max(0f, delay);
            return t;
        }

        /// <summary>Turns the target towards the point this far ahead on the path (a fraction of it); 0 or less turns nothing.</summary>
        public static T SetLookAt<T>(this T t, float lookAhead) where T : Tweener
        {
            if (t != null) t.lookAhead = lookAhead;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        /// <summary>Called each time the tween starts or resumes playing, after its delay.</summary>
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onPlay = action;
            return t;
        }

        /// <summary>Called once, when the tween first starts after its delay.</summary>
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onStart = action;
            return t;
        }

        /// <summary>Called each time the tween moves.</summary>
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onUpdate = action;
            return t;
        }

        /// <summary>Called at the end of each loop.</summary>
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onStepComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onKill = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.Root.isPlaying && !t.isComplete;
        }

        /// <summary>Kills the tween; with complete, it first jumps to its end and completes. Nested tweens are killed with their Sequence only.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.parent != null) return;
            if (complete && t.loops >= 0) t.Goto(t.FullDuration, true);
            t.DoKill();
        }

        /// <summary>Jumps to the end; a tween that loops forever cannot complete.</summary>
        public static void Complete(this Tween t, bool withCallbacks = true)
        {
            if (t == null || !t.active || t.parent != null || t.loops < 0) return;
            t.Goto(t.FullDuration, withCallbacks);
            if (t.autoKill) t.DoKill();
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.parent == null) t.isPlaying = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.parent == null) t.DoPlay();
            return t;
        }

        /// <summary>Goes back to the start values and plays again, its delay included.</summary>
        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active || t.parent != null) return;
            t.Rewind();
            if (!includeDelay) t.position = t.delay;
            t.isPlaying = false;
            t.DoPlay();
        }
    }
}
