/*
 * Loads sprites asynchronously from Resources under IAP/Images/. Each load resolves its
 * UnityPromise with an ImageData holding the loaded asset and the ID. The asset is null if no
 * sprite exists at that path.
 */
using System.Collections;
using System.Collections.Generic;
using IxlaZo.Overlay.Data;
using IxlaZo.Promises;
using JetBrains.Annotations;
using UnityEngine;

namespace IxlaZo.Overlay.Unity {
    [UsedImplicitly]
    public class SpriteLoader: ISpriteLoader {
        private const string ImagesPath = "IAP/Images/";

        private readonly Dictionary<string, UnityPromise<ImageData>> _promises =
            new Dictionary<string, UnityPromise<ImageData>>();
        
        public IPromise<ImageData> LoadSprite(string imageID) {
            var promise = new UnityPromise<ImageData>(LoadAsynchronousResource(imageID));
            // Promises are keyed by image ID so the coroutine can find its own. Dictionary.Add
            // throws ArgumentException when the same ID is requested twice on one loader.
            _promises.Add(imageID, promise);
            return promise;
        }

        private IEnumerator LoadAsynchronousResource(string imageID) {
            var request = Resources.LoadAsync(ImagesPath + imageID, typeof(Sprite));
            while (!request.isDone) {
                yield return null;
            }

            _promises[imageID].Result = new ImageData(request.asset, imageID);
        }
    }
}
