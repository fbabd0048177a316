/*
 * Gives a UI Image its own copy of a mask material and feeds that shader what it needs for a soft,
 * optionally sliced alpha mask, plus a grey switch. Initialize, or OnValidate in the editor,
 * fetches the sibling Image and runs SetMask. GreyOut and UnGreyOut then write a float on the
 * material SetMask installed. Initialize must run before the grey methods, since they read _image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IxlaZo.Overlay.Unity
{
    public class ImageMask : MonoBehaviour
    {
        
        public Material Material;
        [Tooltip("Texture to be used to do the soft alpha")]
        public Texture2D MaskTexture;
        [Tooltip("Sprite used for sliced soft alpha. Usually identical to the mask texture")]
        public Sprite MaskSprite;

        private Image _image;
        
        public void Initialize()
        {
            _image = GetComponent<Image>();
            SetMask();
        }

        public void GreyOut()
        {
            // Sets _Grey to 1. Flipping enabled twice leaves the Image in its prior state but
            // cycles it through disable and enable, which marks the graphic for rebuild so the new
            // value shows.
            _image.material.SetFloat("_Grey", 1f);
            _image.enabled = !_image.enabled;
            _image.enabled = !_image.enabled;
        }

        public void UnGreyOut()
        {
            // Uses the same refresh cycle as GreyOut, with _Grey set back to 0.
            _image.material.SetFloat("_Grey", 0f);
            _image.enabled = !_image.enabled;
            _image.enabled = !_image.enabled;
        }

        private void OnValidate()
        {
            // Runs in the editor when inspector values change, so the mask settings apply without
            // entering play mode.
            _image = GetComponent<Image>();
            SetMask();
        }
        
        private void SetMask()
        {
            // Without a material nothing is applied, and the Image keeps its current material,
            // which the grey methods then write to.
            if (Material == null)
            {
                return;
            }
            
            // Instantiate copies the asset, so each Image owns its material and the values set
            // below do not reach other Images that share the same Material.
            _image.material = Instantiate(Material);
            
            
            if (MaskTexture != null)
            {
                _image.material.SetTexture("_MaskTexture", MaskTexture);
            }
            
            if (MaskSprite != null)
            {
                RectTransform maskedImageRectangle = GetComponent<RectTransform> ();
                Vector2 maskedImageSizeInPixels = new Vector2(maskedImageRectangle.rect.width, maskedImageRectangle.rect.height);
 
                // Sprite.border holds left, bottom, right and top in pixels as x, y, z and w. Each
                // is divided by the matching rect dimension: a left border of 20 on a 200-wide
                // rect gives 0.1.
                Vector4 maskBorders = MaskSprite.border;
                float maskBorderW_On_MaskedImageSizeY = maskBorders.w / maskedImageSizeInPixels.y;
                float maskBorderX_On_MaskedImageSizeX = maskBorders.x / maskedImageSizeInPixels.x;
                float maskBorderZ_On_MaskedImageSizeX = maskBorders.z / maskedImageSizeInPixels.x;
                float maskBorderY_On_MaskedImageSizeY = maskBorders.y / maskedImageSizeInPixels.y;
                
                _image.material.SetFloat ("_MaskBorderW_On_MaskedImageSizeY", maskBorderW_On_MaskedImageSizeY);
                _image.material.SetFloat ("_MaskBorderX_On_MaskedImageSizeX", maskBorderX_On_MaskedImageSizeX);
                _image.material.SetFloat ("_MaskBorderZ_On_MaskedImageSizeX", maskBorderZ_On_MaskedImageSizeX);
                _image.material.SetFloat ("_MaskBorderY_On_MaskedImageSizeY", maskBorderY_On_MaskedImageSizeY);
                
                
                // By the Unity texel-size convention, z and w hold the mask texture's width and
                // height in pixels. A 400-wide rect over a 200-wide texture gives 2.
                Vector4 maskTexelSizes = _image.material.GetVector ("_MaskTexture_TexelSize");
                float maskedImageSizeX_On_MaskTextureTexelSizeZ = maskedImageSizeInPixels.x / maskTexelSizes.z;
                float maskedImageSizeY_On_MaskTextureTexelSizeW = maskedImageSizeInPixels.y / maskTexelSizes.w;
                
                _image.material.SetFloat ("_MaskedImageSizeX_On_MaskTextureTexelSizeZ", maskedImageSizeX_On_MaskTextureTexelSizeZ);
                _image.material.SetFloat ("_MaskedImageSizeY_On_MaskTextureTexelSizeW", maskedImageSizeY_On_MaskTextureTexelSizeW);
            }
        }
    }
}
