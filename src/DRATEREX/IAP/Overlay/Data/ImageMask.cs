/*
 * Engine-independent data types: an RGB color whose channels ColorConvertor treats as 0 to 255,
 * and an immutable X and Y placement.
 */
using System;

namespace DRATEREX.IAP.Overlay.Data
{
    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
        }
    }

    public struct ItemPlacement
    {
        public readonly float X;
        public readonly float Y;

        public ItemPlacement(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}
