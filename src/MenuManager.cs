/*
 * Drives the main menu scene from real time, so a changed Time.timeScale does not slow it. Every
 * open or close resets the shared timers in MenuGlobals. The animation timer decides when buttons
 * answer again, and the garbage collector timer decides when panels that have left the screen are
 * deactivated. LeaveMainMenu gates every main menu button: it moves the main menu out and records
 * the new state before the target panel moves in, and OnBackClicked reverses this. Store purchases
 * and restores both end in OnPermanentItemOwned, which sets the owned flag and saves.
 */
using UnityEngine;

/// <summary>
/// The menu: opens and closes the panels, keeps the button mode, hides the panels that have moved
/// out, fades the transparent background, shows the banner and sells the two permanent items.
/// </summary>
public class MenuManager : MonoBehaviour {
	private MenuPopupTweener panelMainMenu;
	private MenuPopupTweener panelGarage;
	private MenuPopupTweener panelFreeCoins;
	private GameObject panelDifficulty;
	private GameObject panelInitialControls;
	private GameObject panelControls;
	private GameObject panelCalibration;
	
	private GameObject panelTransparency;
	private UISprite transparentBackground;
	private bool isTransparentBackgroundActive;
	
	private MenuControlsManager menuControlsManager;
	private MenuDifficultyManager menuDifficultyManager;
	private MenuFreeCoinsManager menuFreeCoinsManager;
	private MessageBoxManager messageBoxManager;
	
	/// <summary>
	/// Real time of the previous frame, used to take each frame's delta from
	/// Time.realtimeSinceStartup.
	/// </summary>
	private float lastRealTime;
	
	void Awake() {
		// The other menu behaviours hide some of these in their Awake, so this one is added first.
		panelMainMenu = GameObject.Find("panelMainMenu").GetComponent<MenuPopupTweener>();
		panelGarage = GameObject.Find("panelGarage").GetComponent<MenuPopupTweener>();
		panelFreeCoins = GameObject.Find("panelFreeCoins").GetComponent<MenuPopupTweener>();
		panelDifficulty = GameObject.Find("panelDifficulty");
		panelInitialControls = GameObject.Find("panelInitialControls");
		panelControls = GameObject.Find("panelControls");
		panelCalibration = GameObject.Find("panelCalibration");
		panelTransparency = GameObject.Find("panelTransparency");
		transparentBackground = GameObject.Find("transparentBackground").GetComponent<UISprite>();
		
		menuControlsManager = GetComponent<MenuControlsManager>();
		menuDifficultyManager = GetComponent<MenuDifficultyManager>();
		menuFreeCoinsManager = GetComponent<MenuFreeCoinsManager>();
		messageBoxManager = GetComponent<MessageBoxManager>();
		lastRealTime = Time.realtimeSinceStartup;
		// A run started from the control picker leaves its flag set; the new scene shows no picker.
		MenuGlobals.isPanelInitialControlsActive = false;
		
		TPIAPManager.ClearAllEvents();
		// A restore reaches the same handler as a purchase, so a product bought earlier sets its
		// flag again on each restore.
		TPIAPManager.iapPurchaseNonconsumableSuccessEvent += OnPermanentItemOwned;
		TPIAPManager.iapPurchaseRestoreEvent += OnPermanentItemOwned;
		TPIAPManager.iapPurchaseNonconsumableFailEvent += OnPurchaseFail;
		TPFacebookManager.fbLoggedIn += OnFBLoggedIn;
	}
	
	/// <summary>
	/// The events are static, so the handlers added in Awake must be removed here or they would
	/// keep calling this destroyed behaviour.
	/// </summary>
	void OnDestroy() {
		TPIAPManager.iapPurchaseNonconsumableSuccessEvent -= OnPermanentItemOwned;
		TPIAPManager.iapPurchaseRestoreEvent -= OnPermanentItemOwned;
		TPIAPManager.iapPurchaseNonconsumableFailEvent -= OnPurchaseFail;
		TPFacebookManager.fbLoggedIn -= OnFBLoggedIn;
	}
	
	void Start() {
		panelGarage.gameObject.SetActive(false);
		panelFreeCoins.gameObject.SetActive(false);
		panelDifficulty.SetActive(false);
		panelTransparency.SetActive(false);
		
		// A zero delay makes the main menu buttons answer 0.75 s after the scene starts.
		ActivateMainMenu(0f);
		TPAdmobManager.ShowTopBanner(true);
		// Any product reported back through iapPurchaseRestoreEvent goes to OnPermanentItemOwned.
		TPIAPManager.RestoreCompletedTransactions();
	}
	
