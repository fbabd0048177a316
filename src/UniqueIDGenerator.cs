/// <summary>
/// Ids of dynamic objects, unique across games and devices.
/// </summary>
public static class UniqueIDGenerator
{
    public static string GenerateUniqueID()
    {
        return System.Guid.NewGuid().ToString();
    }
}
