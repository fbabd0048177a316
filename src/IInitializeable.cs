/// <summary>
/// Set up by its owner (scene manager, saveable object or animator) instead of by Unity's Start.
/// </summary>
public interface IInitializeable
{
    void Initialize();
}
