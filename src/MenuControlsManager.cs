/*
 * Runs the menu's controls and calibration panels and keeps each pair of alternative buttons in
 * step with Globals.controlSettings. Awake finds every widget by scene name and shows the button
 * of each pair that matches the current setting, and Start then hides both panels until an
 * Activate call opens one. Each click handler switches its setting to the other option and
 * refreshes its pair, so the visible button always names the current value. Activate and
 * Deactivate reset the shared MenuGlobals animation timing before the panel's MenuPopupTweener
 * moves in or out. Closing calibration saves all data and returns to the main menu.
 */
using UnityEngine;

public class MenuControlsManager : MonoBehaviour {
	
	GameObject btnControlsHorizontalTilt;
	GameObject btnControlsHorizontalTouch;
	
	GameObject btnControlsVerticalTilt;
	GameObject btnControlsVerticalTouch;
	
	GameObject btnControlsVerticalInvertChecked;
	GameObject btnControlsVerticalInvertUnchecked;
	
	GameObject btnControlsJoystickLeft;
	GameObject btnControlsJoystickRight;
	
	/// <summary>
	/// Loaded from the saved sensitivity each time the controls panel opens and written back by
	/// OnControlsSensitivitySliderChange.
	/// </summary>
	UISlider sldControlsSensitivityScript;
	
	MenuPopupTweener panelControls;
	
	/// <summary>
	/// Seconds since the calibration label was last set; FixedUpdate restores the description text
	/// after it passes 1.2.
	/// </summary>
	float calibrationTimer;
	UILabel lblCalibrationDescription;
	MenuPopupTweener panelCalibration;
	MenuManager menuManager;
	
	// Use this for initialization
	void Awake () {
		// MenuManager must sit on the same GameObject; OnCalibrationCloseClicked uses it to go
		// back to the main menu.
		menuManager = GetComponent<MenuManager>();
		
		// GameObject.Find returns only active objects, so these lookups must run here, before
		// Start deactivates the panels.
		btnControlsHorizontalTilt = GameObject.Find("btnControlsHorizontalTilt");
		btnControlsHorizontalTouch = GameObject.Find("btnControlsHorizontalTouch");
		
		btnControlsVerticalTilt = GameObject.Find("btnControlsVerticalTilt");
		btnControlsVerticalTouch = GameObject.Find("btnControlsVerticalTouch");
		
		btnControlsVerticalInvertChecked = GameObject.Find("btnControlsVerticalInvertChecked");
		btnControlsVerticalInvertUnchecked = GameObject.Find("btnControlsVerticalInvertUnchecked");
		
		btnControlsJoystickLeft = GameObject.Find("btnControlsJoystickLeft");
		btnControlsJoystickRight = GameObject.Find("btnControlsJoystickRight");
		
		sldControlsSensitivityScript = GameObject.Find("sldControlsSensitivity").GetComponent<UISlider>();
		
		panelControls = GameObject.Find("panelControls").GetComponent<MenuPopupTweener>();
        
		lblCalibrationDescription = GameObject.Find("lblCalibrationDescription").GetComponent<UILabel>();
		panelCalibration = GameObject.Find ("panelCalibration").GetComponent<MenuPopupTweener>();
		
		this.calibrationTimer = 0.0f;
		
		// Shows the buttons that match the loaded settings before either panel is first opened.
		UpdateHorizontalButtons();
		UpdateVerticalButtons();
		UpdateVerticalInvertButtons();
		UpdateJoystickButtons();
	}
	
