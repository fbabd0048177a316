/// <summary>
/// The saved state of an item: which item it is, where it lies, and the game it lies in now.
/// </summary>
public class ItemSaveData : SaveData
{
    public int ItemId;
    public PositionData Position;
    public LocalPositionData LocalPosition;
    public string CurrentGame;

    /// <summary>
    /// Copies the base data, and the item fields too when the base is item data; the current game is
    /// the running one.
    /// </summary>
    public ItemSaveData(SaveData baseData) : base(baseData)
    {
        ItemSaveData itemData = baseData as ItemSaveData;
        if (itemData != null)
        {
            ItemId = itemData.ItemId;
            Position = itemData.Position;
            LocalPosition = itemData.LocalPosition;
        }
        CurrentGame = LinkerGameGlobalManager.GameName.ToString();
    }
}
