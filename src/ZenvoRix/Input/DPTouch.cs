using UnityEngine;

namespace ZenvoRix {

    /// <summary>
    /// One finger (or the mouse, finger 0) in one phase, in screen pixels. DPInput makes a new one
    /// for every event, so a kept touch does not change under its holder.
    /// </summary>
    public class DPTouch {
        public int fingerId;
        public Vector2 touchPosition;
        public TouchPhase touchPhase;

        public DPTouch() {
        }

        public DPTouch(int fingerId, Vector2 touchPosition, TouchPhase touchPhase) {
            this.fingerId = fingerId;
            this.touchPosition = touchPosition;
            this.touchPhase = touchPhase;
        }
    }
}
