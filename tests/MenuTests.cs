/*
 * Drives the menu scene through host commands and frame steps, then checks which panels are
 * active, the menu globals, player stats and saved prefs. Each test starts with Boot. Boot(false)
 * restarts on the prefs already saved, so asserts after it show what was written to disk. xUnit
 * creates one instance per test and calls Dispose after each, so any engine error logged during a
 * test fails it.
 */
using System;
using UnityEngine;
using Xunit;
using static Run;

public class MenuTests : IDisposable
{
	// No message threw.
	public void Dispose() { Assert.Empty(Engine.Errors); }

	/// <summary>
	/// GameObject.Find only returns active objects, so this is true just while the named object and
	/// all its parents are active. The tests use it to tell a shown panel from a hidden one.
	/// </summary>
	static bool Active(string name) { return GameObject.Find(name) != null; }

	/// <summary>
	/// When no active object has the name, Find returns null and the call throws, so the test fails
	/// here rather than getting a null.
	/// </summary>
	static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	/// <summary>
	/// Presses at fromX at a fixed height, holds for holdFrames, moves to toX, and releases. The
	/// hold length sets the drag speed: 2 frames make a flick and 60 a slow drag. The 60 frames
	/// after release let the camera settle before anything is asserted.
	/// </summary>
	static void Drag(float fromX, float toX, int holdFrames)
	{
		Host.Run("touch " + fromX + " 360");
		Engine.Frames(holdFrames);
		Host.Run("touch " + toX + " 360");
		Engine.Frames(2);
		Host.Run("release");
		Engine.Frames(60);
	}

	[Fact]
	public void MainMenuButtonsOpenTheirPanelsAndBackReturns()
	{
		Boot();
		// Each row pairs a main menu button with the panel it opens. For each row, the main menu
		// must hide while that panel is up, and Escape must bring the main menu back.
		string[,] pairs = { { "btnPlay", "panelDifficulty" }, { "btnGarage", "panelGarage" }, { "btnControls", "panelControls" }, { "btnFreeCoins", "panelFreeCoins" } };
		for (int i = 0; i < pairs.GetLength(0); i++)
		{
			Click(pairs[i, 0]);
			Assert.True(Active(pairs[i, 1]));
			Assert.False(Active("panelMainMenu"));
			Host.Run("key Escape");
			// Wait for the back transition to end before checking which panel is active.
			Engine.Frames(150);
			Assert.False(Active(pairs[i, 1]));
			Assert.True(Active("panelMainMenu"));
		}
	}

	[Fact]
	public void ClicksWhileThePanelsAnimateAreIgnored()
	{
		Boot();
		// Both clicks go in with no frame between them. The garage click starts an animation, so
		// the second click must be dropped and the state stays on the garage.
		Host.Run("click btnGarage");
		Host.Run("click btnFreeCoins");
		Engine.Frames(150);
		Assert.Equal(MenuState.GarageMenu, MenuGlobals.menuState);
		Assert.False(Active("panelFreeCoins"));

		Host.Run("click btnGarageBack");
		// After only 5 frames the back animation is still running. The mode check confirms this
		// before the Play click, which must then be ignored.
		Engine.Frames(5);
		Assert.Equal(MenuButtonMode.Animating, MenuGlobals.menuButtonMode);
		Host.Run("click btnPlay");
		Engine.Frames(150);
		Assert.False(Active("panelDifficulty"));
		Assert.True(Active("panelMainMenu"));
	}

	[Fact]
	public void GarageFlickMovesOnePlaneSlowDragSnapsAndTheEndsAreClamped()
	{
		Boot();
		Click("btnGarage");
		// A 200 px leftward flick in two frames selects the next plane and saves its index. The
		// camera then rests at one planeDistance on x, and plane 0 sits at x 0.
		Drag(600, 400, 2);
		Assert.Equal(1, Globals.selectedPlane.index);
		Assert.Equal(1, PlayerPrefs.GetInt("SelectedPlaneIndex"));
		Assert.Equal(MenuGlobals.planeDistance, Camera.main.transform.position.x, 3);

		// 300 px right over a second: the camera stops near plane 0 and snaps onto it.
		Drag(300, 600, 60);
		Assert.Equal(0, Globals.selectedPlane.index);
		Assert.Equal(0f, Camera.main.transform.position.x, 3);

		// A long rightward drag past the first plane, still held: the camera stops at x -2 however
		// far the finger goes. After release it settles back on plane 0.
		Host.Run("touch 100 360");
		Engine.Frames(2);
		Host.Run("touch 800 360");
		Engine.Frames(2);
		Assert.Equal(-2f, Camera.main.transform.position.x, 3);
		Host.Run("release");
		Engine.Frames(60);
		Assert.Equal(0, Globals.selectedPlane.index);
	}

