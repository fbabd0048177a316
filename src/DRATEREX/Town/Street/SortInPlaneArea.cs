/*
 * Attach area that logs a deprecation error each time it is initialized and otherwise defers
 * entirely to ActionAreaAttach.
 */
using UnityEngine;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class SortInPlaneArea : ActionAreaAttach
    {
        [SerializeField]
        protected bool forceEnableReOrder = true;


        public override void Initialize()
        {
            Debug.LogError("WARNING : DEPRICATED SCRIPT \'SortInPlaneArea\'", this);
            base.Initialize();
        }
    }
}
