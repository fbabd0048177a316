/*
 * Scales 0 to 255 channels to Unity's 0 to 1 range with full alpha; for example, 128 becomes about
 * 0.502.
 */
using UnityEngine;

namespace DRATEREX.IAP.Overlay.Unity
{
    public static class ColorConvertor
    {
        public static Color Convert(Data.Color color)
        {
            return new Color(color.r / 255f, color.g / 255f, color.b / 255f);
        }
    }
}
