/*
 * Wraps a UI Image and the mask component on the same GameObject: content is set by assigning a
 * Sprite, and greying is handed to the mask. Initialize must run first, to fetch both components
 * and apply the mask.
 */
using IxlaZo.Overlay.UI;
using UnityEngine;
using UnityEngine.UI;

namespace IxlaZo.Overlay.Unity
{
    public class UnityImage : MonoBehaviour, IUIElement, IUIImage
    {
        private Image _image;
        private DRATEREX.IAP.Overlay.Unity.ImageMask _imageMask;

        public string ImageID { get; set; }
        
        public object ImageContent
        {
            // The value is cast to Sprite; any other type throws InvalidCastException.
            set { _image.sprite = (Sprite) value; }
        }

        public void Initialize()
        {
            _image = GetComponent<Image>();
            _imageMask = GetComponent<DRATEREX.IAP.Overlay.Unity.ImageMask>();

            _imageMask.Initialize();
        }

        public void GreyOut()
        {
            _imageMask.GreyOut();
        }

        public void UnGreyOut()
        {
            _imageMask.UnGreyOut();
        }

        public void InformLoadStarted()
        {
        }

        public void InformLoadEnded()
        {
        }
    }
}
