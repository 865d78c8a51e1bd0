// Stand-in for Prime31's Facebook graph calls, answered at once by a local server: no session
// before login; the app's scores are the player's posted best and the friends a test adds or the
// file named by FRIENDS holds (`ID NAME SCORE` lines); a posted score is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Prime31
{
	public class Facebook
	{
		public static Facebook instance = new Facebook();
		public const string playerId = "1000";

		public static bool sessionOpen;
		public static List<string> permissions = new List<string>();
		// Test controls: the server rejects the device's session; its permission lookup fails; the player declines publishing.
		public static bool serverRejectsSession, permissionLookupFails;
		public static bool grantsPublish = true;
		// Read back by tests.
		public static List<int> postedScores = new List<int>();
		static List<object> friendScores = new List<object>();

		public static void AddFriend(string id, string name, int score)
		{
			friendScores.Add(ScoreEntry(id, name, score));
		}

		static Dictionary<string, object> ScoreEntry(string id, string name, int score)
		{
			Dictionary<string, object> user = new Dictionary<string, object> { { "id", id }, { "name", name } };
			return new Dictionary<string, object> { { "score", score }, { "user", user } };
		}

		public void checkSessionValidityOnServer(Action<bool> completionHandler)
		{
			completionHandler(sessionOpen && !serverRejectsSession);
		}

		public void getSessionPermissionsOnServer(Action<string, List<string>> completionHandler)
		{
			if (!sessionOpen) completionHandler("no session", null);
			else if (permissionLookupFails) completionHandler("network error", null);
			else completionHandler(null, new List<string>(permissions));
		}

		public void getMe(Action<string, FacebookMeResult> completionHandler)
		{
			if (sessionOpen) completionHandler(null, new FacebookMeResult { id = playerId, name = "Local Player" });
			else completionHandler("no session", null);
		}

		public void fetchProfileImageForUserId(string userId, Action<Texture2D> completionHandler)
		{
			completionHandler(new Texture2D(50, 50));
		}

		public void graphRequest(string graphPath, Action<string, object> completionHandler)
		{
			if (!sessionOpen)
			{
				completionHandler("no session", null);
				return;
			}
			List<object> data = new List<object>(friendScores);
			string file = Environment.GetEnvironmentVariable("FRIENDS");
			if (!string.IsNullOrEmpty(file))
				foreach (string line in File.ReadAllLines(file))
				{
					string[] p = line.Trim().Split(' ');
					if (p.Length >= 3) data.Add(ScoreEntry(p[0], string.Join(" ", p, 1, p.Length - 2), int.Parse(p[p.Length - 1])));
				}
			if (postedScores.Count > 0) data.Add(ScoreEntry(playerId, "Local Player", postedScores.Max()));
			completionHandler(null, new Dictionary<string, object> { { "data", data } });
		}

		public void postScore(int score, Action<bool> completionHandler)
		{
			postedScores.Add(score);
			Engine.Output("Facebook: score " + score + " posted");
			completionHandler(true);
		}
	}
}
