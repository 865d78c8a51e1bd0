// Stand-in for Prime31's FacebookCombo: login opens a local player's session (read permissions only),
// reauthorizing grants publish_actions (unless a test sets Facebook.grantsPublish false); dialogs
// are kept in `dialogs`.
using System.Collections.Generic;

namespace Prime31
{
	public class FacebookCombo
	{
		public static List<string> dialogs = new List<string>();

		public static void init() { }

		public static bool isSessionValid() { return Facebook.sessionOpen; }

		public static void login()
		{
			Facebook.sessionOpen = true;
			Facebook.permissions = new List<string> { "basic_info" };
			if (FacebookManager.sessionOpenedEvent != null) FacebookManager.sessionOpenedEvent();
		}

		public static void logout()
		{
			Facebook.sessionOpen = false;
			Facebook.permissions.Clear();
		}

		public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
		{
			if (Facebook.grantsPublish)
			{
				Facebook.permissions.AddRange(permissions);
				if (FacebookManager.reauthorizationSucceededEvent != null) FacebookManager.reauthorizationSucceededEvent();
			}
			else if (FacebookManager.reauthorizationFailedEvent != null)
			{
				FacebookManager.reauthorizationFailedEvent(new P31Error { message = "declined" });
			}
		}

		public static void showDialog(string dialogType, Dictionary<string, string> parameters)
		{
			dialogs.Add(dialogType + ": " + parameters["message"]);
			if (FacebookManager.dialogCompletedWithUrlEvent != null) FacebookManager.dialogCompletedWithUrlEvent("fbconnect://success");
		}

		public static void showFacebookShareDialog(Dictionary<string, object> parameters)
		{
			dialogs.Add("share: " + parameters["caption"]);
		}
	}
}
