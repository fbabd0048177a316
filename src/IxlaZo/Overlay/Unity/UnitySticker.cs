/*
 * A badge made of a label and a background image. Assigning StickerData applies visibility, label
 * and background colour in that order, and hiding deactivates this GameObject itself. Initialize
 * takes the first UnityLabel and Image found from this object downward and initializes the label.
 * It must run before StickerData is set.
 */
using IxlaZo.Overlay.Data;
using IxlaZo.Overlay.UI;
using UnityEngine;
using UnityEngine.UI;

namespace IxlaZo.Overlay.Unity
{
    public class UnitySticker : MonoBehaviour, IUIElement, IUISticker
    {
        private StickerData _stickerData;
        private UnityLabel _stickerLabel;
        private Image _background;

        public StickerData StickerData
        {
            get { return _stickerData; }
            set
            {
                _stickerData = value;
                SetVisibility(value.IsEnable);
                SetLabel(value.LabelData);
                SetBackgroundColor(value.BackgroudColor);
            }
        }

        public void Initialize()
        {
            _stickerLabel = GetComponentInChildren<UnityLabel>();
            _stickerLabel.Initialize();
            _background = GetComponentInChildren<Image>();
        }

        private void SetVisibility(bool enable)
        {
            if (enable)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        private void SetLabel(LabelData labelData)
        {
            _stickerLabel.LabelData = labelData;
        }

        private void SetBackgroundColor(Data.Color color)
        {
            // Alpha is fixed at 1 because only r, g and b are passed.
            _background.color = new UnityEngine.Color(color.r, color.g, color.b);
        }
    }
}
