/// <summary>
/// Two control modes; Accelerometer is another name for Tilt, with the same value.
/// </summary>
public enum ControllerMode
{
	Touch,
	Tilt,
	Accelerometer = Tilt,
}
