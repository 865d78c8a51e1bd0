// Stand-in for the Play Games plug-in: signs a local player in when asked; keeps and prints what is
// posted and shown.
using System.Collections.Generic;
using UnityEngine;

public class PlayGameServices
{
	static bool signedIn;
	// Read back by tests.
	public static List<long> submittedScores = new List<long>();
	public static List<string> unlockedAchievements = new List<string>(), shown = new List<string>();

	public static void authenticate()
	{
		signedIn = true;
		Engine.Output("Play Games: signed in");
	}

	public static void signOut() { signedIn = false; }

	public static bool isSignedIn() { return signedIn; }

	public static void submitScore(string leaderboardId, long score)
	{
		submittedScores.Add(score);
		Engine.Output("Play Games: score " + score + " posted to " + leaderboardId);
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		unlockedAchievements.Add(achievementId);
		Engine.Output("Play Games: achievement " + achievementId + " unlocked");
	}

	public static void showAchievements() { Show("achievements"); }

	public static void showLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope) { Show("leaderboard " + leaderboardId); }

	static void Show(string what)
	{
		shown.Add(what);
		Engine.Output("Play Games: " + what + " shown");
	}
}
