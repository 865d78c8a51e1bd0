// Stand-in for the Play Games plug-in: signs a local player in when asked; keeps what is posted.
using System.Collections.Generic;

public class PlayGameServices
{
	static bool signedIn;
	// Read back by tests.
	public static List<long> submittedScores = new List<long>();
	public static List<string> unlockedAchievements = new List<string>();

	public static void authenticate() { signedIn = true; }

	public static void signOut() { signedIn = false; }

	public static bool isSignedIn() { return signedIn; }

	public static void submitScore(string leaderboardId, long score) { submittedScores.Add(score); }

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		unlockedAchievements.Add(achievementId);
	}

	public static void showAchievements() { }

	public static void showLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope) { }
}
