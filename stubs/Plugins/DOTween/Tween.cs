// Stand-in for DOTween's tween types (Tween, Tweener, Sequence) and callback delegates. A tween has
// a timeline: its delay, then its loops; Goto moves it along that timeline, renders its target and
// fires its callbacks. Top-level tweens are stepped each frame by TweenManager; nested ones by
// their Sequence.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class Tween
    {
        /// <summary>Speed factor of this tween (1 = normal).</summary>
        public float timeScale = 1f;

        internal object target;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal Func<float, float> customEase;
        internal bool autoKill = true;
        /// <summary>
        /// Unlike DOTween, there are no OnPause, OnRewind or OnWaypointChange callbacks, so pausing
        /// and rewinding a tween in this stub fire nothing.
        /// </summary>
        internal TweenCallback onStart, onPlay, onUpdate, onComplete, onKill, onStepComplete;

        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal Sequence parent;
        /// <summary>Position on the timeline, delay included.</summary>
        internal float position;
        private bool started;
        private bool playedOnce;
        private bool fresh = true;

        internal abstract float Duration { get; }

        internal abstract void Startup();

        /// <summary>Renders one loop from local time <paramref name="from"/> to <paramref name="to"/> (0..Duration).</summary>
        internal abstract void Render(float from, float to, int loop, bool includeStart, bool callbacks);

        internal abstract bool TargetLost { get; }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : delay + Duration * loops; }
        }

        internal float Eased(float fraction)
        {
            return customEase != null ? customEase(fraction) : EaseCurves.Evaluate(ease, fraction);
        }

        internal Tween Root
        {
            get { return parent == null ? this : parent.Root; }
        }

        internal void Goto(float to, bool callbacks)
        {
            float from = position;
            to = Math.Max(0f, Math.Min(to, FullDuration));
            position = to;
            if (to >= from)
            {
                Forward(from, to, callbacks);
            }
            else
            {
                Backward(from, to);
            }
        }

        private int LoopAt(float local)
        {
            float d = Duration;
            if (d <= 0f) return 0;
            int l = (int)Math.Floor(local / d);
            if (loops > 0 && l >= loops) l = loops - 1;
            return Math.Max(0, l);
        }

        private void RenderLoop(int loop, float from, float to, bool includeStart, bool callbacks)
        {
            float d = Duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                Render(d - from, d - to, loop, includeStart, callbacks);
            }
            else
            {
                Render(from, to, loop, includeStart, callbacks);
            }
        }

        private void Forward(float from, float to, bool callbacks)
        {
            float a = from - delay, b = to - delay;
            if (b < 0f) return;
            bool includeStart = fresh || a < 0f;
            fresh = false;
            if (a < 0f) a = 0f;
            if (!started)
            {
                started = true;
                Startup();
                if (callbacks && onStart != null) onStart();
            }
            if (!playedOnce)
            {
                playedOnce = true;
                if (callbacks && onPlay != null) onPlay();
            }
            float d = Duration;
            int la = LoopAt(a), lb = LoopAt(b);
            for (int l = la; l <= lb && active; l++)
            {
                bool newLoop = l > la;
                if (newLoop && loopType != LoopType.Yoyo)
                {
                    Render(d, 0f, l - 1, false, false);
                }
                float s = newLoop ? 0f : a - l * d;
                float e = l == lb ? b - l * d : d;
                RenderLoop(l, s, e, includeStart || newLoop, callbacks);
                if (callbacks && onStepComplete != null && d > 0f && (l + 1) * d <= b && (l + 1) * d > a)
                {
                    onStepComplete();
                }
            }
            if (callbacks && onUpdate != null) onUpdate();
            if (loops >= 0 && to >= FullDuration && !isComplete)
            {
                isComplete = true;
                if (callbacks && onComplete != null) onComplete();
            }
        }

        private void Backward(float from, float to)
        {
            isComplete = false;
            if (!started) return;
            float a = from - delay, b = Math.Max(0f, to - delay);
            if (a < 0f) return;
            float d = Duration;
            int la = LoopAt(a), lb = LoopAt(b);
            for (int l = la; l >= lb; l--)
            {
                float s = l == la ? a - l * d : d;
                float e = l == lb ? b - l * d : 0f;
                if (l < la && loopType != LoopType.Yoyo)
                {
                    Render(0f, d, l, false, false);
                }
                RenderLoop(l, s, e, false, false);
            }
            if (to - delay <= 0f)
            {
                fresh = true;
            }
        }

        /// <summary>Goes back to the start of the timeline, rendering the start values.</summary>
        internal void Rewind()
        {
            Goto(0f, false);
            position = 0f;
            isComplete = false;
            playedOnce = false;
            fresh = true;
        }

        internal void DoKill()
        {
            if (!active) return;
            active = false;
            isPlaying = false;
            TweenManager.Remove(this);
            KillNested();
            if (onKill != null) onKill();
        }

        internal virtual void KillNested()
        {
        }

        internal void DoPlay()
        {
            if (!active || isPlaying) return;
            isPlaying = true;
            if (playedOnce && !isComplete && onPlay != null) onPlay();
        }
    }

    public abstract class Tweener : Tween
    {
        /// <summary>
        /// This stub keeps the look-ahead on every Tweener, and SetLookAt sets it on any Tweener,
        /// while DOTween offers SetLookAt with a look-ahead only on path tweens.
        /// </summary>
        internal float lookAhead = -1f;

        internal Tweener()
        {
            ease = Ease.OutQuad;
        }
    }

    /// <summary>A tweener built from a start-up (which reads the start value) and an apply of the eased fraction.</summary>
    internal sealed class CoreTweener : Tweener
    {
        private readonly float duration;
        private readonly UnityEngine.Object unityTarget;
        internal Action setup;
        internal Action<float, int> apply;
        private bool lost;

        internal CoreTweener(object target, float duration)
        {
            this.target = target;
            this.duration = Math.Max(0f, duration);
            unityTarget = target as UnityEngine.Object;
            TweenManager.Add(this);
        }

        internal override float Duration
        {
            get { return duration; }
        }

        internal override bool TargetLost
        {
            get { return lost; }
        }

        internal override void Startup()
        {
            if (CheckTarget() && setup != null) setup();
        }

        internal override void Render(float from, float to, int loop, bool includeStart, bool callbacks)
        {
            if (!CheckTarget()) return;
            float fraction = duration > 0f ? Math.Max(0f, Math.Min(1f, to / duration)) : 1f;
            apply(Eased(fraction), loopType == LoopType.Incremental ? loop : 0);
        }

        private bool CheckTarget()
        {
            if (!ReferenceEquals(unityTarget, null) && unityTarget == null) lost = true;
            return !lost;
        }
    }

    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;
        }

        private readonly List<Item> items = new List<Item>();
        private float duration;
        private float lastStart;

        internal Sequence()
        {
            ease = Ease.Linear;
            TweenManager.Add(this);
        }

        internal override float Duration
        {
            get { return duration; }
        }

        internal override bool TargetLost
        {
            get { return items.Exists(i => i.tween != null && i.tween.TargetLost); }
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(lastStart, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            if (t == null || !t.active || t.parent != null || t == this) return this;
            TweenManager.Remove(t);
            t.parent = this;
            if (t.loops < 0) t.loops = 1;
            items.Add(new Item { start = atPosition, tween = t });
            lastStart = atPosition;
            duration = Math.Max(duration, atPosition + t.FullDuration);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            if (callback != null) items.Add(new Item { start = duration, callback = callback });
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += Math.Max(0f, interval);
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void Render(float from, float to, int loop, bool includeStart, bool callbacks)
        {
            if (duration > 0f)
            {
                from = Eased(from / duration) * duration;
                to = Eased(to / duration) * duration;
            }
            if (to >= from)
            {
                foreach (Item item in items.ToArray())
                {
                    if (!active) return;
                    if (item.callback != null)
                    {
                        if (callbacks && (item.start > from || (includeStart && item.start >= from)) && item.start <= to) item.callback();
                        continue;
                    }
                    float end = item.start + item.tween.FullDuration;
                    if (to >= item.start && (from < end || (includeStart && from <= end))) item.tween.Goto(to - item.start, callbacks);
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    Item item = items[i];
                    if (item.tween == null) continue;
                    float end = item.start + item.tween.FullDuration;
                    if (from >= item.start && to <= end) item.tween.Goto(to - item.start, false);
                }
            }
        }

        internal override void KillNested()
        {
            foreach (Item item in items)
            {
                if (item.tween != null && item.tween.active)
                {
                    item.tween.active = false;
                    item.tween.isPlaying = false;
                    item.tween.KillNested();
                }
            }
        }
    }
}
