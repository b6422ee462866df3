// Stand-in for the PlayFab back end (stand-in only): the title's server state (accounts, user data,
// statistics, player events) kept in one JSON file, PlayFabServer.FilePath, read at the start of
// each call and written after each change; the file is held open for the call, so two players
// (two data folders, or two processes) share one server. Title data comes from StandIns/title_data.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading;

namespace PlayFab
{
	public static class PlayFabServer
	{
		public static string FilePath = "server.json";

		public class Account
		{
			public string PlayFabId;
			public string CustomId;
			public string FacebookId;
			public string DisplayName;
			public DateTime Created;
			public DateTime? LastLogin;
			public Dictionary<string, Record> Data = new Dictionary<string, Record>();
			public Dictionary<string, int> Statistics = new Dictionary<string, int>();
		}

		public class Record
		{
			public string Value;
			public DateTime LastUpdated;
		}

		public class PlayerEvent
		{
			public string EventId;
			public string PlayFabId;
			public string EventName;
			public DateTime Timestamp;
			public Dictionary<string, object> Body;
		}

		public class State
		{
			public long LastId;
			public Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
			public List<PlayerEvent> Events = new List<PlayerEvent>();

			public Account NewAccount()
			{
				LastId++;
				Account account = new Account { PlayFabId = (0xA000000000000000UL + (ulong)LastId).ToString("X16"), Created = DateTime.UtcNow };
				Accounts[account.PlayFabId] = account;
				return account;
			}
		}

		internal class Refusal : Exception
		{
			public readonly PlayFabErrorCode Code;

			public Refusal(PlayFabErrorCode code, string message) : base(message)
			{
				Code = code;
			}
		}

		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

		public static string TitleDataFile
		{
			get { return Path.Combine(AppContext.BaseDirectory, "StandIns", "title_data.json"); }
		}

		internal static Dictionary<string, string> TitleData()
		{
			return File.Exists(TitleDataFile) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(TitleDataFile)) : new Dictionary<string, string>();
		}

		// Runs one call on the server state; a Refusal leaves the file unchanged.
		internal static T Run<T>(Func<State, T> work, bool writes)
		{
			using (FileStream file = Open())
			{
				State state = file.Length == 0 ? new State() : JsonSerializer.Deserialize<State>(file, options);
				T result = work(state);
				if (writes)
				{
					file.SetLength(0);
					JsonSerializer.Serialize(file, state, options);
				}
				return result;
			}
		}

		static FileStream Open()
		{
			string folder = Path.GetDirectoryName(Path.GetFullPath(FilePath));
			Directory.CreateDirectory(folder);
			for (int attempt = 0; ; attempt++)
			{
				try
				{
					return new FileStream(FilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
				}
				catch (IOException)
				{
					if (attempt > 500)
					{
						throw;
					}
					Thread.Sleep(10);
				}
			}
		}
	}
}
