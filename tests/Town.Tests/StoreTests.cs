/*
 * Drives the in-app store overlay end to end through the sample scene, and checks the store
 * backends, the bundle bookkeeping, the cross-promotion icons, text fallback and the log console
 * alongside it. The constructor resets the statics the overlay, LanguageManager and CPDeluxe keep,
 * hooks Unity's log into _log, and registers two scenes: the sample under 40 and the overlay under
 * 41, which BuildOverlay assembles in code. StartSampleAndStore loads the sample and waits until
 * the store connector reports it is set up. The UI tests then click through helpers that find
 * tiles in the store's item pools. In these tests a purchase only succeeds once Billing.SetPaid
 * has marked that product, and Dispose puts back the console writer and platform that the tests
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRATEREX.CPDeluxe.Core;
using DRATEREX.CrossPromotion;
using DRATEREX.DPParentsLock;
using IxlaZo;
using IxlaZo.Overlay;
using IxlaZo.Overlay.Data;
using IxlaZo.Overlay.UI;
using IxlaZo.Overlay.Unity;
using SelneNia.Platforms;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Base = IxlaZo.Base;
using CPDeluxe = DRATEREX.CPDeluxe.CPDeluxe;
using DP = DRATEREX.IAP.Base;
using Object = UnityEngine.Object;

namespace Town.Tests
{
    /// <summary>
    /// The store overlay, its billing, the parental gate, cross-promotion, texts and log console.
    /// The overlay's scene and the CPDeluxe prefab are built here, as the host builds the game's
    /// scenes.
    /// </summary>
    public class StoreTests : TestScene, IDisposable
    {
        /// <summary>
        /// Product ids as used in the IAP/jsonEnglish data; BundleRules shows AllPlaces becomes
        /// bought once both of the other two are.
        /// </summary>
        private const string School = "town.school", PoliceStation = "town.policestation", AllPlaces = "town.allplaces";

        /// <summary>
        /// The text of each Unity log message, in order, collected by the handler StartApp adds;
        /// tests search it for purchase and receipt lines.
        /// </summary>
        private readonly List<string> _log = new List<string>();
        /// <summary>
        /// Captured when the test is constructed, so Dispose can restore the platform that
        /// StartSampleAndStore changes.
        /// </summary>
        private readonly RuntimePlatform _platform = Engine.Platform;
        /// <summary>
        /// Captured when the test is constructed, so Dispose can put the console writer back after
        /// the sample redirects it.
        /// </summary>
        private readonly System.IO.TextWriter _consoleOut = System.Console.Out;

        public StoreTests()
        {
            StartApp();
        }

        /// <summary>
        /// Called from the constructor, and called again after NewRun when a test needs a second
        /// app start within the same test.
        /// </summary>
        private void StartApp()
        {
            // The overlay and CPDeluxe keep their set-up in statics for the app's life: each test is a fresh start.
            SetStatic(typeof(IAP), "_iapInputProcessor", null);
            SetStatic(typeof(IAP), "_logger", null);
            SetStatic(typeof(IAP), "_loggerEnabled", false);
            // Cleared as well; StartSampleAndStore then waits on the connector held by the
            // ObjectBuilder the new start creates.
            ObjectBuilder.Instance = null;
            SetStatic(typeof(LanguageManager), "_manager", null);
            SetStatic(typeof(CPDeluxe), "isInitialized", false);
            SetStatic(typeof(CPDeluxe), "cpDeluxeData", null);
            DRATEREX.Base.DPBase.IsOnScreen = false;
            Application.logMessageReceived += (text, stack, type) => _log.Add(text);
            // Scene 40 holds only an IAPSample, whose GUI buttons, such as Initialize IAP and
            // Toggle Logs, drive the rest.
            Engine.RegisterScene("IAPSample", 40, scene => new GameObject("IAPSample").AddComponent<IAPSample>());
            // Scene 41 is the overlay, rebuilt by BuildOverlay each time it loads.
            Engine.RegisterScene("IAPOverlay", 41, scene => BuildOverlay());
        }

        /// <summary>
        /// Restores process-wide state before the final Dispose call runs.
        /// </summary>
        void IDisposable.Dispose()
        {
            // The sample redirects the process's console; the platform is a setting of the host.
            System.Console.SetOut(_consoleOut);
            Engine.Platform = _platform;
            Dispose();
        }

        /// <summary>
        /// The whole purchase path: the starter opens the store, Buy raises the parental gate and
        /// disables the store's raycaster, a passed gate without payment logs a cancelled purchase
        /// and leaves the tile active, and a paid purchase greys the tile, which is still grey on
        /// the next start.
        /// </summary>
        [Fact]
        public void SampleSetsUpTheStoreOpensAtStartAndAPurchasePastTheGateFailsUnpaidAndStaysOwnedWhenPaid()
        {
            StartSampleAndStore(RuntimePlatform.Android);
            Engine.ClickGUI("Show Starter");
            // Gives the starter time to come up before its shop button is clicked.
            Engine.Run(90);
            Click(Object.FindObjectOfType<OpenShopButton>().GetComponent<Button>());
            Engine.Run(2);

            UnityStoreUI store = Object.FindObjectOfType<UnityStoreUI>();
            Assert.True(store.gameObject.activeInHierarchy);
            // The order follows Tiles: large-pool tiles first, then small-pool tiles.
            Assert.Equal(new[] { "All places", "School", "Police station" }, Tiles(store).Select(t => t.Title.LabelData.Text));
            Assert.Equal("$1.99", Tile(store, School).BuyButton.ButtonData.LabelData.Text);

            Click(BuyButton(store, School));
            Assert.True(DPParentsLockManager.IsShowing);
            // While the gate shows, taps cannot reach the store; the later check shows the
            // raycaster is enabled again once the gate closes.
            Assert.False(store.GetComponent<GraphicRaycaster>().enabled);
            AnswerGate(true);
            Engine.Run(5);

            Assert.Contains("Purchasing: purchase of town.school not paid (user cancelled)", _log);
            Assert.False(IAP.HasPurchasedItem(School));
            Assert.False(Tile(store, School).GreyedOut);
            // FindObjectOfType with true also finds inactive objects, so this locates the Popup
            // and checks it stayed hidden after the cancelled purchase.
            Assert.False(Object.FindObjectOfType<Popup>(true).gameObject.activeSelf);
            Assert.True(store.GetComponent<GraphicRaycaster>().enabled);

            // Paid, the purchase goes through; the next start opens the store with the tile greyed.
            Billing.SetPaid(School);
            Click(BuyButton(store, School));
            AnswerGate(true);
            Engine.Run(5);
            Assert.True(Tile(store, School).GreyedOut);
            Assert.Equal(0, Engine.ExceptionCount);
            // NewRun and StartApp reset the scene and the statics, so the greyed tile after the
            // restart can only come from the purchase being reported again when the store sets up.
            NewRun();
            StartApp();
            Billing.SetPaid(School);
            StartSampleAndStore(RuntimePlatform.Android);
            // Opens the store directly at the splash-screen access point instead of through the
            // starter.
            IAP.ShowStoreUI(IAP.SplashscreenAccessPoint);
            store = Object.FindObjectOfType<UnityStoreUI>();
            Assert.True(Tile(store, School).GreyedOut);
            // A greyed tile still shows its price label.
            Assert.Equal("$1.99", Tile(store, School).BuyButton.ButtonData.LabelData.Text);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        /// <summary>
        /// A failed gate closes without any purchase result in the log; on a desktop build, restore
        /// then shows the failure text in the popup.
        /// </summary>
        [Fact]
        public void AWrongGateAnswerInTheStoreBuysNothingAndRestoreReportsFailure()
        {
            // A desktop build: the restore button shows (Google and Amazon builds hide it).
            StartSampleAndStore(RuntimePlatform.LinuxPlayer);
            IAP.ShowStoreUI(IAP.SplashscreenAccessPoint);
            UnityStoreUI store = Object.FindObjectOfType<UnityStoreUI>();

            Click(BuyButton(store, PoliceStation));
            AnswerGate(false);
            Engine.Run(5);
            Assert.False(DPParentsLockManager.IsShowing);
            // Matches the prefix shared by purchase result lines, so neither a paid nor an unpaid
            // attempt got through.
            Assert.DoesNotContain(_log, line => line.StartsWith("Purchasing: purchase of"));
            Assert.False(IAP.HasPurchasedItem(PoliceStation));

            Click(Object.FindObjectOfType<RestoreButton>().GetComponent<Button>());
            Popup popup = Object.FindObjectOfType<Popup>();
            Assert.NotNull(popup);
            // The popup's Text is filled through the LanguageSnippet that BuildOverlay puts into
            // Popup._text.
            Assert.Equal("Your purchases could not be restored.", popup.GetComponent<Text>().text);
            Assert.Equal(0, Engine.ExceptionCount);
        }

        /// <summary>
        /// Uses IAPBase without the overlay: Buy before Setup fails as IAPUnavailable, Buy after
        /// setup without payment fails as UserCancelled, and only the paid id is reported bought.
        /// The new IAPBase objects at the end show that ownership is read from something that
        /// outlives the instance.
        /// </summary>
        [Fact]
        public void ThePlatformStoreTakesNothingWithoutPaymentAndOnlyAPaidPurchaseBuys()
        {
            Base.IAPBase iapBase = new Base.IAPBase();
            List<string> bought = new List<string>();
            List<Base.IAPBasePurchaseError> failed = new List<Base.IAPBasePurchaseError>();
            bool setUp = false;
            iapBase.OnSetupWasSuccessful += items => setUp = true;
            iapBase.OnPurchaseSucceed += item => bought.Add(item.ID);
            iapBase.OnPurchaseFailed += failed.Add;
            Base.IAPItemDatabase database = new Base.IAPItemDatabase();
            database.AddItem(new Base.BaseItemData(School, string.Empty, (int)ItemType.NonConsumable, School));
            database.AddItem(new Base.BaseItemData(PoliceStation, string.Empty, (int)ItemType.NonConsumable, PoliceStation));

            iapBase.Buy(School);
            iapBase.Setup(new Standalone(), database);
            Assert.True(Engine.RunUntil(() => setUp, 1f));
            iapBase.Buy(School);
            Engine.Run(2);
            // The failures are compared in the order the handler received them.
            Assert.Equal(new[] { Base.IAPBasePurchaseError.IAPUnavailable, Base.IAPBasePurchaseError.UserCancelled }, failed);
            Assert.False(iapBase.IsBought(School));

            Billing.SetPaid(PoliceStation);
            iapBase.Buy(PoliceStation);
            Engine.Run(2);
            Assert.Equal(new[] { PoliceStation }, bought);
            // Objects that were never set up still report PoliceStation bought and School not.
            Assert.True(new Base.IAPBase().IsBought(PoliceStation));
            Assert.False(new Base.IAPBase().IsBought(School));
        }

        [Theory]
        [InlineData(typeof(DP.IAPStoreGooglePlay))]
        [InlineData(typeof(DP.IAPStoreiOS))]
        [InlineData(typeof(DP.IAPStoreAmazon))]
        [InlineData(typeof(DP.IAPStoreHuawei))]
        public void EachDrateRexStoreSetsUpWithNothingBoughtAndFailsAPurchase(Type storeType)
        {
            // Runs once for each store class in the InlineData list, each created through its
            // parameterless constructor.
            DP.IStore store = (DP.IStore)Activator.CreateInstance(storeType);
            List<DP.IAPVendorData> items = new List<DP.IAPVendorData> { new DP.IAPVendorData("School", "", ProductType.NonConsumable, School) };
            bool setUp = false;
            // Stays null unless OnPurchasingFailed fires; only the arrival of an error is checked,
            // not which error.
            IxlaZo.Base.IAPBasePurchaseError? error = null;
            store.OnSetupSucceeded += () => setUp = true;
            store.OnPurchasingFailed += (item, e) => error = e;

            store.Setup(items);
            Assert.True(Engine.RunUntil(() => setUp, 1f));
            Assert.Empty(store.GetBoughtProducts());
            store.Purchase(items[0]);
            Engine.Run(2);
            Assert.NotNull(error);
            Assert.Empty(store.GetBoughtProducts());
        }

        /// <summary>
        /// Even with School paid, this store finds no bought products at setup and logs an invalid
        /// receipt, so a paid receipt that fails validation does not count as owned.
        /// </summary>
        [Fact]
        public void APaidReceiptThatDoesNotValidateBuysNothing()
        {
            Billing.SetPaid(School);
            DP.IAPStoreGooglePlay store = new DP.IAPStoreGooglePlay();
            List<DP.IAPVendorData> items = new List<DP.IAPVendorData> { new DP.IAPVendorData("School", "", ProductType.NonConsumable, School) };
            bool setUp = false;
            store.OnSetupSucceeded += () => setUp = true;
            store.Setup(items);
            Assert.True(Engine.RunUntil(() => setUp, 1f));
            Assert.Empty(store.GetBoughtProducts());
            Assert.Contains(_log, line => line.StartsWith("IAPBase: Invalid receipt"));
        }

        /// <summary>
        /// A bundle is marked bought only once its items are: after School alone AllPlaces stays
        /// unbought, and after PoliceStation as well it flips. SynchronizeData then works the other
        /// way: an empty bought list leaves every item unbought, and a bought AllPlaces marks every
        /// backend item bought.
        /// </summary>
        [Fact]
        public void BundleRules()
        {
            IAPBackendData data = IAPSerializer.ConvertToIAPData(Resources.Load<TextAsset>("IAP/jsonEnglish").text);
            data.GetItem(School).IsBought = true;
            DataSynchronizer.BuyBundlesWithAllItemsBought(data);
            Assert.False(data.GetItem(AllPlaces).IsBought);

            data.GetItem(PoliceStation).IsBought = true;
            DataSynchronizer.BuyBundlesWithAllItemsBought(data);
            Assert.True(data.GetItem(AllPlaces).IsBought);

            // Reloaded, so the flags set above do not carry into the synchronisation checks.
            data = IAPSerializer.ConvertToIAPData(Resources.Load<TextAsset>("IAP/jsonEnglish").text);
            DataSynchronizer.SynchronizeData(new List<Base.BaseItemData>(), data);
            Assert.DoesNotContain(data.BackendItemDatas, item => item.IsBought);
            Base.BaseItemData bundle = new Base.BaseItemData(AllPlaces, "$2.99", ProductType.NonConsumable, AllPlaces);
            bundle.SetItemBought(true);
            DataSynchronizer.SynchronizeData(new List<Base.BaseItemData> { bundle }, data);
            Assert.All(data.BackendItemDatas, item => Assert.True(item.IsBought));
        }

        [Fact]
        public void ALargeOfferAfterASmallOneTakesANewLineATileGreyedTwiceComesBackInItsColoursAndAReusedTileWithoutAPriceShowsItsOwnButton()
        {
            StartSampleAndStore(RuntimePlatform.Android);
            IAP.ShowStoreUI(IAP.SplashscreenAccessPoint);
            UnityStoreUI store = Object.FindObjectOfType<UnityStoreUI>();

            IAPBackendData data = IAPSerializer.ConvertToIAPData(Resources.Load<TextAsset>("IAP/jsonEnglish").text);
            // The first access point config of each item gets Placement 0, 1 and 2; the expected
            // ItemPlacement first values follow that order, each with 0 as the second value.
            data.GetItem(School).AccessPointConfigs[0].Placement = 0;
            data.GetItem(AllPlaces).AccessPointConfigs[0].Placement = 1;
            data.GetItem(PoliceStation).AccessPointConfigs[0].Placement = 2;
            // The callback is a no-op; only the resulting layout is checked.
            UIItemDataFetcher.FetchData(data, store, IAP.SplashscreenAccessPoint, item => { });
            Assert.Equal(new ItemPlacement(0, 0), Tile(store, School).Placement);
            Assert.Equal(new ItemPlacement(1, 0), Tile(store, AllPlaces).Placement);
            Assert.Equal(new ItemPlacement(2, 0), Tile(store, PoliceStation).Placement);

            // The store greys every bought tile again on each purchase.
            IUIItem bundle = Tile(store, AllPlaces);
            // The title colour is saved before greying, so the un-grey check can compare against
            // the original.
            IxlaZo.Overlay.Data.Color title = bundle.Title.LabelData.TextColor;
            // Two greyings followed by one un-greying must bring back the colours from before the
            // first greying, and the sticker must be enabled again.
            bundle.GreyedOut = true;
            bundle.GreyedOut = true;
            bundle.GreyedOut = false;
            Assert.Equal(title, bundle.Title.LabelData.TextColor);
            Assert.True(bundle.Sticker.StickerData.IsEnable);

            // A pooled tile filled again for an offer with no price shows that offer's own button.
            data.GetItem(School).Price = data.GetItem(PoliceStation).Price = "$0.49";
            UIItemDataFetcher.FetchData(data, store, IAP.SplashscreenAccessPoint, item => { });
            data.GetItem(School).Price = null;
            // With School's price null, the reused tile must not keep $0.49; it shows $1.99, the
            // label the School tile had in the store.
            UIItemDataFetcher.FetchData(data, store, IAP.SplashscreenAccessPoint, item => { });
            Assert.Equal("$1.99", Tile(store, School).BuyButton.ButtonData.LabelData.Text);
        }

        /// <summary>
        /// The CPDeluxe test tool brings the icons up from a default config. The second icon opens
        /// its link only after a passed gate, a failed gate opens nothing and takes the module off
        /// screen, and the rate-us popup opens the link it is given.
        /// </summary>
        [Fact]
        public void CrossPromotionIconsFromRemoteSettingsOpenTheirLinkOnlyPastTheGate()
        {
            RegisterCPDeluxePrefab();
            // The test tool is the program's caller: it launches the DP modules, initialises
            // CPDeluxe from the remote settings, and T shows the icons.
            CPDeluxeTestTool tool = new GameObject("CPDeluxeTestTool").AddComponent<CPDeluxeTestTool>();
            CPDeluxeDefaultConfig config = ScriptableObject.CreateInstance<CPDeluxeDefaultConfig>();
            config.CPDeluxeDefaultData = new CPDeluxeData();
            // Engine.Set fills the tool's private fields the way references set on the component
            // would be.
            Engine.Set(tool, "remoteSettingsCPDeluxeDefaultConfig", config);
            Engine.Set(tool, "testDPRemoteSettingsCPDeluxeData", false);
            // One step runs the tool's start-up, after which CPDeluxe reports itself enabled.
            Engine.Step();
            Assert.True(CPDeluxe.IsCPDeluxeEnabled);
            Engine.PressKey(KeyCode.T);
            Engine.Run(120);
            // Skip(1) drops the first Image found, which is the Background image that the three
            // icons sit under in RegisterCPDeluxePrefab.
            Image[] icons = Object.FindObjectOfType<CPDeluxeComponetsController>().GetComponentsInChildren<Image>().Skip(1).ToArray();
            // After the Run(120) wait, every icon is at full scale on x.
            Assert.All(icons, icon => Assert.Equal(1f, icon.transform.localScale.x));
            Assert.Equal("Mall", icons[0].sprite.name);

            Click(icons[1].GetComponent<Button>());
            // The flag is true while the gate raised by the icon press is up, and false again once
            // it closes.
            Assert.True(CPLoader.SetIsModuleOnScreen);
            AnswerGate(false);
            Assert.Empty(Engine.OpenedUrls);
            Assert.False(CPLoader.SetIsModuleOnScreen);

            Click(icons[1].GetComponent<Button>());
            AnswerGate(true);
            Assert.Equal(new[] { "https://store.example/com.town.holiday" }, Engine.OpenedUrls);

            CPRateUs.ShowRateUsPopup("https://store.example/com.town.street");
            Assert.Equal("https://store.example/com.town.street", Engine.OpenedUrls.Last());
        }

        /// <summary>
        /// LanguageManager falls back to the English text when the system language is German and
        /// returns an empty string for an unknown key; Toggle Logs in the sample creates ConsoleGO,
        /// and toggling again destroys it.
        /// </summary>
        [Fact]
        public void OverlayTextsFallBackToEnglishAndToggleLogShowsTheLogViewer()
        {
            Engine.SystemLanguage = SystemLanguage.German;
            Assert.Equal("In-app purchases are disabled on this device.", LanguageManager.GetManager().GetSnippet("IAPDisabledOnDevice"));
            Assert.Equal(string.Empty, LanguageManager.GetManager().GetSnippet("NoSuchText"));

            Engine.LoadFirstScene(40);
            Engine.Step();
            Engine.ClickGUI("Initialize IAP");
            Engine.Step();
            Engine.ClickGUI("Toggle Logs");
            Engine.Step();
            Assert.NotNull(ConsoleGO.Instance);
            Debug.Log("A line for the console");
            Engine.Step();
            // The console's line must appear exactly as shown, including its leading space.
            Assert.Contains(" A line for the console", Engine.GUIShown);

            Engine.ClickGUI("Toggle Logs");
            Engine.Run(2);
            // Compared with == rather than Assert.Null, because Unity's overloaded equality treats
            // a destroyed object as null.
            Assert.True(ConsoleGO.Instance == null);
        }

        // ---- The program's joins, as a player meets them ----

        private void StartSampleAndStore(RuntimePlatform platform)
        {
            // The platform is set before the sample loads, so it is in effect when the store
            // initialises.
            Engine.Platform = platform;
            Engine.LoadFirstScene(40);
            Engine.Step();
            Engine.ClickGUI("Initialize IAP");
            // Polls the connector that ObjectBuilder holds until it reports IsSetup, failing the
            // test if that takes longer than 10f.
            Assert.True(Engine.RunUntil(() => Engine.Get(ObjectBuilder.Instance, "_iapBaseConnector") is IAPBaseConnector c && c.IsSetup, 10f));
        }

        private static void Click(Button button)
        {
            // Calls the button's click handler directly, with no raycast involved, so it also
            // reaches a button whose GraphicRaycaster is off.
            button.OnPointerClick(new PointerEventData(EventSystem.current));
        }

        private static IEnumerable<IUIItem> Tiles(UnityStoreUI store)
        {
            // Only tiles in use in either pool are counted; tiles returned to a pool stay out.
            return store.UILargeItemsPool.InUse().Concat(store.UISmallItemsPool.InUse());
        }

        private static IUIItem Tile(UnityStoreUI store, string id)
        {
            return Tiles(store).Single(t => t.ID == id);
        }

        private static Button BuyButton(UnityStoreUI store, string id)
        {
            // BuyButton is an interface value; the cast to MonoBehaviour reaches the Unity Button
            // on the same object.
            return ((MonoBehaviour)Tile(store, id).BuyButton).GetComponent<Button>();
        }

        // ---- The overlay scene "IAPOverlay" and the CPDeluxe prefab ----

        private static GameObject Root(string name)
        {
            // Has a RectTransform from the start, so UI children and the RectTransform casts work.
            return new GameObject(name, typeof(RectTransform));
        }

        private static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f)
        {
            return Engine.CreateChild(parent, name, new Vector3(x, y, 0f), true);
        }

        private static T Add<T>(GameObject parent, string name) where T : Component
        {
            return Child(parent, name).AddComponent<T>();
        }

        private static Button AddButton(GameObject go, Object target, string method, object argument = null)
        {
            // Adds the Image the button draws with, then wires onClick to the named method on
            // target as a persistent listener with an optional argument.
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            Engine.AddPersistentListener(button.onClick, target, method, argument);
            return button;
        }

        private static UnityLabel AddLabel(GameObject parent, string name)
        {
            GameObject go = Child(parent, name);
            // Text is added first, so it is already on the object when UnityLabel is added.
            go.AddComponent<Text>();
            return go.AddComponent<UnityLabel>();
        }

        private static void BuildOverlay()
        {
            // Builds the overlay scene in code: a starter UI with a shop button, a store with
            // close and restore buttons, a hidden no-internet indicator and popup, and a scrolling
            // canvas with one item instantiator per size. A UnityUIStorage then holds the starter
            // and the store. Private fields are filled with Engine.Set, as serialized references
            // would be.
            GameObject starterRoot = Root("StarterUI");
            UnityStarterUI starter = starterRoot.AddComponent<UnityStarterUI>();
            GameObject shopButton = Child(starterRoot, "ShopButton", 0f, -300f);
            AddButton(shopButton, starter, "ShopButton_Clicked");
            OpenShopButton openShop = shopButton.AddComponent<OpenShopButton>();
            Engine.Set(openShop, "_entranceTarget", Child(starterRoot, "Entrance").transform);
            Engine.Set(openShop, "_exitTarget", Child(starterRoot, "Exit", 0f, -300f).transform);

            GameObject storeRoot = Root("StoreUI");
            UnityStoreUI store = storeRoot.AddComponent<UnityStoreUI>();
            GameObject menuBar = Child(storeRoot, "MenuBar", 0f, 480f);
            AddButton(Child(menuBar, "Close", 800f), store, "CloseButton_Clicked").gameObject.AddComponent<CloseButton>();
            AddButton(Child(menuBar, "Restore", -800f), store, "RestoreButton_Clicked").gameObject.AddComponent<RestoreButton>();
            Add<NoInternetIndicator>(storeRoot, "NoInternet").gameObject.SetActive(false);
            GameObject popupObject = Child(storeRoot, "Popup");
            // The popup starts inactive; the purchase test confirms it stays hidden after a
            // cancelled purchase, and the restore test finds it active.
            popupObject.SetActive(false);
            popupObject.AddComponent<Text>();
            LanguageSnippet snippet = popupObject.AddComponent<LanguageSnippet>();
            snippet.Snippet = string.Empty;
            Engine.Set(popupObject.AddComponent<Popup>(), "_text", snippet);

            GameObject scrollingCanvas = Root("ScrollingCanvas");
            CanvasScaler scaler = scrollingCanvas.AddComponent<CanvasScaler>();
            // A 1920 by 1080 reference resolution with matchWidthOrHeight at 1 scales the
            // scrolling canvas by height alone.
            scaler.referenceResolution = new Vector2(1920f, 1080f);
            scaler.matchWidthOrHeight = 1f;
            GameObject scrollObject = Child(scrollingCanvas, "ScrollView");
            DRATEREX.IAP.Overlay.Unity.ScrollView scrollView = scrollObject.AddComponent<DRATEREX.IAP.Overlay.Unity.ScrollView>();
            GameObject viewport = Child(scrollObject, "Viewport");
            GameObject content = Child(viewport, "Content");
            ((RectTransform)viewport.transform).sizeDelta = ((RectTransform)content.transform).sizeDelta = new Vector2(1600f, 900f);
            Engine.Set(scrollView, "_canvasScaler", scaler);
            Engine.Set(scrollView, "_viewport", viewport.transform);
            Engine.Set(scrollView, "_container", content.transform);
            Engine.Set(scrollView, "_camera", Add<Camera>(scrollingCanvas, "Camera"));

            Engine.Set(store, "_scrollingCanvas", scrollingCanvas);
            Engine.Set(store, "_menuBarGraphicRaycaster", storeRoot.AddComponent<GraphicRaycaster>());
            Engine.Set(store, "_scrollingViewGraphicRaycaster", scrollingCanvas.AddComponent<GraphicRaycaster>());
            Engine.Set(store, "_background", storeRoot.AddComponent<Image>());
            Engine.Set(store, "_menuBarBackground", menuBar.AddComponent<Image>());
            Engine.Set(store, "_scrollView", scrollView);
            Engine.Set(store, "_scrollContent", content.transform);
            // One instantiator per item size, both placed under the scroll content.
            Engine.Set(store, "_smallItemInstantiator", ItemInstantiator(content, ItemSize.Small));
            Engine.Set(store, "_largeItemInstantiator", ItemInstantiator(content, ItemSize.Large));

            UnityUIStorage storage = new GameObject("IAPUIStorage").AddComponent<UnityUIStorage>();
            Engine.Set(storage, "_starter", starter);
            Engine.Set(storage, "_store", store);
        }

        private static UIItemInstantiator ItemInstantiator(GameObject content, ItemSize size)
        {
            // Builds a tile prefab for one size, 760 wide when large and 340 when small, both 300
            // high, with a buy button, price label, masked image, sticker, title and description.
            // It then returns an instantiator under the content that has this tile as its _prefab.
            GameObject prefab = Engine.CreatePrefab(size + "Item", true);
            ((RectTransform)prefab.transform).sizeDelta = size == ItemSize.Large ? new Vector2(760f, 300f) : new Vector2(340f, 300f);
            UnityUIItem item = prefab.AddComponent<UnityUIItem>();
            GameObject buy = Child(prefab, "Buy", 0f, -120f);
            Image foreground = buy.AddComponent<Image>();
            UnityButton button = buy.AddComponent<UnityButton>();
            // The Unity Button's click is forwarded to UnityButton.Button_Click.
            Engine.AddPersistentListener(buy.AddComponent<Button>().onClick, button, "Button_Click");
            Engine.Set(button, "_buttonForground", foreground);
            AddLabel(buy, "Price");
            GameObject image = Child(prefab, "Image");
            image.AddComponent<Image>();
            // The ImageMask material uses the UI/ImageMask shader, looked up by name.
            image.AddComponent<DRATEREX.IAP.Overlay.Unity.ImageMask>().Material = new Material(Shader.Find("UI/ImageMask"));
            GameObject sticker = Child(prefab, "Sticker", 150f, 120f);
            sticker.AddComponent<Image>();
            AddLabel(sticker, "Text");
            Engine.Set(item, "_itemSize", size);
            Engine.Set(item, "_title", AddLabel(prefab, "Title"));
            Engine.Set(item, "_description", AddLabel(prefab, "Description"));
            Engine.Set(item, "_button", button);
            Engine.Set(item, "_image", image.AddComponent<UnityImage>());
            Engine.Set(item, "_sticker", sticker.AddComponent<UnitySticker>());
            Engine.Set(item, "_greyColor", UnityEngine.Color.grey);

            UIItemInstantiator instantiator = Add<UIItemInstantiator>(content, size + "Items");
            Engine.Set(instantiator, "_prefab", item);
            return instantiator;
        }

        private static void RegisterCPDeluxePrefab()
        {
            // Builds a prefab with a manager and a controller that has a camera and a Background
            // image, with three icon buttons under the background, and registers it as the
            // resource named CPDeluxe.
            GameObject prefab = Engine.CreatePrefab("CPDeluxe");
            CPDeluxeManager manager = prefab.AddComponent<CPDeluxeManager>();
            CPDeluxeComponetsController controller = Engine.CreateChild(prefab, "Icons", Vector3.zero, true).AddComponent<CPDeluxeComponetsController>();
            Engine.Set(manager, "deluxeComponetsController", controller);
            Engine.Set(controller, "cpDeluxeCamera", Engine.CreateChild(prefab, "Camera", Vector3.zero).AddComponent<Camera>());
            GameObject background = Child(controller.gameObject, "Background");
            Engine.Set(controller, "deluxeIcon_BG", background.AddComponent<Image>());
            for (int i = 1; i <= 3; i++)
            {
                // Icons 1 to 3 sit at x = (i - 2) * 250, which gives -250, 0 and 250; each button
                // calls OnPressDeluxeIcon with its own index i.
                GameObject icon = Child(background, "Icon" + i, (i - 2) * 250f);
                AddButton(icon, manager, "OnPressDeluxeIcon", i);
                icon.AddComponent<DRATEREX.Base.Tween.DPTweenObjManager>();
                // The controller's deluxeIcon_1 to deluxeIcon_3 fields point at the Image that
                // AddButton put on each icon.
                Engine.Set(controller, "deluxeIcon_" + i, icon.GetComponent<Image>());
            }
            Engine.RegisterResource("CPDeluxe", prefab);
        }
    }
}
