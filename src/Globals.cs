/*
 * Static state for the whole process: settings, player data, the current run and UI helpers,
 * created when the class is first used. InitializeSettings loads saved data and sets the default
 * avatar. It needs a GameObject named Main Manager with a MainManager component in the scene.
 * ResetGame resets the selected plane, game stats and target scores before a new game, while
 * player stats, actions and settings stay as loaded.
 */
using UnityEngine;

public class Globals
{
	public static GraphicsQuality graphicsQuality = GraphicsQuality.Medium;
	
	public static ControlSettings controlSettings = new ControlSettings();
	
	public static bool isImmersiveModeOn = false;
	
	public static string sceneToBeLoaded = string.Empty;
	
	public static bool showHintOnLoading = true;
	
	public static int gamesPlayed = 0;
	
	public static bool isShowingTutorial = false;
	
	public static bool isShowingFreeCoins = false;
	
	public static int yCalibrationCountForInitialControl = 1;
	public static float yCalibrationForInitialControl = -0.7f;
	
	public static SelectedPlane selectedPlane = new SelectedPlane();
	
	public static PlayerStats playerStats = new PlayerStats();
	
	public static PlayerActions playerActions = new PlayerActions();
	
	public static TutorialManager tutorialManager = new TutorialManager();
	
	public static GameStats gameStats = new GameStats();
	
	public static GameState gameState = GameState.Over;
	
	public static HandicapType lastCollidedHandicap = HandicapType.None;
	
	public static TargetScoreManager targetScoreManager = new TargetScoreManager();

	public static HintManager hintManager = new HintManager();
	
	public static ScreenManager screenManager = new ScreenManager();
    
    public static void InitializeSettings()
    {
        // Stops the device screen from dimming or sleeping while the app runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        SaveManager.LoadSettings();
        SaveManager.LoadPlayerStats();
        SaveManager.LoadPlayerActions();
        SaveManager.LoadSelectedPlaneIndex();
        SaveManager.LoadTutorialManager();
        
        // GameObject.Find returns null when no object has this name, so without a Main Manager
        // object this line throws.
        targetScoreManager.defaultAvatarImage = GameObject.Find("Main Manager").GetComponent<MainManager>().defaultAvatarTexture;
        TPFacebookManager.myAvatar.Name = LanguageHelper.GetYouText();
        TPFacebookManager.myAvatar.Image = targetScoreManager.defaultAvatarImage;
        isShowingFreeCoins = true;
    }
    
    public static void ResetGame()
    {
    	selectedPlane.Reset();
    	gameStats.Reset();
    	targetScoreManager.Reset();
    }
    
    public static void AdjustGraphicsQuality()
    {
    	// All three levels select Unity quality level 1 and differ only in frame rate. Low uses
    	// -1, the platform default rate, and Medium and High cap it at 60.
    	switch(graphicsQuality)
    	{
    		case GraphicsQuality.Low:
    			QualitySettings.SetQualityLevel(1);
    			Application.targetFrameRate = -1;
				break;
    		case GraphicsQuality.Medium:
    			QualitySettings.SetQualityLevel(1);
    			Application.targetFrameRate = 60;
    			break;
    		case GraphicsQuality.High:
    			QualitySettings.SetQualityLevel(1);
    			Application.targetFrameRate = 60;
    			break;
    	}
    }
    
    public static void ApplyImmersiveMode()
	{
		if (!ImmersiveMode.SupportsImmersive())
			return;

		if (isImmersiveModeOn)
			ImmersiveMode.AddCurrentActivity();
		else
			ImmersiveMode.Clear();
	}
}
