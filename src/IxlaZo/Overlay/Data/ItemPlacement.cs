/*
 * Plain x and y position of an item, held as two floats.
 */
namespace IxlaZo.Overlay.Data
{
    public struct ItemPlacement
    {
        public float x;
        public float y;

        public ItemPlacement(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
