/// <summary>
/// Marker: a touch that starts on a collider of this object does not pan the camera.
/// </summary>
public interface ICameraBlocker
{
}
