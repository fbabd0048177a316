using SelneNia;
using SelneNia.Platforms;
using IxlaZo.Base;
using IxlaZo.Overlay.Data;
using IxlaZo.Overlay.UI;

namespace IxlaZo.Overlay
{
	/// <summary>
	/// This public interface determines the way IAPFlow client can interact with the flow.
	/// </summary>
	public interface IFlowClient
	{
		/// <summary>
		/// Tells the client, that the UI has loaded.
		/// </summary>
		/// <param name="views">The <see cref="IxlaZo.Overlay.UI.IAPViews"/> containing all UI views.</param>
		/// <param name="platform">An instance of an <see cref="SelneNia.Platforms.IPlatform"/> object.</param>
		void DoUILoaded(IAPViews views, IPlatform platform);

		/// <summary>
		/// Tells the client, that the cached backend data has been loaded.
		/// </summary>
		/// <param name="data">The loaded <see cref="IxlaZo.Overlay.Data.IAPBackendData"/> from the device cache.</param>
		void DoCachedBackendDataLoaded(IAPBackendData data);

		/// <summary>
		/// Tells the client, an internet connection could not be established.
		/// </summary>
		void DoCannotConnectBackendServer();

		/// <summary>
		/// Tells the client, the fresh backend data form the backend server has been downloaded.
		/// </summary>
		/// <param name="data">The downloaded <see cref="IxlaZo.Overlay.Data.IAPBackendData"/>.</param>
		void DoBackendDataDownloaded(IAPBackendData data);

		/// <summary>
		/// Tells the client, the base-IAP-solution is finished setting up
		/// </summary>
		/// <param name="data">Data.</param>
		void DoIAPBaseSetupSucceeded(IxlaZo.Overlay.Data.IAPBackendData data);

		/// <summary>
		/// Tells the client, that the setup of the base-IAP-solution failed
		/// </summary>
		/// <param name="error">Error.</param>
		void DoIAPBaseSetupFailed(InitializeIAPBaseError error);
	}
}
