// Stand-in for DOTween's ease equations: maps a linear fraction 0..1 to the eased fraction.
using System;

namespace DG.Tweening
{
    internal static class EaseCurves
    {
        /// <summary>
        /// The Back eases always use this overshoot (times 1.525 for InOutBack). DOTween uses it
        /// only as the default and takes another value from SetEase's overshoot argument.
        /// </summary>
        private const float BackOvershoot = 1.70158f;
        private const float HalfPi = (float)(Math.PI / 2);
        private const float Pi = (float)Math.PI;

        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * HalfPi);
                case Ease.OutSine: return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine: return -((float)Math.Cos(Pi * t) - 1f) / 2f;
                case Ease.InQuad: return In(t, 2);
                case Ease.OutQuad: return Out(t, 2);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return In(t, 3);
                case Ease.OutCubic: return Out(t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return In(t, 4);
                case Ease.OutQuart: return Out(t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return In(t, 5);
                case Ease.OutQuint: return Out(t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1 - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc:
                    return t < 0.5f
                        ? (1f - (float)Math.Sqrt(1 - 4 * t * t)) / 2f
                        : ((float)Math.Sqrt(1 - (-2 * t + 2) * (-2 * t + 2)) + 1f) / 2f;
                case Ease.InElastic: return InElastic(t);
                case Ease.OutElastic: return 1f - InElastic(1f - t);
                case Ease.InOutElastic: return t < 0.5f ? InElastic(2 * t) / 2f : 1f - InElastic(2 - 2 * t) / 2f;
                case Ease.InBack: return InBack(t, BackOvershoot);
                case Ease.OutBack: return 1f - InBack(1f - t, BackOvershoot);
                case Ease.InOutBack:
                    return t < 0.5f ? InBack(2 * t, BackOvershoot * 1.525f) / 2f : 1f - InBack(2 - 2 * t, BackOvershoot * 1.525f) / 2f;
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2 * t)) / 2f : (1f + OutBounce(2 * t - 1)) / 2f;
                default: return Out(t, 2);
            }
        }

        private static float In(float t, int power)
        {
            return (float)Math.Pow(t, power);
        }

        private static float Out(float t, int power)
        {
            return 1f - (float)Math.Pow(1 - t, power);
        }

        private static float InOut(float t, int power)
        {
            return t < 0.5f ? (float)Math.Pow(2 * t, power) / 2f : 1f - (float)Math.Pow(2 - 2 * t, power) / 2f;
        }

        private static float InBack(float t, float overshoot)
        {
            return (overshoot + 1) * t * t * t - overshoot * t * t;
        }

        /// <summary>Amplitude 1, period 0.3 of the fraction.</summary>
        private static float InElastic(float t)
        {
            if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
            // The period and amplitude are fixed here, while DOTween's elastic eases take them
            // from SetEase's extra arguments.
            const float period = 0.3f;
            return -(float)(Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1 - period / 4) * (2 * Math.PI) / period));
        }

        private static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5 / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
