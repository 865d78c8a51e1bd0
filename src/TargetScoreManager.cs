using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks the friend whose score the player chases next during a run.
/// </summary>
public class TargetScoreManager
{
	public Texture2D defaultAvatarImage;

	private List<SocialFriend> friends = new List<SocialFriend>();

	// Takes the run's targets from the Facebook friends and the player's own best, lowest score first.
	public void Reset()
	{
		friends = new List<SocialFriend>(TPFacebookManager.fbFriendList);
		TPFacebookManager.myAvatar.Score = Globals.playerStats.localMaxScore;
		friends.Add(TPFacebookManager.myAvatar);
		friends.Sort((a, b) => a.Score.CompareTo(b.Score));
	}

	public SocialFriend GetNextTargetScore(int score)
	{
		foreach (SocialFriend friend in friends)
		{
			if (friend.Score >= score)
			{
				return friend;
			}
		}
		return null;
	}
}
