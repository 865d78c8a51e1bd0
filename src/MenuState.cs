/// <summary>
/// Which menu panel is current; the default value is MainMenu.
/// </summary>
public enum MenuState
{
	MainMenu,
	DifficultyMenu,
	GarageMenu,
	ControlsMenu,
	FreeCoinsMenu,
}
