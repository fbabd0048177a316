/*
 * Gives a UI Image its own copy of a soft-alpha mask material and feeds the shader the sizes it
 * needs. SetMask runs from Initialize at runtime and from OnValidate in the editor. It sets the
 * mask texture and, when a sliced sprite is given, passes the sprite's borders as fractions of the
 * image rect and the rect as a fraction of the mask texture size. GreyOut and UnGreyOut set the
 * shader's _Grey value on that copy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DRATEREX.IAP.Overlay.Unity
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
            _image.material.SetFloat("_Grey", 1f);
            // The two toggles leave enabled as it was, while the disable and enable in between
            // make the Image redraw with the changed material.
            _image.enabled = !_image.enabled;
            _image.enabled = !_image.enabled;
        }

        public void UnGreyOut()
        {
            _image.material.SetFloat("_Grey", 0f);
            _image.enabled = !_image.enabled;
            _image.enabled = !_image.enabled;
        }

        void OnValidate()
        {
            _image = GetComponent<Image>();
            SetMask();
        }

        void SetMask()
        {
            if (Material == null)
                return;

            // The copy lets this Image hold its own values without changing the shared material
            // asset. Each call makes a new copy.
            _image.material = Instantiate(Material);

            if (MaskTexture != null)
                _image.material.SetTexture("_MaskTexture", MaskTexture);

            if (MaskSprite != null)
            {
                RectTransform rtr = GetComponent<RectTransform>();
                Vector2 originalSize = new Vector2(rtr.rect.width, rtr.rect.height);
                Vector4 border = MaskSprite.border;

                // Sprite borders are x left, y bottom, z right and w top, in pixels. For example,
                // a 20 px top border on a 200 px tall rect gives 0.1.
                float maskBorderWn = border.w/originalSize.y;
                float maskBorderXn = border.x/originalSize.x;
                float maskBorderZn = border.z/originalSize.x;
                float maskBorderYn = border.y/originalSize.y;

                _image.material.SetFloat("_MaskBorderW_On_MaskedImageSizeY", maskBorderWn);
                _image.material.SetFloat("_MaskBorderX_On_MaskedImageSizeX", maskBorderXn);
                _image.material.SetFloat("_MaskBorderZ_On_MaskedImageSizeX", maskBorderZn);
                _image.material.SetFloat("_MaskBorderY_On_MaskedImageSizeY", maskBorderYn);

                // Unity fills _TexelSize as 1/width, 1/height, width, height, so z and w are the
                // mask texture's pixel size. A 400 px wide rect over a 100 px mask gives 4.
                Vector4 maskTextureTexelSize = _image.material.GetVector("_MaskTexture_TexelSize");

                float maskedImageSizeXn = originalSize.x/maskTextureTexelSize.z;
                float maskedImageSizeYn = originalSize.y/maskTextureTexelSize.w;

                _image.material.SetFloat("_MaskedImageSizeX_On_MaskTextureTexelSizeZ", maskedImageSizeXn);
                _image.material.SetFloat("_MaskedImageSizeY_On_MaskTextureTexelSizeW", maskedImageSizeYn);
            }
        }
    }
}
