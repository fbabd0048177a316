/*
 * IAPListenerSample implements every listener callback as a no-op. IAPSample draws a row of IMGUI
 * buttons that initialize the IAP system, show or hide the starter UI, toggle logging, and hide
 * the buttons. Start sends System.Console output to the Unity log and computes the button
 * rectangles once.
 */
using IxlaZo.Overlay.Unity;
using UnityEngine;

namespace IxlaZo
{
    public class IAPListenerSample : IIAPListener
    {
        public void DoSetupCompleted()
        {
        }

        public void DoToggleShopWindow(bool isOpen)
        {
        }

        public void DoItemBought(string ID)
        {
        }
    }
    
    public class IAPSample : MonoBehaviour
    {
        private Rect _initializeRect;
        private Rect _showStarterRect;
        private Rect _hideStarterRect;
        private Rect _toggleLogsRect;
        private Rect _toggleUIRect;

        private bool _logsEnabled;
        private bool _uiEnabled = true;
        private int _rectID;

        private void Start()
        {
            UnityConsoleRedirector.Redirect();
            SetupRects();
        }

        private void SetupRects()
        {
            // The order of these calls fixes the left-to-right order of the buttons.
            _initializeRect = GetButtonRect();
            _showStarterRect = GetButtonRect();
            _hideStarterRect = GetButtonRect();
            _toggleLogsRect = GetButtonRect();
            _toggleUIRect = GetButtonRect();
        }

        /// <summary>
        /// Sizes scale from a 1920×1080 reference, and each call takes the next slot. On 1280×720 a
        /// button is 200 by about 167, and the third (slot 2) starts at x = 2 × (200 + 10) = 420.
        /// The 10-unit gap itself is not scaled.
        /// </summary>
        private Rect GetButtonRect()
        {
            var scaleX = Screen.width / 1920f;
            var scaleY = Screen.height / 1080f;
            
            var buttonWidth = 300f*scaleX;
            var buttonHeight = 250f*scaleY;
            var buttonGap = 10;

            var x = _rectID*(buttonWidth + buttonGap);
            var rect = new Rect(x, 0f, buttonWidth, buttonHeight);
            _rectID++;

            return rect;
        }
        
        private void OnGUI()
        {
            if (!_uiEnabled)
            {
                return;
            }
            
            if (GUI.Button(_initializeRect, "Initialize IAP"))
            {
                // Each click passes a new listener instance.
                IAP.Initialize(new IAPListenerSample());
            }

            if (GUI.Button(_showStarterRect, "Show Starter"))
            {
                IAP.ShowStarterUI();
            }

            if (GUI.Button(_hideStarterRect, "Hide Starter"))
            {
                IAP.HideStarterUI();
            }

            if (GUI.Button(_toggleLogsRect, "Toggle Logs"))
            {
                _logsEnabled = !_logsEnabled;
                IAP.ToggleLog(_logsEnabled);
            }

            if (GUI.Button(_toggleUIRect, "Toggle UI"))
            {
                // Nothing sets this back to true, so once hidden the buttons stay hidden.
                _uiEnabled = false;
            }
        }
    }
}
