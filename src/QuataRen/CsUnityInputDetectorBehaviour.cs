using UnityEngine;

namespace QuataRen
{
    /// <summary>
    /// The input detector that a CsUnityInputDetectorTouch names as its source.
    /// </summary>
    public class CsUnityInputDetectorBehaviour : MonoBehaviour
    {
    }
}
