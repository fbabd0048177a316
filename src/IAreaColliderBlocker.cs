/// <summary>
/// An item whose own area colliders can be switched off while it is carried away (for example
/// into a bin), so nothing is dropped onto it on the way.
/// </summary>
public interface IAreaColliderBlocker
{
    void ForceToSetAreaColliderState(bool state);
}