	[Fact]
	public void ControlsToggleSlideCalibrateResetAndSave()
	{
		Boot();
		Click("btnControls");
		Assert.True(Active("btnControlsHorizontalTouch"));
		Assert.False(Active("btnControlsHorizontalTilt"));
		// A click flips the horizontal mode to tilt and swaps which of the two buttons is active,
		// so the active button names the current setting.
		Click("btnControlsHorizontalTouch");
		Assert.Equal(ControllerMode.Tilt, Globals.controlSettings.horizontalControllerMode);
		Assert.True(Active("btnControlsHorizontalTilt"));
		Assert.False(Active("btnControlsHorizontalTouch"));
		Click("btnControlsVerticalInvertUnchecked");
		Assert.True(Globals.controlSettings.verticalInvert);
		// As with the horizontal toggle, clicking the button for the current side flips the
		// joystick to the other half.
		Click("btnControlsJoystickRight");
		Assert.Equal(ScreenHalf.ScreenLeft, Globals.controlSettings.joystickLocation);
		Host.Run("slide sldControlsSensitivity 0.8");
		Assert.Equal(0.8f, Globals.controlSettings.sensitivity, 3);

		Click("btnControlsCalibrate");
		Assert.True(Active("panelCalibration"));
		Assert.False(Active("panelControls"));
		// Sets the accelerometer reading. Calibrating turns 0.3, -0.9 into offsets 0.3 and -0.7.
		Host.Run("tilt 0.3 -0.9");
		Host.Run("click btnCalibrationCalibrate");
		Assert.Equal(0.3f, Globals.controlSettings.calibrationOffsetX, 3);
		Assert.Equal(-0.7f, Globals.controlSettings.calibrationOffsetY, 3);
		Assert.Equal(LanguageHelper.GetCalibrationSuccessText(), Text("lblCalibrationDescription"));
		Host.Run("click btnCalibrationReset");
		Assert.Equal(0f, Globals.controlSettings.calibrationOffsetX);
		Assert.Equal(LanguageHelper.GetCalibrationResetText(), Text("lblCalibrationDescription"));
		// Calibrate again before closing, so the y offset checked after the restart is -0.7 and
		// not the reset value.
		Host.Run("click btnCalibrationCalibrate");
		Click("btnCalibrationClose");
		Assert.True(Active("panelMainMenu"));

		// These values must come back from the saved prefs.
		Boot(false);
		Assert.Equal(ControllerMode.Tilt, Globals.controlSettings.horizontalControllerMode);
		Assert.Equal(0.8f, Globals.controlSettings.sensitivity, 3);
		Assert.Equal(-0.7f, Globals.controlSettings.calibrationOffsetY, 3);
	}

	[Fact]
	public void FirstEasyOpensTheControlPickerAndLaterEasyStartsAtOnce()
	{
		Boot();
		Click("btnPlay");
		// On a new profile, normal is disabled and a locked difficulty shows its rank panel.
		Assert.False(Get<UIButton>("btnDifficultyNormal").isEnabled);
		Assert.True(Active("panelDifficultyRankNightmare"));
		// The first easy game opens the control picker and its transparency overlay instead of
		// starting.
		Click("btnDifficultyEasy");
		Assert.True(Active("panelInitialControls"));
		Assert.True(Active("panelTransparency"));
		// Option 3 sets vertical touch and horizontal tilt, then starts the game.
		Host.Run("click btnInitialControls3");
		Assert.Equal(ControllerMode.Touch, Globals.controlSettings.verticalControllerMode);
		Assert.Equal(ControllerMode.Tilt, Globals.controlSettings.horizontalControllerMode);
		Until("gameScene");
		Host.Run("key Escape");
		Engine.Frames(60);
		Host.Run("click btnPopupMenuHome");
		Until("menuScene");
		// The picker flag is cleared on the way home, so a later easy click must not reopen the
		// picker.
		Assert.False(MenuGlobals.isPanelInitialControlsActive);

		Boot(false);
		// Rank 12 enables normal and hard but not nightmare, and hides the hard rank panel.
		Globals.playerStats.rank = 12;
		Click("btnPlay");
		Assert.True(Get<UIButton>("btnDifficultyNormal").isEnabled);
		Assert.True(Get<UIButton>("btnDifficultyHard").isEnabled);
		Assert.False(Get<UIButton>("btnDifficultyNightmare").isEnabled);
		Assert.False(Active("panelDifficultyRankHard"));
		Host.Run("click btnDifficultyEasy");
		// Ten frames are enough for a picker opened by this click to be active, so its absence
		// here means none was opened.
		Engine.Frames(10);
		Assert.False(Active("panelInitialControls"));
		Until("gameScene");
	}

