/*
 * Manages the Facebook session and counts the player as logged in only when the server confirms
 * both the session and the publish_actions permission. Init subscribes to plugin events and starts
 * the server session check, whose callbacks set the two flags that InitialFBChecksCompleted
 * reports. Login runs a chain of callbacks: a login dialog or an existing server session leads to
 * a permission query, then a reauthorization for publish_actions if needed, then a last query, and
 * fbLoggedIn is raised only once the permission is found. FillMeAndFriends loads the player's id
 * and picture and the friends' scores into fbFriendList. Other calls post a score, invite friends
 * or open a share dialog.
 */
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public delegate void FBSessionOpenedHandler();
public delegate void FBFailedHandler();

public class TPFacebookManager
{
    /// <summary>
    /// Game code subscribes to these events, and ClearAllEvents drops all five subscriber lists.
    /// </summary>
    public static event FBSessionOpenedHandler fbLoggedIn = null;
    public static event FBFailedHandler fbLoginFailed = null;
    public static event FBFailedHandler fbReauthorizationFailed = null;
    public static event FBFailedHandler fbGraphRequestFailed = null;
    public static event FBFailedHandler fbDialogFailed = null;

    private const string FB_APP_ID = "YOUR_FACEBOOK_APP_ID";
    private const string FB_APP_SECRET = "YOUR_FACEBOOK_APP_SECRET";
    private const string FP_APP_IMAGE_URL = "http://www.studio.example/images/app256.png";
    private const string FP_APP_LINK_GOOGLE_PLAY = "https://play.google.com/store/apps/details?id=com.example.wingsonfire";
    private const string FP_APP_LINK_APP_STORE = "https://itunes.apple.com/app/wings-on-fire/idYOUR_APP_STORE_ID";
    private const string FP_APP_NAME = "Wings on Fire";
        
    private static bool fbPermissionPublishOnServer = false;
    private static bool fbSessionValidOnServer = false;

    private static bool fbInitialPermissionCheckCompleted = false;
    private static bool fbInitialSessionCheckCompleted = false;

    /// <summary>
    /// Set once a friends score response has been parsed, and cleared by Logout and by each new
    /// friends request.
    /// </summary>
    public static bool fbFriendListFilled = false;
    public static List<SocialFriend> fbFriendList = new List<SocialFriend>();
    public static SocialFriend myAvatar = new SocialFriend(string.Empty, string.Empty, 0, null, true, true);
    
    public static void Init()
    {                
        FacebookCombo.init();
        
        FacebookManager.sessionOpenedEvent += SessionOpened;
        FacebookManager.loginFailedEvent += LoginFailed;
        FacebookManager.reauthorizationSucceededEvent += ReauthorizationSucceeded;
        FacebookManager.reauthorizationFailedEvent += ReauthorizationFailed;
        
        FacebookManager.graphRequestFailedEvent += GraphRequestFailed;
        
        FacebookManager.dialogCompletedWithUrlEvent += OnDialogCompleted;
		FacebookManager.dialogFailedEvent += OnDialogFailed;		

        fbPermissionPublishOnServer = false;
        fbSessionValidOnServer = false;
        
		Facebook.instance.checkSessionValidityOnServer(OnCheckSessionValidityOnServer);
    }

    public static void ClearAllEvents()
    {
        fbLoggedIn = null;
        fbLoginFailed = null;
        fbReauthorizationFailed = null;
        fbGraphRequestFailed = null;
        fbDialogFailed = null;
    }

    private static void OnCheckSessionValidityOnServer(bool valid)
    {
        fbSessionValidOnServer = false;

        if (valid)
        {
            fbSessionValidOnServer = true;
            Facebook.instance.getSessionPermissionsOnServer(OnCheckSessionPermissionsOnServer);
        }
        else
        {
            // An invalid server session needs no permission query, so the permission check counts
            // as done. A session the plugin still holds on the device is logged out to match the
            // server.
            fbInitialPermissionCheckCompleted = true;

            if (FacebookCombo.isSessionValid())
            {
                FacebookCombo.logout();
            }
        }

        // The session check completes here, but with a valid session the permission check stays
        // pending until OnCheckSessionPermissionsOnServer runs.
        fbInitialSessionCheckCompleted = true;
    }

