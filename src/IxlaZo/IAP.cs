/*
 * Static entry point of the library. Initialize builds the logger, an input processor wrapping the
 * caller's listener, and a Flow, which it starts. Every later UI call and purchase query is
 * forwarded to that processor. Initialize may run only once, and a second call throws. The show,
 * hide and HasPurchasedItem calls need Initialize first, because the processor is null before it.
 * The log flag is remembered, so a ToggleLog made before Initialize still applies to the logger
 * built there.
 */
using IxlaZo.Exceptions;
using IxlaZo.Overlay;
using IxlaZo.Overlay.Data;
using System;
using Console = System.Console;

namespace IxlaZo
{
    public static class IAP
    {
        public static bool UsingScreen;

        public const string SplashscreenAccessPoint = "Start";

        private static ILogger _logger;
        private static bool _loggerEnabled;
        private static IAPInputProcessor _iapInputProcessor;

        /// <summary>
        /// Falls back to InternalLogger on first use, so logging calls work even before Initialize
        /// replaces it with the built logger.
        /// </summary>
        public static ILogger Logger
        {
            get
            {
                if (_logger == null)
                {
                    _logger = new InternalLogger();
                }
                return _logger;
            }
            private set { _logger = value; }
        }

        public static void Initialize(IIAPListener listener)
        {
            if (_iapInputProcessor == null)
            {
                Logger = ObjectBuilder.BuildLogger();
                Logger.Toggle(_loggerEnabled);
                Logger.Log("Initialize IAP");
                _iapInputProcessor = ObjectBuilder.Instance.BuildIAPInputProcessor(listener);
                Flow flow = ObjectBuilder.Instance.BuildFlowCtrl(_iapInputProcessor);
                flow.Start();
            }
            else
            {
                Logger.Log("IAP already Initialized");
                throw new IAPInitializedException();
            }
        }

        public static void ShowStarterUI()
        {
            _iapInputProcessor.ShowStarterUI();
        }

        public static void HideStarterUI()
        {
            _iapInputProcessor.HideStarterUI();
        }

        public static void ShowStoreUI(string accessPoint)
        {
            _iapInputProcessor.ShowStoreUI(accessPoint);
        }

        public static void HideStoreUI()
        {
            _iapInputProcessor.HideStoreUI();
        }

        public static bool HasPurchasedItem(string itemID)
        {
            return _iapInputProcessor.HasPurchasedItem(itemID);
        }

        /// <summary>
        /// Also toggles the Base namespace logger, which keeps its own separate flag.
        /// </summary>
        public static void ToggleLog(bool enabled)
        {
            _loggerEnabled = enabled;
            if (Logger != null)
            {
                Logger.Toggle(enabled);
            }
            Base.Logger.Toggle(enabled);
        }

        /// <summary>
        /// Console logger that stays silent until Toggle(true) is called.
        /// </summary>
        public class InternalLogger : ILogger
        {
            private bool _enabled;

            public void Toggle(bool enabled)
            {
                _enabled = enabled;
            }

            public void Log(string logMessage)
            {
                if (_enabled)
                {
                    System.Console.WriteLine("EVDEZO --> " + logMessage);
                }
            }
        }
    }
}
