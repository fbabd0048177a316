/*
 * Loads and instantiates item prefabs by id. The id is split into game, scene and item names to
 * form a path such as "GameItems/Game/Scene/Item". The item part is dropped when its name is
 * empty, and both parts are dropped when the scene name is empty.
 */
using UnityEngine;


public class ItemFactory {

	public static T LoadItemResource<T> (int itemId) where T : Object {
		string gameName = ItemTypeHelper.GetGameName(itemId);
		string sceneName = ItemTypeHelper.GetSceneName(itemId);
		string itemName = ItemTypeHelper.GetItemName(itemId);

		string prefabName = "GameItems/" + gameName +
			((!string.IsNullOrEmpty(sceneName)) ? "/" + sceneName +
				((!string.IsNullOrEmpty(itemName)) ? "/" + itemName : string.Empty) : string.Empty);

		T res = ResourceManager.GetObject<T>(prefabName);
		return res;
	}

	public static T InstantiateItem<T>(int itemId) where T : MonoBehaviour {
		T prefab = LoadItemResource<T>(itemId);
		if (prefab != null) {
			T go = Object.Instantiate( prefab ) as T;
			return go;
		}
		return null;
	}
}
