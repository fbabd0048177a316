/// <summary>
/// Save record for wearable items that adds a costume type to the copied base item fields.
/// </summary>
public class WearableSaveData : ItemSaveData {
	public AnimalCostumeType costumeType;

	public WearableSaveData(ItemSaveData baseData) : base(baseData) {
		UniqueId = baseData.UniqueId;
		ItemId = baseData.ItemId;
		LocationId = baseData.LocationId;
		Position = baseData.Position;
	}
}