	void Update() {
		float delta = Time.realtimeSinceStartup - lastRealTime;
		lastRealTime = Time.realtimeSinceStartup;
		
		// As in the game: buttons answer 0.75 s after the last animation start plus its delay.
		MenuGlobals.menuAnimationTimer += delta;
		MenuGlobals.menuButtonMode = MenuGlobals.menuAnimationTimer > 0.75f + MenuGlobals.menuButtonGlobalDelay ? MenuButtonMode.Ready : MenuButtonMode.Animating;
		
		// Panels that have moved out are hidden 2 s later.
		MenuGlobals.menuGarbageCollectorTimer += delta;
		// The timer is not reset after this block, so once past 2 s the checks run every frame
		// until something resets it; Hide leaves the panel of the current state alone.
		if (MenuGlobals.menuGarbageCollectorTimer > 2f) {
			Hide(panelMainMenu.gameObject, MenuGlobals.menuState != MenuState.MainMenu);
			Hide(panelDifficulty, MenuGlobals.menuState != MenuState.DifficultyMenu);
			Hide(panelGarage.gameObject, MenuGlobals.menuState != MenuState.GarageMenu);
			Hide(panelFreeCoins.gameObject, MenuGlobals.menuState != MenuState.FreeCoinsMenu);
			Hide(panelControls, !MenuGlobals.isPanelControlsActive);
			Hide(panelCalibration, !MenuGlobals.isPanelCalibrationsActive);
			Hide(panelInitialControls, !MenuGlobals.isPanelInitialControlsActive);
		}
		
		// One alpha unit per second up to 0.8, hidden once clear.
		Color color = transparentBackground.color;
		color.a = isTransparentBackgroundActive ? Mathf.Min(0.8f, color.a + delta) : Mathf.Max(0f, color.a - delta);
		transparentBackground.color = color;
		// From 0 the alpha reaches 0.8 after 0.8 s and falls back in another 0.8 s; the 0.001
		// threshold deactivates the panel once it is effectively clear.
		panelTransparency.SetActive(color.a > 0.001f);
		
		// Escape goes through the same checks as the back button, so it is ignored while buttons
		// are animating.
		if (Input.GetKeyDown(KeyCode.Escape))
			OnBackClicked();
	}
	
	/// <summary>
	/// Only ever deactivates; a panel that should show must be activated by whoever opens it.
	/// </summary>
	private void Hide(GameObject panel, bool movedOut) {
		if (movedOut && panel.activeSelf)
			panel.SetActive(false);
	}
	
	public void ActivateTransparentBackground() {
		isTransparentBackgroundActive = true;
	}
	
	public void DeactivateTransparentBackground() {
		isTransparentBackgroundActive = false;
	}
	
	/// <summary>
	/// With a delay of 0.5 the buttons stay Animating until the timer passes 1.25 s.
	/// </summary>
	public void ActivateMainMenu(float delay) {
		MenuGlobals.menuAnimationTimer = 0f;
		MenuGlobals.menuButtonGlobalDelay = delay;
		MenuGlobals.menuState = MenuState.MainMenu;
		
		panelMainMenu.gameObject.SetActive(true);
		panelMainMenu.MoveIn();
	}
	
	/// <summary>
	/// Moves the main menu out and opens the given state's panel after it.
	/// </summary>
	private bool LeaveMainMenu(MenuState state) {
		// Refuses while an animation is running or when another panel is already current, which
		// drops repeated clicks.
		if (MenuGlobals.menuButtonMode != MenuButtonMode.Enabled || MenuGlobals.menuState != MenuState.MainMenu)
			return false;
		
		MenuGlobals.menuAnimationTimer = 0f;
		MenuGlobals.menuButtonGlobalDelay = 0f;
		// Resetting the garbage collector timer lets the main menu panel be deactivated 2 s after
		// it starts moving out.
		MenuGlobals.menuGarbageCollectorTimer = 0f;
		panelMainMenu.MoveOut();
		
		MenuGlobals.menuState = state;
		// The final delay is the move-out time, so buttons wait 0.75 s plus the main menu's exit.
		// Callers pass the same value to the panel they open.
		MenuGlobals.menuButtonGlobalDelay = MenuGlobals.menuButtonMoveOutTime;
		return true;
	}
	
	private void OpenPanel(MenuPopupTweener panel) {
		// Activated before MoveIn, since Start and the garbage collector leave it inactive.
		panel.gameObject.SetActive(true);
		panel.MoveIn();
	}
	
	private void ClosePanel(MenuPopupTweener panel) {
		MenuGlobals.menuAnimationTimer = 0f;
		MenuGlobals.menuButtonGlobalDelay = 0f;
		MenuGlobals.menuGarbageCollectorTimer = 0f;
		panel.MoveOut();
	}
	
