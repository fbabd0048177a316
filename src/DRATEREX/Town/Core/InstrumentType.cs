namespace DRATEREX.Town.Core
{
    /// <summary>
    /// The name of each value is the name of the music that InstrumentMusicPlayer plays for it.
    /// </summary>
    public enum InstrumentType
    {
        Piano
    }
}
