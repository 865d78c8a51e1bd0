/*
 * Maps each text the game shows to a key in the localization table and returns what
 * Localization.Localize gives for it. The parameterless getters pass a fixed key straight through.
 * The others either build the key from their argument or insert their arguments into the localized
 * text with string.Format, so the table's text must carry matching {0}, {1} and {2} placeholders.
 * Nothing here caches a text: every call looks it up again.
 */
using UnityEngine;

/// <summary>
/// The game's texts, each read from the language file by its key (the method's name without Get
/// and Text); texts that take values are formatted with them.
/// </summary>
public class LanguageHelper
{
	/// <summary>
	/// Each getter in this block passes a fixed string literal, so renaming a key in the language
	/// file means changing the matching literal here. A key the table lacks yields whatever
	/// Localization.Localize returns for unknown keys.
	/// </summary>
	public static string GetAlreadyAwardedText() { return Localization.Localize("AlreadyAwarded"); }
	public static string GetBossTutorialLeftText() { return Localization.Localize("BossTutorialLeft"); }
	public static string GetBossTutorialRightText() { return Localization.Localize("BossTutorialRight"); }
	public static string GetBossTutorialXText() { return Localization.Localize("BossTutorialX"); }
	public static string GetCalibrationDescriptionText() { return Localization.Localize("CalibrationDescription"); }
	public static string GetCalibrationResetText() { return Localization.Localize("CalibrationReset"); }
	public static string GetCalibrationSuccessText() { return Localization.Localize("CalibrationSuccess"); }
	public static string GetCeaseFireText() { return Localization.Localize("CeaseFire"); }
	public static string GetDailyMissionMustDoInText() { return Localization.Localize("DailyMissionMustDoIn"); }
	public static string GetDailyMissionNextGoHuntLine1Text() { return Localization.Localize("DailyMissionNextGoHuntLine1"); }
	public static string GetDailyMissionNextGoHuntLine2Text() { return Localization.Localize("DailyMissionNextGoHuntLine2"); }
	public static string GetDailyMissionNextMissionInText() { return Localization.Localize("DailyMissionNextMissionIn"); }
	public static string GetFacebookLikeDescText() { return Localization.Localize("FacebookLikeDesc"); }
	public static string GetFireAtWillText() { return Localization.Localize("FireAtWill"); }
	public static string GetInitialControlsCalibrateText() { return Localization.Localize("InitialControlsCalibrate"); }
	public static string GetMessageBoxBuyText() { return Localization.Localize("MessageBoxBuy"); }
	public static string GetMessageBoxOKText() { return Localization.Localize("MessageBoxOK"); }
	public static string GetMessageBoxPurchaseFailText() { return Localization.Localize("MessageBoxPurchaseFail"); }
	public static string GetMessageBoxVideoFailText() { return Localization.Localize("MessageBoxVideoFail"); }
	public static string GetMoveHorizontalTutorialTiltText() { return Localization.Localize("MoveHorizontalTutorialTilt"); }
	public static string GetMoveHorizontalTutorialTouchText() { return Localization.Localize("MoveHorizontalTutorialTouch"); }
	public static string GetMoveVerticalTutorialTiltText() { return Localization.Localize("MoveVerticalTutorialTilt"); }
	public static string GetMoveVerticalTutorialTouchText() { return Localization.Localize("MoveVerticalTutorialTouch"); }
	public static string GetPlayText() { return Localization.Localize("Play"); }
	public static string GetPleaseWaitText() { return Localization.Localize("PleaseWait"); }
	public static string GetPutFingerTutorialLeftText() { return Localization.Localize("PutFingerTutorialLeft"); }
	public static string GetPutFingerTutorialRightText() { return Localization.Localize("PutFingerTutorialRight"); }
	public static string GetSpendCoinsFailText() { return Localization.Localize("SpendCoinsFail"); }
	public static string GetSpendGemsFailText() { return Localization.Localize("SpendGemsFail"); }
	public static string GetTwitterFollowDescText() { return Localization.Localize("TwitterFollowDesc"); }
	public static string GetWatchLaterText() { return Localization.Localize("WatchLater"); }
	public static string GetWatchVideoDescCoinsText() { return Localization.Localize("WatchVideoDescCoins"); }
	public static string GetWatchVideoDescGemsText() { return Localization.Localize("WatchVideoDescGems"); }
	public static string GetYouText() { return Localization.Localize("You"); }
	
	/// <summary>
	/// The distance is truncated toward zero before formatting, so 12.9 shows as 12 and -0.5 as 0;
	/// it fills {0} of the Distance text.
	/// </summary>
	public static string GetDistanceText(float distance) { return string.Format(Localization.Localize("Distance"), (int)distance); }
	public static string GetFBShareCaptionText(int score) { return string.Format(Localization.Localize("FBShareCaption"), score); }
	/// <summary>
	/// The key is built from the index, so index 3 reads Hint3; the language file needs one entry
	/// for every index a caller can pass.
	/// </summary>
	public static string GetHintText(int index) { return Localization.Localize("Hint" + index); }
	/// <summary>
	/// The award and purchase texts each put a single count into {0}; a localized text with a
	/// higher placeholder index makes string.Format throw a FormatException.
	/// </summary>
	public static string GetMessageBoxAwardCoinsText(int coins) { return string.Format(Localization.Localize("MessageBoxAwardCoins"), coins); }
	public static string GetMessageBoxAwardGemsText(int gems) { return string.Format(Localization.Localize("MessageBoxAwardGems"), gems); }
	public static string GetMessageBoxPurchaseCoinsText(int coins) { return string.Format(Localization.Localize("MessageBoxPurchaseCoins"), coins); }
	public static string GetMessageBoxPurchaseGemsText(int gems) { return string.Format(Localization.Localize("MessageBoxPurchaseGems"), gems); }
	/// <summary>
	/// The remaining gem count goes into {0} of the SaveMeLeftValue text.
	/// </summary>
	public static string GetSaveMeLeftValueText(int gems) { return string.Format(Localization.Localize("SaveMeLeftValue"), gems); }
	/// <summary>
	/// Three values fill {0}, {1} and {2} in this order: the amount needed, the amount sold and the
	/// price string, which is inserted as given.
	/// </summary>
	public static string GetStoreSellCoinsMessageText(int neededCoins, int sellSum, string price) { return string.Format(Localization.Localize("StoreSellCoinsMessage"), neededCoins, sellSum, price); }
	/// <summary>
	/// Same layout as the coins message, with gems in place of coins.
	/// </summary>
	public static string GetStoreSellGemsMessageText(int neededGems, int sellSum, string price) { return string.Format(Localization.Localize("StoreSellGemsMessage"), neededGems, sellSum, price); }
}
