/*
 * Sets up a store with the items sold, then buys, lists or restores them. Setup, Buy and
 * RestorePurchases return void, so their outcomes arrive only through the paired succeeded and
 * failed events.
 */
using System;
using System.Collections.Generic;

namespace IxlaZo.Base
{
	public interface IStore
	{
		event Action OnSetupSucceeded;
		event Action<List<BaseItemData>> OnRestoringSucceeded;
		event Action<RestoreIAPBaseError> OnRestoringFailed;
		event Action<InitializeIAPBaseError> OnSetupFailed;
		event Action<BaseItemData> OnBuyingSucceeded;
		event Action<IAPBasePurchaseError> OnBuyingFailed;
		
		void Setup(List<BaseItemData> itemsSold);
		
		List<BaseItemData> GetProducts();
		
		List<BaseItemData> GetBoughtProducts();
		
		bool CanBuy(BaseItemData itemData);
		
		/// <summary>
		/// CanBuy can be asked first; a refused purchase is reported through OnBuyingFailed.
		/// </summary>
		void Buy(BaseItemData itemData);
		
		void RestorePurchases();
	}
}
