/*
 * Store view that owns the item pools, header buttons, offline indicator and message popup, and
 * forwards clicks and Escape to its StoreUIController. Initialize must run first. It keeps this
 * object and the separate scrolling canvas across scene loads, finds child components and sorts
 * the pre-placed items into pools. Show activates both objects, widens the scroll content to reach
 * the rightmost small item, and re-initializes the scroll view a frame later. Interaction is
 * switched through the two raycasters, not by hiding anything.
 */
using System.Collections;
using System.Collections.Generic;
using IxlaZo.Overlay.UI;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace IxlaZo.Overlay.Unity
{
    public class UnityStoreUI : MonoBehaviour, IUIView, IStoreUI
    {
        /// <summary>
        /// A separate root that is shown, hidden and kept alive together with this object.
        /// </summary>
        [SerializeField] private GameObject _scrollingCanvas = null;
        /// <summary>
        /// Disabling these raycasters blocks pointer input on the menu bar and scroll view while
        /// both stay visible.
        /// </summary>
        [SerializeField] private GraphicRaycaster _menuBarGraphicRaycaster = null;
        [SerializeField] private GraphicRaycaster _scrollingViewGraphicRaycaster = null;
        [SerializeField] private Image _background = null;
        [SerializeField] private Image _menuBarBackground = null;
        [SerializeField] private DRATEREX.IAP.Overlay.Unity.ScrollView _scrollView = null;
        [SerializeField] private RectTransform _scrollContent = null;
        
        private StoreUIController _controller;
        /// <summary>
        /// Handed to the small and large pools alongside their pre-placed items.
        /// </summary>
        [SerializeField] private UIItemInstantiator _smallItemInstantiator = null;
        [SerializeField] private UIItemInstantiator _largeItemInstantiator = null;
        
        private NoInternetIndicator _noInternetIndicator;
        private Popup _popup;

        public IUIButton CloseButton { get; private set; }
        public IUIButton RestoreButton { get; private set; }
        public UIItemPool UILargeItemsPool { get; private set; }
        public UIItemPool UISmallItemsPool { get; private set; }

        public Data.Color BackgroundColor
        {
            set
            {
                // The same colour goes to both backgrounds, with alpha fixed at 1.
                var newColor = new Color(value.r, value.g, value.b);
                _background.color = newColor;
                _menuBarBackground.color = newColor;
            }
        }

        public void Initialize()
        {
            DontDestroyOnLoad(gameObject);
            DontDestroyOnLoad(_scrollingCanvas.gameObject);
            
            // CloseButton is searched among active objects only. The other lookups pass true
            // because those objects can start hidden.
            CloseButton = GetComponentInChildren<CloseButton>();
            RestoreButton = GetComponentInChildren<RestoreButton>(true);
            _noInternetIndicator = GetComponentInChildren<NoInternetIndicator>(true);
            _popup = GetComponentInChildren<Popup>(true);
            
            SetUpItemPools();
            _scrollView.Initialize(false);
        }

        public void EnableInteraction()
        {
            _menuBarGraphicRaycaster.enabled = true;
            _scrollingViewGraphicRaycaster.enabled = true;
        }

        public void DisableInteraction()
        {
            _menuBarGraphicRaycaster.enabled = false;
            _scrollingViewGraphicRaycaster.enabled = false;
        }

        private void SetUpItemPools()
        {
            // The search includes inactive items, so every pre-placed item is initialized and
            // pooled whether it is shown or not.
            IUIItem[] iuiItems = _scrollView.GetComponentsInChildren<IUIItem>(true);

            List<IUIItem> smallItems = new List<IUIItem>();
            List<IUIItem> largeItems = new List<IUIItem>();
            foreach (IUIItem uiItem in iuiItems)
            {
                uiItem.Initialize();
                // Only Large goes to the large pool; every other size is treated as small.
                if (uiItem.ItemSize == Data.ItemSize.Large)
                {
                    largeItems.Add(uiItem);
                }
                else
                {
                    smallItems.Add(uiItem);
                }
            }

            UILargeItemsPool = new UIItemPool(largeItems.ToArray(), _largeItemInstantiator);
            UISmallItemsPool = new UIItemPool(smallItems.ToArray(), _smallItemInstantiator);
        }

        public void Show()
        {
            // Both objects are activated before SetupScrollView, because StartCoroutine needs an
            // active GameObject.
            gameObject.SetActive(true);
            _scrollingCanvas.SetActive(true);
            SetupScrollView();
        }

        private void SetupScrollView()
        {
            var maxXOffset = 0f;
            IUIItem furthestItem = null;
            // Only in-use small items count. maxXOffset starts at 0, so items at x 0 or further
            // left are never chosen, and if none is chosen the content size stays as it is.
            foreach (IUIItem inUseItem in UISmallItemsPool.InUse())
            {
                var item = (MonoBehaviour) inUseItem;
                var offset = item.GetComponent<RectTransform>().anchoredPosition;
                if (offset.x > maxXOffset)
                {
                    offset = item.GetComponent<RectTransform>().anchoredPosition;
                    maxXOffset = offset.x;
                    furthestItem = inUseItem;
                }
            }

            var furthestBehaviour = (MonoBehaviour) furthestItem;
            if (furthestBehaviour != null)
            {
                // Width is the furthest item's width plus its x offset plus the 80 gap: an item at
                // x 1200 that is 300 wide gives 1580. The height is kept.
                _scrollContent.sizeDelta = new Vector2(
                    furthestBehaviour.GetComponent<RectTransform>().sizeDelta.x + maxXOffset + UnityIAPUIHelper.GapBetweenItems.x,
                    _scrollContent.sizeDelta.y);
            }
            
            InitializeScrollViewNextFrame();
        }

        private void InitializeScrollViewNextFrame()
        {
            StartCoroutine(InitializeScollViewCoroutine());
        }

        private IEnumerator InitializeScollViewCoroutine()
        {
            // Waiting one frame lets the scroll view initialize against the resized content
            // instead of in the frame of the change.
            yield return null;
            _scrollView.Initialize(false);
        }

        public void Hide()
        {
            // Deactivating also stops a pending scroll-view coroutine.
            gameObject.SetActive(false);
            _scrollingCanvas.SetActive(false);
        }

        public void SetController(IUIController controller)
        {
            // Throws InvalidCastException unless given a StoreUIController.
            _controller = (StoreUIController) controller;
        }

        public void ShowNoInternetIndicator()
        {
            _noInternetIndicator.gameObject.SetActive(true);
        }

        public void HideNoInternetIndicator()
        {
            _noInternetIndicator.gameObject.SetActive(false);
        }

        public void ShowMessagePopup(PopupMessage message)
        {
            _popup.ShowPopup(message);
        }

        public void HideMessagePopup()
        {
            _popup.HidePopup();
        }

        public void HideRestoreButton()
        {
            ((MonoBehaviour) RestoreButton).gameObject.SetActive(false);
        }

        [UsedImplicitly]
        public void CloseButton_Clicked()
        {
            _controller.ButtonClicked(CloseButton);
        }
        
        [UsedImplicitly]
        public void RestoreButton_Clicked()
        {
            _controller.ButtonClicked(RestoreButton);
        }

        private void Update()
        {
            // Escape, which Unity also reports for the Android back key, acts as a close click.
            // Update runs only while the store is active.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                _controller.ButtonClicked(CloseButton);
            }
        }
    }
}
