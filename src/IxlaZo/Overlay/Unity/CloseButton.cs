/*
 * Adds nothing to UnityButton; its type lets the store view find it.
 */
using UnityEngine;

namespace IxlaZo.Overlay.Unity
{
    public class CloseButton : UnityButton
    {
        
    }
}
