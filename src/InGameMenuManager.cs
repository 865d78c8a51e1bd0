/*
 * Drives the in-game HUD and overlay menus of a flying run. Awake finds the scene's UI objects by
 * name, and Start, Update and FixedUpdate animate them. The class also answers the button,
 * purchase and tween callbacks. Update measures real time, so fades, the button-ready state and
 * the power-up offer window keep moving while the game is paused. FixedUpdate refreshes the
 * joystick, score, fuel, target-friend, high-score and bar displays from Globals. Many steps share
 * the static MenuGlobals.menuAnimationTimer and menuButtonGlobalDelay: a caller zeroes the timer
 * and sets the delay before each MoveIn or MoveOut, and most button handlers ignore clicks until
 * Update marks the mode Ready. A run goes from Playing to Paused through the popup menu and back
 * through a 3-2-1 countdown, or to Over through the save-me offer and on to the game-over panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGameMenuManager : MonoBehaviour
{
    /// <summary>
    /// Instantiated once in Awake; the resulting particle system is shared with MissionGUIManager
    /// and replayed over the popup high-score label.
    /// </summary>
    public GameObject sparklesPrefab;
    private ParticleSystem sparkles;
    private Transform sparklesTrans;

    /// <summary>
    /// Real seconds since the scene started, used to decide when the pre-run power-up offer buttons
    /// leave the screen.
    /// </summary>
    private float startPowerUpTimer = 0;
    /// <summary>
    /// Seconds the offer buttons stay on screen. Each purchase adds 0.35 so the button's own exit
    /// animation can finish. It drops to 1 when nothing is left to buy, and it is set to -1 once
    /// the buttons have gone, which turns the whole block off.
    /// </summary>
    private float startPowerUpTargetTimer = 4.0f;

    /// <summary>
    /// Seconds counted in FixedUpdate. It is reset by DeactivatePopupMenu and by a successful
    /// save-me, so panels are switched off only after their exit tween has had about two seconds.
    /// </summary>
    private float garbageCollectorTimer = 0;

    private GameObject panelTransparency;
    private UISprite transparentBackgroundScript;
    /// <summary>
    /// Target state for the dim background; Update fades the sprite alpha toward 0.8 or 0 each
    /// frame instead of switching it at once.
    /// </summary>
    private bool isTransparentBackgroundActive = false;

    private GameObject panelTransparency2;
    private UISprite transparentBackgroundScript2;
    /// <summary>
    /// The second dim layer only fades out once, at scene start. After that this flag stays false.
    /// </summary>
    private bool isTransparentBackground2FadingOut = true;
	
    private GameObject lblCountdownObj;
    private UILabel lblCountdownLabel;
	
    /// <summary>
    /// Radians per second added to sinTimer, so one blink of the fuel warning takes 2π/5, about
    /// 1.26 seconds.
    /// </summary>
    private const float BLINK_CYCLE_TIME = 5.0f;
	private float sinTimer = 0;

    /// <summary>
    /// Last seen open state of the message box. Update compares against it so it pauses or resumes
    /// only on a change, not every frame.
    /// </summary>
    private bool oldMessageBoxActive = false;

    private GameObject panelPopupMenuObj;
    private MenuPopupTweener panelPopupMenu;

    private GameObject btnPopupMenuClose;
    private GameObject btnPopupMenuMusicOn;
    private GameObject btnPopupMenuMusicOff;
    private GameObject btnPopupMenuSoundOn;
    private GameObject btnPopupMenuSoundOff;
    private GameObject btnPopupMenuFBShare;

    private UIButton btnPopupMenuHome;
    private UIButton btnPopupMenuRestart;

	private UILabel lblPopupMenuScoreValue;
	private UILabel lblPopupMenuDistanceValue;
	private UILabel lblPopupMenuCoinsValue;
	private UILabel lblPopupMenuMultiplierValue;

    private Transform panelPopupMenuInnerTrans;
    private PanelShaker panelShaker;
    private GameObject lblPopupMenuHighScore;
    private Transform lblPopupMenuHighScoreTrans;

    /// <summary>
    /// Set after a successful save-me so the save-me panel is disabled a couple of seconds later,
    /// once its MoveOut tween is done.
    /// </summary>
    private bool panelSaveMeToBeDeactivated = false;
    private GameObject panelSaveMeObj;
    private UIButton btnSaveMeSkip;
	private MenuPopupTweener panelSaveMe;
    private UISprite progSaveMe;
    private UILabel lblSaveMeGemValue;
    private UILabel lblSaveMeLeftValue;
	/// <summary>
	/// Tells OnCompleteSaveMeProgress that the player already acted (skip, save-me or a purchase
	/// while dead), so the timeout must not open the game-over panel a second time.
	/// </summary>
	private bool saveMeClicked = false;

    private MenuPopupTweener btnInGameDoubleCoins;
    private MenuPopupTweener btnInGameHeadStart;
    private MenuPopupTweener btnInGameNoPowerDown;
    private MenuPopupTweener btnInGameScoreBooster;
    private MenuPopupTweener btnInGameRepair;
    private UILabel labelValueRepair;
    /// <summary>
    /// True only when the repair offer was shown in Start and not yet bought. It gates both the
    /// repair click and the repair button's exit animation.
    /// </summary>
    private bool repairButtonShouldMoveOut = false;

    private GameObject joystick;
    private GameObject joystickBorder;
    private GameObject joystickLeftRight;
    private GameObject joystickUpDown;
    private Transform transJoystick;
    private Transform transJoystickBorder;
    private Transform transJoystickLeftRight;
    private Transform transJoystickUpDown;

    private MenuItemTweener panelInGameLeft;
    private MenuItemTweener panelInGameRight;
    private UILabel lblInGameScore;
    private UILabel lblInGameCoin;
    private UILabel lblInGameGem;
    private UISprite imgInGameScoreBack;
    private UISprite imgInGameCoinBack;
    private UISprite imgInGameGemBack;

    private GameObject lblFuelWarningObj;
    private UILabel lblFuelWarning;
    private UILabel lblInGameCoinMultiplier;
    private GameObject imgInGameScoreBoost;
    private GameObject imgInGameScoreDouble;
    private GameObject imgInGameScoreHalf;

    private GameObject panelTargetScore;
    private Transform panelTargetScoreTrans;
    private UILabel lblTargetScoreName;
    private UILabel lblTargetScoreValue;
    private UITexture imgTargetScoreAvatar;
    private SocialFriend currentTargetFriend = null;

    private GameObject lblHighScoreObj;
    private Transform lblHighScoreTrans;
    private UILabel lblHighScore;
    /// <summary>
    /// showHighScore is true while the in-run "new high score" label is fading. shownHighScore
    /// stops it from running again in the same run.
    /// </summary>
    private bool showHighScore = false;
    private bool shownHighScore = false;

    /// <summary>
    /// Cached text lengths so the HUD background sprites are resized only when the number of
    /// characters changes.
    /// </summary>
    private int lastScoreTextLength = 0;
    private int lastCoinTextLength = 0;
    private int lastGemTextLength = 0;

    private GameObject panelBossTutorialLeft;
    private GameObject panelBossTutorialRight;

    private UISlider healthProg;
    private UISlider armorProg;
    private UISlider fuelProg;

    private AudioManager audioManager;
    private InGameMissionController inGameMissionController;
    private MissionGUIManager missionGUIManager;
    private InGameInputManager inputManager;
    private LandscapeManager landscapeManager;
    private PopupIAPManager popupIAPManager;
    private MessageBoxManager messageBoxManager;
    private List<AirplanePrefs> airplanePrefs;

    /// <summary>
    /// Last applied score modifier icon state; UpdateRightPanel touches the icons only when this
    /// changes.
    /// </summary>
    private ScoreGUIMode oldScoreGUIMode = ScoreGUIMode.None;
    private bool arePowerUpButtonsActive = true;
    /// <summary>
    /// Cleared once the target-score lookup finds no friend ahead, so the lookup stops for the rest
    /// of the run.
    /// </summary>
    private bool tryToGetNextTarget = true;
    /// <summary>
    /// State of the friend target panel: OutScreen, then MovingIn, InScreen, MovingOut and back to
    /// OutScreen, driven by UpdateTargetScore.
    /// </summary>
    private TargetScoreGUIMode targetScoreGUIMode = TargetScoreGUIMode.OutScreen;

    /// <summary>
    /// Real-time stamp of the previous Update, used to get a frame delta that still advances when
    /// the game time scale is stopped.
    /// </summary>
    private float lastRealTime;

	void Awake ()
	{
        // The screen manager is initialized first because its NGUI coefficients and screen edges
        // are read later in AwakeButtons and in the per-frame updates.
        Globals.screenManager.InitializeScreen();
		lastRealTime = Time.realtimeSinceStartup;

        // Every lookup is by exact scene object name, so renaming an object in the scene breaks
        // Awake with a null reference.
        audioManager = GameObject.Find("Audio Manager").GetComponent<AudioManager>();
        missionGUIManager = GameObject.Find("Game Manager").GetComponent<MissionGUIManager>();
        inputManager = GameObject.Find("Input Manager").GetComponent<InGameInputManager>();
        inGameMissionController = GetComponent<InGameMissionController>();
        popupIAPManager = GetComponent<PopupIAPManager>();
        messageBoxManager = GetComponent<MessageBoxManager>();
        landscapeManager = GameObject.Find("Landscape Manager").GetComponent<LandscapeManager>();
        // The list is indexed by Globals.selectedPlane.index when armor is written back before
        // saving.
        airplanePrefs = GameObject.Find("Main Manager").GetComponent<AirplaneManager>().airplanePrefs;

        panelTransparency = GameObject.Find("panelTransparency");
        transparentBackgroundScript = GameObject.Find("transparentBackground").GetComponent<UISprite>();

        panelTransparency2 = GameObject.Find("panelTransparency2");
        transparentBackgroundScript2 = GameObject.Find("transparentBackground2").GetComponent<UISprite>();
        // Starts the one-time fade-out of the second dim layer from whatever alpha the sprite has
        // in the scene.
        isTransparentBackground2FadingOut = true;

        lblCountdownObj = GameObject.Find("lblCountdown");
        lblCountdownLabel = GameObject.Find("lblCountdown").GetComponent<UILabel>();
        // The countdown label stays hidden until ReturnToGame starts the 3-2-1 sequence.
        lblCountdownObj.SetActive(false);

        joystick = GameObject.Find("joystick");
        joystickBorder = GameObject.Find("joystickBorder");
        joystickLeftRight = GameObject.Find("joystickLeftRight");
        joystickUpDown = GameObject.Find("joystickUpDown");
        transJoystick = joystick.transform;
        transJoystickBorder = joystickBorder.transform;
        transJoystickLeftRight = joystickLeftRight.transform;
        transJoystickUpDown = joystickUpDown.transform;

        // The on-screen joystick parts start hidden; UpdateJoystick shows them only while the
        // stick area is touched.
        joystick.SetActive(false);
        joystickBorder.SetActive(false);
        joystickLeftRight.SetActive(false);
        joystickUpDown.SetActive(false);

		sparkles = ((GameObject) Instantiate(
			sparklesPrefab, new Vector3(0, 0, 0), Quaternion.identity)
		).GetComponent<ParticleSystem>();
		sparklesTrans = sparkles.transform;
		
		// The same sparkles instance is handed to the mission GUI so both managers play one shared
		// effect.
		missionGUIManager.SetSparkles(sparkles, sparklesTrans);

        panelBossTutorialLeft = GameObject.Find ("panelBossTutorialLeft");
        panelBossTutorialRight = GameObject.Find ("panelBossTutorialRight");
        panelBossTutorialLeft.SetActive (false);
        panelBossTutorialRight.SetActive (false);

		// These sliders are filled each physics step by UpdatePlaneUI as current/max ratios.
		healthProg = GameObject.Find("progHealth").GetComponent("UISlider") as UISlider;
		armorProg = GameObject.Find("progArmor").GetComponent("UISlider") as UISlider;
		fuelProg = GameObject.Find("progFuel").GetComponent("UISlider") as UISlider;

		// AwakeButtons must run before the MissionGUIManager calls below, because it assigns
		// btnPopupMenuHome and btnPopupMenuRestart.
		AwakeButtons();
		AwakeStats();
		AwakePanels();

		missionGUIManager.AddButtonToDisable(btnPopupMenuHome);
		missionGUIManager.AddButtonToDisable(btnPopupMenuRestart);

        TPIAPManager.ClearAllEvents();

		// These static event subscriptions are removed in OnDestroy. Without that, a destroyed
		// manager would still get purchase callbacks after the scene changes.
		TPIAPManager.iapPurchaseConsumableSuccessEvent += OnPurchaseConsumableSuccess;
		TPIAPManager.iapPurchaseConsumableFailEvent += OnPurchaseConsumableFail;
	}

	void OnDestroy()
	{
		TPIAPManager.iapPurchaseConsumableSuccessEvent -= OnPurchaseConsumableSuccess;
		TPIAPManager.iapPurchaseConsumableFailEvent -= OnPurchaseConsumableFail;
	}

	// Use this for initialization
	void Start ()
	{
		// Start reruns the shared animation clock and staggers the offer buttons: NoPowerDown at 0
		// s, HeadStart at 0.2, DoubleCoins at 0.4, ScoreBooster at 0.6 and Repair at 0.8. Each
		// MoveIn reads the global delay at the moment it is called.
		MenuGlobals.menuAnimationTimer = 0;

		float tempTimer = 0;
		MenuGlobals.menuButtonGlobalDelay = tempTimer;

		btnInGameNoPowerDown.MoveIn(true);
		MenuGlobals.menuButtonGlobalDelay = tempTimer + 0.2f;

		btnInGameHeadStart.MoveIn(true);
		MenuGlobals.menuButtonGlobalDelay = tempTimer + 0.4f;

		btnInGameDoubleCoins.MoveIn(true);
		MenuGlobals.menuButtonGlobalDelay = tempTimer + 0.6f;

		btnInGameScoreBooster.MoveIn(true);
		
		int repairCost = Utility.CalculateRepairCost((int)Globals.selectedPlane.currentArmor, (int)Globals.selectedPlane.maxArmor);
		// The repair offer appears only when the computed repair cost is above 4. For a nearly
		// intact plane the button never shows and repairButtonShouldMoveOut stays false.
		if (repairCost > 4)
		{
			// The "{0:#,###0}" format prints whole numbers with thousands separators, for example
			// 1234 as "1,234" and 0 as "0".
			labelValueRepair.text = string.Format("{0:#,###0}", repairCost);
			MenuGlobals.menuButtonGlobalDelay = tempTimer + 0.8f;

			btnInGameRepair.MoveIn(true);
			repairButtonShouldMoveOut = true;
		}
		
		// The delay is zeroed so the next caller starts from no delay. The largest delay already
		// used still decides when Update first reports Ready.
		MenuGlobals.menuButtonGlobalDelay = 0f;
		
		TPAdmobManager.HideBanner();
	}

	// Update is called once per frame
	void Update ()
	{
		// Opening a message box pauses the game and closing it resumes, but only on the frame the
		// state flips.
		if (messageBoxManager.IsActive() != oldMessageBoxActive)
		{
            oldMessageBoxActive = messageBoxManager.IsActive();

            if (oldMessageBoxActive)
            {
                Utility.PauseGame();
            }
            else
            {
                Utility.ResumeGame();
            }
		}

        // Real-time delta, so the menu clock and fades keep moving while gameplay time is scaled
        // to zero.
        float delta = Time.realtimeSinceStartup - lastRealTime;
        
        MenuGlobals.menuAnimationTimer += delta;
        // Buttons accept clicks only after the last animation had 0.75 s plus its start delay. For
        // example, after Start the delay is back to 0, so clicks work once 0.75 s of real time has
        // passed.
        if (MenuGlobals.menuAnimationTimer > 0.75f + MenuGlobals.menuButtonGlobalDelay)
        {
            MenuGlobals.menuButtonMode = MenuButtonMode.Ready;
        }
        else
        {
            MenuGlobals.menuButtonMode = MenuButtonMode.Animating;
        }

        startPowerUpTimer += delta;
        // Fires once, when the offer window ends. It slides out only the offers not bought, each
        // 0.2 s after the previous one, then applies the bought power-ups and brings in the HUD
        // panels.
        if (startPowerUpTargetTimer > 0f && startPowerUpTimer > startPowerUpTargetTimer)
        {
			float tempTimer = 0;

			// A bought offer has already left in its click handler, so only unbought buttons are
			// animated out here.
			if (!Globals.gameStats.startedWithNoPowerDown)
			{
				MenuGlobals.menuButtonGlobalDelay = tempTimer;
				btnInGameNoPowerDown.MoveOut(true);
			}

			if (!Globals.gameStats.startedWithHeadStart)
			{
				tempTimer = tempTimer + 0.2f;
				MenuGlobals.menuButtonGlobalDelay = tempTimer;
				btnInGameHeadStart.MoveOut(true);
			}
			
			if (!Globals.gameStats.startedWithDoubleCoins)
			{
				tempTimer = tempTimer + 0.2f;
				MenuGlobals.menuButtonGlobalDelay = tempTimer;
				btnInGameDoubleCoins.MoveOut(true);
			}

			if (!Globals.gameStats.startedWithScoreBooster)
			{
				tempTimer = tempTimer + 0.2f;
				MenuGlobals.menuButtonGlobalDelay = tempTimer;
				btnInGameScoreBooster.MoveOut(true);
			}
			
			if (repairButtonShouldMoveOut)
			{
                tempTimer = tempTimer + 0.2f;
                MenuGlobals.menuButtonGlobalDelay = tempTimer;
                btnInGameRepair.MoveOut(true);
			}
			
			// Power-up effects and HUD markers are applied only after the offers close, so
			// anything bought during the window is included.
			inGameMissionController.CheckStartPowerUps();
			
			if (Globals.gameStats.startedWithHeadStart)
			{
				Globals.selectedPlane.shieldMode = ShieldMode.AutoPilot;
				audioManager.SpeedPlay();
			}
			
			// Coin multiplier shown on the HUD: 2X for a bought double coins, 2X for the permanent
			// one, 4X with both. At 1 the label keeps the empty text set in AwakeButtons.
			int newMultiplier = 1;
			if (Globals.gameStats.startedWithDoubleCoins)
				newMultiplier *= 2;
			if (Globals.playerStats.hasPermanentDoubleCoin)
				newMultiplier *= 2;
			if (newMultiplier > 1)
			{
				lblInGameCoinMultiplier.text = newMultiplier.ToString() + "X";
			}
			
			if (Globals.gameStats.startedWithScoreBooster)
			{
				imgInGameScoreBoost.SetActive(true);
			}
			
			// The HUD panels come in 1 s after the last offer button started leaving.
			MenuGlobals.menuButtonGlobalDelay = tempTimer + 1.0f;
			panelInGameLeft.MoveIn(true);
			panelInGameRight.MoveIn(true);
			
            MenuGlobals.menuAnimationTimer = 0f;
            // -1 disables both branches, so this block never runs again in the scene.
            startPowerUpTargetTimer = -1f;
        }
        else if (startPowerUpTargetTimer > 0f &&
                 Globals.gameStats.startedWithNoPowerDown &&
			     Globals.gameStats.startedWithHeadStart &&
			     Globals.gameStats.startedWithDoubleCoins &&
			     Globals.gameStats.startedWithScoreBooster &&
			     !repairButtonShouldMoveOut)
        {
            startPowerUpTargetTimer = 1.0f;
        }

        // This equals delta because lastRealTime is not updated until after the fades.
        float delta2 = Time.realtimeSinceStartup - lastRealTime;

        Color tempColor = transparentBackgroundScript.color;
        
        if (isTransparentBackgroundActive)
        {
            // The dim layer fades in at one alpha unit per real second and is capped at 0.8, so a
            // full fade from clear takes 0.8 s.
            tempColor.a = Mathf.Min(0.8f, tempColor.a + delta2);
        }
        else
        {
            tempColor.a = Mathf.Max(0.0f, tempColor.a - delta2);
        }

        // Near-zero alpha switches the panel off entirely instead of drawing an invisible layer.
        // Any higher alpha switches it back on.
        if (tempColor.a <= 0.001f)
        {
            if (panelTransparency.activeSelf)
                panelTransparency.SetActive(false);
        }
        else
        {
            if (!panelTransparency.activeSelf)
                panelTransparency.SetActive(true);
            
            transparentBackgroundScript.color = tempColor;
        }

        if (isTransparentBackground2FadingOut)
        {
            Color tempColor2 = transparentBackgroundScript2.color;
            
            tempColor2.a = Mathf.Max(0.0f, tempColor2.a - delta2);

            if (tempColor2.a <= 0.001f)
            {
                panelTransparency2.SetActive(false);
                isTransparentBackground2FadingOut = false;

                // The alpha is set back to 0.8 after the panel is hidden, so the sprite keeps that
                // value while disabled.
                tempColor2.a = 0.8f;
            }
            
            transparentBackgroundScript2.color = tempColor2;
        }
        
		lastRealTime = Time.realtimeSinceStartup;
		
        // Move tutorials are checked in Update, not FixedUpdate, so they can still trigger when
        // physics steps are not running.
        UpdateMoveTutorials();

        // Back/Escape is handled in priority order: close a closable message box, then level
        // award, then rank award, pause while playing, resume while paused, skip save-me while its
        // panel is in, and finally go home from the game-over panel.
        if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (messageBoxManager.IsActive())
			{
				if (messageBoxManager.CanBeClosed())
				{
					messageBoxManager.OnMessageBoxCloseClicked();
				}
			}
			else if (MenuGlobals.isPanelLevelAwardActive)
			{
				missionGUIManager.OnLevelAwardCloseClicked();
			}
			else if (MenuGlobals.isPanelRankAwardActive)
			{
				missionGUIManager.OnRankAwardCloseClicked();
			}
			else if (Globals.gameState == GameState.Playing)
			{
				OnPauseClicked();
			}
			else if (Globals.gameState == GameState.Paused)
			{
				OnPopupMenuCloseClicked();
			}
			else if (Globals.gameState == GameState.Over &&
				     panelSaveMe.isIn)
			{
				OnSaveMeSkipClicked();
			}
			else if (Globals.gameState == GameState.Over &&
				     btnPopupMenuHome.isEnabled)
			{
				OnPopupMenuHomeClicked();
			}
		}
	}
	
	void FixedUpdate ()
	{
		// These display updates run at the physics rate, so Time.deltaTime inside them is the
		// fixed step.
		UpdateJoystick();
		UpdateRightPanel();
		UpdateWarnings();
		UpdateTargetScore();
		UpdateHighScore();
		UpdateGarbageCollector();
        UpdateBossTutorials();
        UpdatePlaneUI();
	}
	
    private void UpdatePlaneUI()
    {
        //health
        healthProg.value = Globals.selectedPlane.currentHealth / Globals.selectedPlane.maxHealth;

        //armor
        armorProg.value = Globals.selectedPlane.currentArmor / Globals.selectedPlane.maxArmor;

        //fuel
        fuelProg.value = Globals.selectedPlane.currentFuel / Globals.selectedPlane.maxFuel;
    }

    private void UpdateBossTutorials()
    {
        // First boss encounter shows a text tutorial chosen by input type: gamepad text, or
        // left/right text depending on which half of the screen holds the joystick. The text names
        // the opposite side from the joystick.
        if (!Globals.tutorialManager.shownBossTutorial &&
            Globals.gameStats.isInBossMode)
        {
            if(MainManager.isJoystickConnected)
            {
                messageBoxManager.MoveIn(MessageBoxType.Tutorial, LanguageHelper.GetBossTutorialXText(), LanguageHelper.GetMessageBoxOKText(), false, true, false);
            }
            else
            {
                if(Globals.controlSettings.joystickLocation == ScreenHalf.ScreenRight)
                {
                    messageBoxManager.MoveIn(MessageBoxType.Tutorial, LanguageHelper.GetBossTutorialLeftText(), LanguageHelper.GetMessageBoxOKText(), false, true, false);
                }
                else
                {
                    messageBoxManager.MoveIn(MessageBoxType.Tutorial, LanguageHelper.GetBossTutorialRightText(), LanguageHelper.GetMessageBoxOKText(), false, true, false);
                }
            }
            
            Globals.tutorialManager.shownBossTutorial = true;
            // The flag is saved right away so the tutorial is not repeated in later runs.
            SaveManager.SaveTutorialManager ();
        }
        else if (Globals.tutorialManager.shownBossTutorial &&
                     !Globals.tutorialManager.shownBossTutorial2 &&
                     Globals.gameStats.isInBossMode)
        {
            if (!MainManager.isJoystickConnected)
            {
                if(Globals.controlSettings.joystickLocation == ScreenHalf.ScreenRight)
                {
                    panelBossTutorialLeft.SetActive (true);
                }
                else
                {
                    panelBossTutorialRight.SetActive (true);
                }
                
                Utility.PauseGame ();
            }
            
            Globals.tutorialManager.shownBossTutorial2 = true;
            SaveManager.SaveTutorialManager ();
        }
    }
    
    /// <summary>
    /// Shows at most one move tutorial per call, after 3 s of play and while no other tutorial is
    /// showing. The order is put-finger, then horizontal, then vertical, and the choice between
    /// touch and tilt text follows each axis's controller mode.
    /// </summary>
    private void UpdateMoveTutorials()
    {
        //we already have all move tutorials
		if (Globals.tutorialManager.shownPutFingerTutorial &&
		    Globals.tutorialManager.shownMoveHorizontalTutorial &&
		    Globals.tutorialManager.shownMoveVerticalTutorial)
		{
			return;
		}
		
		if (Globals.gameStats.elapsedTime > 3.0f && !Globals.isShowingTutorial)
        {
			// A connected gamepad marks all three tutorials as seen without showing them. It saves
			// only if one of the flags actually changed.
			if (MainManager.isJoystickConnected)
			{
				bool shouldSave = false;

				if (!Globals.tutorialManager.shownPutFingerTutorial)
				{
					Globals.tutorialManager.shownPutFingerTutorial = true;
					shouldSave = true;
				}

				if (!Globals.tutorialManager.shownMoveHorizontalTutorial)
				{
					Globals.tutorialManager.shownMoveHorizontalTutorial = true;
					shouldSave = true;
				}

				if (!Globals.tutorialManager.shownMoveVerticalTutorial)
				{
					Globals.tutorialManager.shownMoveVerticalTutorial = true;
					shouldSave = true;
				}
				
				if (shouldSave)
				{
                	SaveManager.SaveTutorialManager();
				}
			}

			// The put-finger hint only makes sense when an axis uses touch, so it is marked as
			// seen when neither axis does.
			if (!Globals.tutorialManager.shownPutFingerTutorial &&
			    Globals.controlSettings.horizontalControllerMode != ControllerMode.Touch &&
			    Globals.controlSettings.verticalControllerMode != ControllerMode.Touch)
			{
				Globals.tutorialManager.shownPutFingerTutorial = true;
				SaveManager.SaveTutorialManager();
			}
            
			// For a touch axis the put-finger hint goes first. The axis hint comes on a later call
			// because put-finger is then already marked.
			if (!Globals.tutorialManager.shownMoveHorizontalTutorial)
			{
				if (Globals.controlSettings.horizontalControllerMode == ControllerMode.Touch)
				{
					if (!Globals.tutorialManager.shownPutFingerTutorial)
					{
						if (Globals.controlSettings.joystickLocation == ScreenHalf.ScreenRight)
						{
							messageBoxManager.MoveIn(MessageBoxType.Tutorial, LanguageHelper.GetPutFingerTutorialRightText(), LanguageHelper.GetMessageBoxOKText(), false, true, false);
						}
						else
						{
							messageBoxManager.MoveIn(MessageBoxType.Tutorial, LanguageHelper.GetPutFingerTutorialLeftText(), LanguageHelper.GetMessageBoxOKText(), false, true, false);
						}
						
						Globals.tutorialManager.shownPutFingerTutorial = true;
						SaveManager.SaveTutorialManager();
					}
					else
					{
						messageBoxManager.MoveIn(MessageBoxType.Tutorial, LanguageHelper.GetMoveHorizontalTutorialTouchText(), LanguageHelper.GetMessageBoxOKText(), false, true, false);
						
						Globals.tutorialManager.shownMoveHorizontalTutorial = true;
						SaveManager.SaveTutorialManager();
					}
				}
				else
				{
					messageBoxManager.MoveIn(MessageBoxType.Tutorial, LanguageHelper.GetMoveHorizontalTutorialTiltText(), LanguageHelper.GetMessageBoxOKText(), false, true, false);
					
					Globals.tutorialManager.shownMoveHorizontalTutorial = true;
					SaveManager.SaveTutorialManager();
				}
			}
			else if (!Globals.tutorialManager.shownMoveVerticalTutorial)
			{
				if (Globals.controlSettings.verticalControllerMode == ControllerMode.Touch)
				{
					if (!Globals.tutorialManager.shownPutFingerTutorial)
					{
						if (Globals.controlSettings.joystickLocation == ScreenHalf.ScreenRight)
						{
							messageBoxManager.MoveIn(MessageBoxType.Tutorial, LanguageHelper.GetPutFingerTutorialRightText(), LanguageHelper.GetMessageBoxOKText(), false, true, false);
						}
						else
						{
							messageBoxManager.MoveIn(MessageBoxType.Tutorial, LanguageHelper.GetPutFingerTutorialLeftText(), LanguageHelper.GetMessageBoxOKText(), false, true, false);
						}
						
						Globals.tutorialManager.shownPutFingerTutorial = true;
						SaveManager.SaveTutorialManager();
					}
					else
					{
						messageBoxManager.MoveIn(MessageBoxType.Tutorial, LanguageHelper.GetMoveVerticalTutorialTouchText(), LanguageHelper.GetMessageBoxOKText(), false, true, false);
						
						Globals.tutorialManager.shownMoveVerticalTutorial = true;
						SaveManager.SaveTutorialManager();
					}
				}
				else
				{
					messageBoxManager.MoveIn(MessageBoxType.Tutorial, LanguageHelper.GetMoveVerticalTutorialTiltText(), LanguageHelper.GetMessageBoxOKText(), false, true, false);
					
					Globals.tutorialManager.shownMoveVerticalTutorial = true;
					SaveManager.SaveTutorialManager();
				}
			}
		}
    }

	/// <summary>
	/// Runs cleanup timers: the offer buttons are switched off 10 s into the scene, and the save-me
	/// and popup panels are switched off 2 s after their exit was started.
	/// </summary>
	private void UpdateGarbageCollector()
	{
		garbageCollectorTimer += Time.deltaTime;
		
		// Deactivating removes the offer buttons for the rest of the run; arePowerUpButtonsActive
		// keeps this from repeating.
		if (arePowerUpButtonsActive && garbageCollectorTimer > 10.0f)
		{
			btnInGameDoubleCoins.gameObject.SetActive(false);
			btnInGameHeadStart.gameObject.SetActive(false);
			btnInGameNoPowerDown.gameObject.SetActive(false);
			btnInGameScoreBooster.gameObject.SetActive(false);
			btnInGameRepair.gameObject.SetActive(false);
			arePowerUpButtonsActive = false;
		}
		
		// Waits until the plane is alive again, so the panel is only removed after a successful
		// save-me.
		if (panelSaveMeToBeDeactivated &&
		    garbageCollectorTimer > 2.0f &&
		    Globals.selectedPlane.isAlive)
		{
			panelSaveMeObj.SetActive(false);
			
			panelSaveMeToBeDeactivated = false;
		}
		
		// Hides the popup menu only after resuming play. The 2 s wait starts at
		// DeactivatePopupMenu's timer reset, so the MoveOut tween can finish first.
		if (Globals.gameState == GameState.Playing &&
		    Globals.selectedPlane.isAlive &&
		    panelPopupMenuObj.activeSelf &&
		    garbageCollectorTimer > 2.0f)
		{
			panelPopupMenuObj.SetActive(false);
		}
	}
	
    /// <summary>
    /// Draws the on-screen stick while the player's touch is held. It does nothing once the plane
    /// is dead or when neither axis uses touch.
    /// </summary>
    private void UpdateJoystick()
    {   
        if (!Globals.selectedPlane.isAlive)
        {
            return;
        }
        
        if (Globals.controlSettings.horizontalControllerMode != ControllerMode.Touch &&
            Globals.controlSettings.verticalControllerMode != ControllerMode.Touch)
        {
            return;
        }
        
        if (inputManager.screenJoystickTouched)
        {
            // The base is placed once per touch, at the converted start point. NGUI coordinates
            // are the screen point times nguiCoeff minus the screen width or height difference,
            // and z is -1.
            if (!joystick.activeSelf)
            {
                joystick.SetActive(true);

                Vector3 pos = inputManager.screenJoystickStartPoint;
                pos.x = Globals.screenManager.nguiCoeff * pos.x - Globals.screenManager.screenWidthDiff;
                pos.y = Globals.screenManager.nguiCoeff * pos.y - Globals.screenManager.screenHeightDiff;
                pos.z = -1;

                transJoystickBorder.localPosition = pos;
                // The axis guides are offset 2 units right of the border's position.
                pos.x = pos.x + 2;
                transJoystickLeftRight.localPosition = pos;
                transJoystickUpDown.localPosition = pos;
            }

            if (!joystickBorder.activeSelf)
            {
                joystickBorder.SetActive(true);
            }

            // Each axis guide appears only if that axis is in touch mode, so a mixed touch/tilt
            // setup shows only one guide.
            if (!joystickLeftRight.activeSelf && Globals.controlSettings.horizontalControllerMode == ControllerMode.Touch)
            {
                joystickLeftRight.SetActive(true);
            }
            
            if (!joystickUpDown.activeSelf && Globals.controlSettings.verticalControllerMode == ControllerMode.Touch)
            {
                joystickUpDown.SetActive(true);
            }
            
            // The knob follows the input manager's limited point every step, converted the same
            // way as the start point.
            Vector3 pos2 = inputManager.screenJoystickLimitedPoint;
            
            pos2.x = Globals.screenManager.nguiCoeff * pos2.x - Globals.screenManager.screenWidthDiff;
            pos2.y = Globals.screenManager.nguiCoeff * pos2.y - Globals.screenManager.screenHeightDiff;
            
            transJoystick.localPosition = pos2;
        }
        else
        {
            if (joystick.activeSelf)
            {
                joystick.SetActive(false);
            }
            
            if (joystickBorder.activeSelf)
            {
                joystickBorder.SetActive(false);
            }
            
            if (joystickLeftRight.activeSelf)
            {
                joystickLeftRight.SetActive(false);
            }
            
            if (joystickUpDown.activeSelf)
            {
                joystickUpDown.SetActive(false);
            }
        }
    }
	
    private void UpdateRightPanel()
    {
        ScoreGUIMode newScoreGUIMode = ScoreGUIMode.None;
        // DoubleScore and HalfScore shields map to the matching icon; any other shield mode clears
        // both.
        if (Globals.selectedPlane.shieldMode == ShieldMode.DoubleScore)
        {
            newScoreGUIMode = ScoreGUIMode.Double;
        }
        else if (Globals.selectedPlane.shieldMode == ShieldMode.HalfScore)
        {
            newScoreGUIMode = ScoreGUIMode.Half;
        }
        
        if (newScoreGUIMode != oldScoreGUIMode)
        {
            switch (newScoreGUIMode)
            {
                case ScoreGUIMode.Double:
                    imgInGameScoreDouble.SetActive(true);
                    imgInGameScoreHalf.SetActive(false);
                    break;
                
                case ScoreGUIMode.Half:
                    imgInGameScoreDouble.SetActive(false);
                    imgInGameScoreHalf.SetActive(true);
                    break;
                
                default:
                    imgInGameScoreDouble.SetActive(false);
                    imgInGameScoreHalf.SetActive(false);
                    break;
            }
            
            oldScoreGUIMode = newScoreGUIMode;
        }

        lblInGameScore.text = string.Format("{0:#,###0}", (int)Globals.gameStats.score);
        lblInGameCoin.text = string.Format("{0:#,###0}", Globals.gameStats.pickedCoin);
        lblInGameGem.text = string.Format("{0:#,###0}", Globals.gameStats.pickedGem);

        int newScoreTextLength = lblInGameScore.text.Length;
        int newCoinTextLength = lblInGameCoin.text.Length;
        int newGemTextLength = lblInGameGem.text.Length;
        
        // The background sprites widen with the digit count. For example, the score "12,345" has 6
        // characters, so its back is 100 + 18*6 = 208 wide; the coin "1,234" has 5, giving 90 +
        // 15*5 = 165.
        if (newScoreTextLength != lastScoreTextLength)
        {
            imgInGameScoreBack.width = 100 + (18 * newScoreTextLength);
            lastScoreTextLength = newScoreTextLength;
        }
        if (newCoinTextLength != lastCoinTextLength)
        {
            imgInGameCoinBack.width = 90 + (15 * newCoinTextLength);
            lastCoinTextLength = newCoinTextLength;
        }
        if (newGemTextLength != lastGemTextLength)
        {
            imgInGameGemBack.width = 90 + (15 * newGemTextLength);
            lastGemTextLength = newGemTextLength;
        }
    }

    private void UpdateWarnings()
    {
        // The alpha is taken before the timer advances, so it follows a sine wave. The timer wraps
        // at 2π to keep the float small.
        float alpha = Mathf.Sin(sinTimer);
        sinTimer += (BLINK_CYCLE_TIME * Time.deltaTime);
        if (sinTimer > Mathf.PI + Mathf.PI)
        {
            sinTimer = sinTimer - Mathf.PI - Mathf.PI;
        }
        
        //Fuel Warning
        float fuel = Globals.selectedPlane.currentFuel / Globals.selectedPlane.maxFuel;

        // The warning shows when less than a quarter of the fuel is left, for example 20 of 100.
        bool isFuelWarningActive = (fuel < 0.25f);

        if (isFuelWarningActive)
        {
            if (!lblFuelWarningObj.activeSelf)
            {
                lblFuelWarningObj.SetActive(true);
                // Turning the warning on restarts the wave at 0, so it fades in from clear instead
                // of appearing mid-blink.
                sinTimer = 0;
                alpha = 0;
            }
            
            Color tempColor1 = lblFuelWarning.color;
            tempColor1.a = alpha;
            lblFuelWarning.color = tempColor1;
        }
        else
        {
            if (lblFuelWarningObj.activeSelf)
            {
                lblFuelWarningObj.SetActive(false);
            }
        }
    }
    
    private void UpdateTargetScore()
    {
        // Tracks the next friend score to beat. The gap label is refreshed every step while the
        // panel is anywhere but fully off screen.
        int targetScoreGap = 0;

        string name = string.Empty;
        int targetScoreValue = -1;
        if (currentTargetFriend != null)
        {
            name = currentTargetFriend.CroppedName;
            targetScoreValue = currentTargetFriend.Score;
        }

        switch (targetScoreGUIMode)
        {
            case TargetScoreGUIMode.OutScreen:
                if (panelTargetScore.activeSelf)
                {
                    panelTargetScore.SetActive(false);
                }

                // A target is looked up only after 6 s of play. Asking for score+1 means a friend
                // with exactly the current score is not chosen.
                if (tryToGetNextTarget && Globals.gameStats.elapsedTime > 6.0f)
                {
                    currentTargetFriend = Globals.targetScoreManager.GetNextTargetScore((int)Globals.gameStats.score + 1);
                    if (currentTargetFriend != null)
                    {
                        name = currentTargetFriend.CroppedName;
                        targetScoreValue = currentTargetFriend.Score;
                    }

                    // The gap cannot go below 0. A missing friend leaves targetScoreValue at -1,
                    // which stops further lookups; so does a gap below 1.
                    targetScoreGap = Mathf.Max(0, targetScoreValue - (int)Globals.gameStats.score);
                    if (targetScoreValue < 1 || targetScoreGap < 1)
                    {
                        tryToGetNextTarget = false;
                    }
                    else
                    {
                        lblTargetScoreName.text = name;

                        // The default avatar is used when there is no friend or no image was
                        // loaded.
                        if (currentTargetFriend == null || currentTargetFriend.Image == null)
                        {
                            imgTargetScoreAvatar.mainTexture = Globals.targetScoreManager.defaultAvatarImage;
                        }
                        else
                        {
                            imgTargetScoreAvatar.mainTexture = currentTargetFriend.Image;
                        }

                        targetScoreGUIMode = TargetScoreGUIMode.MovingIn;

                        if (!panelTargetScore.activeSelf)
                        {
                            panelTargetScore.SetActive(true);
                        }
                    }
                }

                break;
                
            case TargetScoreGUIMode.InScreen:
                // Once the player passes the friend's score, the gap reaches 0 and the panel
                // slides out. OutScreen then looks up the next friend.
                targetScoreGap = Mathf.Max(0, targetScoreValue - (int)Globals.gameStats.score);
                if (targetScoreValue < 1 || targetScoreGap < 1)
                {
                    targetScoreGUIMode = TargetScoreGUIMode.MovingOut;
                }

                break;
                
            case TargetScoreGUIMode.MovingIn:
                targetScoreGap = Mathf.Max(0, targetScoreValue - (int)Globals.gameStats.score);

                Vector3 tempPos = panelTargetScoreTrans.localPosition;
                // The panel slides left at three screen-right widths per second and stops at the
                // right edge. From its start at 2.4 widths it travels 1.4 widths, about 0.47 s.
                tempPos.x = Mathf.Max(Globals.screenManager.nguiScreenRight, tempPos.x - Globals.screenManager.nguiScreenRight * 3.0f * Time.deltaTime);
                
                if (tempPos.x <= Globals.screenManager.nguiScreenRight + 0.01f)
                {
                    tempPos.x = Globals.screenManager.nguiScreenRight;
                    
                    targetScoreGUIMode = TargetScoreGUIMode.InScreen;
                }

                panelTargetScoreTrans.localPosition = tempPos;

                break;
                
            case TargetScoreGUIMode.MovingOut:
                targetScoreGap = Mathf.Max(0, targetScoreValue - (int)Globals.gameStats.score);

                Vector3 tempPos2 = panelTargetScoreTrans.localPosition;
                // The exit mirrors the entry, moving right until it reaches the off-screen start
                // at 2.4 widths, where AwakeButtons first put it.
                tempPos2.x = Mathf.Min(Globals.screenManager.nguiScreenRight * 2.4f, tempPos2.x + Globals.screenManager.nguiScreenRight * 3.0f * Time.deltaTime);
                
                if (tempPos2.x >= Globals.screenManager.nguiScreenRight * 2.4f - 0.01f)
                {
                    tempPos2.x = Globals.screenManager.nguiScreenRight * 2.4f;
                    
                    targetScoreGUIMode = TargetScoreGUIMode.OutScreen;
                }
                
                panelTargetScoreTrans.localPosition = tempPos2;

                break;
                
            default:
                break;
        }

        if (targetScoreGUIMode != TargetScoreGUIMode.OutScreen)
        {
            lblTargetScoreValue.text = string.Format("{0:#,###0}", targetScoreGap);
        }
    }

    private void UpdateHighScore()
    {
        // The in-run "new high score" flash fires once per run, and only if a previous best
        // exists, so a first-ever game never shows it. It also tells the mission controller that
        // the player beat their own score.
        if (!showHighScore &&
            !shownHighScore &&
            Globals.playerStats.localMaxScore > 0 &&
            (int)Globals.gameStats.score > Globals.playerStats.localMaxScore)
        {
            showHighScore = true;

            inGameMissionController.HandleBeatOwnScore();
        }
        
        if (showHighScore)
        {
            if (!lblHighScoreObj.activeSelf)
            {
                lblHighScoreObj.SetActive(true);
                audioManager.HighScorePlay();
            }
            
            // The label fades by one alpha unit per second and grows by 1.55 per second. From full
            // alpha it lasts about a second and ends hidden.
            Color tempColor = lblHighScore.color;
            tempColor.a = Mathf.Max(0, tempColor.a - Time.deltaTime);
            lblHighScore.color = tempColor;
            
            lblHighScoreTrans.localScale += new Vector3(Time.deltaTime, Time.deltaTime, Time.deltaTime) * 1.55f;

            if (tempColor.a <= 0.01f)
            {
                showHighScore = false;
                shownHighScore = true;
                lblHighScoreObj.SetActive(false);
            }
        }
    }
    
	private void AwakeButtons()
	{
		btnPopupMenuClose = GameObject.Find("btnPopupMenuClose");
		
		btnPopupMenuFBShare = GameObject.Find("btnPopupMenuFBShare");
		// The share button stays hidden until ShowGameOverPanel and appears only if logged in to
		// Facebook.
		btnPopupMenuFBShare.SetActive(false);
		
		btnPopupMenuMusicOff = GameObject.Find("btnPopupMenuMusicOff");
		btnPopupMenuMusicOn = GameObject.Find("btnPopupMenuMusicOn");
		
		btnPopupMenuSoundOff = GameObject.Find("btnPopupMenuSoundOff");
		btnPopupMenuSoundOn = GameObject.Find("btnPopupMenuSoundOn");
		
		// Each on/off pair shows exactly one button, matching the current mute state of the audio
		// manager.
		btnPopupMenuMusicOn.SetActive(!audioManager.MusicMute);
		btnPopupMenuMusicOff.SetActive(audioManager.MusicMute);
		btnPopupMenuSoundOn.SetActive(!audioManager.SfxMute);
		btnPopupMenuSoundOff.SetActive(audioManager.SfxMute);
		
		btnPopupMenuHome = GameObject.Find("btnPopupMenuHome").GetComponent<UIButton>();
		
		btnPopupMenuRestart = GameObject.Find("btnPopupMenuRestart").GetComponent<UIButton>();
		
		lblPopupMenuHighScore = GameObject.Find("lblPopupMenuHighScore");
		lblPopupMenuHighScoreTrans = lblPopupMenuHighScore.transform;
		// The popup high-score label starts hidden; OnHighScoreMoveInStart shows it when its tween
		// begins.
		lblPopupMenuHighScore.SetActive(false);
		
		panelSaveMeObj = GameObject.Find("panelSaveMe");
        panelSaveMe = panelSaveMeObj.GetComponent<MenuPopupTweener>();

		btnSaveMeSkip = GameObject.Find("btnSaveMeSkip").GetComponent<UIButton>();
		progSaveMe = GameObject.Find("progSaveMe").GetComponent<UISprite>();
		lblSaveMeGemValue = GameObject.Find("lblSaveMeGemValue").GetComponent<UILabel>();
		lblSaveMeLeftValue = GameObject.Find("lblSaveMeLeftValue").GetComponent<UILabel>();
		
		// The save-me panel is disabled only after its child references are cached, because
		// GameObject.Find does not return inactive objects.
		panelSaveMeObj.SetActive(false);
		
		btnInGameDoubleCoins = GameObject.Find("btnInGameDoubleCoins").GetComponent<MenuPopupTweener>();
		btnInGameHeadStart = GameObject.Find("btnInGameHeadStart").GetComponent<MenuPopupTweener>();
		btnInGameScoreBooster = GameObject.Find("btnInGameScoreBooster").GetComponent<MenuPopupTweener>();
		btnInGameNoPowerDown = GameObject.Find("btnInGameNoPowerDown").GetComponent<MenuPopupTweener>();
		btnInGameRepair = GameObject.Find("btnInGameRepair").GetComponent<MenuPopupTweener>();
		labelValueRepair = GameObject.Find("labelValueRepair").GetComponent<UILabel>();

		panelInGameLeft = GameObject.Find("panelInGameLeft").GetComponent<MenuItemTweener>();
		panelInGameRight = GameObject.Find("panelInGameRight").GetComponent<MenuItemTweener>();
		
		lblInGameScore = GameObject.Find("lblInGameScore").GetComponent<UILabel>();
		lblInGameCoin = GameObject.Find("lblInGameCoin").GetComponent<UILabel>();
		lblInGameGem = GameObject.Find("lblInGameGem").GetComponent<UILabel>();
		
        imgInGameScoreBack = GameObject.Find("imgInGameScoreBack").GetComponent<UISprite>();
        imgInGameCoinBack = GameObject.Find("imgInGameCoinBack").GetComponent<UISprite>();
        imgInGameGemBack = GameObject.Find("imgInGameGemBack").GetComponent<UISprite>();

		lblFuelWarningObj = GameObject.Find("lblFuelWarning");
		lblFuelWarning = lblFuelWarningObj.GetComponent<UILabel>();
		lblFuelWarningObj.SetActive(false);
		
		lblInGameCoinMultiplier = GameObject.Find("lblInGameCoinMultiplier").GetComponent<UILabel>();
		lblInGameCoinMultiplier.text = string.Empty;
		
		imgInGameScoreBoost = GameObject.Find("imgInGameScoreBoost");
		imgInGameScoreBoost.SetActive(false);
		
		imgInGameScoreDouble = GameObject.Find("imgInGameScoreDouble");
		imgInGameScoreDouble.SetActive(false);
		
		imgInGameScoreHalf = GameObject.Find("imgInGameScoreHalf");
		imgInGameScoreHalf.SetActive(false);
        
        // The Facebook score marker is removed for the session when not logged in.
        if (!TPFacebookManager.IsLoggedIn())
        {
            GameObject.Find("imgInGameScoreFB").SetActive(false);
        }

        panelTargetScore = GameObject.Find("panelTargetScore");
        panelTargetScoreTrans = panelTargetScore.transform;
        lblTargetScoreName = GameObject.Find("lblTargetScoreName").GetComponent<UILabel>();
        lblTargetScoreValue = GameObject.Find("lblTargetScoreValue").GetComponent<UILabel>();
        imgTargetScoreAvatar = GameObject.Find("imgTargetScoreAvatar").GetComponent<UITexture>();
        // The target panel starts 2.4 screen-right widths across, off screen; the slide in
        // UpdateTargetScore begins from there.
        panelTargetScoreTrans.localPosition = new Vector3(Globals.screenManager.nguiScreenRight * 2.4f, -70, 0);
        panelTargetScore.SetActive(false);

        lblHighScoreObj = GameObject.Find("lblHighScore");
        lblHighScoreTrans = lblHighScoreObj.transform;
        lblHighScore = lblHighScoreObj.GetComponent<UILabel>();
        lblHighScoreObj.SetActive(false);
        showHighScore = false;
        shownHighScore = false;
    }
    
	private void AwakeStats()
	{
		lblPopupMenuScoreValue = GameObject.Find("lblPopupMenuScoreValue").GetComponent<UILabel>();
		lblPopupMenuDistanceValue = GameObject.Find("lblPopupMenuDistanceValue").GetComponent<UILabel>();
		lblPopupMenuCoinsValue = GameObject.Find("lblPopupMenuCoinsValue").GetComponent<UILabel>();
		lblPopupMenuMultiplierValue = GameObject.Find("lblPopupMenuMultiplierValue").GetComponent<UILabel>();
	}
    
	private void AwakePanels()
	{
		panelPopupMenuObj = GameObject.Find("panelPopupMenu");
        panelPopupMenu = panelPopupMenuObj.GetComponent<MenuPopupTweener>();

		panelShaker = GameObject.Find("Panel").GetComponent<PanelShaker>();
		
		panelPopupMenuInnerTrans = GameObject.Find("panelPopupMenuInner").transform;
		
		// The inner popup is placed at a fixed offset of -50 on y.
		panelPopupMenuInnerTrans.localPosition = new Vector3(0, -50, 0);
	}
	
	#region ACTIONS
	
	/// <summary>
	/// These only set the target; Update does the gradual fade.
	/// </summary>
	void ActivateTransparentBackground()
	{
		isTransparentBackgroundActive = true;
	}
	
	void DeactivateTransparentBackground()
	{
		isTransparentBackgroundActive = false;
    }
	
	/// <summary>
	/// Jumps straight to the final state without a fade, for callers that need the dim layer on or
	/// off this frame.
	/// </summary>
	public void ForceActivateTransparentBackground()
	{
		isTransparentBackgroundActive = true;
		
		Color tempColor = transparentBackgroundScript.color;
		tempColor.a = 0.8f;
		transparentBackgroundScript.color = tempColor;
		
		panelTransparency.SetActive(true);
    }
	
	public void ForceDeactivateTransparentBackground()
	{
		isTransparentBackgroundActive = false;
		
		Color tempColor = transparentBackgroundScript.color;
		tempColor.a = 0f;
		transparentBackgroundScript.color = tempColor;
		
		panelTransparency.SetActive(false);
    }

    /// <summary>
    /// Enables the popup object before the tween so MoveIn has an active object to animate. The
    /// given delay becomes the global delay that the tween and the Ready check both use.
    /// </summary>
    void ActivatePopupMenu(float delay)
    {
        panelPopupMenuObj.SetActive(true);

        MenuGlobals.menuAnimationTimer = 0;
        MenuGlobals.menuButtonGlobalDelay = delay;
        panelPopupMenu.MoveIn(false);
        
        TPAdmobManager.ShowTopBanner(false);
    }
	
    /// <summary>
    /// Resets garbageCollectorTimer so UpdateGarbageCollector hides the popup about 2 s later,
    /// after MoveOut has played.
    /// </summary>
    void DeactivatePopupMenu(float delay)
    {
		MenuGlobals.menuAnimationTimer = 0;
		MenuGlobals.menuButtonGlobalDelay = delay;
		garbageCollectorTimer = 0;
        panelPopupMenu.MoveOut(false);

        TPAdmobManager.HideBanner();
    }

	void UpdatePopupMenuLabels()
	{
		lblPopupMenuScoreValue.text = string.Format("{0:#,###0}", (int)Globals.gameStats.score);
        lblPopupMenuDistanceValue.text = LanguageHelper.GetDistanceText(Globals.gameStats.flyDistance);
		lblPopupMenuCoinsValue.text = string.Format("{0:#,###0}", Globals.gameStats.pickedCoin);
		
		// Shows the player's permanent score multiplier with an "X" suffix, for example 3 becomes
		// "3X".
		lblPopupMenuMultiplierValue.text = Globals.playerStats.scoreMultiplier.ToString() + "X";
	}
	
    void OnHighScoreMoveInStart()
    {
        // The label starts two screen-right widths to the right of its resting place, where the
        // ValueTo in ShowGameOverPanel also starts.
        lblPopupMenuHighScoreTrans.localPosition = lblPopupMenuHighScoreTrans.localPosition + new Vector3(2 * Globals.screenManager.nguiScreenRight, 0, 0);

        audioManager.HighScorePlay();
        lblPopupMenuHighScore.SetActive(true);
    }
    
    void OnHighScoreMoveInUpdate(Vector3 val)
    {
        lblPopupMenuHighScoreTrans.localPosition = val;
    }
    
    /// <summary>
    /// Once the label lands, sparkles play at its world position, the score turns green, and the
    /// panel shakes with impact sounds.
    /// </summary>
    void OnHighScoreMoveInComplete()
    {
		sparklesTrans.position = lblPopupMenuHighScoreTrans.position;
		sparkles.Play();
		
        lblPopupMenuScoreValue.color = Color.green;
        
        audioManager.HitPlay();
        audioManager.ExplosionPlay();
        panelShaker.Shake();
    }

	public void OnPopupMenuCloseClicked()
	{
		// Like most click handlers, this one does nothing while menu animations are running, which
		// prevents double activation during tweens.
		if (MenuGlobals.menuButtonMode != MenuButtonMode.Ready)
			return;
		
		MenuGlobals.menuAnimationTimer = 0;
		DeactivateTransparentBackground();
		DeactivatePopupMenu(0);
		// Play does not resume at once: ReturnToGame enters Countdown, and Playing is set only at
		// the end of the 3-2-1.
		ReturnToGame();
    }
    
    public void OnPopupMenuMusicOnClicked()
    {
		if (MenuGlobals.menuButtonMode != MenuButtonMode.Ready)
			return;
		
        // Music "on" button clicked: music is muted and the button swaps to its "off" twin. The
        // handlers below follow the same pattern.
        btnPopupMenuMusicOn.SetActive(false);
        btnPopupMenuMusicOff.SetActive(true);
        audioManager.MusicMute = true;
    }
    
    public void OnPopupMenuMusicOffClicked()
    {
		if (MenuGlobals.menuButtonMode != MenuButtonMode.Ready)
			return;
		
        btnPopupMenuMusicOn.SetActive(true);
        btnPopupMenuMusicOff.SetActive(false);
        audioManager.MusicMute = false;
    }
    
    public void OnPopupMenuSoundOnClicked()
    {
		if (MenuGlobals.menuButtonMode != MenuButtonMode.Ready)
			return;
		
        btnPopupMenuSoundOn.SetActive(false);
        btnPopupMenuSoundOff.SetActive(true);
        audioManager.SfxMute = true;
    }
    
    public void OnPopupMenuSoundOffClicked()
    {
		if (MenuGlobals.menuButtonMode != MenuButtonMode.Ready)
			return;
		
        btnPopupMenuSoundOn.SetActive(true);
        btnPopupMenuSoundOff.SetActive(false);
        audioManager.SfxMute = false;
    }
    
    public void OnPopupMenuHomeClicked()
    {
		if (MenuGlobals.menuButtonMode != MenuButtonMode.Ready)
			return;
		
		MenuGlobals.menuAnimationTimer = 0;
		
		// Current armor is written back to the plane's prefs entry before saving, so damage taken
		// this run carries to the menu.
		airplanePrefs[Globals.selectedPlane.index].currentArmor = (int)Globals.selectedPlane.currentArmor;
		SaveManager.SavePlaneStats(Globals.selectedPlane.index);

		SaveManager.SaveSettings();
		SaveManager.SaveActiveMissions();
		SaveManager.SavePlayerStats();
		SaveManager.SaveAllGameData();
		
		// The state is set to Over before ResetGame and before the scene load, with time resumed
		// so the menu scene does not start paused.
		Globals.gameState = GameState.Over;

		Globals.ResetGame();
		Utility.ResumeGame();
		audioManager.StopAll(true, true);
		DeactivateTransparentBackground();

        Utility.LoadScene("menuScene", false);
    }
    
    public void OnPopupMenuRestartClicked()
    {
		if (MenuGlobals.menuButtonMode != MenuButtonMode.Ready)
			return;
		
		MenuGlobals.menuAnimationTimer = 0;
		
		audioManager.StopAll(true, true);
        DeactivateTransparentBackground();
        DeactivatePopupMenu(0.0f);

        // Restart saves the same plane and player data as home, except settings, and then starts a
        // new run through Utility.StartGame.
        airplanePrefs[Globals.selectedPlane.index].currentArmor = (int)Globals.selectedPlane.currentArmor;
        SaveManager.SavePlaneStats(Globals.selectedPlane.index);
        
        SaveManager.SaveActiveMissions();
        SaveManager.SavePlayerStats();
        SaveManager.SaveAllGameData();

		Utility.ResumeGame();
		Utility.StartGame();
    }

    public void OnPauseClicked()
    {
		if (MenuGlobals.menuButtonMode != MenuButtonMode.Ready)
			return;
		
		// Pausing is allowed only from Playing. Countdown, Over and Paused are ignored.
		if (Globals.gameState != GameState.Playing)
			return;

        Globals.gameState = GameState.Paused;

        // The popup's level, stats and mission panels are refreshed before pausing so they show
        // this moment's values.
        missionGUIManager.UpdateLevelPanel();
        UpdatePopupMenuLabels();
        missionGUIManager.UpdateActiveMissions();

        Utility.PauseGame();

        audioManager.StopAll(true, false);
        ActivateTransparentBackground();
        ActivatePopupMenu(0.0f);
    }

	public void OnGameOver()
	{
		ActivateTransparentBackground();
		
		// Save-me is offered while uses this run are fewer than the upgrade count plus one. With
		// no upgrades that means one offer per run; with two upgrades, three.
		if (Globals.gameStats.usedSaveMeCount < Globals.playerStats.saveMeUpgradeCount + 1)
		{
			panelSaveMeObj.SetActive(true);

            int saveMePrice = Utility.CalculateSaveMePrice(Globals.gameStats.usedSaveMeCount);
			lblSaveMeGemValue.text = saveMePrice.ToString();
			lblSaveMeLeftValue.text = LanguageHelper.GetSaveMeLeftValueText(Globals.playerStats.totalGems);

            MenuGlobals.menuAnimationTimer = 0;
            MenuGlobals.menuButtonGlobalDelay = 0;
            panelSaveMe.MoveIn(false);

			btnSaveMeSkip.isEnabled = true;

            // A 3 s countdown bar runs from full to empty. If Time.timeScale is 0.9 or lower it
            // ignores the time scale, so it still runs while gameplay time is stopped.
            iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", 3.0f, "delay", 0f, "ignoretimescale", Time.timeScale > 0.9f ? false : true, "easetype", iTween.EaseType.linear, "onupdate", "OnUpdateSaveMeProgress", "oncomplete", "OnCompleteSaveMeProgress"));
		}
		else
		{
            // With no save-me left, the game-over panel opens after a 2 s delay.
            ShowGameOverPanel(2.0f);
        }
    }

    private void OnUpdateSaveMeProgress(float val)
    {
        progSaveMe.fillAmount = val;

        // Skip is disabled for the last 10% of the bar, about 0.3 s, so the timeout can close the
        // offer on its own.
        if (val < 0.1f)
        {
            btnSaveMeSkip.isEnabled = false;
        }
    }

	private void OnCompleteSaveMeProgress()
	{
		// When the bar runs out without any action, the offer closes and the game-over panel
		// opens. If the player already acted, the flag is only cleared for the next offer.
		if (!saveMeClicked)
		{
            MenuGlobals.menuAnimationTimer = 0;
            MenuGlobals.menuButtonGlobalDelay = 0;
            panelSaveMe.MoveOut(false);

			ShowGameOverPanel(0.5f);
		}
		else
		{
			saveMeClicked = false;
		}
	}

    public void OnSaveMeSkipClicked()
    {
		if (MenuGlobals.menuButtonMode != MenuButtonMode.Ready)
			return;
		
        saveMeClicked = true;
        
        MenuGlobals.menuAnimationTimer = 0;
        MenuGlobals.menuButtonGlobalDelay = 0;
        panelSaveMe.MoveOut(false);
			
		// Home is disabled, which also blocks the Escape-to-home branch in Update.
		btnPopupMenuHome.isEnabled = false;
		
		ShowGameOverPanel(0.5f);
    }
    
    public void OnSaveMeClicked()
    {
		if (MenuGlobals.menuButtonMode != MenuButtonMode.Ready)
			return;
		
		MenuGlobals.menuAnimationTimer = 0;
		MenuGlobals.menuButtonGlobalDelay = 0;
		
        // Set before the price check so a late bar timeout does not open the game-over panel
        // during a revive. The else branch clears it again.
        saveMeClicked = true;

        int saveMePrice = Utility.CalculateSaveMePrice(Globals.gameStats.usedSaveMeCount);

        // Each save-me costs the price for the current use count, and the count is increased
        // afterwards, so the next offer is priced from the new count.
        if (Globals.playerStats.totalGems >= saveMePrice)
        {
            Globals.playerStats.lifetimeResurrected++;

            Globals.gameStats.usedSaveMeCount++;
			Globals.gameStats.isNewlyReseted = true;
			Globals.playerStats.totalGems -= saveMePrice;

            MenuGlobals.menuAnimationTimer = 0;
            MenuGlobals.menuButtonGlobalDelay = 0;
            panelSaveMe.MoveOut(false);
			DeactivateTransparentBackground();
						
            // The plane respawns at the current terrain's entry point, 10 units up, facing the
            // terrain's entry direction, with movement state and speed reset.
            Vector3 pos = landscapeManager.currentTerrainEnterPosition;
			pos.y = 10;
			Vector3 direction = landscapeManager.currentTerrainEnterDirection; 
			
			GameObject plane = GameObject.FindGameObjectWithTag("Plane" + Globals.selectedPlane.index);
	        PlaneMover planeMover = plane.GetComponent<PlaneMover>();

	        planeMover.startPosition = pos;
			planeMover.lookDirection = direction;

			planeMover.strafeDist = 0;
			planeMover.elevateDist = 0;
			planeMover.rollRot = 0;
			planeMover.pitchRot = 0;
			planeMover.horizontalMoveDirection = HorizontalMoveDirection.None;
			planeMover.turnPointPassed = false;
			planeMover.speed = planeMover.trivialSpeed;
			
			planeMover.startElevateDist = 10.0f;
			planeMover.resetTimer = 0;
			planeMover.resetBlinkTimer = 0;
			
            FollowCamera planeFollowCamera = plane.GetComponent<FollowCamera>();
            // The follow camera's distance is set to -1 along with the respawn.
            planeFollowCamera.currentFollowDistance = -1;

            plane.transform.position = pos;
            plane.transform.rotation = Quaternion.LookRotation(direction);

			// Health and fuel are refilled, side damage is cleared, and the shield is removed
			// before play resumes.
			Globals.selectedPlane.currentHealth = Globals.selectedPlane.maxHealth;
			Globals.selectedPlane.damageLeft = 0;
			Globals.selectedPlane.damageRight = 0;
			Globals.selectedPlane.currentFuel = Globals.selectedPlane.maxFuel;
			Globals.selectedPlane.isAlive = true;
			Globals.selectedPlane.shieldMode = ShieldMode.NoShield;
			
			// Armor is topped up in steps by how low it is. Below 30% it gains max/6, below 50%
			// max/9, below 80% max/12, else max/20, capped at max. For example, 30 of 120 (0.25)
			// gains 20 to reach 50.
			float armor = Globals.selectedPlane.currentArmor / Globals.selectedPlane.maxArmor;
			if (armor < 0.3f)
			{
				Globals.selectedPlane.currentArmor += Globals.selectedPlane.maxArmor / 6f;
			}
			else if (armor < 0.5f)
			{
				Globals.selectedPlane.currentArmor += Globals.selectedPlane.maxArmor / 9f;
			}
			else if (armor < 0.8f)
			{
				Globals.selectedPlane.currentArmor += Globals.selectedPlane.maxArmor / 12f;
			}
			else
			{
				Globals.selectedPlane.currentArmor = Mathf.Min(Globals.selectedPlane.maxArmor, Globals.selectedPlane.currentArmor + Globals.selectedPlane.maxArmor / 20f);
			}
				
			Globals.gameState = GameState.Playing;

            inGameMissionController.HandleResurrectionUse();
			
			//needed this in update to protect for animation
			garbageCollectorTimer = 0;
			// The panel is not disabled here. UpdateGarbageCollector does it 2 s later, so the
			// MoveOut tween can finish.
			panelSaveMeToBeDeactivated = true;
        }
        else
        {
			saveMeClicked = false;
			// With too few gems, the gem purchase popup gets the price, this object and this
			// method's name.
			popupIAPManager.HandleGemPopup(saveMePrice, gameObject, "InGameMenuManager", "OnSaveMeClicked");
        }
    }

    /// <summary>
    /// Builds the game-over sequence. The popup comes in after the given delay, the high-score
    /// tween 1 s later if beaten, and mission results 1 s after that. It also records play stats,
    /// posts the score and stops gameplay sounds.
    /// </summary>
    void ShowGameOverPanel(float delay)
    {
		float tempTimer = delay;
		
		Globals.playerStats.lifetimePlayCount++;
		Globals.playerStats.lifetimePlayTime += (int)Globals.gameStats.elapsedTime;
		
		TPFacebookManager.PostScore((int)Globals.gameStats.score);
        TPGameServicesManager.PostScore((int)Globals.gameStats.score);
        TPGameServicesManager.PostAchievement((int)Globals.gameStats.score);
        
        PopupAddManager.ShowPopupAd(PopupAddType.InGameAd);
        
        audioManager.InGameMusicStop();
        audioManager.AirplaneStop();
        audioManager.FireSetIntensity(0.2f);
        audioManager.AlarmStop();
        audioManager.TurretStop();
        audioManager.BoatStop();
        audioManager.HelicopterLoopStop();
        UpdatePopupMenuLabels();
        missionGUIManager.UpdateActiveMissions();
        
        if(TPFacebookManager.IsLoggedIn())
        {
            btnPopupMenuFBShare.SetActive(true);
        }

        // The close button is hidden, so the game-over popup cannot be dismissed back into play.
        btnPopupMenuClose.SetActive(false);
        
        ActivatePopupMenu(tempTimer);
        
        tempTimer = tempTimer + 1.0f;
        
        // The stored best is updated before the tween. With a 2 s delay the popup starts at 2 s,
        // the high-score label at 3 s, and missions at 4 s.
        if ((int)Globals.gameStats.score > Globals.playerStats.localMaxScore)
        {
            Globals.playerStats.localMaxScore = (int)Globals.gameStats.score;

            MenuGlobals.menuButtonGlobalDelay = tempTimer;
			
            iTween.ValueTo(gameObject, iTween.Hash("from", lblPopupMenuHighScoreTrans.localPosition + new Vector3(2 * Globals.screenManager.nguiScreenRight, 0, 0), "to", lblPopupMenuHighScoreTrans.localPosition, "delay", MenuGlobals.menuButtonGlobalDelay, "time", MenuGlobals.menuButtonMoveInTime / 2.5f, "ignoretimescale", Time.timeScale > 0.9f ? false : true, "easetype", iTween.EaseType.easeInQuad, "onstart", "OnHighScoreMoveInStart", "onupdate", "OnHighScoreMoveInUpdate", "oncomplete", "OnHighScoreMoveInComplete"));
            
			tempTimer = tempTimer + 1.0f;
        }
		
		bool shouldShowInterstitial = false;
		
        // An interstitial is requested on every third game, when ads are not permanently removed
        // and one is available. It is passed on to the mission GUI.
        if (!Globals.playerStats.hasPermanentRemoveAds && Globals.gamesPlayed != 0 && Globals.gamesPlayed % 3 == 0)
        {
			if (TPVungleManager.IsAdAvailable())
			{
				shouldShowInterstitial = true;
			}
        }

        missionGUIManager.HandleCompletedMissions(tempTimer, shouldShowInterstitial);

        SaveManager.SaveActiveMissions();
        SaveManager.SavePlayerStats();

        // Armor is saved again here because OnPopupMenuHomeClicked is not the only way out after a
        // game over.
        airplanePrefs[Globals.selectedPlane.index].currentArmor = (int)Globals.selectedPlane.currentArmor;
        SaveManager.SavePlaneStats(Globals.selectedPlane.index);
    }

	public void OnPopupMenuFBShareClicked()
	{
        if (TPFacebookManager.IsLoggedIn())
        {
            TPFacebookManager.ShareScore(LanguageHelper.GetFBShareCaptionText((int)Globals.gameStats.score));
        }
	}

	/// <summary>
	/// Offer handlers share one pattern: only one purchase of each per run, cost checked first, and
	/// on success the offer window is extended by 0.35 s while the button leaves. NoPowerDown costs
	/// 200 coins, HeadStart 500 coins, DoubleCoins 1 gem and ScoreBooster 2 gems.
	/// </summary>
	public void OnNoPowerDownClicked()
	{
		if (MenuGlobals.menuButtonMode != MenuButtonMode.Ready)
			return;
		
		if (Globals.gameStats.startedWithNoPowerDown)
			return;
		
		if (Globals.playerStats.totalCoins >= 200)
		{
			inGameMissionController.HandleCoinsSpent(200);

            Globals.playerStats.totalCoins -= 200;
			Globals.gameStats.startedWithNoPowerDown = true;

            // The delay is zeroed so this button's MoveOut starts at once, instead of using
            // whatever stagger was left over.
            MenuGlobals.menuButtonGlobalDelay = 0;

			startPowerUpTargetTimer += 0.35f;
			btnInGameNoPowerDown.MoveOut(false);
			audioManager.BuyPlay();
		}
		else
		{
			popupIAPManager.HandleCoinPopup(200, gameObject, "InGameMenuManager", "OnNoPowerDownClicked");
		}
	}

	public void OnHeadStartClicked()
	{
		if (MenuGlobals.menuButtonMode != MenuButtonMode.Ready)
			return;
		
		if (Globals.gameStats.startedWithHeadStart)
			return;

		if (Globals.playerStats.totalCoins >= 500)
		{
			inGameMissionController.HandleCoinsSpent(500);
			
			Globals.playerStats.totalCoins -= 500;
			Globals.gameStats.startedWithHeadStart = true;
			
            MenuGlobals.menuButtonGlobalDelay = 0;

			startPowerUpTargetTimer += 0.35f;
			btnInGameHeadStart.MoveOut(false);
			audioManager.BuyPlay();
		}
		else
		{
			popupIAPManager.HandleCoinPopup(500, gameObject, "InGameMenuManager", "OnHeadStartClicked");
		}
	}

	public void OnDoubleCoinsClicked()
	{
		if (MenuGlobals.menuButtonMode != MenuButtonMode.Ready)
			return;
		
		if (Globals.gameStats.startedWithDoubleCoins)
			return;
		
		if (Globals.playerStats.totalGems >= 1)
		{
			Globals.playerStats.totalGems -= 1;
			Globals.gameStats.startedWithDoubleCoins = true;
			
            MenuGlobals.menuButtonGlobalDelay = 0;

			startPowerUpTargetTimer += 0.35f;
			btnInGameDoubleCoins.MoveOut(false);
			audioManager.BuyPlay();
		}
		else
		{
			popupIAPManager.HandleGemPopup(1, gameObject, "InGameMenuManager", "OnDoubleCoinsClicked");
		}
	}

	public void OnScoreBoosterClicked()
	{
		if (MenuGlobals.menuButtonMode != MenuButtonMode.Ready)
			return;
		
		if (Globals.gameStats.startedWithScoreBooster)
			return;
		
		if (Globals.playerStats.totalGems >= 2)
		{
			Globals.playerStats.totalGems -= 2;
			Globals.gameStats.startedWithScoreBooster = true;
			
            MenuGlobals.menuButtonGlobalDelay = 0;

			startPowerUpTargetTimer += 0.35f;
			btnInGameScoreBooster.MoveOut(false);
			audioManager.BuyPlay();
		}
		else
		{
			popupIAPManager.HandleGemPopup(2, gameObject, "InGameMenuManager", "OnScoreBoosterClicked");
		}
	}

	public void OnRepairClicked()
	{
		if (MenuGlobals.menuButtonMode != MenuButtonMode.Ready)
			return;
		
		if (!repairButtonShouldMoveOut)
			return;
		
		// The cost is recomputed from current armor rather than reusing the value shown in Start.
		int cost = Utility.CalculateRepairCost((int)Globals.selectedPlane.currentArmor, (int)Globals.selectedPlane.maxArmor);
		if (Globals.playerStats.totalCoins >= cost)
		{
			inGameMissionController.HandleRepair();
			inGameMissionController.HandleCoinsSpent(cost);
			
            Globals.playerStats.totalCoins -= cost;
			// Repair fills armor to max and writes it to the prefs entry right away.
			Globals.selectedPlane.currentArmor = Globals.selectedPlane.maxArmor;
			airplanePrefs[Globals.selectedPlane.index].currentArmor = (int)Globals.selectedPlane.currentArmor;
            repairButtonShouldMoveOut = false;
			
            MenuGlobals.menuButtonGlobalDelay = 0;
			
			startPowerUpTargetTimer += 0.35f;
			btnInGameRepair.MoveOut(false);
			audioManager.RepairPlay();
		}
		else
		{
			popupIAPManager.HandleCoinPopup(cost, gameObject, "InGameMenuManager", "OnRepairClicked");
		}
	}
	
	/// <summary>
	/// Resumes through a chained tween countdown: "3" for 1 s, "2" and "1" for 0.6 s each, then the
	/// localized go text for 1.1 s. Each step fades alpha from 1 to 0 while the label grows.
	/// </summary>
	void ReturnToGame()
	{
		Globals.gameState = GameState.Countdown;

		lblCountdownLabel.text = "3";
		lblCountdownObj.SetActive(true);
		
        iTween.ValueTo(gameObject, iTween.Hash("from", 255f, "to", 0.0f, "time", 1.0f, "ignoretimescale", Time.timeScale > 0.9f ? false : true, "easetype", iTween.EaseType.easeInQuad, "onupdate", "OnUpdateCountdown3", "oncomplete", "OnCompleteCountdown3"));
	}
	
	private void OnUpdateCountdown3(float val)
	{
		lblCountdownLabel.text = "3";
		Color tempColor = lblCountdownLabel.color;
		// val runs from 255 to 0, so alpha goes 1 to 0 and scale (355 - val)/100 goes from 1.0 up
		// to 3.55.
		tempColor.a = val / 255f;
		lblCountdownLabel.color = tempColor;
		
		lblCountdownObj.transform.localScale = new Vector3((355f - val) / 100.0f, (355f - val) / 100.0f, 1f);
	}
	
	private void OnUpdateCountdown2(float val)
	{
		lblCountdownLabel.text = "2";
		Color tempColor = lblCountdownLabel.color;
		tempColor.a = val / 255f;
		lblCountdownLabel.color = tempColor;
		
		lblCountdownObj.transform.localScale = new Vector3((355f - val) / 100.0f, (355f - val) / 100.0f, 1f);
	}
	
	private void OnUpdateCountdown1(float val)
	{
		lblCountdownLabel.text = "1";
		Color tempColor = lblCountdownLabel.color;
		tempColor.a = val / 255f;
		lblCountdownLabel.color = tempColor;
		
		lblCountdownObj.transform.localScale = new Vector3((355f - val) / 100.0f, (355f - val) / 100.0f, 1f);
    }

	private void OnUpdateCountdownGo(float val)
	{
		lblCountdownLabel.text = Localization.Localize("GoBig");
		Color tempColor = lblCountdownLabel.color;
		tempColor.a = val / 255f;
		lblCountdownLabel.color = tempColor;
		
		lblCountdownObj.transform.localScale = new Vector3((355f - val) / 100.0f, (355f - val) / 100.0f, 1f);
    }

    private void OnCompleteCountdown3()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 255f, "to", 0.0f, "time", 0.6f, "ignoretimescale", Time.timeScale > 0.9f ? false : true, "easetype", iTween.EaseType.easeInQuad, "onupdate", "OnUpdateCountdown2", "oncomplete", "OnCompleteCountdown2"));
    }
    
    private void OnCompleteCountdown2()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 255f, "to", 0.0f, "time", 0.6f, "ignoretimescale", Time.timeScale > 0.9f ? false : true, "easetype", iTween.EaseType.easeInQuad, "onupdate", "OnUpdateCountdown1", "oncomplete", "OnCompleteCountdown1"));
    }

	private void OnCompleteCountdown1()
	{
		// The time scale is restored and the state set to Playing when "1" finishes, so gameplay
		// already runs while the go text fades.
		Time.timeScale = 1.0f;
		
		Globals.gameState = GameState.Playing;
		
		audioManager.StartLoopSfx();
		
		iTween.ValueTo(gameObject, iTween.Hash("from", 255f, "to", 0.0f, "time", 1.1f, "ignoretimescale", Time.timeScale > 0.9f ? false : true, "easetype", iTween.EaseType.easeInQuad, "onupdate", "OnUpdateCountdownGo", "oncomplete", "OnCompleteCountdownGo"));
	}
	
	private void OnCompleteCountdownGo()
	{
		lblCountdownObj.SetActive(false);
	}
		
	#endregion

    /// <summary>
    /// When the app goes to the background during live play with no message box open, the pause
    /// menu opens, so the run waits when the app returns.
    /// </summary>
    void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			if (Globals.selectedPlane.isAlive)
			{
				if (Globals.gameState == GameState.Playing)
				{
					if (!oldMessageBoxActive)
					{
						OnPauseClicked();
					}
				}
			}
		}
	}

	/// <summary>
	/// Maps the product id to an amount and currency: coin1x to coin5x give 20000 to 1800000 coins,
	/// and gem1x to gem5x give 20 to 1800 gems. An id not in the list stays a coin product with 0
	/// added.
	/// </summary>
	void OnPurchaseConsumableSuccess(string productId)
	{
		bool isCoinProduct = true;
		int purchasedValue = 0;
		switch(productId)
		{
			case "coin1x":
				isCoinProduct = true;
				purchasedValue = 20000;
				break;
			
			case "coin2x":
				isCoinProduct = true;
				purchasedValue = 60000;
				break;
			
			case "coin3x":
				isCoinProduct = true;
				purchasedValue = 250000;
				break;
			
			case "coin4x":
				isCoinProduct = true;
				purchasedValue = 700000;
				break;
			
			case "coin5x":
				isCoinProduct = true;
				purchasedValue = 1800000;
				break;

			case "gem1x":
				isCoinProduct = false;
				purchasedValue = 20;
				break;
			
			case "gem2x":
				isCoinProduct = false;
				purchasedValue = 60;
				break;
			
			case "gem3x":
				isCoinProduct = false;
				purchasedValue = 250;
				break;
			
			case "gem4x":
				isCoinProduct = false;
				purchasedValue = 700;
				break;
			
			case "gem5x":
				isCoinProduct = false;
				purchasedValue = 1800;
				break;
			
			default:
				break;
		}
		
		if (isCoinProduct)
		{
			Globals.playerStats.totalCoins += purchasedValue;
            Globals.playerStats.lifetimeCoins += purchasedValue;
			SaveManager.SavePlayerStats();
            SaveManager.SaveAllGameData();

            // The message box is updated in place with the purchase text and made closable. These
            // calls do not open it.
            messageBoxManager.SetMessage(LanguageHelper.GetMessageBoxPurchaseCoinsText(purchasedValue));
			messageBoxManager.SetOKButtonActive(true);
			messageBoxManager.SetCanBeClosed(true);
		}
		else
		{
			Globals.playerStats.totalGems += purchasedValue;
            Globals.playerStats.lifetimeGems += purchasedValue;
			SaveManager.SavePlayerStats();
            SaveManager.SaveAllGameData();
			
            messageBoxManager.SetMessage(LanguageHelper.GetMessageBoxPurchaseGemsText(purchasedValue));
			messageBoxManager.SetOKButtonActive(true);
			messageBoxManager.SetCanBeClosed(true);
		}
		
		// A purchase made while the plane is dead marks save-me as handled, so the running bar's
		// timeout does not jump to the game-over panel.
		if (!Globals.selectedPlane.isAlive)
		{
			saveMeClicked = true;
		}
	}
	
	void OnPurchaseConsumableFail()
	{
		messageBoxManager.SetMessage(LanguageHelper.GetMessageBoxPurchaseFailText());

        messageBoxManager.SetOKButtonActive(true);
        messageBoxManager.SetCanBeClosed(true);
	}
	
	/// <summary>
	/// Closes whichever side overlay UpdateBossTutorials opened and undoes its pause.
	/// </summary>
	public void OnBossTutorialButtonClicked()
	{
		panelBossTutorialLeft.SetActive (false);
		panelBossTutorialRight.SetActive (false);
		Utility.ResumeGame();
	}
}
