/// <summary>
/// The Town games that share one save. A game's value is the base of its scene and item ids
/// (ItemTypeHelper): 10100 is scene 100 of Street. The common scene, id 0, holds what the games
/// share, like the animal dock, so Shared names it too.
/// </summary>
public enum Games
{
    CommonScene = 0,
    Shared = CommonScene,
    Street = 10000,
    Mall = 20000,
    Holiday = 30000,
    AirportCity = 40000
}