	[Fact]
	public void CalibrateAndGoTiltsBothAxesFromTheMenuReadings()
	{
		Boot();
		// The device reads y -0.4 in the menu. The expected offset is the collected y sum divided
		// by its count, which is a mean.
		Host.Run("tilt 0 -0.4");
		Click("btnPlay");
		Click("btnDifficultyEasy");
		Click("btnInitialControls1");
		Assert.True(Active("panelMessageBox"));
		float expected = Globals.yCalibrationForInitialControl / Globals.yCalibrationCountForInitialControl;
		Assert.InRange(expected, -0.4f, -0.3f);
		// OK sets both axes to tilt, makes that mean the y offset, and marks the picker as shown.
		Host.Run("click btnMessageBoxOK");
		Assert.Equal(ControllerMode.Tilt, Globals.controlSettings.verticalControllerMode);
		Assert.Equal(ControllerMode.Tilt, Globals.controlSettings.horizontalControllerMode);
		Assert.Equal(expected, Globals.controlSettings.calibrationOffsetY, 4);
		Assert.True(Globals.playerActions.everShownInitialControls);
		Until("gameScene");
	}

	[Fact]
	public void LockedDifficultiesAndAClosedPickerStartNothing()
	{
		Boot();
		Click("btnPlay");
		// Host.Run returns the command's output, which reports a click on a locked button as
		// disabled.
		Assert.Contains("disabled", Host.Run("click btnDifficultyHard"));
		Click("btnDifficultyEasy");
		// Escape closes the picker. The scene must still be the menu 270 frames later, with the
		// difficulty still 0.
		Host.Run("key Escape");
		Engine.Frames(150);
		Assert.False(Active("panelInitialControls"));
		Assert.False(Active("panelTransparency"));
		Engine.Frames(120);
		Assert.Equal("menuScene", Application.loadedLevelName);
		Assert.Equal(0, Globals.gameStats.selectedDifficulty);
	}

	[Fact]
	public void FreeCoinsPayOncePerSocialAndByVideo()
	{
		Boot();
		Click("btnFreeCoins");
		// A new profile has the daily video award available.
		Assert.True(Globals.playerStats.isDailyVideoAwardActive);
		// Each social button pays 1000 coins once, opens its page and shows the award box.
		Click("btnFreeCoinsFacebook");
		Assert.Equal(1000, Globals.playerStats.totalCoins);
		Assert.Contains("http://www.facebook.com/examplegamepage", Application.openedURLs);
		Assert.Equal(LanguageHelper.GetMessageBoxAwardCoinsText(1000), Text("lblMessageBox"));
		// Back closes the top layer only: the box, not the panel under it.
		Host.Run("key Escape");
		Engine.Frames(150);
		Assert.False(Active("panelMessageBox"));
		Assert.True(Active("panelFreeCoins"));
		// Once paid, the Facebook button reports disabled.
		Assert.Contains("disabled", Host.Run("click btnFreeCoinsFacebook"));
		Click("btnFreeCoinsTwitter");
		Click("btnMessageBoxOK");
		Assert.Equal(2000, Globals.playerStats.totalCoins);

		// The first video pays 2 gems and the second 500 coins, taking the total from 2000 to 2500
		// with gems unchanged.
		Click("btnFreeCoinsVideo");
		Assert.Equal(2, Globals.playerStats.totalGems);
		Click("btnMessageBoxOK");
		Click("btnFreeCoinsVideo");
		Assert.Equal(2500, Globals.playerStats.totalCoins);
		Assert.Equal(2, Globals.playerStats.totalGems);
		Click("btnMessageBoxOK");

		// With watchedSeconds at 10 the video pays nothing and the failure text shows.
		Vungle.watchedSeconds = 10;
		Click("btnFreeCoinsVideo");
		Assert.Equal(2500, Globals.playerStats.totalCoins);
		Assert.Equal(LanguageHelper.GetMessageBoxVideoFailText(), Text("lblMessageBox"));
	}

