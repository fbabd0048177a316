/*
 * Loads images for a set of UI items one at a time, one load per LoadingInterval seconds through
 * the timer. A new set cancels the pending step of the previous one.
 */
using System.Collections.Generic;

namespace IxlaZo.Overlay.UI
{
    public class ImageLoaderFlow
    {

        /// <summary>
        /// Seconds between loads; for example, three items start loading at 0, 0.05 and 0.1
        /// seconds.
        /// </summary>
        private const float LoadingInterval = 0.05f;
        private readonly ItemImageLoader _imageLoader;
        private readonly ITimer _timer;
        /// <summary>
        /// A stack, so items load in the reverse of the order given: for A, B, C, item C loads
        /// first.
        /// </summary>
        private readonly Stack<IUIItem> _uiItems = new Stack<IUIItem>();
        private int _waitTaskID;

        public ImageLoaderFlow(ItemImageLoader imageLoader,ITimer timer)
        {
            _imageLoader = imageLoader;
            _timer = timer;
        }
        public void LoadFor(IEnumerable<IUIItem> items)
        {
            // A non-empty stack means a timer step is still scheduled, so that step is stopped
            // before the stack is replaced.
            if(IsLoading())
                _timer.Stop(_waitTaskID);

            _uiItems.Clear();
            foreach (var item in items)
            {
                _uiItems.Push(item);
            }
            LoadImageOneByOne();
        }
        private void LoadImageOneByOne()
        {
            if (_uiItems.Count > 0)
            {
                var item = _uiItems.Pop();
                _imageLoader.LoadImageFor(item.Image);
            }
            // Checked after the pop, so no timer is scheduled once the last item has started
            // loading.
            if(_uiItems.Count > 0)
                _waitTaskID = _timer.WaitSeconds(LoadingInterval,LoadImageOneByOne);
        }
        private bool IsLoading()
        {
            return _uiItems.Count > 0;
        }
    }
}
