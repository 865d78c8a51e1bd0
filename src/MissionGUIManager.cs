/*
 * Shows the player's level and three mission lines, and after a run pays the level and rank awards
 * and shows them. HandleCompletedMissions updates the stats at once and starts ShowAwards.
 * ShowAwards waits in real time, opens each award panel and waits until its close handler clears
 * the matching MenuGlobals flag. Buttons registered through AddButtonToDisable stay disabled while
 * awards are pending, and SetSparkles must be called before any award panel opens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level panel and the active missions on the pause and game-over panels, and at game over the
/// level and rank awards, each on its own panel, one after the other.
/// </summary>
public class MissionGUIManager : MonoBehaviour
{
	private ParticleSystem sparkles;
	private Transform sparklesTrans;
	/// <summary>
	/// Buttons switched off while an award is pending and on again when ShowAwards ends.
	/// </summary>
	private List<UIButton> buttonsToDisable = new List<UIButton>();

	private MissionManager missionManager;

	private UILabel lblLevelValue;
	private UILabel lblLevelExpValue;
	private UISlider progLevel;
	private UILabel[] lblMissions = new UILabel[3];
	private GameObject[] imgMissionsOk = new GameObject[3];

	private GameObject panelLevelAwardObj;
	private MenuPopupTweener panelLevelAward;
	private UILabel lblLevelAwardLevelValue;
	private UILabel lblLevelAwardCoinValue;

	private GameObject panelRankAwardObj;
	private MenuPopupTweener panelRankAward;
	private UILabel lblRankAwardRankValue;
	private UILabel lblRankAwardCoinValue;
	private UILabel lblRankAwardGemValue;

	private float awardDelay;
	private bool showInterstitial;
	private int levelAwardCoin;
	private int rankAwardCoin;

	void Awake()
	{
		missionManager = GameObject.Find("Main Manager").GetComponent<MissionManager>();

		lblLevelValue = GameObject.Find("lblLevelValue").GetComponent<UILabel>();
		lblLevelExpValue = GameObject.Find("lblLevelExpValue").GetComponent<UILabel>();
		progLevel = GameObject.Find("progLevel").GetComponent<UISlider>();
		for (int i = 0; i < 3; i++)
		{
			// Objects are named with a 1-based number: lblMission1 to lblMission3 and
			// imgMission1Ok to imgMission3Ok.
			lblMissions[i] = GameObject.Find("lblMission" + (i + 1)).GetComponent<UILabel>();
			imgMissionsOk[i] = GameObject.Find("imgMission" + (i + 1) + "Ok");
		}

		panelLevelAwardObj = GameObject.Find("panelLevelAward");
		panelLevelAward = panelLevelAwardObj.GetComponent<MenuPopupTweener>();
		lblLevelAwardLevelValue = GameObject.Find("lblLevelAwardLevelValue").GetComponent<UILabel>();
		lblLevelAwardCoinValue = GameObject.Find("lblLevelAwardCoinValue").GetComponent<UILabel>();
		panelLevelAwardObj.SetActive(false);

		panelRankAwardObj = GameObject.Find("panelRankAward");
		panelRankAward = panelRankAwardObj.GetComponent<MenuPopupTweener>();
		lblRankAwardRankValue = GameObject.Find("lblRankAwardRankValue").GetComponent<UILabel>();
		lblRankAwardCoinValue = GameObject.Find("lblRankAwardCoinValue").GetComponent<UILabel>();
		lblRankAwardGemValue = GameObject.Find("lblRankAwardGemValue").GetComponent<UILabel>();
		panelRankAwardObj.SetActive(false);

		MenuGlobals.isPanelLevelAwardActive = false;
		MenuGlobals.isPanelRankAwardActive = false;
	}

	public void SetSparkles(ParticleSystem sparkles, Transform sparklesTrans)
	{
		this.sparkles = sparkles;
		this.sparklesTrans = sparklesTrans;
	}

	public void AddButtonToDisable(UIButton button)
	{
		buttonsToDisable.Add(button);
	}

	public void UpdateLevelPanel()
	{
		int expToNextLevel = Utility.CalculateExpToNextLevel(Globals.playerStats.level);

		lblLevelValue.text = Globals.playerStats.level.ToString();
		// The #,###0 pattern groups thousands with the culture's separator, so 12345 of 20000
		// shows as 12,345 / 20,000 in an English culture.
		lblLevelExpValue.text = string.Format("{0:#,###0} / {1:#,###0}", Globals.playerStats.experience, expToNextLevel);
		// The cast makes the division fractional: 250 of 1000 gives 0.25 rather than 0.
		progLevel.value = (float)Globals.playerStats.experience / expToNextLevel;
	}

	public void UpdateActiveMissions()
	{
		for (int i = 0; i < 3; i++)
		{
			// Each line is the localized Mission text for the kind, followed by the progress, such
			// as (3/10).
			lblMissions[i].text = Localization.Localize("Mission" + missionManager.GetKind(i)) +
				string.Format(" ({0}/{1})", missionManager.missionProgress[i], missionManager.GetTarget(i));
			imgMissionsOk[i].SetActive(missionManager.IsCompleted(i));
		}
	}

	/// <summary>
	/// Pays at once (the caller saves right after); the panels show after the delay, in real time.
	/// </summary>
	public void HandleCompletedMissions(float delay, bool showInterstitial)
	{
		awardDelay = delay;
		this.showInterstitial = showInterstitial;

		// Each level reached pays its award.
		levelAwardCoin = 0;
		// The score is truncated to whole experience points before it is added.
		Globals.playerStats.experience += (int)Globals.gameStats.score;
		// Worked case: experience 900 plus a score of 300, with 1000 needed at level 4, gives
		// 1200. The loop leaves 200 at level 5 and adds the level 5 award, then repeats while the
		// rest still covers the next level.
		while (Globals.playerStats.experience >= Utility.CalculateExpToNextLevel(Globals.playerStats.level))
		{
			Globals.playerStats.experience -= Utility.CalculateExpToNextLevel(Globals.playerStats.level);
			Globals.playerStats.level++;
			levelAwardCoin += Utility.CalculateLevelAwardCoin(Globals.playerStats.level);
		}

		rankAwardCoin = 0;
		int rankAwardGem = 0;
		// Rank rewards use the current rank; nothing here changes the rank.
		if (missionManager.CompleteSet())
		{
			rankAwardCoin = Utility.CalculateRankAwardCoin(Globals.playerStats.rank);
			rankAwardGem = Utility.CalculateRankAwardGem(Globals.playerStats.rank);
		}

		Globals.playerStats.totalCoins += levelAwardCoin + rankAwardCoin;
		Globals.playerStats.lifetimeCoins += levelAwardCoin + rankAwardCoin;
		Globals.playerStats.totalGems += rankAwardGem;
		Globals.playerStats.lifetimeGems += rankAwardGem;

		lblLevelAwardLevelValue.text = Globals.playerStats.level.ToString();
		lblLevelAwardCoinValue.text = string.Format("{0:#,###0}", levelAwardCoin);
		lblRankAwardRankValue.text = Globals.playerStats.rank.ToString();
		lblRankAwardCoinValue.text = string.Format("{0:#,###0}", rankAwardCoin);
		lblRankAwardGemValue.text = rankAwardGem.ToString();
		UpdateLevelPanel();

		// The buttons are disabled only when a panel will show; a rank award of gems without coins
		// shows no panel.
		if (levelAwardCoin > 0 || rankAwardCoin > 0)
			SetButtonsEnabled(false);

		StartCoroutine("ShowAwards");
	}

	private IEnumerator ShowAwards()
	{
		float startTime = Time.realtimeSinceStartup;
		// Real time, so the wait does not depend on Time.timeScale.
		while (Time.realtimeSinceStartup - startTime < awardDelay)
			yield return null;

		if (levelAwardCoin > 0)
		{
			MenuGlobals.isPanelLevelAwardActive = true;
			OpenAwardPanel(panelLevelAwardObj, panelLevelAward);
			// Polled each frame until OnLevelAwardCloseClicked clears the flag.
			while (MenuGlobals.isPanelLevelAwardActive)
				yield return null;
		}

		if (rankAwardCoin > 0)
		{
			MenuGlobals.isPanelRankAwardActive = true;
			OpenAwardPanel(panelRankAwardObj, panelRankAward);
			while (MenuGlobals.isPanelRankAwardActive)
				yield return null;
			UpdateActiveMissions();
		}

		// Also gives back the home button that skipping save-me disabled.
		SetButtonsEnabled(true);

		if (showInterstitial)
			TPVungleManager.DisplayAd();

		// The panels are hidden once their move-out has played.
		startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - startTime < MenuGlobals.menuButtonMoveOutTime)
			yield return null;
		panelLevelAwardObj.SetActive(false);
		panelRankAwardObj.SetActive(false);
	}

	private void OpenAwardPanel(GameObject panelObj, MenuPopupTweener panel)
	{
		panelObj.SetActive(true);
		MenuGlobals.menuAnimationTimer = 0;
		MenuGlobals.menuButtonGlobalDelay = 0;
		panel.MoveIn(false);

		// Uses the sparkles passed to SetSparkles; without that call this throws a
		// NullReferenceException.
		sparklesTrans.position = panelObj.transform.position;
		sparkles.Play();
	}

	private void SetButtonsEnabled(bool enabled)
	{
		foreach (UIButton button in buttonsToDisable)
			button.isEnabled = enabled;
	}

	public void OnLevelAwardCloseClicked()
	{
		// Ignored until the panel's move-in has run for 0.75 s, since OpenAwardPanel reset the
		// timer.
		if (MenuGlobals.menuButtonMode != MenuButtonMode.Ready)
			return;

		MenuGlobals.menuAnimationTimer = 0;
		MenuGlobals.menuButtonGlobalDelay = 0;
		panelLevelAward.MoveOut(false);
		// Clearing the flag lets ShowAwards continue on its next frame.
		MenuGlobals.isPanelLevelAwardActive = false;
	}

	public void OnRankAwardCloseClicked()
	{
		if (MenuGlobals.menuButtonMode != MenuButtonMode.Ready)
			return;

		MenuGlobals.menuAnimationTimer = 0;
		MenuGlobals.menuButtonGlobalDelay = 0;
		panelRankAward.MoveOut(false);
		// Same rule as the level award; ShowAwards then enables the buttons again and hides both
		// panels after the move-out time.
		MenuGlobals.isPanelRankAwardActive = false;
	}
}
