/// <summary>
/// The kinds of food and drink; the drinks come first.
/// </summary>
public enum FoodItemTypes
{
    Fruitjuice,
    Sodacan,
    Water,
    Milk,
    Lettuce,
    Cauliflower,
    Tomato,
    Potato
}
