/*
 * Immutable pair of image content, held as an untyped object, and the ID that identifies it.
 */
namespace IxlaZo.Overlay.Data
{
    public class ImageData
    {
        public readonly object ImageContent;
        public readonly string ImageID;

        public ImageData(object imageContent, string imageID)
        {
            ImageContent = imageContent;
            ImageID = imageID;
        }
    }
}
