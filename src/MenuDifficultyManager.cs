/*
 * Runs the difficulty-selection screen: it locks harder tiers behind player rank, animates the
 * menu items in and out, and launches a game once a difficulty is picked. Easy sends a first-time
 * player through an initial-controls panel, whose choices save control modes and then start the
 * game; the other tiers start directly when rank allows. Each start path here ends in the
 * StartGame coroutine, which fades a full-screen overlay to opaque while the menu music fades,
 * then hands over to Utility.StartGame. While the controls panel has never been shown, each
 * physics tick adds an accelerometer sample to global calibration totals.
 */
using UnityEngine;
using System.Collections;

public class MenuDifficultyManager : MonoBehaviour {
    /// <summary>
    /// Holders for the four tier buttons; MoveIn and MoveOut on these animate the buttons, separate
    /// from the UIButton components used for locking.
    /// </summary>
    private MenuPopupTweener btnDifficultyEasyTweener;
    private MenuPopupTweener btnDifficultyNormalTweener;
    private MenuPopupTweener btnDifficultyHardTweener;
    private MenuPopupTweener btnDifficultyNightmareTweener;
    
    private UIButton btnDifficultyNormal;
    private UIButton btnDifficultyHard;
    private UIButton btnDifficultyNightmare;
    
    /// <summary>
    /// Lock overlays shown over a tier until its rank requirement is met, and deactivated once it
    /// is unlocked.
    /// </summary>
    private GameObject panelDifficultyRankNormal;
    private GameObject panelDifficultyRankHard;
    private GameObject panelDifficultyRankNightmare;
    
    private MenuItemTweener panelDifficultyBottomLeft;
    private MenuItemTweenerWithoutAnchor lblDifficultyHeader;

    private MenuPopupTweener panelInitialControls;
    /// <summary>
    /// Overlay faded in by StartGame; startGamePanelAlpha holds its current alpha between frames.
    /// </summary>
    private GameObject panelTransparencyStartGame;
    private UISprite transparentBackgroundStartGame;
    private float startGamePanelAlpha;
    
    private MenuManager menuManager;
    private MessageBoxManager messageBoxManager;
    private AudioManager audioManager;
    
    private void Awake() {
        menuManager = this.GetComponent<MenuManager>();
        messageBoxManager = this.GetComponent<MessageBoxManager>();
        audioManager = GameObject.Find("Audio Manager").GetComponent<AudioManager>();
        
        panelInitialControls = GameObject.Find("panelInitialControls").GetComponent<MenuPopupTweener>();
        // Hidden right after lookup, since Find cannot locate inactive objects.
        panelInitialControls.gameObject.SetActive(false);
        
        panelTransparencyStartGame = GameObject.Find("panelTransparencyStartGame");
        transparentBackgroundStartGame = GameObject.Find("transparentBackgroundStartGame").GetComponent<UISprite>();
        panelTransparencyStartGame.SetActive(false);

        btnDifficultyEasyTweener = GameObject.Find("btnDifficultyEasyHolder").GetComponent<MenuPopupTweener>();
        btnDifficultyNormalTweener = GameObject.Find("btnDifficultyNormalHolder").GetComponent<MenuPopupTweener>();
        btnDifficultyHardTweener = GameObject.Find("btnDifficultyHardHolder").GetComponent<MenuPopupTweener>();
        btnDifficultyNightmareTweener = GameObject.Find("btnDifficultyNightmareHolder").GetComponent<MenuPopupTweener>();
        
        btnDifficultyNormal = GameObject.Find("btnDifficultyNormal").GetComponent<UIButton>();
        btnDifficultyHard = GameObject.Find("btnDifficultyHard").GetComponent<UIButton>();
        btnDifficultyNightmare = GameObject.Find("btnDifficultyNightmare").GetComponent<UIButton>();
        
        panelDifficultyRankNormal = GameObject.Find("panelDifficultyRankNormal");
        panelDifficultyRankHard = GameObject.Find("panelDifficultyRankHard");
        panelDifficultyRankNightmare = GameObject.Find("panelDifficultyRankNightmare");
        
        // All gated tiers start locked, then unlock at rank 3, 12 and 20; a rank of 15, for
        // example, unlocks Normal and Hard but keeps Nightmare locked.
        btnDifficultyNormal.isEnabled = false;
        btnDifficultyHard.isEnabled = false;
        btnDifficultyNightmare.isEnabled = false;
        
        if (Globals.playerStats.rank >= 3) {
            btnDifficultyNormal.isEnabled = true;
            panelDifficultyRankNormal.SetActive(false);
        }
        if (Globals.playerStats.rank >= 12) {
            btnDifficultyHard.isEnabled = true;
            panelDifficultyRankHard.SetActive(false);
        }
        if (Globals.playerStats.rank >= 20) {
            btnDifficultyNightmare.isEnabled = true;
            panelDifficultyRankNightmare.SetActive(false);
        }
        
        panelDifficultyBottomLeft = GameObject.Find("panelDifficultyBottomLeft").GetComponent<MenuItemTweener>();
        lblDifficultyHeader = GameObject.Find("lblDifficultyHeader").GetComponent<MenuItemTweenerWithoutAnchor>();
    }
    
