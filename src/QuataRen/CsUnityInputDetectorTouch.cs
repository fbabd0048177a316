/*
 * One touch: finger id, screen position, source detector, and its world-space projection.
 */
using UnityEngine;

namespace QuataRen
{
	public struct CsUnityInputDetectorTouch
	{
		public int fingerId;
		public Vector2 position;

		public CsUnityInputDetectorBehaviour source;
		
		public Vector3 worldPosition;
		public Camera camera;
		public Ray ray;
	}
}
