/*
 * Connects the starter view to an open-shop callback. On construction the view is initialized and
 * given this controller, and a click on its shop button invokes the callback.
 */
using System;

namespace IxlaZo.Overlay.UI
{

    public class StarterUIController : IUIController
    {
        private readonly IStarterUI _ui;
        private readonly Action _openShopAction;
        private Data.IAPBackendData _data;

        public StarterUIController(IStarterUI ui, Action onOpenShop)
        {
            _ui = ui;
            _ui.Initialize();
            _ui.SetController(this);
            _openShopAction = onOpenShop;
        }
        public void ShowUI()
        {
            _ui.Show();
        }
        public void HideUI()
        {
            _ui.Hide();
        }

        /// <summary>
        /// Buttons are matched by reference, and clicks on any other button are ignored.
        /// </summary>
        public void ButtonClicked(IUIButton button)
        {
            if (button == _ui.ShopButton)
            {
                _openShopAction();
            }
        }
    }
}
