using System;
using System.IO;
using Prime31;
using UnityEngine;
using Xunit;
using static Run;

public class PluginTests
{
	static void Boot()
	{
		string dir = NewFolder();
		Directory.CreateDirectory(dir);
		Host.Out = TextWriter.Null;
		Host.Boot(dir);
		Until("menuScene");
		Engine.Frames(60);
	}


	// A run with the tutorials seen, the boost buttons in and only 100 coins.
	static void Play()
	{
		Boot();
		SkipTutorials();
		Utility.StartGame();
		Until("gameScene");
		Engine.Frames(60);
		Globals.playerStats.totalCoins = 100;
	}

	static string Click(string name)
	{
		string printed = Host.Run("click " + name);
		Engine.Frame();
		return printed;
	}

	static string Box() { return GameObject.Find("lblMessageBox").GetComponent<UILabel>().text; }

	static void BuyHeadStart()
	{
		Click("btnInGameHeadStart");
		Assert.Equal(LanguageHelper.GetStoreSellCoinsMessageText(400, 20000, "€1.99"), Box());
		Host.Run("click btnMessageBoxOK");
		Assert.Equal(IAPPurchaseState.PurchaseWaiting, TPIAPManager.purchaseState);
	}

	[Fact]
	public void ShortfallOffersTheSmallestPackAndAPaidPurchaseCreditsAndRetries()
	{
		Play();
		IAP.SetPurchasesSucceed(true);
		BuyHeadStart();
		Engine.Frame();
		Assert.Equal(20100, Globals.playerStats.totalCoins);
		Assert.Equal(LanguageHelper.GetMessageBoxPurchaseCoinsText(20000), Box());
		Engine.Frames(60);
		Click("btnMessageBoxOK");
		Assert.True(Globals.gameStats.startedWithHeadStart);
		Assert.Equal(19600, Globals.playerStats.totalCoins);
	}

