using System;
using System.IO;
using UnityEngine;
using Xunit;

// What the test files share: a new prefs folder, waiting for a scene, and a player past the tutorials.
static class Run
{
	public static string NewFolder()
	{
		return Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	}

	public static void Until(string scene, int frames = 3000)
	{
		for (int i = 0; i < frames && Application.loadedLevelName != scene; i++) Engine.Frame();
		Assert.Equal(scene, Application.loadedLevelName);
	}

	public static void SkipTutorials()
	{
		TutorialManager t = Globals.tutorialManager;
		t.shownPutFingerTutorial = t.shownMoveHorizontalTutorial = t.shownMoveVerticalTutorial = t.shownBossTutorial = t.shownBossTutorial2 = true;
	}
}
