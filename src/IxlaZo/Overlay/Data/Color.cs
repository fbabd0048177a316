/*
 * Plain RGB colour of three floats, used by labels, buttons, stickers and the backend data.
 */
namespace IxlaZo.Overlay.Data
{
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

}