	// Use this for initialization
	void Start () {
		// Panels are hidden only after Awake has cached their references, which keeps later Find
		// calls from failing.
		panelControls.gameObject.SetActive(false);
		panelCalibration.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void FixedUpdate()
	{
		// The description is rewritten every 1.2 s even when no calibration happened; a success or
		// reset message stays up until the next rewrite.
		this.calibrationTimer += Time.deltaTime;
		if(this.calibrationTimer > 1.2f)
		{
			lblCalibrationDescription.text = LanguageHelper.GetCalibrationDescriptionText();
			this.calibrationTimer = 0.0f;
		}
	}
	
	public void ActivateControlsMenu(float delay) {
		MenuGlobals.menuAnimationTimer = 0f;
		MenuGlobals.menuButtonGlobalDelay = delay;
		
		// Refreshes the slider from the settings on every opening.
		sldControlsSensitivityScript.value = Globals.controlSettings.sensitivity;
		
		MenuGlobals.isPanelControlsActive = true;
		// The panel must be active again before its tweener can move it in.
		panelControls.gameObject.SetActive(true);
		panelControls.MoveIn(false);
	}
	
	public void DeactivateControlsMenu(float delay) {
		MenuGlobals.menuAnimationTimer = 0f;
		MenuGlobals.menuButtonGlobalDelay = delay;
		
		MenuGlobals.isPanelControlsActive = false;
		
		MenuGlobals.menuGarbageCollectorTimer = 0f;
		
		panelControls.MoveOut(false);
	}
	
	/// <summary>
	/// The Tilt button is the one shown while Tilt is active, so clicking it switches to Touch;
	/// each handler below likewise switches to the option its button does not show.
	/// </summary>
	public void OnControlsHorizontalTiltClicked() {
		Globals.controlSettings.horizontalControllerMode = ControllerMode.Touch;
		UpdateHorizontalButtons();
	}
	
	public void OnControlsHorizontalTouchClicked() {
		Globals.controlSettings.horizontalControllerMode = ControllerMode.Tilt;
		UpdateHorizontalButtons();
	}
	
	public void OnControlsVerticalTiltClicked() {
		Globals.controlSettings.verticalControllerMode = ControllerMode.Touch;
		UpdateVerticalButtons();
	}
	
	public void OnControlsVerticalTouchClicked() {
		Globals.controlSettings.verticalControllerMode = ControllerMode.Tilt;
		UpdateVerticalButtons();
	}
	
	public void OnControlsVerticalInvertCheckedClicked() {
		Globals.controlSettings.verticalInvert = false;
		UpdateVerticalInvertButtons();
	}
	
	public void OnControlsVerticalInvertUncheckedClicked() {
		Globals.controlSettings.verticalInvert = true;
		UpdateVerticalInvertButtons();
	}
	
	public void OnControlsJoystickLeftClicked() {
		Globals.controlSettings.joystickLocation = ScreenHalf.ScreenRight;
		UpdateJoystickButtons();
	}
	
	public void OnControlsJoystickRightClicked() {
		Globals.controlSettings.joystickLocation = ScreenHalf.ScreenLeft;
		UpdateJoystickButtons();
	}
	
	public void OnControlsCalibrateClicked()
	{
		
		// Clicks are ignored unless MenuGlobals.menuButtonMode is Enabled.
		if(MenuGlobals.menuButtonMode != MenuButtonMode.Enabled) {
			return;
		}
		
		this.DeactivateControlsMenu(0f);
		// The controls panel moves out with no delay, and the calibration panel waits
		// menuButtonMoveOutTime.
		this.ActivateCalibrationMenu(MenuGlobals.menuButtonMoveOutTime);
	}
	
	public void OnControlsSensitivitySliderChange() {
		Globals.controlSettings.sensitivity = sldControlsSensitivityScript.value;
	}
	
	private void UpdateHorizontalButtons() {
		btnControlsHorizontalTilt.SetActive(Globals.controlSettings.horizontalControllerMode == ControllerMode.Tilt);
		btnControlsHorizontalTouch.SetActive(Globals.controlSettings.horizontalControllerMode == ControllerMode.Touch);
	}
	
	private void UpdateVerticalButtons() {
		btnControlsVerticalTilt.SetActive(Globals.controlSettings.verticalControllerMode == ControllerMode.Tilt);
		btnControlsVerticalTouch.SetActive(Globals.controlSettings.verticalControllerMode == ControllerMode.Touch);
	}
	
	private void UpdateVerticalInvertButtons() {
		btnControlsVerticalInvertChecked.SetActive(Globals.controlSettings.verticalInvert);
		btnControlsVerticalInvertUnchecked.SetActive(!Globals.controlSettings.verticalInvert);
	}
	
	private void UpdateJoystickButtons() {
		btnControlsJoystickLeft.SetActive(Globals.controlSettings.joystickLocation == ScreenHalf.ScreenLeft);
		btnControlsJoystickRight.SetActive(Globals.controlSettings.joystickLocation == ScreenHalf.ScreenRight);
	}
	
	public void ActivateCalibrationMenu(float delay) {
		MenuGlobals.menuAnimationTimer = 0f;
		MenuGlobals.menuButtonGlobalDelay = delay;
		
		MenuGlobals.isPanelCalibrationsActive = true;
		panelCalibration.gameObject.SetActive(true);
		panelCalibration.MoveIn(false);
		
		lblCalibrationDescription.text = LanguageHelper.GetCalibrationDescriptionText();
	}
	
	public void DeactivateCalibrationMenu(float delay) {
		MenuGlobals.menuAnimationTimer = 0f;
		MenuGlobals.menuButtonGlobalDelay = delay;
		
		MenuGlobals.isPanelCalibrationsActive = false;
		
		MenuGlobals.menuGarbageCollectorTimer = 0f;
		
		panelCalibration.MoveOut(false);
	}
	
	public void OnCalibrationCloseClicked() {
		
		if(MenuGlobals.menuButtonMode != MenuButtonMode.Enabled) {
			return;
		}
		
		// Settings are saved before the panel closes, so calibration and control choices made here
		// are written out.
		SaveManager.SaveSettings();
		SaveManager.SaveAllGameData();
		
		this.DeactivateCalibrationMenu(0f);
		menuManager.ActivateMainMenu(0f);
	}
	
	public void OnCalibrationCalibrateClicked() {
		// X is stored as read; Y is clamped to [-0.7, 0.7], so a reading of -0.95 is stored as
		// -0.7.
		Globals.controlSettings.calibrationOffsetX = Input.acceleration.x;
		Globals.controlSettings.calibrationOffsetY = Mathf.Max(-0.7f, Mathf.Min(0.7f, Input.acceleration.y));
		
		this.lblCalibrationDescription.text = LanguageHelper.GetCalibrationSuccessText();
		// Restarting the timer keeps the success text up for up to 1.2 s before FixedUpdate puts
		// the description back.
		this.calibrationTimer = 0.0f;
	}
	
	public void OnCalibrationResetClicked() {
		Globals.controlSettings.calibrationOffsetX = 0f;
		Globals.controlSettings.calibrationOffsetY = 0f;
		
		this.lblCalibrationDescription.text = LanguageHelper.GetCalibrationResetText();
		this.calibrationTimer = 0.0f;
	}
}
