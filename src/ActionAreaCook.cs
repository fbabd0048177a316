/// <summary>
/// The cook slot that the street's oven is: it cooks what it holds while cooking is switched on,
/// as ActionAreaSlotCook does.
/// </summary>
public class ActionAreaCook : ActionAreaSlotCook
{
}
