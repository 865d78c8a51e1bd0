// Stand-in for the Play Games plug-in's leaderboard time scopes.
public enum GPGLeaderboardTimeScope { AllTime }
