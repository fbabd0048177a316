/*
 * Empty marker implementing ICameraBlocker, the type CameraController raycasts for.
 */
using UnityEngine;

public class CameraDragBlocker : MonoBehaviour, ICameraBlocker
{
}
