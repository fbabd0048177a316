/// <summary>
/// Who wrote a save last: the game, the user and the time.
/// </summary>
public struct SaveDataSignature
{
    public Games game;
    public string modifier;
    public string timeStamp;
}
