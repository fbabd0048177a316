using System;

/// <summary>
/// The hand (or hands, as flags) an item is held in.
/// </summary>
[Flags]
public enum AnimalHandSide
{
    Left = 1 << 0,
    Right = 1 << 1
}
