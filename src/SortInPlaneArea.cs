/*
 * An action area whose reorder flag is set from a serialized value before base initialization.
 */
using UnityEngine;

public class SortInPlaneArea : ActionAreaAttach
{
    [SerializeField] protected bool forceEnableReOrder = true;

    public override void Initialize()
    {
        enableReOrderDraggableItem = forceEnableReOrder;
        
        base.Initialize();
    }
}
