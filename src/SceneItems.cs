// The items of each scene; an item's value is the last part of its id (10101 is Iron of HOUSE_1),
// and its name the name of its prefab under GameItems/<game>/<scene>/.
public enum House1Items
{
    Iron = 1,
    Tomato = 2,
    Potato = 3
}

public enum House2Items
{
}

public enum CafeItems
{
}

public enum SupermarketItems
{
}

public enum PostofficeItems
{
}

public enum ParkItems
{
}

public enum Street1Items
{
}

public enum AirportHouse1Items
{
}
