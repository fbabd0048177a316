// Stand-in for DOTween's shortcut extensions: the DO... methods on Transform and components that
// src calls (move, scale, rotate, punch, shake, jump, path, camera size), and DOKill / DOComplete by target.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // ---- Move ----

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenFactory.Value(target, () => target.position, v => target.position = Snap(v, snapping), s => endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, () => target.position, v => target.position = v, 1, endValue, duration, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenFactory.Value(target, () => target.localPosition, v => target.localPosition = Snap(v, snapping), s => endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, () => target.localPosition, v => target.localPosition = v, 0, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, () => target.localPosition, v => target.localPosition = v, 1, endValue, duration, snapping);
        }

        // ---- Scale ----

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenFactory.Value(target, () => target.localScale, v => target.localScale = v, s => endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.localScale, v => target.localScale = v, 1, endValue, duration, false);
        }

        // ---- Rotate ----

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, false, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, true, endValue, duration, mode);
        }

        // ---- Punch, shake, jump ----

        /// <summary>Swings the local position towards punch and back, vibrato times, dying out; elasticity (0..1) sets how far it swings past the start.</summary>
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            CoreTweener t = new CoreTweener(target, duration);
            t.setup = () => start = target.localPosition;
            t.apply = (e, loop) => target.localPosition = Snap(start + punch * PunchWave(e, vibrato, elasticity), snapping);
            return t;
        }

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 start = Vector3.zero;
            CoreTweener t = new CoreTweener(target, duration);
            t.setup = () => start = target.localEulerAngles;
            t.apply = (e, loop) => target.localRotation = Quaternion.Euler(start + punch * PunchWave(e, vibrato, elasticity));
            return t;
        }

        /// <summary>Shakes the local scale vibrato times, each shake along the strength turned by a random angle up to randomness degrees, dying out.</summary>
        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f)
        {
            Vector3 start = Vector3.zero;
            Vector3[] shakes = new Vector3[Math.Max(1, vibrato)];
            CoreTweener t = new CoreTweener(target, duration);
            t.setup = () =>
            {
                start = target.localScale;
                for (int i = 0; i < shakes.Length; i++)
                {
                    shakes[i] = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-randomness, randomness)) * strength;
                }
            };
            t.apply = (e, loop) =>
            {
                float x = Mathf.Clamp01(e) * shakes.Length;
                int i = Math.Min(shakes.Length - 1, (int)x);
                target.localScale = start + shakes[i] * (Mathf.Sin((x - i) * Mathf.PI) * (1f - Mathf.Clamp01(e)));
            };
            return t;
        }

        /// <summary>Moves to endValue in numJumps hops, each jumpPower high; a Sequence, as the caller keeps it.</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            int jumps = Math.Max(1, numJumps);
            Vector3 start = Vector3.zero;
            CoreTweener hop = new CoreTweener(target, duration);
            hop.ease = Ease.Linear;
            hop.setup = () => start = target.position;
            hop.apply = (e, loop) =>
            {
                float f = e * jumps;
                f -= (float)Math.Floor(f);
                if (e >= 1f) f = 0f;
                target.position = Snap(Vector3.LerpUnclamped(start, endValue, e) + Vector3.up * (jumpPower * 4f * f * (1f - f)), snapping);
            };
            Sequence s = DOTween.Sequence();
            s.target = target;
            s.Append(hop);
            return s;
        }

        // ---- Path ----

        /// <summary>Moves the local position through the waypoints (starting where it is), at an even speed along the path.</summary>
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            return Path(target, true, path, duration, pathType, pathMode, resolution);
        }

        /// <summary>
        /// This method is internal here and fixes the path mode at Full3D and the resolution at 10.
        /// In DOTween, DOPath is a public extension that takes both as arguments, with these values
        /// as defaults.
        /// </summary>
        internal static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType)
        {
            return Path(target, false, path, duration, pathType, PathMode.Full3D, 10);
        }

        // ---- Camera ----

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return TweenFactory.Value(target, () => target.orthographicSize, v => target.orthographicSize = v, s => endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        // ---- By target ----

        /// <summary>Kills the tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in TweenManager.WithTarget(target))
            {
                t.Kill(complete);
                n++;
            }
            return n;
        }

        /// <summary>Completes the tweens whose target is this component; returns how many.</summary>
        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            int n = 0;
            foreach (Tween t in TweenManager.WithTarget(target))
            {
                if (t.loops < 0) continue;
                t.Complete(withCallbacks);
                n++;
            }
            return n;
        }

        // ---- Helpers ----

        private static Tweener Axis(Transform target, Func<Vector3> get, Action<Vector3> set, int axis, float endValue, float duration, bool snapping)
        {
            return TweenFactory.Value(target, () => get()[axis], v =>
            {
                Vector3 p = get();
                p[axis] = snapping ? (float)Math.Round(v) : v;
                set(p);
            }, s => endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        private static Tweener Rotate(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            Func<Quaternion> get = () => local ? target.localRotation : target.rotation;
            Action<Quaternion> set = q =>
            {
                if (local) target.localRotation = q;
                else target.rotation = q;
            };
            Quaternion startRotation = Quaternion.identity;
            Vector3 from = Vector3.zero, to = Vector3.zero;
            CoreTweener t = new CoreTweener(target, duration);
            t.setup = () =>
            {
                startRotation = get();
                from = startRotation.eulerAngles;
                to = endValue;
                if (mode == RotateMode.Fast)
                {
                    to = new Vector3(from.x + Mathf.DeltaAngle(from.x, endValue.x), from.y + Mathf.DeltaAngle(from.y, endValue.y), from.z + Mathf.DeltaAngle(from.z, endValue.z));
                }
            };
            t.apply = (e, loop) =>
            {
                float k = loop + e;
                if (mode == RotateMode.LocalAxisAdd) set(startRotation * Quaternion.Euler(endValue * k));
                else if (mode == RotateMode.WorldAxisAdd) set(Quaternion.Euler(endValue * k) * startRotation);
                else set(Quaternion.Euler(Vector3.LerpUnclamped(from, to, k)));
            };
            return t;
        }

        /// <summary>0 at both ends; half-waves towards the punch, the backward ones scaled by elasticity, dying out linearly.</summary>
        private static float PunchWave(float e, int vibrato, float elasticity)
        {
            e = Mathf.Clamp01(e);
            float wave = Mathf.Sin(e * Mathf.PI * (Math.Max(0, vibrato) + 1));
            if (wave < 0f) wave *= Mathf.Clamp01(elasticity);
            return wave * (1f - e);
        }

        private static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
        }

        private static Tweener Path(Transform target, bool local, Vector3[] waypoints, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            List<Vector3> points = new List<Vector3>();
            List<float> lengths = new List<float>();
            CoreTweener t = new CoreTweener(target, duration);
            t.setup = () =>
            {
                points.Clear();
                points.Add(local ? target.localPosition : target.position);
                points.AddRange(waypoints);
                lengths.Clear();
                lengths.Add(0f);
                int steps = Math.Max(1, resolution) * Math.Max(1, points.Count - 1);
                Vector3 last = points[0];
                for (int i = 1; i <= steps; i++)
                {
                    Vector3 p = PathPoint(points, pathType, (float)i / steps);
                    lengths.Add(lengths[i - 1] + Vector3.Distance(last, p));
                    last = p;
                }
            };
            t.apply = (e, loop) =>
            {
                float u = PathParameter(lengths, Mathf.Clamp01(e));
                Vector3 position = PathPoint(points, pathType, u);
                if (local) target.localPosition = position;
                else target.position = position;
                if (t.lookAhead > 0f && pathMode != PathMode.Ignore)
                {
                    Vector3 ahead = PathPoint(points, pathType, PathParameter(lengths, Mathf.Clamp01(e + t.lookAhead)));
                    Vector3 direction = local && target.parent != null ? target.parent.TransformDirection(ahead - position) : ahead - position;
                    if (direction.sqrMagnitude > 0f) target.rotation = Quaternion.LookRotation(direction);
                }
            };
            return t;
        }

        /// <summary>The path parameter (0..1, even per segment) at a fraction of the path's length.</summary>
        private static float PathParameter(List<float> lengths, float fraction)
        {
            int steps = lengths.Count - 1;
            float total = lengths[steps];
            if (steps <= 0 || total <= 0f) return fraction;
            float d = fraction * total;
            int i = lengths.BinarySearch(d);
            if (i >= 0) return (float)i / steps;
            i = ~i;
            if (i > steps) return 1f;
            float seg = lengths[i] - lengths[i - 1];
            return (i - 1 + (seg > 0f ? (d - lengths[i - 1]) / seg : 0f)) / steps;
        }

        private static Vector3 PathPoint(List<Vector3> points, PathType pathType, float u)
        {
            int segments = points.Count - 1;
            if (segments <= 0) return points[0];
            float x = Mathf.Clamp01(u) * segments;
            int i = Math.Min(segments - 1, (int)x);
            float f = x - i;
            Vector3 p1 = points[i], p2 = points[i + 1];
            if (pathType == PathType.Linear) return Vector3.LerpUnclamped(p1, p2, f);
            Vector3 p0 = i > 0 ? points[i - 1] : p1;
            Vector3 p3 = i + 2 <= segments ? points[i + 2] : p2;
            float f2 = f * f, f3 = f2 * f;
            return 0.5f * (2f * p1 + (p2 - p0) * f + (2f * p0 - 5f * p1 + 4f * p2 - p3) * f2 + (3f * p1 - p0 - 3f * p2 + p3) * f3);
        }
    }
}
