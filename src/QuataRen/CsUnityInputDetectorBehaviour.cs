using System;
using UnityEngine;

namespace QuataRen
{
    /// <summary>
    /// Turns each touch that begins this frame into a CsUnityInputDetectorTouch seen through the
    /// camera, and reports it through TouchDetected.
    /// </summary>
    public class CsUnityInputDetectorBehaviour : MonoBehaviour
    {
        [SerializeField] private Camera _camera;

        public event Action<CsUnityInputDetectorTouch> TouchDetected;

        private void Update()
        {
            if (TouchDetected == null || _camera == null)
            {
                return;
            }
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase != TouchPhase.Began)
                {
                    continue;
                }
                TouchDetected(new CsUnityInputDetectorTouch
                {
                    fingerId = touch.fingerId,
                    position = touch.position,
                    source = this,
                    worldPosition = _camera.ScreenToWorldPoint(touch.position),
                    camera = _camera,
                    ray = _camera.ScreenPointToRay(touch.position)
                });
            }
        }
    }
}
