using System;

/// <summary>
/// Size classes of draggable items; areas accept a set of them as flags.
/// </summary>
[Flags]
public enum ItemDraggableSize
{
    ItemSmall = 1 << 0,
    Animal = 1 << 1
}
