/*
 * Splits an integer item id into game, scene and item parts and maps them to enum types and names,
 * which ItemFactory uses to build resource paths. The game sits in the ten-thousands, the scene in
 * the hundreds and the item in the last two digits. Each game maps to a scene enum and to
 * per-scene item enums through tables the static constructor fills.
 */
using System;
using System.Collections.Generic;

public class ItemTypeHelper {
	private struct DictionaryData {
		public Dictionary<int, Type> dictionary;
		public Type keyType;

		public DictionaryData(Dictionary<int, Type> dic, Type type) {
			dictionary = dic;
			keyType = type;
		}
	}

	static Dictionary<int, Type> _sharedEnumTypes;
	private static Dictionary<int, Type> _streetSceneEnumTypes;
	private static Dictionary<int, Type> _airportSceneEnumTypes;

	#region Setups

	private static Dictionary<int, DictionaryData> _gameEnumDictionary = null;
	private static Dictionary<int, DictionaryData> GameEnumDictionary {
		get {
			if (_gameEnumDictionary == null) {
				InitializeEnumDictionary();
			}
			return _gameEnumDictionary;
		}
	}

	/// <summary>
	/// Built lazily from the tables the static constructor has already filled. The CommonScene
	/// table is empty, so shared ids never resolve an item enum.
	/// </summary>
	private static void InitializeEnumDictionary() {
		_gameEnumDictionary = new Dictionary<int, DictionaryData>();
		_gameEnumDictionary.Add((int)Games.CommonScene, new DictionaryData(_sharedEnumTypes, typeof(SharedType)));
		_gameEnumDictionary.Add((int)Games.Street, new DictionaryData(_streetSceneEnumTypes, typeof(StreetScenes)));
        _gameEnumDictionary.Add((int)Games.AirportCity, new DictionaryData(_airportSceneEnumTypes, typeof(AirportScenes)));
    }

	static ItemTypeHelper() {
		_sharedEnumTypes = new Dictionary<int, Type>();

		_streetSceneEnumTypes = new Dictionary<int, Type> {
			{ (int)StreetScenes.HOUSE_1, typeof(House1Items) },
			{ (int)StreetScenes.HOUSE_2, typeof(House2Items) },
			{ (int)StreetScenes.CAFE, typeof(CafeItems) },
			{ (int)StreetScenes.SUPERMARKET, typeof(SupermarketItems) },
			{ (int)StreetScenes.POST_OFFICE, typeof(PostofficeItems) },
			{ (int)StreetScenes.PARK, typeof(ParkItems) },
			{ (int)StreetScenes.STREET, typeof(Street1Items) },
		};

        _airportSceneEnumTypes = new Dictionary<int, Type> {
            { (int)AirportScenes.AIRPORT_1, typeof(AirportHouse1Items) },
        };
    }

	#endregion

	/// <summary>
	/// Example: id 10203 gives game 10000, scene 200 and item 3.
	/// </summary>
	public static int GetGameId(int id) {
		return (id / 10000) * 10000;
	}

	public static int GetSceneId(int id) {
		return (id % 10000) / 100 * 100;
	}

	public static int GetItemId(int id) {
		return id % 100;
	}

	public static Type GetSceneType(int id) {
		int gameId = GetGameId(id);
		Type t = null;
		if (GameEnumDictionary.ContainsKey(gameId)) {
			t = GameEnumDictionary[gameId].keyType;
		}
		return t;
	}

	public static Type GetItemType(int id) {
		int gameId = GetGameId(id);
		int sceneId = GetSceneId(id);

		Type t = null;
		if (GameEnumDictionary.ContainsKey(gameId)) {
			var dictData = GameEnumDictionary[gameId];
			if (dictData.dictionary.ContainsKey(sceneId)) {
				t = GameEnumDictionary[gameId].dictionary[sceneId];
			}
		}
		return t;
	}

	/// <summary>
	/// A game value that is not a Games member comes back as its number in text, e.g. "20000".
	/// </summary>
	public static string GetGameName(int id) {
		int gameId = GetGameId(id);
		Games game = (Games)gameId;
		return game.ToString();
	}

	public static string GetSceneName(int id) {
		int sceneId = GetSceneId(id);
		Type t = GetSceneType(id);
		return Enum.GetName(t, sceneId);
	}

	/// <summary>
	/// Empty when the game or scene has no item enum. Enum.GetName gives null for an item number
	/// that is not a member.
	/// </summary>
	public static string GetItemName (int id) {
		int itemName = GetItemId(id);
		Type t = GetItemType(id);
		return t == null ? string.Empty : Enum.GetName(t, itemName);
	}
}
