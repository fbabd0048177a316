/// <summary>
/// The saved state of one saveable object, keyed by its unique id. LocationId is the scene id the
/// data is stored under (0 is the animal dock), DefaultLocationId the scene the object belongs to
/// by default, and NativeGame the game that made the object.
/// </summary>
public class SaveData
{
    public string UniqueId;
    public int LocationId;
    public int DefaultLocationId;
    public string NativeGame;

    public SaveData()
    {
        NativeGame = LinkerGameGlobalManager.GameName.ToString();
        // A static object's data is made in its scene and is kept under that location.
        LocationId = LocationTypeHelper.GetCurrentLocationId();
    }

    public SaveData(SaveData baseData)
    {
        UniqueId = baseData.UniqueId;
        LocationId = baseData.LocationId;
        DefaultLocationId = baseData.DefaultLocationId;
        NativeGame = baseData.NativeGame;
    }
}
