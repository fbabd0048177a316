/// <summary>
/// The address that opens a Town game, e.g. zenletixtownmall:// for Mall.
/// </summary>
public static class TownApplicationLinkerHelper
{
    public static string GetAppURL(Games game)
    {
        return "zenletixtown" + game.ToString().ToLowerInvariant() + "://";
    }
}
