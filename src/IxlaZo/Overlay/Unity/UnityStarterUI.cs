/*
 * Starter view that holds the shop button and reports its clicks to the controller. It persists
 * across scene loads, slides the button in on Show and out on Hide. Hide deactivates the
 * GameObject only when the exit tween completes, with HideUI as the callback. SetController must
 * receive a StarterUIController, or the cast throws.
 */
using IxlaZo.Overlay.UI;
using UnityEngine;

namespace IxlaZo.Overlay.Unity
{
    public class UnityStarterUI : MonoBehaviour, IUIView, IStarterUI
    {
        private StarterUIController _controller;
        
        public IUIButton ShopButton { get; private set; }

        public void Initialize()
        {
            DontDestroyOnLoad(gameObject);
            
            // Inactive children are searched too: the view is still hidden when this runs.
            ShopButton = GetComponentInChildren<OpenShopButton>(true);
            ShopButton.Initialize();
        }

        public void EnableInteraction()
        {
        }

        public void DisableInteraction()
        {
        }

        public void SetController(IUIController controller)
        {
            _controller = (StarterUIController) controller;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            ((OpenShopButton)ShopButton).Enter();
        }

        public void Hide()
        {
            ((OpenShopButton)ShopButton).Exit(HideUI);
        }

        private void HideUI()
        {
            gameObject.SetActive(false);
        }

        public void ShopButton_Clicked()
        {
            // Passes the shop button itself as the clicked button.
            _controller.ButtonClicked(ShopButton);
        }
    }
}
