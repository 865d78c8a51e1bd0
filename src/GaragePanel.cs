/// <summary>
/// The garage's panels; Plane is the only one, with value 0.
/// </summary>
public enum GaragePanel
{
	Plane,
}
