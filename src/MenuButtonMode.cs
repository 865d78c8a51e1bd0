/// <summary>
/// Whether menu buttons answer; Normal and Enabled equal Ready.
/// </summary>
public enum MenuButtonMode
{
	Ready,
	Animating,
	Normal = Ready,
	Enabled = Ready,
}