    private static void OnCheckSessionPermissionsOnServer(string error, List<string> permissionList)
    {
        fbPermissionPublishOnServer = false;

        // An error still completes the initial check, with publish permission left false.
        if (error != null)
        {
            fbInitialPermissionCheckCompleted = true;
            return;
        }

        if (permissionList != null)
        {
			foreach (string permission in permissionList)
			{
                if (permission == "publish_actions")
                {
                    fbPermissionPublishOnServer = true;
                    break;
				}
			}
		}

        fbInitialPermissionCheckCompleted = true;
    }
    			    
    public static void Logout()
    {
		// The plugin logout runs only for a server-valid session, while the friend list and
		// session flag are cleared in every case.
		if (fbSessionValidOnServer)
		{
			FacebookCombo.logout();
		}

        fbFriendList.Clear();
        fbFriendListFilled = false;

        fbSessionValidOnServer = false;
    }	
	
	public static void Login()
	{        
        // With a server-valid session no dialog is shown, and the flow goes straight to the
        // permission query that may ask for publish rights.
        if (!fbSessionValidOnServer)
        {            
            FacebookCombo.login();
        }
        else
        {            
            Facebook.instance.getSessionPermissionsOnServer(OnCheckSessionPermissionsOnServerAndReauthorize);            
        }
	}
    
    /// <summary>
    /// Both flags must hold, so a valid session without publish_actions does not count.
    /// </summary>
    public static bool IsLoggedIn()
    {        
        return fbSessionValidOnServer && fbPermissionPublishOnServer;
    }

    public static bool InitialFBChecksCompleted()
    {
        return fbInitialSessionCheckCompleted && fbInitialPermissionCheckCompleted;
    }
    
    private static void SessionOpened()
    {
        fbSessionValidOnServer = true;
        Facebook.instance.getSessionPermissionsOnServer(OnCheckSessionPermissionsOnServerAndReauthorize);
    }

    /// <summary>
    /// Shared by Login and SessionOpened: a query error raises fbLoginFailed and a granted
    /// publish_actions raises fbLoggedIn. A missing permission starts a reauthorization, whose
    /// result arrives in ReauthorizationSucceeded or ReauthorizationFailed.
    /// </summary>
    private static void OnCheckSessionPermissionsOnServerAndReauthorize(string error, List<string> permissionList)
    {
        fbPermissionPublishOnServer = false;

        if (error != null)
        {
            LoginFailed(null);
            return;
        }

        if (permissionList != null)
        {
			foreach (string permission in permissionList)
			{
                if (permission == "publish_actions")
                {
                    fbPermissionPublishOnServer = true;
                    break;
				}
			}
		}

		if (fbPermissionPublishOnServer)
		{			
            if (fbLoggedIn != null)
            {
                fbLoggedIn();
            }
		}
		else
		{
			FacebookCombo.reauthorizeWithPublishPermissions(new string[] { "publish_actions" }, FacebookSessionDefaultAudience.Everyone);
		}
	}
    
    private static void LoginFailed(P31Error error)
    {
        if (fbLoginFailed != null)
        {
            fbLoginFailed();
        }
    }

    private static void ReauthorizationSucceeded()
	{        
        Facebook.instance.getSessionPermissionsOnServer(OnCheckSessionPermissionsOnServerLastTime);
	}

    /// <summary>
    /// This final check after reauthorization does not ask again, so if publish_actions is still
    /// missing, neither fbLoggedIn nor fbLoginFailed is raised.
    /// </summary>
    private static void OnCheckSessionPermissionsOnServerLastTime(string error, List<string> permissionList)
    {
        fbPermissionPublishOnServer = false;

        if (error != null)
        {
            LoginFailed(null);
            return;
        }

        if (permissionList != null)
        {
			foreach (string permission in permissionList)
			{
                if (permission == "publish_actions")
                {
                    fbPermissionPublishOnServer = true;
                    break;
				}
			}
		}

        if (fbPermissionPublishOnServer && fbLoggedIn != null)
        {
            fbLoggedIn();
        }
    }

    private static void ReauthorizationFailed(P31Error error)
	{	 
        if (fbReauthorizationFailed != null)
        {
            fbReauthorizationFailed();
        }
	}
	
