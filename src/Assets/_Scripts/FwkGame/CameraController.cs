/// <summary>
/// Holds only the camera-mode enum, cockpit or helmet.
/// </summary>
public class CameraController
{
	public enum eCameraMode
	{
		Cockpit,
		Helmet
	}
}
