/// <summary>
/// The address that opens a Town game, e.g. townmall:// for Mall.
/// </summary>
public static class TownApplicationLinkerHelper
{
    public static string GetAppURL(Games game)
    {
        return "town" + game.ToString().ToLowerInvariant() + "://";
    }
}