	[Fact]
	public void OfflineDisablesTheSocialRewards()
	{
		Boot();
		// With the internet off, both social buttons report disabled and pay nothing.
		Host.Run("internet off");
		Click("btnFreeCoins");
		Assert.Contains("disabled", Click("btnFreeCoinsFacebook"));
		Assert.Contains("disabled", Click("btnFreeCoinsTwitter"));
		Assert.Equal(0, Globals.playerStats.totalCoins);
	}

	[Fact]
	public void DailyMissionRowAndLinesFollowDayAndState()
	{
		Boot();
		// A new profile shows the go-hunt text and no day ticked.
		Assert.Equal(LanguageHelper.GetDailyMissionNextGoHuntLine1Text(), Text("lblDailyMissionLine1"));
		Assert.False(Active("imgDailyMissionDay1Ok"));

		// The mission's fields are set directly; the labels refresh from them within 10 frames.
		DailyMission daily = GameObject.Find("Main Manager").GetComponent<MissionManager>().dailyMission;
		daily.currentDay = 3;
		// 26 h 5 min 30 s ahead, so the remaining time starts 26:05. The seconds are not checked
		// because time passes during the frames.
		daily.timeForNextMission = DateTime.Now.AddHours(26).AddMinutes(5).AddSeconds(30);
		Engine.Frames(10);
		Assert.Equal(LanguageHelper.GetDailyMissionMustDoInText(), Text("lblDailyMissionLine1"));
		Assert.StartsWith("26:05:", Text("lblDailyMissionLine2"));
		// On day 3 the day before is ticked and the current day is not, and the two backgrounds
		// differ in color.
		Assert.True(Active("imgDailyMissionDay2Ok"));
		Assert.False(Active("imgDailyMissionDay3Ok"));
		Assert.NotEqual(Get<UISprite>("imgDailyMissionDay2Background").color, Get<UISprite>("imgDailyMissionDay3Background").color);

		daily.currentDay = 4;
		// An inactive mission on day 4 shows the next-mission text and ticks day 4.
		daily.isActive = false;
		Engine.Frames(10);
		Assert.Equal(LanguageHelper.GetDailyMissionNextMissionInText(), Text("lblDailyMissionLine1"));
		Assert.True(Active("imgDailyMissionDay4Ok"));
	}

	[Fact]
	public void MenuSceneryScrollsBobsAndSpins()
	{
		Boot();
		Transform terrain1 = GameObject.Find("Terrain1").transform;
		float minY = float.MaxValue, maxY = float.MinValue, lastX = terrain1.position.x;
		bool recycled = false;
		// Over 300 frames the test tracks the camera's lowest and highest local y and whether the
		// first terrain ever jumped forward.
		for (int i = 0; i < 300; i++)
		{
			Engine.Frame();
			float y = Camera.main.transform.localPosition.y;
			minY = Mathf.Min(minY, y);
			maxY = Mathf.Max(maxY, y);
			// Any increase in the terrain's x between frames counts as it being recycled.
			recycled |= terrain1.position.x > lastX;
			lastX = terrain1.position.x;
		}
		Assert.True(recycled);
		// The camera bob range must fall between 0.15 and 0.2.
		Assert.InRange(maxY - minY, 0.15f, 0.2f);
		Assert.True(GameObject.Find("MenuPlane0").transform.Find("Propeller").localRotation != Quaternion.identity);
	}

	[Fact]
	public void PermanentItemsAreSetWhenBoughtOrRestoredAndSaved()
	{
		// Remove-ads is registered as owned during boot, so the restore at start sets the flag and
		// no banner shows.
		Boot(true, () => IAP.AddOwnedForRestore("removeads"));
		Assert.True(Globals.playerStats.hasPermanentRemoveAds);
		Assert.False(AdMob.bannerShown);
		// Purchases fail until SetPurchasesSucceed(true), so this buy shows the failure box and
		// sets nothing.
		Click("btnDoubleCoins");
		Assert.False(Globals.playerStats.hasPermanentDoubleCoin);
		Assert.Equal(LanguageHelper.GetMessageBoxPurchaseFailText(), Text("lblMessageBox"));
		Click("btnMessageBoxOK");

		IAP.SetPurchasesSucceed(true);
		Click("btnDoubleCoins");
		Assert.True(Globals.playerStats.hasPermanentDoubleCoin);
		// The owned item is saved as 1 under its pref key.
		Assert.Equal(1, PlayerPrefs.GetInt("PlayerStats.hasPermanentDoubleCoin"));
	}
}
