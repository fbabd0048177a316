/// <summary>
/// State carried by the blackboard and plant events; On is read where OpenStatus is sent, so both
/// name the same state.
/// </summary>
public enum SwitchStatusEnum
{
    OpenStatus,
    CloseStatus,
    On = OpenStatus
}
