/*
 * Caches loaded sprites by image ID and shares a single in-flight load among all UI images that
 * ask for the same ID. A cache hit sets the content at once. A miss registers the client and flags
 * the load as started, and if no load for that ID is running yet, it asks the sprite loader. The
 * loader's result is then passed to each registered client whose ID matches.
 */
using System.Collections.Generic;
using System.Linq;
using IxlaZo.Overlay.Data;

namespace IxlaZo.Overlay.UI
{

    public class ItemImageLoader
    {
        private readonly ISpriteLoader _spriteLoader;
        private readonly List<ImageData> _loadedImages = new List<ImageData>();
        private readonly List<IUIImage> _clients = new List<IUIImage>();
        private readonly List<string> _loadingImages = new List<string>();

        public ItemImageLoader(ISpriteLoader spriteLoader)
        {
            _spriteLoader = spriteLoader;
        }
        public void LoadImageFor(IUIImage client)
        {
            ImageData imageData = GetCachedImage(client.ImageID);
            if (imageData != null)
            {
                // Cache hits skip both InformLoadStarted and InformLoadEnded.
                client.ImageContent = imageData.ImageContent;
            }
            else
            {
                _clients.Add(client);
                client.InformLoadStarted();
                // Deduplicates requests: a second client asking for an ID that is already loading
                // only waits in _clients.
                if (!_loadingImages.Contains(client.ImageID))
                {
                    _loadingImages.Add(client.ImageID);
                    _spriteLoader.LoadSprite(client.ImageID).Then(HandleOnImageLoaded);
                }
            }
        }
        /// <summary>
        /// Caches the result, then gives the content to every waiting client with the same ID and
        /// tells each one that loading ended.
        /// </summary>
        private void HandleOnImageLoaded(ImageData imageData)
        {
            _loadedImages.Add(imageData);
            foreach (IUIImage client in _clients)
            {
                if (client.ImageID == imageData.ImageID)
                {
                    client.ImageContent = imageData.ImageContent;
                    client.InformLoadEnded();
                }
            }
        }
        private ImageData GetCachedImage(string imageID)
        {
            return _loadedImages.FirstOrDefault(image => image.ImageID == imageID);
        }
    }
}
