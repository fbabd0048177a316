namespace SelneNia.Platforms
{
    /// <summary>
    /// The store platform a build is made for. Callers tell platforms apart by type.
    /// </summary>
    public interface IPlatform
    {
    }

    public class Google : IPlatform
    {
    }

    public class Amazon : IPlatform
    {
    }

    public class Apple : IPlatform
    {
    }

    /// <summary>
    /// Desktop and editor builds, which sell through no platform store.
    /// </summary>
    public class Standalone : IPlatform
    {
    }
}
