/*
 * Manages a free-rewards panel with three sources: a one-time coin award tied to Facebook, another
 * tied to Twitter, and a rewarded video shown through TPVungleManager. Awake sets each button and
 * label from saved flags in Globals.playerActions and subscribes OnVideoCompleted to the
 * ad-completed event, which OnDestroy removes. FixedUpdate rolls the daily video-award deadline
 * forward, polls ad availability once a second, and recounts how many buttons are enabled into
 * availableItemCount. A video click disables the button and arms a one-shot award that
 * OnVideoCompleted pays as gems when the daily award is active and as coins otherwise.
 */
using UnityEngine;
using System.Collections;

public class MenuFreeCoinsManager : MonoBehaviour {
    /// <summary>
    /// Number of reward buttons currently enabled, from 0 to 3, rebuilt on every FixedUpdate.
    /// </summary>
    public int availableItemCount;
    
    private UIButton btnFreeCoinsFacebook;
    private UILabel lblFreeCoinsFacebook;
    private GameObject imgFreeCoinsFacebookLiked;
    
    private UIButton btnFreeCoinsTwitter;
    private UILabel lblFreeCoinsTwitter;
    private GameObject imgFreeCoinsTwitterFollowed;

    /// <summary>
    /// Seconds since the last ad-availability poll; reset to 0 after each poll and on each video
    /// click or completion.
    /// </summary>
    private float videoCheckTimer;
    private UIButton btnFreeCoinsVideo;
    private UILabel lblFreeCoinsVideo;
    private GameObject panelDailyReward;
    private GameObject panelDailyRewardInner;

    private MessageBoxManager messageBoxManager;
    /// <summary>
    /// Arms a single payout per video click: set true on click and false once an award is paid, so
    /// a second completion event for the same click pays nothing.
    /// </summary>
    private bool isVideoAwardPermitted = true;
    
    private void Awake() {
        messageBoxManager = this.GetComponent<MessageBoxManager>();
        
        btnFreeCoinsFacebook = GameObject.Find("btnFreeCoinsFacebook").GetComponent<UIButton>();
        lblFreeCoinsFacebook = GameObject.Find("lblFreeCoinsFacebook").GetComponent<UILabel>();
        imgFreeCoinsFacebookLiked = GameObject.Find("imgFreeCoinsFacebookLiked");
        
        btnFreeCoinsTwitter = GameObject.Find("btnFreeCoinsTwitter").GetComponent<UIButton>();
        lblFreeCoinsTwitter = GameObject.Find("lblFreeCoinsTwitter").GetComponent<UILabel>();
        imgFreeCoinsTwitterFollowed = GameObject.Find("imgFreeCoinsTwitterFollowed");

        btnFreeCoinsVideo = GameObject.Find("btnFreeCoinsVideo").GetComponent<UIButton>();
        lblFreeCoinsVideo = GameObject.Find("lblFreeCoinsVideo").GetComponent<UILabel>();
        panelDailyReward = GameObject.Find("panelDailyReward");
        panelDailyRewardInner = GameObject.Find("panelDailyRewardInner");
        
        // Hidden only after all lookups above, since Find cannot locate inactive objects.
        if (!Globals.playerStats.isDailyVideoAwardActive) {
            panelDailyReward.SetActive(false);
            panelDailyRewardInner.SetActive(false);
        }
        
        // Claimed rewards keep their done marker and show the already-awarded text; unclaimed ones
        // hide the marker.
        if (Globals.playerActions.everLikedFacebook) {
            btnFreeCoinsFacebook.isEnabled = false;
            lblFreeCoinsFacebook.text = LanguageHelper.GetAlreadyAwardedText();
        }
        else {
            imgFreeCoinsFacebookLiked.SetActive(false);
            lblFreeCoinsFacebook.text = LanguageHelper.GetFacebookLikeDescText();
        }
        
        if (Globals.playerActions.everFollowedTwitter) {
            btnFreeCoinsTwitter.isEnabled = false;
            lblFreeCoinsTwitter.text = LanguageHelper.GetAlreadyAwardedText();
        }
        else {
            imgFreeCoinsTwitterFollowed.SetActive(false);
            lblFreeCoinsTwitter.text = LanguageHelper.GetTwitterFollowDescText();
        }
        
        lblFreeCoinsVideo.text = LanguageHelper.GetWatchLaterText();
        // The video button starts disabled; the one-second poll in FixedUpdate enables it once an
        // ad is available.
        btnFreeCoinsVideo.isEnabled = false;
        
        // Clears TPVungleManager's events before subscribing; OnDestroy removes this handler
        // again.
        TPVungleManager.ClearAllEvents();
        TPVungleManager.adCompleted += OnVideoCompleted;
    }
    
