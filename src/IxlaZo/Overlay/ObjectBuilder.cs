/*
 * Wires the overlay's controllers together from services that AssemblyUtility locates. A lazily
 * created singleton keeps one IAPBaseConnector and one timer. Every Flow, the input processor and
 * each image loader flow it builds share those two objects. UI loaders, data loaders, sprite
 * loaders and lockers are created fresh on each build. The input processor is cached after its
 * first build, so later calls return it still bound to the first listener.
 */
using IxlaZo.Overlay.Data;
using IxlaZo.Overlay.UI;

namespace IxlaZo.Overlay
{
	public class ObjectBuilder
	{
		/// <summary>
		/// The setter can replace the shared builder. Setting null makes the next Instance access
		/// create a new builder with its own connector and timer.
		/// </summary>
		private static ObjectBuilder _instance;
		private IAPInputProcessor _iapInputProcessor;
		private IIAPBaseConnector _iapBaseConnector;
		private ITimer _timer;


		public static ObjectBuilder Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new ObjectBuilder();
				}

				return _instance;
			}

			set { _instance = value; }
		}

		public static ILogger BuildLogger()
		{
			return AssemblyUtility.InstantiateLogger();
		}

		/// <summary>
		/// The listener is only used on the first call; afterwards the cached processor is returned
		/// unchanged.
		/// </summary>
		public IAPInputProcessor BuildIAPInputProcessor(IIAPListener listener)
		{
			if (_iapInputProcessor == null)
			{
				_iapInputProcessor = new IAPInputProcessor(GetIAPBaseConnector(), listener, AssemblyUtility.InstantiateScreenInfo());
			}

			return _iapInputProcessor;
		}

		public Flow BuildFlowCtrl(IFlowClient client)
		{
			var flowCtrl =
				new Flow(AssemblyUtility.InstanciateUILoader(), AssemblyUtility.InstantiateIAPDataLoader(),
					GetIAPBaseConnector(), GetTimer(), client);
			return flowCtrl;
		}

		public StarterUIController BuildStarterUIController(IStarterUI starterUI, System.Action onOpenShop)
		{
			var starterUIController = new StarterUIController(starterUI, onOpenShop);
			return starterUIController;
		}

		public StoreUIController BuildStoreUIController(IStoreUI storeUI)
		{
			var imageLoaderFlow = BuildImageLoaderFlow();
			var iapLock = BuildIAPLock();
			var storeUIController = new StoreUIController(storeUI, imageLoaderFlow, iapLock);
			return storeUIController;
		}

		private ImageLoaderFlow BuildImageLoaderFlow()
		{
			var itemImageLoader = new ItemImageLoader(AssemblyUtility.InstantiateSpriteLoader());
			var imageLoaderFlow = new ImageLoaderFlow(itemImageLoader, GetTimer());
			return imageLoaderFlow;
		}

		private static IAPLock BuildIAPLock()
		{
			var result = new IAPLock(AssemblyUtility.InstantiateLocker());
			return result;
		}

		/// <summary>
		/// If AssemblyUtility finds no ITimer, _timer stays null and the reflection search repeats
		/// on every call.
		/// </summary>
		private ITimer GetTimer()
		{
			if (_timer == null)
			{
				_timer = AssemblyUtility.InstantiateTimer();
			}

			return _timer;
		}

		private IIAPBaseConnector GetIAPBaseConnector()
		{
			if (_iapBaseConnector == null)
			{
				_iapBaseConnector = new IAPBaseConnector();
			}

			return _iapBaseConnector;
		}
	}
}