	public void OnPlayClicked() {
		// The difficulty panel is a plain object, so it is activated here, and its manager is told
		// to move in after the main menu has left.
		if (!LeaveMainMenu(MenuState.DifficultyMenu))
			return;
		panelDifficulty.SetActive(true);
		menuDifficultyManager.ActivateDifficultyMenu(MenuGlobals.menuButtonMoveOutTime);
	}
	
	public void OnGarageClicked() {
		if (!LeaveMainMenu(MenuState.GarageMenu))
			return;
		// Every visit opens the garage on the Plane tab.
		MenuGlobals.activeGaragePanel = GaragePanel.Plane;
		OpenPanel(panelGarage);
	}
	
	public void OnControlsClicked() {
		if (!LeaveMainMenu(MenuState.ControlsMenu))
			return;
		menuControlsManager.ActivateControlsMenu(MenuGlobals.menuButtonMoveOutTime);
	}
	
	public void OnFreeCoinsClicked() {
		if (!LeaveMainMenu(MenuState.FreeCoinsMenu))
			return;
		menuFreeCoinsManager.CheckForInternet();
		OpenPanel(panelFreeCoins);
	}
	
	/// <summary>
	/// Back (button or Escape) closes the top layer: the message box, the control picker, the
	/// calibration, then the open panel, which returns to the main menu.
	/// </summary>
	public void OnBackClicked() {
		if (MenuGlobals.menuButtonMode != MenuButtonMode.Enabled)
			return;
		
		// An open message box takes Back even when it cannot be closed, so nothing behind it
		// reacts.
		if (messageBoxManager.IsActive()) {
			if (messageBoxManager.CanBeClosed())
				messageBoxManager.OnMessageBoxCloseClicked();
			return;
		}
		if (MenuGlobals.isPanelInitialControlsActive) {
			menuDifficultyManager.OnInitialControlsCloseClicked();
			return;
		}
		if (MenuGlobals.isPanelCalibrationsActive) {
			menuControlsManager.OnCalibrationCloseClicked();
			return;
		}
		
		switch (MenuGlobals.menuState) {
			case MenuState.DifficultyMenu:
				menuDifficultyManager.DeactivateDifficultyMenu(0f);
				// This branch restarts the garbage collector timer itself; the garage and free
				// coins branches do it through ClosePanel.
				MenuGlobals.menuGarbageCollectorTimer = 0f;
				break;
			case MenuState.GarageMenu:
				ClosePanel(panelGarage);
				break;
			case MenuState.ControlsMenu:
				// Control changes made in the panel are written to PlayerPrefs and flushed before
				// it closes.
				SaveManager.SaveSettings();
				SaveManager.SaveAllGameData();
				menuControlsManager.DeactivateControlsMenu(0f);
				break;
			case MenuState.FreeCoinsMenu:
				ClosePanel(panelFreeCoins);
				break;
			// Already on the main menu: Back does nothing and the main menu is not activated
			// again.
			default:
				return;
		}
		ActivateMainMenu(MenuGlobals.menuButtonMoveOutTime);
	}
	
	public void OnRemoveAdsClicked() {
		// Owned products are not bought again.
		if (!Globals.playerStats.hasPermanentRemoveAds)
			TPIAPManager.PurchaseNonconsumableProduct("removeads");
	}
	
	public void OnDoubleCoinsClicked() {
		if (!Globals.playerStats.hasPermanentDoubleCoin)
			TPIAPManager.PurchaseNonconsumableProduct("doublecoins");
	}
	
	private void OnPermanentItemOwned(string productId) {
		// Unknown product ids change no flag but still save.
		if (productId == "removeads") {
			Globals.playerStats.hasPermanentRemoveAds = true;
			// Hides the banner at once, as Start showed it.
			TPAdmobManager.HideBanner();
		}
		else if (productId == "doublecoins") {
			Globals.playerStats.hasPermanentDoubleCoin = true;
		}
		SaveManager.SavePlayerStats();
		SaveManager.SaveAllGameData();
	}
	
	private void OnPurchaseFail() {
		// Info box with no close button, closable by Back, and the OK button shown; OK only closes
		// it.
		messageBoxManager.MoveIn(MessageBoxType.Info, LanguageHelper.GetMessageBoxPurchaseFailText(), LanguageHelper.GetMessageBoxOKText(), false, true, false);
	}
	
	public void OnInviteFriendsClicked() {
		TPFacebookManager.InviteFriendsToGame(Localization.Localize("InviteFriendsTitle"), Localization.Localize("InviteFriendsMessage"));
	}
	
	private void OnFBLoggedIn() {
		TPFacebookManager.FillMeAndFriends();
	}
}
