/*
 * Adds nothing to UnityButton; its type lets the store view find it.
 */
namespace IxlaZo.Overlay.Unity
{
    public class RestoreButton : UnityButton
    {
    }
}