    private void OnDestroy() {
        TPVungleManager.adCompleted -= OnVideoCompleted;
    }
    
    private void Start() {
        
    }
    
    private void FixedUpdate() {
        // When local time passes the stored deadline, the deadline moves forward exactly 24 hours
        // and the daily award reopens: a deadline of 10:00 passed at 10:00:01 becomes 10:00 the
        // next day. Only one day is added per tick, so after a gap of several days it takes one
        // tick per day, each saving, before the deadline is ahead again.
        if (System.DateTime.Now.CompareTo(Globals.playerStats.timeForNextDailyVideoAward) > 0) {
            Globals.playerStats.timeForNextDailyVideoAward = Globals.playerStats.timeForNextDailyVideoAward.AddHours(24);
            Globals.playerStats.isDailyVideoAwardActive = true;
            SaveManager.SavePlayerStats();
            
            // Relabels only a button that is already live; otherwise the next poll sets the label.
            if (btnFreeCoinsVideo.isEnabled) {
                lblFreeCoinsVideo.text = LanguageHelper.GetWatchVideoDescGemsText();
            }
        }
        
        videoCheckTimer += Time.deltaTime;
        
        // Polls at most once a second, and only while the button is disabled; an enabled button
        // keeps its label until clicked.
        if (videoCheckTimer >= 1f) {
            if (!btnFreeCoinsVideo.isEnabled) {
                if (TPVungleManager.IsAdAvailable()) {
                    if (Globals.playerStats.isDailyVideoAwardActive) {
                        lblFreeCoinsVideo.text = LanguageHelper.GetWatchVideoDescGemsText();
                    }
                    else {
                        lblFreeCoinsVideo.text = LanguageHelper.GetWatchVideoDescCoinsText();
                    }
                    btnFreeCoinsVideo.isEnabled = true;
                }
                else {
                    lblFreeCoinsVideo.text = LanguageHelper.GetWatchLaterText();
                }
            }
            
            // The daily panel is visible only while the gem award is open and a video can actually
            // be played.
            if (Globals.playerStats.isDailyVideoAwardActive && btnFreeCoinsVideo.isEnabled) {
                panelDailyReward.SetActive(true);
                panelDailyRewardInner.SetActive(true);
            }
            else {
                panelDailyReward.SetActive(false);
                panelDailyRewardInner.SetActive(false);
            }
            
            videoCheckTimer = 0f;
        }
        
        // Recomputed from scratch each tick, so it reflects the buttons' enabled state as of this
        // tick.
        availableItemCount = 0;
        
        if (btnFreeCoinsFacebook.isEnabled) {
            availableItemCount++;
        }
        if (btnFreeCoinsTwitter.isEnabled) {
            availableItemCount++;
        }
        if (btnFreeCoinsVideo.isEnabled) {
            availableItemCount++;
        }
    }
    
    public void OnFreeCoinsFacebookClicked() {
        if (Globals.playerActions.everLikedFacebook) {
            return;
        }
        
        // Started by name, so the method name must stay HandleFacebookLike.
        StartCoroutine("HandleFacebookLike");
    }
    
    private IEnumerator HandleFacebookLike() {
        // Runs synchronously up to the first yield, so the button is disabled, the flag set and
        // the 1000 coins saved before the browser opens; a repeat click is then turned away by the
        // guard in OnFreeCoinsFacebookClicked.
        btnFreeCoinsFacebook.isEnabled = false;
        
        Globals.playerActions.everLikedFacebook = true;
        Globals.playerStats.totalCoins += 1000;
        Globals.playerStats.lifetimeCoins += 1000;
        
        SaveManager.SavePlayerStats();
        SaveManager.SavePlayerActions();
        SaveManager.SaveAllGameData();
        
        Application.OpenURL("http://www.facebook.com/examplegamepage");
        
        // WaitForSeconds uses scaled time; the marker and message appear one second later.
        yield return new WaitForSeconds(1f);
        
        imgFreeCoinsFacebookLiked.SetActive(true);
        lblFreeCoinsFacebook.text = LanguageHelper.GetAlreadyAwardedText();
        messageBoxManager.MoveIn(MessageBoxType.Info, LanguageHelper.GetMessageBoxAwardCoinsText(1000), LanguageHelper.GetMessageBoxOKText(), false, true, false);
    }
    
    public void OnFreeCoinsTwitterClicked() {
        if (Globals.playerActions.everFollowedTwitter) {
            return;
        }
        
        StartCoroutine("HandleTwitterFollow");
    }
    
