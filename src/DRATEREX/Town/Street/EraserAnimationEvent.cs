/*
 * Relays an animation event to the assigned AutoPaintPicture's big-eraser method.
 */
using UnityEngine;

namespace DRATEREX.Town.Street {
	public class EraserAnimationEvent : MonoBehaviour {

		[SerializeField] private AutoPaintPicture mAutoPaintPicture;

		public void UseBigEraser() {
			mAutoPaintPicture.UseBigEraser();
		}
	}
}
