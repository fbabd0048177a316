using System;

/// <summary>
/// Directions of a swipe or of a screen edge an item is held at.
/// </summary>
[Flags]
public enum CameraControllerDirection
{
    None = 0,
    Left = 1 << 0,
    Right = 1 << 1,
    Up = 1 << 2,
    Down = 1 << 3,
    Vertical = Up | Down
}
