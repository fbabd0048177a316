/// <summary>
/// Save record of a food item: its food type and SVG index.
/// </summary>
public class ConsumeableSaveData : ItemSaveData
{
    public FoodItemTypes foodType;
    public int foodSVGIndex;

    public ConsumeableSaveData(ItemSaveData baseData) : base(baseData)
    {
    }
}
