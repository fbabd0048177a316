/*
 * Builds a Color from hue, saturation and brightness by the usual HSL-to-RGB steps. The inputs are
 * clamped, and zero saturation gives a grey. Otherwise the bounds p and q are worked out, and each
 * channel is read from a hue ramp shifted by a third of the circle.
 */
using UnityEngine;

namespace ZenvoRix {

    public static class HSBColorModel {

        /// <summary>
        /// A colour from alpha (0-255), hue in degrees, saturation and brightness (0-1), where
        /// brightness 0.5 gives the pure hue, 0 black and 1 white.
        /// </summary>
        public static Color FromAhsb(int alpha, float hue, float saturation, float brightness) {
            float a = Mathf.Clamp(alpha, 0, 255) / 255f;
            saturation = Mathf.Clamp01(saturation);
            brightness = Mathf.Clamp01(brightness);

            if (saturation <= 0f) {
                return new Color(brightness, brightness, brightness, a);
            }

            // Wraps any hue, negative ones too, into 0-1: -90 becomes 270, which gives 0.75.
            float h = (hue % 360f + 360f) % 360f / 360f;
            float q = brightness < 0.5f ? brightness * (1f + saturation) : brightness + saturation - brightness * saturation;
            float p = 2f * brightness - q;

            // Example: hue 0, saturation 1 and brightness 0.5 give q 1 and p 0. That makes red 1
            // (t 1/3), green 0 (t 0) and blue 0.
            return new Color(HueToChannel(p, q, h + 1f / 3f), HueToChannel(p, q, h), HueToChannel(p, q, h - 1f / 3f), a);
        }

        private static float HueToChannel(float p, float q, float t) {
            if (t < 0f) {
                t += 1f;
            }
            if (t > 1f) {
                t -= 1f;
            }
            if (t < 1f / 6f) {
                return p + (q - p) * 6f * t;
            }
            if (t < 0.5f) {
                return q;
            }
            if (t < 2f / 3f) {
                return p + (q - p) * (2f / 3f - t) * 6f;
            }
            return p;
        }
    }
}
