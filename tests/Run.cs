using System;
using System.IO;
using UnityEngine;
using Xunit;

// What the test files share: a fresh program in the menu, waiting for a scene, a run from the menu's buttons, and what the host shows.
static class Run
{
	// The prefs folder of the last fresh boot; Boot(false) restarts the program on it.
	public static string dir;

	public static string NewFolder()
	{
		string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}

	// A fresh program (on a new prefs folder unless restarting), until the menu; beforeMenu runs while it loads.
	public static void Boot(bool fresh = true, Action beforeMenu = null)
	{
		if (fresh) dir = NewFolder();
		Host.Out = TextWriter.Null;
		Host.Boot(dir);
		if (beforeMenu != null) beforeMenu();
		Until("menuScene");
		Engine.Frames(60);
	}

	// Frames until the scene loads anew; no message threw.
	public static void Until(string scene, int frames = 3000)
	{
		bool loaded = false;
		Action<string> seen = name => loaded |= name == scene;
		Engine.SceneLoaded += seen;
		for (int i = 0; i < frames && !loaded; i++) Engine.Frame();
		Engine.SceneLoaded -= seen;
		Assert.True(loaded, scene);
		Assert.Empty(Engine.Errors);
	}

	// From the main menu, as a player: play, Easy, and touch controls when the picker asks; a second of the run.
	public static void Play(bool tutorials = false)
	{
		if (!tutorials) SkipTutorials();
		Click("btnPlay");
		if (Globals.playerActions.everShownInitialControls) Host.Run("click btnDifficultyEasy");
		else { Click("btnDifficultyEasy"); Host.Run("click btnInitialControls2"); }
		Until("gameScene");
		Engine.Frames(60);
	}

	// Clicks, then lets the panels move; returns what the host printed.
	public static string Click(string name, int frames = 150)
	{
		string printed = Host.Run("click " + name);
		Engine.Frames(frames);
		return printed;
	}

	// Frames until done, at most that many.
	public static void Wait(Func<bool> done, int frames) { for (int i = 0; i < frames && !done(); i++) Engine.Frame(); }

	// The touch stick held right, toward the terrain wall.
	public static void SteerRight() { Host.Run("touch 900 360"); Engine.Frames(2); Host.Run("touch 1100 360"); }

	// Steered into the terrain wall until the plane is down (at most that many frames); then released.
	public static void Crash(int frames)
	{
		SteerRight();
		Wait(() => !Globals.selectedPlane.isAlive, frames);
		Host.Run("release");
	}

	public static void SkipTutorials()
	{
		TutorialManager t = Globals.tutorialManager;
		t.shownPutFingerTutorial = t.shownMoveHorizontalTutorial = t.shownMoveVerticalTutorial = t.shownBossTutorial = t.shownBossTutorial2 = true;
	}

	public static string Show(string name) { return Host.Run("show " + name).Trim(); }

	public static string Text(string name) { string s = Show(name); return s.Substring(s.IndexOf("text=") + 5); }
}
