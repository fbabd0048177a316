/// <summary>
/// Item save data that also holds a glass type number.
/// </summary>
public class AnimalGlassesSaveData : ItemSaveData
{
    public int glassType;

    public AnimalGlassesSaveData(ItemSaveData baseData) : base(baseData)
    {
    }
}