    public IEnumerator HandleTwitterFollow() {
        // Same order as the Facebook reward: disable, grant 1000 coins, save, open the page, then
        // confirm after one second.
        btnFreeCoinsTwitter.isEnabled = false;
        
        Globals.playerActions.everFollowedTwitter = true;
        Globals.playerStats.totalCoins += 1000;
        Globals.playerStats.lifetimeCoins += 1000;
        
        SaveManager.SavePlayerStats();
        SaveManager.SavePlayerActions();
        SaveManager.SaveAllGameData();
        
        Application.OpenURL("http://www.twitter.com/examplegamepage");
        
        yield return new WaitForSeconds(1f);
        
        imgFreeCoinsTwitterFollowed.SetActive(true);
        lblFreeCoinsTwitter.text = LanguageHelper.GetAlreadyAwardedText();
        messageBoxManager.MoveIn(MessageBoxType.Info, LanguageHelper.GetMessageBoxAwardCoinsText(1000), LanguageHelper.GetMessageBoxOKText(), false, true, false);
    }
    
    /// <summary>
    /// Disabling the button and resetting the poll timer keeps the next poll from re-enabling it
    /// for at least a second.
    /// </summary>
    public void OnFreeCoinsVideoClicked() {
        videoCheckTimer = 0f;
        btnFreeCoinsVideo.isEnabled = false;
        isVideoAwardPermitted = true;
        
        TPVungleManager.DisplayAd();
    }
    
    private void OnVideoCompleted() {
        // Every completion resets the button to disabled with the watch-later text, leaving the
        // poll to re-enable it.
        videoCheckTimer = 0f;
        lblFreeCoinsVideo.text = LanguageHelper.GetWatchLaterText();
        btnFreeCoinsVideo.isEnabled = false;

        bool hasWatchedCompletely = TPVungleManager.HasWatchedCompletely();

        // With the daily award active the payout is 2 gems and the award closes until FixedUpdate
        // reopens it; otherwise it is 500 coins. Either way the watch count rises and all data is
        // saved.
        if (hasWatchedCompletely && isVideoAwardPermitted) {
            isVideoAwardPermitted = false;
            
            if (Globals.playerStats.isDailyVideoAwardActive) {
                panelDailyReward.SetActive(false);
                panelDailyRewardInner.SetActive(false);
                
                Globals.playerStats.lifetimeWatchedVideoCount++;

                Globals.playerStats.isDailyVideoAwardActive = false;
                Globals.playerStats.totalGems += 2;
                Globals.playerStats.lifetimeGems += 2;

                SaveManager.SavePlayerStats();
                SaveManager.SavePlayerActions();
                SaveManager.SaveAllGameData();
                messageBoxManager.MoveIn(MessageBoxType.Info, LanguageHelper.GetMessageBoxAwardGemsText(2), LanguageHelper.GetMessageBoxOKText(), false, true, false);
            }
            else {
                Globals.playerStats.lifetimeWatchedVideoCount++;
                Globals.playerStats.totalCoins += 500;
                Globals.playerStats.lifetimeCoins += 500;

                SaveManager.SavePlayerStats();
                SaveManager.SavePlayerActions();
                SaveManager.SaveAllGameData();
                messageBoxManager.MoveIn(MessageBoxType.Info, LanguageHelper.GetMessageBoxAwardCoinsText(500), LanguageHelper.GetMessageBoxOKText(), false, true, false);
            }
        }
        else if (!hasWatchedCompletely && isVideoAwardPermitted) {
            messageBoxManager.MoveIn(MessageBoxType.Info, LanguageHelper.GetMessageBoxVideoFailText(), LanguageHelper.GetMessageBoxOKText(), false, true, false);
        }
    }
    
    /// <summary>
    /// With no connection both social buttons are disabled but their labels are left as they are;
    /// with one, each is re-enabled only if its reward was never claimed. The video button is not
    /// touched.
    /// </summary>
    public void CheckForInternet() {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            btnFreeCoinsFacebook.isEnabled = false;
            btnFreeCoinsTwitter.isEnabled = false;
        }
        else {
            if (Globals.playerActions.everLikedFacebook) {
                btnFreeCoinsFacebook.isEnabled = false;
                lblFreeCoinsFacebook.text = LanguageHelper.GetAlreadyAwardedText();
            }
            else {
                btnFreeCoinsFacebook.isEnabled = true;
                imgFreeCoinsFacebookLiked.SetActive(false);
                lblFreeCoinsFacebook.text = LanguageHelper.GetFacebookLikeDescText();
            }
            
            if (Globals.playerActions.everFollowedTwitter) {
                btnFreeCoinsTwitter.isEnabled = false;
                lblFreeCoinsTwitter.text = LanguageHelper.GetAlreadyAwardedText();
            }
            else {
                btnFreeCoinsTwitter.isEnabled = true;
                imgFreeCoinsTwitterFollowed.SetActive(false);
                lblFreeCoinsTwitter.text = LanguageHelper.GetTwitterFollowDescText();
            }
        }
    }
}