    private void Start() {
        
    }
    
    private void FixedUpdate() {
        // Until the controls panel has been shown once, keeps a running sum of accelerometer y and
        // the number of samples added, both in globals.
        if (!Globals.playerActions.everShownInitialControls) {
            Globals.yCalibrationCountForInitialControl++;
            Globals.yCalibrationForInitialControl += Input.acceleration.y;
        }
    }
    
    /// <summary>
    /// Repeats the rank checks from Awake so tiers reached since then are unlocked when the menu
    /// opens; it only unlocks, never relocks. It then sets menuState to DifficultyMenu before
    /// moving items in.
    /// </summary>
    public void ActivateDifficultyMenu(float delay) {
        if (Globals.playerStats.rank >= 3) {
            btnDifficultyNormal.isEnabled = true;
            panelDifficultyRankNormal.SetActive(false);
        }
        if (Globals.playerStats.rank >= 12) {
            btnDifficultyHard.isEnabled = true;
            panelDifficultyRankHard.SetActive(false);
        }
        if (Globals.playerStats.rank >= 20) {
            btnDifficultyNightmare.isEnabled = true;
            panelDifficultyRankNightmare.SetActive(false);
        }
        
        MenuGlobals.menuAnimationTimer = 0f;
        MenuGlobals.menuButtonGlobalDelay = delay;
        MenuGlobals.menuState = MenuState.DifficultyMenu;
        
        panelDifficultyBottomLeft.MoveIn();
        
        btnDifficultyEasyTweener.MoveIn();
        btnDifficultyNormalTweener.MoveIn();
        btnDifficultyHardTweener.MoveIn();
        btnDifficultyNightmareTweener.MoveIn();
        
        lblDifficultyHeader.MoveIn();
    }
    
    /// <summary>
    /// Moves the same items out with the given delay but leaves MenuGlobals.menuState unchanged and
    /// does not relock tiers.
    /// </summary>
    public void DeactivateDifficultyMenu(float delay) {
        MenuGlobals.menuAnimationTimer = 0f;
        MenuGlobals.menuButtonGlobalDelay = delay;
        
        panelDifficultyBottomLeft.MoveOut();
        
        btnDifficultyEasyTweener.MoveOut();
        btnDifficultyNormalTweener.MoveOut();
        btnDifficultyHardTweener.MoveOut();
        btnDifficultyNightmareTweener.MoveOut();
        
        lblDifficultyHeader.MoveOut();
    }
    
    public void OnEasyClicked() {
        // Easy is never gated; a first-time player gets the initial-controls panel instead of an
        // immediate start, and the game then starts only from that panel's choices.
        Globals.gameStats.selectedDifficulty = 0;
        
        if (Globals.playerActions.everShownInitialControls) {
            StartCoroutine("StartGame");
        }
        else {
            MenuGlobals.menuAnimationTimer = 0f;
            MenuGlobals.menuButtonGlobalDelay = 0f;
            
            menuManager.ActivateTransparentBackground();
            
            panelInitialControls.gameObject.SetActive(true);
            panelInitialControls.MoveIn();
            
            MenuGlobals.isPanelInitialControlsActive = true;
        }
    }
    
