using System;
using System.Collections.Generic;
using IxlaZo.Base;
using IxlaZo.Overlay.Data;
using IxlaZo.Promises;

namespace IxlaZo.Overlay
{
	/// <summary>
	/// Interface for a base IAP connector
	/// a base IAP connector defines methods needed to jump
	/// into the native IAP solution
	/// </summary>
	public interface IIAPBaseConnector
	{
		/// <summary>
		/// Occurs when restore failed
		/// </summary>
		event Action OnRestoreFailed;

		/// <summary>
		/// Occurs when purchase succeeded
		/// </summary>
		event Action<string> OnPurchaseSucceed;

		/// <summary>
		/// Occurs when purchase failed
		/// </summary>
		event Action<IAPBasePurchaseError> OnPurchaseFailed;

		/// <summary>
		/// Gets a value indicating whether this instance is set up.
		/// If not, we cannot call other methods in this class.
		/// </summary>
		/// <value><c>true</c> if this instance is setup; otherwise, <c>false</c>.</value>
		bool IsSetup { get; }

		/// <summary>
		/// Returns the item which has been buyed locally
		/// </summary>
		/// <returns>returns a list of BaseItemData</returns>
		List<BaseItemData> GetCachedData();

		/// <summary>
		/// This method initializes the underlaying IAP solution, that it knows
		/// which items are available and can later on handle the purchase calls.
		/// </summary>
		/// <param name="iapData">Backend data that is delivered to IAPFlow, which includes all the itemdata</param>
		Promise<List<BaseItemData>> Setup(IAPBackendData iapData);

		/// <summary>
		/// Purchases the item with the given ID
		/// will relay in callbacks
		/// </summary>
		/// <param name="itemID">string Indentifies the Item </param>
		void PurchaseItem(string itemID);

		/// <summary>
		/// Restores the purchases; on failure OnRestoreFailed is called 
		/// </summary>
		void Restore();

		/// <summary>
		/// Determines whether this instance has purchased the item with the specified itemID.
		/// </summary>
		/// <returns><c>true</c> if this instance has purchased the item with the specified itemID; otherwise, <c>false</c>.</returns>
		/// <param name="itemID">The itemID to check</param>
		bool HasPurchasedItem(string itemID);
	}
}
