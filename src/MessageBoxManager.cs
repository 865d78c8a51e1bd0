/*
 * Shows and hides the scene's single message box. MoveIn fills every label and flag on each call,
 * so nothing carries over from the previous box, and it resets the button timers so the box's
 * buttons wait for the move-in. MoveOut clears isActive at once, which lets Back reach the layer
 * below while the box is still animating. Update then deactivates the panel once the move-out time
 * has passed.
 */
using UnityEngine;

/// <summary>
/// The one message box of a scene (panelMessageBox): a message, an OK button whose action follows
/// the box type, and a close button.
/// </summary>
public class MessageBoxManager : MonoBehaviour
{
	private GameObject panelMessageBox;
	private MenuPopupTweener panelMessageBoxTweener;
	private UILabel lblMessageBox;
	private GameObject btnMessageBoxOK;
	private UILabel lblMessageBoxOK;
	private GameObject btnMessageBoxClose;
	
	private MessageBoxType messageBoxType;
	private bool isActive;
	private bool canBeClosed;
	private float hideTime;
	
	void Awake()
	{
		panelMessageBox = GameObject.Find("panelMessageBox");
		panelMessageBoxTweener = panelMessageBox.GetComponent<MenuPopupTweener>();
		lblMessageBox = GameObject.Find("lblMessageBox").GetComponent<UILabel>();
		btnMessageBoxOK = GameObject.Find("btnMessageBoxOK");
		lblMessageBoxOK = GameObject.Find("lblMessageBoxOK").GetComponent<UILabel>();
		btnMessageBoxClose = GameObject.Find("btnMessageBoxClose");
		// Hidden only after its children are found, since GameObject.Find skips inactive objects.
		panelMessageBox.SetActive(false);
	}
	
	void Update()
	{
		// Hidden once its move-out has played.
		if (!isActive && panelMessageBox.activeSelf && Time.realtimeSinceStartup > hideTime)
			panelMessageBox.SetActive(false);
	}
	
	public void MoveIn(MessageBoxType type, string message, string okText, bool closeButtonActive, bool closable, bool hideOKButton)
	{
		SetMessageBoxType(type);
		SetMessage(message);
		SetOKButtonText(okText);
		SetCloseButtonActive(closeButtonActive);
		SetCanBeClosed(closable);
		SetOKButtonActive(!hideOKButton);
		
		// MoveOut clears this flag only if the type is still Tutorial when the box closes.
		if (type == MessageBoxType.Tutorial)
			Globals.isShowingTutorial = true;
		
		isActive = true;
		panelMessageBox.SetActive(true);
		MenuGlobals.menuAnimationTimer = 0f;
		MenuGlobals.menuButtonGlobalDelay = 0f;
		panelMessageBoxTweener.MoveIn();
	}
	
	private void MoveOut()
	{
		if (messageBoxType == MessageBoxType.Tutorial)
			Globals.isShowingTutorial = false;
		
		isActive = false;
		// With a move-out time of 0.4 s, Update deactivates the panel from 0.4 s after this call.
		hideTime = Time.realtimeSinceStartup + MenuGlobals.menuButtonMoveOutTime;
		MenuGlobals.menuAnimationTimer = 0f;
		MenuGlobals.menuButtonGlobalDelay = 0f;
		panelMessageBoxTweener.MoveOut();
	}
	
	public bool IsActive() { return isActive; }
	public bool CanBeClosed() { return canBeClosed; }
	public void SetCanBeClosed(bool closable) { canBeClosed = closable; }
	public void SetMessageBoxType(MessageBoxType type) { messageBoxType = type; }
	public void SetMessage(string message) { lblMessageBox.text = message; }
	public void SetOKButtonText(string text) { lblMessageBoxOK.text = text; }
	public void SetOKButtonActive(bool active) { btnMessageBoxOK.SetActive(active); }
	public void SetCloseButtonActive(bool active) { btnMessageBoxClose.SetActive(active); }
	
	public void OnMessageBoxCloseClicked()
	{
		// A second click while the box moves out does nothing. Whether Back may close the box is
		// checked by its caller through CanBeClosed, not here.
		if (isActive)
			MoveOut();
	}
	
	public void OnMessageBoxOKClicked()
	{
		if (!isActive)
			return;
		
		switch (messageBoxType)
		{
			case MessageBoxType.CalibrateAndGo:
				// Tilt on both axes, calibrated to the mean y read while the menu was up.
				Globals.controlSettings.verticalControllerMode = ControllerMode.Tilt;
				Globals.controlSettings.horizontalControllerMode = ControllerMode.Tilt;
				Globals.controlSettings.calibrationOffsetY = Globals.yCalibrationForInitialControl / Globals.yCalibrationCountForInitialControl;
				Globals.playerActions.everShownInitialControls = true;
				SaveManager.SaveSettings();
				SaveManager.SavePlayerActions();
				// The settings and the initial-controls flag are flushed before the game starts.
				SaveManager.SaveAllGameData();
				MoveOut();
				// Started by name, so MenuDifficultyManager must have a coroutine method called
				// StartGame on this same object.
				GetComponent<MenuDifficultyManager>().StartCoroutine("StartGame");
				break;
			case MessageBoxType.PopupIAPRequest:
				// The box stays up; the popup manager decides what follows.
				GetComponent<PopupIAPManager>().OnPopupSellRequestClicked();
				break;
			case MessageBoxType.PopupIAPResult:
				MoveOut();
				GetComponent<PopupIAPManager>().OnPopupSellResultClicked();
				break;
			default:
				MoveOut();
				break;
		}
	}
}
