/// <summary>
/// Five values numbered 0 to 4; NoShield comes first and so is the default.
/// </summary>
public enum ShieldMode
{
	NoShield,
	AutoPilot,
	Invulnerable,
	DoubleScore,
	HalfScore,
}
