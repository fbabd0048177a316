/// <summary>
/// A spring rider that keeps the base spring behaviour unchanged.
/// </summary>
public class StreetParkSpringMotor : StreetParkSpring
{
}
