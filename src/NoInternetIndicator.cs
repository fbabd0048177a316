/*
 * Empty marker component; the store view finds it by type and toggles its GameObject.
 */
using UnityEngine;

public class NoInternetIndicator : MonoBehaviour
{
}
