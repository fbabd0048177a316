namespace ZenvoRix {

    /// <summary>
    /// How TextureDrawer applies its stamp: paint over, stamp once per touch, paint in a cycling
    /// hue, cut the alpha out, or bring the original texture back.
    /// </summary>
    public enum DrawingType {
        DrawOver,
        Stamp,
        Rainbow,
        CutOut,
        Restore
    }

    /// <summary>
    /// Painting across several textures at once; Off paints one texture per touch.
    /// </summary>
    public enum MultiTextureQuality {
        Off
    }
}
