/// <summary>
/// Obstacle kinds; the turret, helicopter and ammo prefabs use None.
/// </summary>
public enum HandicapType
{
	None,
	Terrain,
	Rock,
}
