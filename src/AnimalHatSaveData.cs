/// <summary>
/// Save record of a hat item: the base item data plus hatType.
/// </summary>
public class AnimalHatSaveData : ItemSaveData
{
    public int hatType;

    public AnimalHatSaveData(ItemSaveData baseData) : base(baseData)
    {
    }
}