    public void OnNormalClicked() {
        // Guard repeats the rank threshold, so a click on a locked tier does nothing even if it
        // reaches this handler.
        if (Globals.playerStats.rank < 3) {
            return;
        }
        
        Globals.gameStats.selectedDifficulty = 1;
        StartCoroutine("StartGame");
    }
    
    public void OnHardClicked() {
        if (Globals.playerStats.rank < 12) {
            return;
        }
        
        Globals.gameStats.selectedDifficulty = 2;
        StartCoroutine("StartGame");
    }
    
    public void OnNightmareClicked() {
        if (Globals.playerStats.rank < 20) {
            return;
        }
        
        Globals.gameStats.selectedDifficulty = 3;
        StartCoroutine("StartGame");
    }
    
    public void OnInitialControlsCloseClicked() {
        // Panel buttons act only while MenuGlobals.menuButtonMode is Normal and ignore clicks in
        // any other mode.
        if (MenuGlobals.menuButtonMode != MenuButtonMode.Normal) {
            return;
        }
        
        MenuGlobals.menuAnimationTimer = 0f;
        MenuGlobals.menuButtonGlobalDelay = 0f;
        
        menuManager.DeactivateTransparentBackground();
        
        panelInitialControls.MoveOut();
        
        MenuGlobals.isPanelInitialControlsActive = false;
        // Closing the panel leaves everShownInitialControls false, so the next Easy click shows it
        // again.
        MenuGlobals.menuGarbageCollectorTimer = 0f;
    }
    
    public void OnInitialControls3Clicked() {
        if (MenuGlobals.menuButtonMode != MenuButtonMode.Normal) {
            return;
        }
        
        // Touch for vertical and tilt for horizontal; the 2 option uses touch for both.
        Globals.controlSettings.verticalControllerMode = ControllerMode.Touch;
        Globals.controlSettings.horizontalControllerMode = ControllerMode.Tilt;
        
        // The flag is saved before starting, so later Easy clicks skip the panel and go straight
        // to StartGame.
        Globals.playerActions.everShownInitialControls = true;
        
        SaveManager.SaveSettings();
        SaveManager.SavePlayerActions();
        SaveManager.SaveAllGameData();

        StartCoroutine("StartGame");
    }
    
    public void OnInitialControls2Clicked() {
        if (MenuGlobals.menuButtonMode != MenuButtonMode.Normal) {
            return;
        }
        
        Globals.controlSettings.verticalControllerMode = ControllerMode.Touch;
        Globals.controlSettings.horizontalControllerMode = ControllerMode.Touch;
        
        Globals.playerActions.everShownInitialControls = true;
        
        SaveManager.SaveSettings();
        SaveManager.SavePlayerActions();
        SaveManager.SaveAllGameData();

        StartCoroutine("StartGame");
    }
    
    public void OnInitialControls1Clicked() {
        if (MenuGlobals.menuButtonMode != MenuButtonMode.Normal) {
            return;
        }
        
        // Opens a calibrate-and-play message box and neither changes control modes nor marks the
        // panel as shown.
        messageBoxManager.MoveIn(MessageBoxType.CalibrateAndGo, LanguageHelper.GetInitialControlsCalibrateText(), LanguageHelper.GetPlayText(), true, true, false);
    }
    
    /// <summary>
    /// Started by name through StartCoroutine("StartGame"), so renaming this method breaks every
    /// caller without a compile error.
    /// </summary>
    private IEnumerator StartGame() {
        panelTransparencyStartGame.SetActive(true);
        audioManager.FadeOutMenuMusic();
        
        // Alpha rises by twice the frame time each frame, so the fade lasts about half a second:
        // at 60 fps each step is about 0.033 and roughly 30 frames reach 0.98. Mathf.Min keeps it
        // at most 1.
        while (startGamePanelAlpha < 0.98f) {
            startGamePanelAlpha = Mathf.Min(1f, startGamePanelAlpha + Time.deltaTime * 2f);
            
            Color panelTransparencyStartGameColor = transparentBackgroundStartGame.color;
            panelTransparencyStartGameColor.a = startGamePanelAlpha;
            transparentBackgroundStartGame.color = panelTransparencyStartGameColor;
            
            yield return null;
        }
        
        // Reached only after the overlay is nearly opaque.
        Utility.StartGame();
    }
}
