// Stand-in for Unity's Input: touches and the mouse come from the host (StandIn.Engine / Input.Feed*).
namespace UnityEngine
{
    public static class Input
    {
        internal static void BeginFrame() { }
        internal static void Reset() { }
    }
}
