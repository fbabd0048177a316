namespace DRATEREX.Town.Core
{
    /// <summary>
    /// Something being played while it is registered with InstrumentMusicPlayer.
    /// </summary>
    public interface IInstrument
    {
        InstrumentType GetInstrumentType();
    }
}
