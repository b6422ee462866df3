// Stand-in for the Facebook servers behind Facebook.Unity (stand-in only): the local user and friends
// come from StandIns/facebook_users.json; this device's session (token, permissions, issued tokens,
// scores, posts) is kept in <persistentDataPath>/facebook_session.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FacebookStandIn
	{
		public class User
		{
			public string id;
			public string name;
		}

		public class Users
		{
			public User user;
			public List<User> friends = new List<User>();
		}

		public class Session
		{
			public string Token;
			public string UserId;
			public List<string> Permissions = new List<string>();
			public Dictionary<string, string> Tokens = new Dictionary<string, string>();
			public Dictionary<string, long> Scores = new Dictionary<string, long>();
			public int Posts;
			public int Requests;
		}

		// Stand-in only: a test may sign this device in as another user of the data file (null: the file's "user").
		public static string LocalUserId;

		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
		static Users users;
		static Session session;
		static string sessionFolder;
		static bool initialized;

		public static string DataFile
		{
			get { return Path.Combine(AppContext.BaseDirectory, "StandIns", "facebook_users.json"); }
		}

		static string Folder
		{
			get { return Application.persistentDataPath ?? ""; }
		}

		// FB.Init state and the session belong to the data folder (one device); another folder starts over.
		public static Session Current
		{
			get
			{
				if (session == null || sessionFolder != Folder)
				{
					sessionFolder = Folder;
					initialized = false;
					string file = Path.Combine(Folder, "facebook_session.json");
					session = File.Exists(file) ? JsonSerializer.Deserialize<Session>(File.ReadAllText(file), options) : new Session();
				}
				return session;
			}
		}

		internal static bool Initialized
		{
			get { return Current != null && initialized; }
			set { if (Current != null) initialized = value; }
		}

		static void Save()
		{
			if (Folder.Length > 0)
			{
				Directory.CreateDirectory(Folder);
			}
			File.WriteAllText(Path.Combine(Folder, "facebook_session.json"), JsonSerializer.Serialize(Current, options));
		}

		static Users Data
		{
			get
			{
				if (users == null)
				{
					users = File.Exists(DataFile) ? JsonSerializer.Deserialize<Users>(File.ReadAllText(DataFile), options) : new Users();
				}
				return users;
			}
		}

		// Which Facebook user a token was issued to on this device; null for a token never issued.
		public static string UserIdOfToken(string token)
		{
			string id;
			return token != null && Current.Tokens.TryGetValue(token, out id) ? id : null;
		}

		// The local user's friends are the data file's friends; each friend's only known friend is the local user.
		public static List<string> FriendIdsOf(string userId)
		{
			if (Data.user != null && userId == Data.user.id)
			{
				return Data.friends.Select(f => f.id).ToList();
			}
			if (Data.user != null && Data.friends.Any(f => f.id == userId))
			{
				return new List<string> { Data.user.id };
			}
			return new List<string>();
		}

		public static string NameOf(string userId)
		{
			User u = Find(userId);
			return u != null ? u.name : null;
		}

		static User Find(string userId)
		{
			if (Data.user != null && Data.user.id == userId)
			{
				return Data.user;
			}
			return Data.friends.FirstOrDefault(f => f.id == userId);
		}

		internal static Result LogIn(IEnumerable<string> permissions)
		{
			if (!Initialized)
			{
				return Result.Fail("FB.Init() has not been called");
			}
			User local = Find(LocalUserId ?? (Data.user != null ? Data.user.id : null));
			if (local == null)
			{
				return Result.Fail("No local Facebook user in " + DataFile);
			}
			Session s = Current;
			if (s.UserId != local.id)
			{
				s.Permissions.Clear();
			}
			s.UserId = local.id;
			s.Token = "fb-token-" + Guid.NewGuid().ToString("N");
			s.Tokens[s.Token] = s.UserId;
			foreach (string p in permissions ?? Enumerable.Empty<string>())
			{
				if (!s.Permissions.Contains(p))
				{
					s.Permissions.Add(p);
				}
			}
			Save();
			FB.Record("LogIn " + s.UserId + " " + string.Join(",", s.Permissions));
			return Result.Ok(new Dictionary<string, object>
			{
				{ "user_id", s.UserId },
				{ "access_token", s.Token },
				{ "granted_permissions", new List<object>(s.Permissions) }
			});
		}

		internal static void LogOut()
		{
			Session s = Current;
			s.Token = null;
			s.UserId = null;
			s.Permissions.Clear();
			Save();
			FB.Record("LogOut");
		}

		internal static Result Graph(string query, HttpMethod method, IDictionary<string, string> form)
		{
			if (!Initialized)
			{
				return Result.Fail("FB.Init() has not been called");
			}
			Session s = Current;
			if (s.Token == null)
			{
				return Result.Fail("An active access token must be used to query information about the current user.");
			}
			string path = query ?? "";
			Dictionary<string, string> args = new Dictionary<string, string>();
			int q = path.IndexOf('?');
			if (q >= 0)
			{
				foreach (string pair in path.Substring(q + 1).Split('&'))
				{
					int eq = pair.IndexOf('=');
					args[eq < 0 ? pair : pair.Substring(0, eq)] = eq < 0 ? "" : pair.Substring(eq + 1);
				}
				path = path.Substring(0, q);
			}
			string[] parts = path.Trim('/').Split('/');
			if (parts[0] == "me")
			{
				parts[0] = s.UserId;
			}
			User me = Find(s.UserId);
			if (me == null)
			{
				return Result.Fail("Unknown user " + s.UserId);
			}
			string call = method + " " + string.Join("/", parts);

			if (call == "GET " + s.UserId)
			{
				return Result.Ok(new Dictionary<string, object> { { "id", me.id }, { "name", me.name } });
			}
			if (call == "GET " + s.UserId + "/friends" || call == "GET " + s.UserId + "/invitable_friends")
			{
				int limit;
				if (!args.ContainsKey("limit") || !int.TryParse(args["limit"], out limit))
				{
					limit = int.MaxValue;
				}
				List<object> data = new List<object>();
				foreach (string id in FriendIdsOf(s.UserId).Take(limit))
				{
					data.Add(new Dictionary<string, object> { { "id", id }, { "name", NameOf(id) }, { "picture", PictureReply() } });
				}
				return Result.Ok(new Dictionary<string, object> { { "data", data } });
			}
			if (parts.Length == 2 && parts[1] == "picture" && method == HttpMethod.GET && Find(parts[0]) != null)
			{
				return Result.Ok(PictureReply());
			}
			if (call == "POST " + s.UserId + "/scores")
			{
				long score;
				string text;
				if (form == null || !form.TryGetValue("score", out text) || !long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out score))
				{
					return Result.Fail("(#100) The parameter score is required");
				}
				s.Scores[s.UserId] = score;
				Save();
				return Result.Ok(new Dictionary<string, object> { { "success", true } });
			}
			if (call == "GET app/scores")
			{
				List<object> data = new List<object>();
				foreach (KeyValuePair<string, long> pair in s.Scores.Where(p => Find(p.Key) != null).OrderByDescending(p => p.Value))
				{
					data.Add(new Dictionary<string, object>
					{
						{ "score", pair.Value },
						{ "user", new Dictionary<string, object> { { "id", pair.Key }, { "name", NameOf(pair.Key) } } }
					});
				}
				return Result.Ok(new Dictionary<string, object> { { "data", data } });
			}
			if (call == "POST " + s.UserId + "/feed" || call == "POST " + s.UserId + "/photos")
			{
				s.Posts++;
				Save();
				FB.Record(call + " " + s.Posts);
				return Result.Ok(new Dictionary<string, object> { { "id", s.UserId + "_" + s.Posts } });
			}
			return Result.Fail("Unsupported " + method + " request: " + query);
		}

		internal static Result AppRequest(string message, IEnumerable<string> to)
		{
			if (!Initialized || Current.Token == null)
			{
				return Result.Fail("An active access token is needed to send a request.");
			}
			Session s = Current;
			List<string> ids = to == null ? new List<string>() : to.ToList();
			if (ids.Count == 0)
			{
				return Result.Cancel();
			}
			List<string> friends = FriendIdsOf(s.UserId);
			string stranger = ids.FirstOrDefault(id => !friends.Contains(id));
			if (stranger != null)
			{
				return Result.Fail("(#2) Invalid recipient " + stranger);
			}
			s.Requests++;
			Save();
			FB.Record("AppRequest " + s.Requests + " \"" + message + "\" to " + string.Join(",", ids));
			return Result.Ok(new Dictionary<string, object> { { "request", s.Requests.ToString(CultureInfo.InvariantCulture) }, { "to", ids.Cast<object>().ToList() } });
		}

		internal static Result Share(string what)
		{
			if (!Initialized)
			{
				return Result.Fail("FB.Init() has not been called");
			}
			Session s = Current;
			s.Posts++;
			Save();
			FB.Record(what);
			return Result.Ok(new Dictionary<string, object> { { "postId", (s.UserId ?? "0") + "_" + s.Posts } });
		}

		// {"data":{"url":"file://..."}} for the placeholder picture written on first use to the data folder.
		static Dictionary<string, object> PictureReply()
		{
			string file = Path.GetFullPath(Path.Combine(Folder, "facebook_picture.png"));
			if (!File.Exists(file))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				Color32[] grey = new Color32[128 * 128];
				for (int i = 0; i < grey.Length; i++)
				{
					grey[i] = new Color32(180, 180, 180, 255);
				}
				Texture2D picture = new Texture2D(128, 128, TextureFormat.RGB24, false);
				picture.SetPixels32(grey);
				picture.Apply();
				File.WriteAllBytes(file, picture.EncodeToPNG());
			}
			return new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", new Uri(file).AbsoluteUri } } } };
		}
	}
}
