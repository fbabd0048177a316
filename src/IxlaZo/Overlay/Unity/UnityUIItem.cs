/*
 * One shop item card. It exposes its serialized title, description, buy button, image and sticker
 * through UI interfaces, and places itself on a grid when Placement is set. Greying swaps those
 * colours to a serialized grey and hides the sticker. The normal colours and sticker state are
 * saved once on the first GreyOut, then restored and discarded by UnGreyOut. Recycle hides and
 * un-greys the card, so a reused card starts with its normal look.
 */
using IxlaZo.Overlay.Data;
using IxlaZo.Overlay.UI;
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;

namespace IxlaZo.Overlay.Unity
{
    public class UnityUIItem : MonoBehaviour, IUIElement, IUIItem
    {
        [SerializeField]
        private ItemSize _itemSize;
        [SerializeField]
        private UnityLabel _title;
        [SerializeField]
        private UnityLabel _description;
        [SerializeField]
        private UnityButton _button;
        [SerializeField]
        private UnityImage _image;
        [SerializeField]
        private UnitySticker _sticker;
        [SerializeField]
        private Color _greyColor;

        /// <summary>
        /// Anchored position of grid cell (0, 0) in each orientation.
        /// </summary>
        private static readonly Vector2 StartingPlacementLandscape = new Vector2(0f, 630f);
        private static readonly Vector2 StartingPlacementPortrait = new Vector2(-580f, 330f);
        
        private ItemPlacement _placement;
        private bool _greyedOut;
        private RectTransform _rectTransform;
        
        private Data.Color _normalButtonColor;
        private Data.Color _normalTitleColor;
        private Data.Color _normalDescriptionColor;
        /// <summary>
        /// Sticker visibility saved before greying, which UnGreyOut brings back.
        /// </summary>
        private bool _stickerEnabled;
        /// <summary>
        /// True from the GreyOut that saves the normal colours until UnGreyOut restores them.
        /// Otherwise, UnGreyOut restores only the image.
        /// </summary>
        private bool _hasBackedUpValues;

        public string ID { get; set; }

        public ItemSize ItemSize
        {
            get { return _itemSize; }
        }

        public IUILabel Title
        {
            get { return _title; }
        }

        public IUILabel Description
        {
            get { return _description; }
        }

        public IUIButton BuyButton
        {
            get { return _button; }
        }

        public IUIImage Image
        {
            get { return _image; }
        }

        public IUISticker Sticker
        {
            get { return _sticker; }
        }

        public ItemPlacement Placement
        {
            set
            {
                _placement = value;
                // Assigning a placement also shows the card, so a recycled card becomes visible
                // again once it is placed.
                gameObject.SetActive(true);
                UpdateUIPlacement();
            }
            get { return _placement; }
        }

        public bool GreyedOut
        {
            set
            {
                _greyedOut = value;
                // Runs GreyOut or UnGreyOut on every assignment, even with an unchanged value. The
                // backup flag stops repeated greying from saving grey as the normal colours.
                if (_greyedOut)
                {
                    GreyOut();
                }
                else
                {
                    UnGreyOut();
                }
            }
            get { return _greyedOut; }
        }

        /// <summary>
        /// Initializes each child element; the labels need this before any text or colour is
        /// assigned.
        /// </summary>
        public void Initialize()
        {
            BuyButton.Initialize();
            Title.Initialize();
            Description.Initialize();
            Image.Initialize();
            Sticker.Initialize();
        }

        private void GreyOut()
        {
            _image.GreyOut();
            var grey = new Data.Color(_greyColor.r, _greyColor.g, _greyColor.b);
            // The backup must come before the grey writes below, or the saved colours would
            // already be grey.
            if (!_hasBackedUpValues)
            {
                BackupValues();
            }
            SetBuyButtonColor(grey);
            SetTitleColor(grey);
            SetDescriptionColor(grey);
            EnableSticker(false);
        }
        
        private void UnGreyOut()
        {
            _image.UnGreyOut();
            // An item that is not greyed has no saved colours, so only the image mask is reset.
            if (!_hasBackedUpValues)
            {
                return;
            }
            SetBuyButtonColor(_normalButtonColor);
            SetTitleColor(_normalTitleColor);
            SetDescriptionColor(_normalDescriptionColor);
            EnableSticker(_stickerEnabled);
            // Clearing the flag lets the next GreyOut save fresh colours, which may have changed
            // since.
            _hasBackedUpValues = false;
        }

        private void BackupValues()
        {
            _normalDescriptionColor = Description.LabelData.TextColor;
            _normalTitleColor = Title.LabelData.TextColor;
            _normalButtonColor = BuyButton.ButtonData.BackgroundColor;
            _stickerEnabled = Sticker.StickerData.IsEnable;
            _hasBackedUpValues = true;
        }
        
        private void EnableSticker(bool isEnabled)
        {
            // Assigning a new StickerData, with colour and label copied, makes the sticker's
            // setter reapply all three fields.
            Sticker.StickerData = new StickerData
            {
                BackgroudColor = Sticker.StickerData.BackgroudColor,
                LabelData = Sticker.StickerData.LabelData,
                IsEnable = isEnabled
            };
        }

        private void SetBuyButtonColor(Data.Color color)
        {
            // Only the background colour changes; the button's label is carried over.
            BuyButton.ButtonData = new ButtonData
            {
                BackgroundColor = color,
                LabelData = BuyButton.ButtonData.LabelData
            };
        }

        private void SetTitleColor(Data.Color color)
        {
            // Text is kept and only the colour is replaced, and the same holds for the description
            // below.
            Title.LabelData = new LabelData()
            {
                TextColor = color,
                Text = Title.LabelData.Text
            };
        }

        private void SetDescriptionColor(Data.Color color)
        {
            Description.LabelData = new LabelData()
            {
                TextColor = color,
                Text = Description.LabelData.Text
            };
        }

        public void Recycle()
        {
            // Deactivated first. Setting GreyedOut to false then restores any saved colours, so
            // the card is back to normal before reuse.
            gameObject.SetActive(false);
            GreyedOut = false;
        }
        
        private void UpdateUIPlacement()
        {
            // Cached lazily, because Placement can be assigned before anything else has run.
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }
            
            var ownSize = _rectTransform.sizeDelta;
            var startingEdges = UnityIAPUIHelper.IsLandscape() ? StartingPlacementLandscape : StartingPlacementPortrait;
            var gapBetweenItems = UnityIAPUIHelper.GapBetweenItems;
            // The step per cell is the card's own size plus the gap. In landscape, with size (300,
            // 400) and placement (2, 1), the step is (380, 480), so x = 0 + 2 × 380 = 760 and y =
            // 630 − 1 × 480 = 150.
            gapBetweenItems += ownSize;
            var posX = startingEdges.x + _placement.x*gapBetweenItems.x;
            // Rows are negated so each later row sits lower on screen.
            var posY = startingEdges.y + _placement.y*gapBetweenItems.y * -1;
            _rectTransform.anchoredPosition = new Vector2(posX, posY);
        }
    }
}