    private static void GraphRequestFailed(P31Error error)
    {        
        if (fbGraphRequestFailed != null)
        {
            fbGraphRequestFailed();
        }
    }
		
	public static void FillMeAndFriends()
	{
        // The avatar image flag is reset before the request. OnMyGraphComplete then stores the id,
        // starts the image fetch and requests the friends' scores.
        myAvatar.ImageLoaded = false;
        Facebook.instance.getMe(OnMyGraphComplete);        
	}
    
    private static void OnMyGraphComplete(string error, FacebookMeResult result)
    {
        if (error == null)
        {
            myAvatar.UserId = result.id;
            Facebook.instance.fetchProfileImageForUserId(myAvatar.UserId, myAvatar.OnImageFetched);
                        
            // The list is emptied before the scores request, so after a failed request it stays
            // empty with fbFriendListFilled false.
            fbFriendList.Clear();
            fbFriendListFilled = false;
            string friendsUrl = "/YOUR_FACEBOOK_APP_ID/scores?fields=score,user.limit(20)";
            Facebook.instance.graphRequest(friendsUrl, OnFriendGraphComplete);
        }
    }

    private static void OnFriendGraphComplete(string error, object result)
    {
        var dict = result as Dictionary<string, object>;
        if (error != null || dict == null)
        {
            return;
        }

        List<object> dataItems = dict["data"] as List<object>;
        for (int i = 0; i < dataItems.Count; i++)
        {
            var dataItemDict = dataItems[i] as Dictionary<string, object>;
            object userObject = dataItemDict["user"];
            if (userObject == null)
            {
                continue;
            }

            var userDictionary = userObject as Dictionary<string, object>;
            object scoreObject = dataItemDict["score"];
            int score = 0;
            if (scoreObject != null)
            {
                // The score is parsed from its string form and stays 0 when it is missing or not a
                // whole number.
                int.TryParse(scoreObject.ToString(), out score);
            }

            string uid = userDictionary["id"] as string;
            string name = userDictionary["name"] as string;
            // The display name is the first word plus the initial of the second, so "First Second
            // Third" becomes "First S".
            string[] words = name.Split(' ');
            if (words.Length > 0)
            {
                name = words[0];
                if (words.Length > 1)
                {
                    name += " " + words[1].Substring(0, 1);
                }
            }
            
            // The player's own entry is skipped, and each friend's picture is fetched afterwards
            // into its SocialFriend.
            if (uid != myAvatar.UserId)
            {
                SocialFriend friend = new SocialFriend(uid, name, score, null, false, false);       
                fbFriendList.Add(friend);
                Facebook.instance.fetchProfileImageForUserId(uid, friend.OnImageFetched);
            }
        }

        // Set after all entries are added, while picture fetches may still be running.
        fbFriendListFilled = true;
    }

    public static void PostScore(int score)
    {
        // Posting needs both a server-valid session and the publish permission.
        if (!IsLoggedIn())
        {
            return;
        }
		 		
        Facebook.instance.postScore(score, OnScorePosted);
    }
	
	public static void OnScorePosted(bool success)
	{
    }
		
    public static void InviteFriendsToGame(string title, string message)
	{        
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters["message"] = message;
		parameters["title"] = title;
		// The dialog's completion is ignored, and a failure reaches fbDialogFailed through
		// OnDialogFailed.
		FacebookCombo.showDialog("apprequests", parameters);
	}

	private static void OnDialogCompleted(string url)
	{		
    }

    private static void OnDialogFailed(P31Error error)
    {
        if (fbDialogFailed != null)
        {
            fbDialogFailed();
        }
    }

    public static void ShareScore(string caption)
    {		         
		var parameters = new Dictionary<string,object>();
		// The link is FP_APP_LINK_GOOGLE_PLAY on every platform.
		parameters.Add( "link", FP_APP_LINK_GOOGLE_PLAY );
		parameters.Add( "name", FP_APP_NAME);
		parameters.Add( "caption", caption);
		parameters.Add( "picture", FP_APP_IMAGE_URL);
		FacebookCombo.showFacebookShareDialog( parameters );
    }
}
