/*
 * Forwards the previous and next floor-level moves to the camera controller held by the scene
 * manager singleton.
 */
using UnityEngine;

public class CameraControllerHelper : MonoBehaviour
{
    public void MoveToPreviousFloorLevel()
    {
        LocalSceneManager.Instance.CameraController.MoveToPreviousFloorLevel();
    }

    public void MoveToNextFloorLevel()
    {
        LocalSceneManager.Instance.CameraController.MoveToNextFloorLevel();
    }
}
