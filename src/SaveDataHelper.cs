/// <summary>
/// Tells the two kinds of unique ids apart: static ids of objects placed in a scene, made by
/// SceneUidHelper as "location-number" (e.g. "10100-7"), and normal ids of dynamic objects, made
/// by UniqueIDGenerator.
/// </summary>
public static class SaveDataHelper
{
    public const char StaticIdSeparator = '-';

    public static bool IsStaticID(string id)
    {
        int location, number;
        return TryParseStaticID(id, out location, out number);
    }

    public static bool IsNormalID(string id)
    {
        System.Guid guid;
        return System.Guid.TryParse(id, out guid);
    }

    public static string MakeStaticID(int location, int number)
    {
        return location.ToString() + StaticIdSeparator + number.ToString();
    }

    public static bool TryParseStaticID(string id, out int location, out int number)
    {
        location = 0;
        number = 0;
        if (string.IsNullOrEmpty(id))
        {
            return false;
        }

        string[] parts = id.Split(StaticIdSeparator);
        return parts.Length == 2 && int.TryParse(parts[0], out location) && int.TryParse(parts[1], out number) && number >= 0;
    }
}