	[Fact]
	public void AnUnpaidPurchaseShowsTheFailMessageAndCreditsNothing()
	{
		Play();
		BuyHeadStart();
		Assert.Equal(LanguageHelper.GetPleaseWaitText(), Box());
		Engine.Frame();
		Assert.Equal(LanguageHelper.GetMessageBoxPurchaseFailText(), Box());
		Assert.Equal(100, Globals.playerStats.totalCoins);
		Engine.Frames(60);
		Click("btnMessageBoxOK");
		Assert.False(Globals.gameStats.startedWithHeadStart);
		// No retry: the box closes and the run goes on.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void APurchaseWhileOneIsPendingIsRefused()
	{
		Play();
		IAP.SetPurchasesSucceed(true);
		BuyHeadStart();
		GameObject manager = GameObject.Find("Game Manager");
		manager.GetComponent<PopupIAPManager>().HandleCoinPopup(45000, manager, "InGameMenuManager", "OnRepairClicked");
		Assert.Equal(LanguageHelper.GetSpendCoinsFailText(), Box());
		TPIAPManager.PurchaseConsumableProduct("coin5x");
		Engine.Frames(2);
		Assert.Equal(20100, Globals.playerStats.totalCoins);
	}

	[Fact]
	public void LoginAsksForPublishingThenFillsFriendsWithoutThePlayer()
	{
		Boot();
		int loggedIn = 0;
		TPFacebookManager.fbLoggedIn += () => loggedIn++;
		Facebook.AddFriend("2", "Ann Lee Smith", 5000);
		Facebook.AddFriend("3", "Bob", 300);
		Click("btnFacebookLogin");
		Assert.Contains("publish_actions", Facebook.permissions);
		Assert.Equal(1, loggedIn);
		Assert.True(TPFacebookManager.IsLoggedIn());
		// The menu fills me and the friends on login.
		Assert.True(TPFacebookManager.fbFriendListFilled);
		Assert.Equal(new[] { "Ann L", "Bob" }, TPFacebookManager.fbFriendList.ConvertAll(f => f.Name));
		Assert.Equal(Facebook.playerId, TPFacebookManager.myAvatar.UserId);
		Assert.True(TPFacebookManager.myAvatar.ImageLoaded);
		// The player's own posted score is not a friend.
		TPFacebookManager.PostScore(1000);
		TPFacebookManager.FillMeAndFriends();
		Assert.Equal(2, TPFacebookManager.fbFriendList.Count);
		Click("btnInviteFriends");
		Assert.Contains("apprequests: " + Localization.Localize("InviteFriendsMessage"), FacebookCombo.dialogs);
	}

	[Fact]
	public void DeclinedPublishingRaisesTheFailureAndStaysLoggedOut()
	{
		Boot();
		int failed = 0;
		TPFacebookManager.fbReauthorizationFailed += () => failed++;
		Facebook.grantsPublish = false;
		Click("btnFacebookLogin");
		Assert.Equal(1, failed);
		Assert.False(TPFacebookManager.IsLoggedIn());
	}

	[Fact]
	public void ASessionTheServerRejectsIsLoggedOut()
	{
		Boot();
		Click("btnFacebookLogin");
		Facebook.serverRejectsSession = true;
		TPFacebookManager.Init();
		Assert.False(FacebookCombo.isSessionValid());
		Assert.False(TPFacebookManager.IsLoggedIn());
		Assert.True(TPFacebookManager.InitialFBChecksCompleted());
	}

	[Fact]
	public void ScoresAndSharesReachFacebookOnlyWhenLoggedIn()
	{
		Play();
		InGameMenuManager menu = GameObject.Find("Game Manager").GetComponent<InGameMenuManager>();
		TPFacebookManager.PostScore(700);
		menu.OnPopupMenuFBShareClicked();
		Assert.Empty(Facebook.postedScores);
		Assert.Empty(FacebookCombo.dialogs);
		TPFacebookManager.Login();
		TPFacebookManager.PostScore(700);
		menu.OnPopupMenuFBShareClicked();
		Assert.Equal(new[] { 700 }, Facebook.postedScores);
		Assert.Single(FacebookCombo.dialogs);
	}

	[Fact]
	public void PlayGamesPostsScoresAndEveryTierReachedOnlyWhileSignedIn()
	{
		Boot();
		Assert.True(TPGameServicesManager.IsGameServiceAvailable());
		TPGameServicesManager.PostScore(30000);
		TPGameServicesManager.PostAchievement(30000);
		Assert.Equal(new long[] { 30000 }, PlayGameServices.submittedScores);
		Assert.Equal(4, PlayGameServices.unlockedAchievements.Count);

		TPGameServicesManager.SignOutGooglePlay();
		TPGameServicesManager.PostScore(60000);
		TPGameServicesManager.PostAchievement(60000);
		Assert.Single(PlayGameServices.submittedScores);
		Assert.Equal(4, PlayGameServices.unlockedAchievements.Count);
		TPGameServicesManager.AuthenticateGooglePlay();
		Assert.True(TPGameServicesManager.IsGameServiceAvailable());
	}

	[Fact]
	public void AdsShowTheBannerOnceAndInterstitialsFromEitherNetwork()
	{
		Boot();
		Assert.Equal(1, AdMob.bannersCreated);
		Assert.True(AdMob.bannerShown);
		TPAdmobManager.HideBanner();
		Assert.False(AdMob.bannerShown);
		TPAdmobManager.ShowTopBanner(true);
		Assert.Equal(1, AdMob.bannersCreated);
		Assert.True(AdMob.bannerShown);

		PopupAddManager.ShowPopupAd(PopupAddType.InGameAd);
		Assert.Equal(1, AdMob.interstitialsShown);
		TPAdmobManager.RequestInterstitial(true);
		Engine.Frame();
		Assert.Equal(2, AdMob.interstitialsShown);

		Assert.Equal(1, Chartboost.cacheRequests);
		TPChartboostManager.CacheInterstitial();
		Assert.Equal(1, Chartboost.cacheRequests);
		PopupAddManager.ShowPopupAd(PopupAddType.InGameAd);
		Assert.Equal(1, Chartboost.interstitialsShown);
		Assert.Equal(2, Chartboost.cacheRequests);
	}
}
