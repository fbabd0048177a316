/// <summary>
/// In drawing order: an animal's value times 20 shifts its sorting order. The types from
/// RabbitDoctor on wear no hair.
/// </summary>
public enum AnimalType
{
    Cow,
    Monkey,
    Pig,
    Raccoon,
    Panda,
    Rabbit,
    RabbitDoctor
}

public enum AnimalFaceType
{
    Normal,
    Happy,
    Sleeping,
    Undefined
}

public enum AnimalPartType
{
    Head,
    Hair,
    Body,
    Arm,
    Leg
}

public enum AnimalCostumeType
{
    kNone,
    kDoctor,
    kPolice,
    kCook
}

public enum AnimalHairType
{
    None,
    Short,
    Long,
    Curly
}

public enum AnimalHairColorType
{
    Brown,
    Blond,
    Black,
    Red
}
