/*
 * Checks purchases, social login and sharing, leaderboards, achievements and ads by reading what
 * the plugins print to the host output. Fly boots fresh with the output captured in seen, runs an
 * optional menu action, and starts a run. GameOver then ends that run.
 */
using System;
using System.IO;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;
using static Run;

public class PluginTests : IDisposable
{
	// No message threw.
	public void Dispose() { Assert.Empty(Engine.Errors); }

	// What the host printed since the boot.
	static StringWriter seen;

	// A fresh program, `menu` done in the menu, then a run from its buttons (touch controls, tutorials seen).
	static void Fly(Action menu = null)
	{
		// The redirect happens inside the boot callback, so seen holds everything printed from the
		// boot on. Each Fly replaces it.
		Boot(true, () => Host.Out = seen = new StringWriter());
		if (menu != null) menu();
		Play();
	}

	// Into the terrain wall, and the save-me skipped: game over.
	static void GameOver()
	{
		Crash(200);
		Engine.Frames(60);
		Click("btnSaveMeSkip", 300);
	}

	static string Box() { return Text("lblMessageBox"); }

	[Fact]
	public void AShortfallOffersTheSmallestPackAndAPaidOneCreditsAndRunsTheAction()
	{
		// With 100 coins, a 400 coin shortfall offers the 20000 pack. After buying, 100 + 20000 =
		// 20100, and paying for the boost leaves 19600.
		Fly(() => { Globals.playerStats.totalCoins = 100; IAP.SetPurchasesSucceed(true); });
		// Quick: the boost window shuts 4 real seconds into the run, popup or not.
		Click("btnInGameHeadStart", 1);
		Assert.Equal(LanguageHelper.GetStoreSellCoinsMessageText(400, 20000, "€1.99"), Box());
		// Sixty frames let the purchase finish before the credit is checked.
		Click("btnMessageBoxOK", 60);
		Assert.Equal(20100, Globals.playerStats.totalCoins);
		Assert.Equal(LanguageHelper.GetMessageBoxPurchaseCoinsText(20000), Box());
		Click("btnMessageBoxOK");
		Assert.True(Globals.gameStats.startedWithHeadStart);
		Assert.Equal(19600, Globals.playerStats.totalCoins);
	}

	[Fact]
	public void AnUnpaidPurchaseFailsAndRunsNothingEvenWithHalfThePrice()
	{
		Fly(() => Globals.playerStats.totalCoins = 300);
		Click("btnInGameHeadStart", 1);
		Assert.Equal(LanguageHelper.GetStoreSellCoinsMessageText(200, 20000, "€1.99"), Box());
		// Without purchase success, OK shows please-wait and then the failure box. No boost
		// starts, the coins stay at 300 and the time scale is back to 1.
		Host.Run("click btnMessageBoxOK");
		Assert.Equal(LanguageHelper.GetPleaseWaitText(), Box());
		Engine.Frames(60);
		Assert.Contains("IAP: coin1x unpaid", seen.ToString());
		Assert.Equal(LanguageHelper.GetMessageBoxPurchaseFailText(), Box());
		Click("btnMessageBoxOK");
		Assert.StartsWith("panelMessageBox: inactive", Show("panelMessageBox"));
		Assert.False(Globals.gameStats.startedWithHeadStart);
		Assert.Equal(300, Globals.playerStats.totalCoins);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void LoginGetsPublishingAndTheFriendsAndARunPostsAndShares()
	{
		Fly(() =>
		{
			// Friends' long names are cut to the first name plus the next initial, and the
			// player's own entry is left out of the list.
			Facebook.AddFriend("2", "Ann Lee Smith", 5000);
			Facebook.AddFriend("3", "Bob", 300);
			// The player's own best on the server is no friend.
			Facebook.AddFriend(Facebook.playerId, "Me", 900);
			Assert.Contains("permissions asked: publish_actions", Click("btnFacebookLogin"));
			Assert.Equal(new[] { "Ann L", "Bob" }, TPFacebookManager.fbFriendList.ConvertAll(f => f.Name));
			Assert.Contains("apprequests: " + Localization.Localize("InviteFriendsMessage"), Click("btnInviteFriends"));
		});
		GameOver();
		int score = (int)Globals.gameStats.score;
		Assert.Contains("Facebook: score " + score + " posted", seen.ToString());
		Assert.Contains("share: " + LanguageHelper.GetFBShareCaptionText(score), Click("btnPopupMenuFBShare"));
	}

	[Fact]
	public void DeclinedPublishingLeavesThePlayerOutSoNothingIsPostedOrShared()
	{
		Fly(() =>
		{
			// Declining publish permission leaves the player logged out. Game over then posts no
			// score and the share button stays inactive.
			Facebook.grantsPublish = false;
			Assert.Contains("permissions asked", Click("btnFacebookLogin"));
		});
		GameOver();
		Assert.DoesNotContain("Facebook: score", seen.ToString());
		Assert.StartsWith("btnPopupMenuFBShare: inactive", Show("btnPopupMenuFBShare"));
	}

	[Fact]
	public void AFailedPermissionLookupAfterLoginReportsTheLoginFailed()
	{
		Boot();
		bool failed = false;
		// A failed permission lookup after login raises fbLoginFailed and skips the publish
		// request.
		TPFacebookManager.fbLoginFailed += () => failed = true;
		Facebook.permissionLookupFails = true;
		Assert.DoesNotContain("permissions asked", Click("btnFacebookLogin"));
		Assert.True(failed);
		Assert.False(TPFacebookManager.IsLoggedIn());
	}

	[Fact]
	public void PlayGamesShowsTheBoardsAndGameOverPostsTheScoreAndEveryTierReached()
	{
		Fly(() =>
		{
			// 5000 lifetime coins reach both coin tiers, so game over unlocks both achievements.
			Globals.playerStats.lifetimeCoins = 5000;
			Assert.Contains("leaderboard YOUR_GPG_LEADERBOARD_ID shown", Click("btnLeaderboards"));
			Assert.Contains("achievements shown", Click("btnAchievements"));
		});
		GameOver();
		string s = seen.ToString();
		Assert.Contains("Play Games: score " + (int)Globals.gameStats.score + " posted", s);
		Assert.Contains("COIN_COLLECTOR_ID unlocked", s);
		Assert.Contains("COIN_HOLDER_ID unlocked", s);
	}

	[Fact]
	public void TheBannerShowsInTheMenuAndPauseAndAnInterstitialAtGameOver()
	{
		Fly();
		// Two Escapes pause and then resume the run before the crash.
		Host.Run("key Escape");
		Engine.Frames(60);
		Host.Run("key Escape");
		Engine.Frames(300);
		GameOver();
		// The first seven characters, the AdMob prefix, are dropped from each line. A single
		// banner is created and then shown and hidden as needed.
		Assert.Equal("banner shown,banner hidden,banner shown,banner hidden,interstitial shown,banner hidden,banner shown",
			string.Join(",", seen.ToString().Split('\n').Where(l => l.StartsWith("AdMob")).Select(l => l.Substring(7))));
		Assert.Equal(1, AdMob.bannersCreated);
	}
}
