/*
 * Keeps a pool of inactive draggable items under one root object that persists across scenes. On
 * first access it creates one item for each normal-id entry in the current game's and the dock's
 * save data, and passes the pool to the sound manager. After that it hands items out by id and
 * creates new ones when the pool has no match.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemDraggablePoolManager : IInitializeable {
	private static ItemDraggablePoolManager instance;
	/// <summary>
	/// The getter both creates and initializes the manager, so the first caller triggers a
	/// save-data load.
	/// </summary>
	public static ItemDraggablePoolManager Instance {
		get {
			if (instance == null) {
				CreateInstance();
			}
			if (!instance.initialized) {
				instance.Initialize();
			}
			return instance;
		}
	}

	private static void CreateInstance() {
		if (instance != null) {
			return;
		}
		instance = new ItemDraggablePoolManager();
		if (instance.itemPoolTransform == null) {
			instance.itemPoolTransform = new GameObject("ItemDraggablePool").transform;
			if(Application.isPlaying) {
				// DontDestroyOnLoad is only called in play mode, where it lets the pool root
				// survive scene loads.
				Object.DontDestroyOnLoad(instance.itemPoolTransform);
			}
		}
	}

	public void DestroyInstance() {
		Object.DestroyImmediate(itemPoolTransform.gameObject);
		instance = null;
	}

	private bool initialized;
	private Transform itemPoolTransform;
	private List<ItemDraggable> itemPool;

	public void Initialize() {
		if (!initialized) {
			SaveDatabase data = SaveDataManager.LoadData(false);
			Dictionary<string, SaveData> gameItems = data.GetGameItemData((int)LinkerGameGlobalManager.GameName);
			Dictionary<string, SaveData> dockItems = data.GetDockItemData();
			List<SaveData> items = new List<SaveData>();
			if (gameItems != null) {
				items.AddRange(gameItems.Values);
			}
			if(dockItems != null) {
				items.AddRange(dockItems.Values);
			}
			itemPool = new List<ItemDraggable>();
			foreach (SaveData item in items) {
				if(SaveDataHelper.IsNormalID(item.UniqueId)) {
					AddItemToPool(((ItemSaveData)item).ItemId);
				}
			}
			ItemSoundManager.Instance.InitializeSoundList(itemPool);
			initialized = true;
		}
	}

	private ItemDraggable AddItemToPool(int id) {
		ItemDraggable res = ItemFactory.InstantiateItem<ItemDraggable>(id);
		// An id without a prefab gives no item, and there is nothing to pool.
		if (res != null) {
			ReturnItem(res);
		}
		return res;
	}

	/// <summary>
	/// Takes a matching item out of the pool, or builds one that AddItemToPool adds and this line
	/// removes again. Returns null if the id has no prefab.
	/// </summary>
	public ItemDraggable GetItem(int id) {
		ItemDraggable res = itemPool.Find(i => i.ItemId == id);
		if (res == null) {
			res = AddItemToPool(id);
		}
		itemPool.Remove(res);
		return res;
	}

	public void ReturnItem(ItemDraggable item) {
		// Items are parked at the pool root with an identity transform, reset and deactivated, so
		// whoever takes one out must activate it.
		item.transform.parent = itemPoolTransform;
		item.transform.localPosition = Vector3.zero;
		item.transform.localScale = Vector3.one;
		item.transform.localRotation = Quaternion.identity;
		item.Reset();
		item.gameObject.SetActive(false);
		itemPool.Add(item);
	}
}
