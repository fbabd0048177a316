/// <summary>
/// The scenes of Street; a scene's value is its part of the location id (HOUSE_1 is 10100). Start is
/// the start scene, which holds no saved items.
/// </summary>
public enum StreetScenes
{
    Start = 0,
    HOUSE_1 = 100,
    HOUSE_2 = 200,
    CAFE = 300,
    SUPERMARKET = 400,
    POST_OFFICE = 500,
    PARK = 600,
    STREET = 700
}

public enum AirportScenes
{
    AIRPORT_1 = 100
}

/// <summary>
/// The parts of the common scene: the animals, which any game may hold.
/// </summary>
public enum SharedType
{
    Animal = 100
}
