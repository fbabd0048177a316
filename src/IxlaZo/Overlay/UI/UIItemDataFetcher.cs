/*
 * Fills the store UI with backend offers for one access point. It first resets both tile pools. It
 * then sorts a copy of the offers by their per-access-point placement value and lays them out in a
 * grid. A large offer takes a full row, and small offers fill rows of two columns. Each pooled
 * tile receives its ID, buy callback, price button, labels, image, sticker and bought state.
 */
using System;
using System.Collections.Generic;
using IxlaZo.Exceptions;
using IxlaZo.Overlay.Data;

namespace IxlaZo.Overlay.UI {
	public static class UIItemDataFetcher {
		public static void FetchData(IAPBackendData iapBackendData, IStoreUI ui, string accessPoint, Action<IUIItem> buy) {
			ui.BackgroundColor = iapBackendData.BackgroundColor;
			ui.UILargeItemsPool.RecycleAll();
			ui.UISmallItemsPool.RecycleAll();
			
			// Sorting a copy leaves iapBackendData.BackendItemDatas in its original order.
			var itemsData = new List<BackendItemData>(iapBackendData.BackendItemDatas);
			SortIAPItemsBasedOnPlacement(itemsData, accessPoint);
			SpawnItemsFromData(itemsData, ui, accessPoint, buy);
		}

		private static void SpawnItemsFromData(List<BackendItemData> itemsData, IStoreUI ui, string accessPoint,
			Action<IUIItem> buy) {
			// Grid cursor. Tracing sizes Small, Large, Small, Small gives placements (0,0), (1,0),
			// (2,0), (2,1). The large item first closes the half-filled row, then takes row 1
			// alone.
			var line = 0;
			var column = 0;
			foreach (var itemData in itemsData) {
				try {
					IUIItem uiItem;
					var itemPlacement = new ItemPlacement(line, column);
					var itemSize = itemData.GetAccessPointConfig(accessPoint).ItemSize;
					if (itemSize == ItemSize.Large) {
						if (column != 0) {
							line++;
							column = 0;
							itemPlacement = new ItemPlacement(line, column);
						}
						uiItem = ui.UILargeItemsPool.PullOut();
						line++;
						column = 0;
					} else {
						uiItem = ui.UISmallItemsPool.PullOut();
						column++;
						if (column == 2) {
							line++;
							column = 0;
						}
					}

					FetchDataInUIItem(itemData, accessPoint, itemPlacement, buy, uiItem);
				} catch (System.Exception e) {
					IAP.Logger.Log("An error happened when trying to fetch IAP data in one of the ui item. \n" + e);
					throw new DataFetchingException();
				}
			}
		}

		private static void SortIAPItemsBasedOnPlacement(List<BackendItemData> iapItems, string accessPointId) {
			iapItems.Sort((a, b) => { return IAPItemsPlacementSortingMethod(a, b, accessPointId); });
		}

		public static void FetchDataInUIItem(
			BackendItemData data, string accessPointID, ItemPlacement placement, Action<IUIItem> buy,
			IUIItem item) {
			var temporaryItemConfig = data.GetAccessPointConfig(accessPointID);
			item.ID = data.ID;
			// The lambda captures this tile, so buy receives the item whose button was pressed.
			item.BuyButton.Click = () => { buy(item); };
			// Without a price, the button shows the offer's own button data, not a pooled tile's.
			if (!string.IsNullOrEmpty(data.Price)) {
				item.BuyButton.ButtonData = new ButtonData() {
					BackgroundColor = temporaryItemConfig.BuyButtonData.BackgroundColor,
					LabelData = new LabelData {
						Text = data.Price,
						TextColor = temporaryItemConfig.BuyButtonData.LabelData.TextColor
					}
				};
			} else {
				item.BuyButton.ButtonData = temporaryItemConfig.BuyButtonData;
			}

			item.Description.LabelData = temporaryItemConfig.Description;
			item.Title.LabelData = temporaryItemConfig.Title;
			item.Placement = placement;
			item.Image.ImageID = temporaryItemConfig.ImagePath;
			item.Sticker.StickerData = temporaryItemConfig.Sticker;
			item.GreyedOut = data.IsBought;
		}

		private static int IAPItemsPlacementSortingMethod(BackendItemData itemA, BackendItemData itemB,
			string accessPoint) {
			var itemConfigA = itemA.GetAccessPointConfig(accessPoint);
			var itemConfigB = itemB.GetAccessPointConfig(accessPoint);
			// List.Sort is not stable, so offers with equal placement values may appear in any
			// order.
			return itemConfigA.Placement.CompareTo(
				itemConfigB.Placement);
		}
	}
}
