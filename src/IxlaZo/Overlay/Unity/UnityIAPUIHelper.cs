/*
 * Holds shared layout values: an 80-unit item gap, and a landscape test that counts a square
 * screen as portrait.
 */
using UnityEngine;

namespace IxlaZo.Overlay.Unity
{
    public static class UnityIAPUIHelper
    {
        public static readonly Vector2 GapBetweenItems = new Vector2(80f, 80f);
        
        public static bool IsLandscape()
        {
            return Screen.width > Screen.height;
        }
    }
}
