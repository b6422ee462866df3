// Stand-in for Unity's Social API with Game Center (UnityEngine.Social, UnityEngine.SocialPlatforms):
// the local player signs in locally (one sign-in per data folder); reports are recorded in Social.sent
// and succeed only while signed in.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			bool signedIn;
			string folder;

			public bool authenticated
			{
				get
				{
					if (folder != Application.persistentDataPath)
					{
						folder = Application.persistentDataPath;
						signedIn = false;
					}
					return signedIn;
				}
			}

			public void Authenticate(Action<bool> callback)
			{
				bool wasSignedIn = authenticated;
				signedIn = true;
				if (!wasSignedIn)
				{
					Record("Authenticate");
				}
				if (callback != null)
				{
					// Sign-in never fails here, while Game Center can report false when the player
					// declines or has no account.
					callback(true);
				}
			}
		}

		static readonly LocalUser user = new LocalUser();
		public static readonly List<string> sent = new List<string>();

		public static ILocalUser localUser
		{
			get { return user; }
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Report("ReportProgress " + achievementID + " " + progress, callback);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Report("ReportScore " + board + " " + score, callback);
		}

		public static void ShowLeaderboardUI()
		{
			// No leaderboard is shown; the call is only recorded.
			Record("ShowLeaderboardUI" + (user.authenticated ? "" : " (not signed in)"));
		}

		static void Report(string line, Action<bool> callback)
		{
			bool ok = user.authenticated;
			Record(line + (ok ? "" : " (not signed in)"));
			if (callback != null)
			{
				callback(ok);
			}
		}

		static void Record(string line)
		{
			sent.Add(line);
			Debug.Log("Game Center stand-in: " + line);
		}
	}
}
