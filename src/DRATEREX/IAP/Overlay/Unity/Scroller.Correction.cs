using UnityEngine;

namespace DRATEREX.IAP.Overlay.Unity
{
    public partial class Scroller
    {
        /// <summary>
        /// The move, per axis, that lines the container up with the viewport again; true when the
        /// container is out of bounds on either axis.
        /// </summary>
        private bool NeedCorrection(out Vector2 correction)
        {
            correction = new Vector2(
                GetCorrection(_viewportBounds.min.x, _viewportBounds.max.x, _containerBounds.min.x, _containerBounds.max.x),
                GetCorrection(_viewportBounds.min.y, _viewportBounds.max.y, _containerBounds.min.y, _containerBounds.max.y));
            return !Mathf.Approximately(correction.x, 0f) || !Mathf.Approximately(correction.y, 0f);
        }
    }
}
