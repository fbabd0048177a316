/*
 * Loads image data by ID and delivers it through a promise.
 */
using IxlaZo.Promises;

namespace IxlaZo.Overlay.Data
{
	public interface ISpriteLoader
	{
		IPromise<ImageData> LoadSprite (string imageID);
	}
}
