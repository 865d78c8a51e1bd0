/// <summary>
/// Shared state of the menus: which panel is up, the button animation timing and the garage
/// carousel's layout.
/// </summary>
public class MenuGlobals {
	public static MenuState menuState = MenuState.MainMenu;
	public static GaragePanel activeGaragePanel = GaragePanel.Plane;
	
	public static MenuButtonMode menuButtonMode = MenuButtonMode.Ready;
	public static float menuAnimationTimer;
	public static float menuButtonGlobalDelay;
	public static float menuButtonMoveInTime = 0.5f;
	public static float menuButtonMoveOutTime = 0.3f;
	public static float menuGarbageCollectorTimer;
	
	public static bool isPanelControlsActive;
	public static bool isPanelCalibrationsActive;
	public static bool isPanelInitialControlsActive;
	public static bool isPanelLevelAwardActive;
	public static bool isPanelRankAwardActive;
	
	public static int planeCount = 3;
	public static float planeDistance = 10f;
	public static float cameraXOffset = 0f;
}
