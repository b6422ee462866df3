// Stand-in for the PlayFab client SDK (PlayFab): PlayFabClientAPI calls answered at once by the
// in-process stand-in server (PlayFabServer); the logged-in player belongs to the data folder.
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
	public static class PlayFabSettings
	{
		public static string TitleId;
	}

	/// <summary>
	/// Only the codes this stub raises, numbered from zero; the SDK's enum has many more codes with
	/// their own fixed numbers, so compare codes by name, not by a cast to int.
	/// </summary>
	public enum PlayFabErrorCode
	{
		InvalidParams,
		NotAuthenticated,
		AccountNotFound,
		InvalidFacebookToken,
		AccountAlreadyLinked,
		LinkedAccountAlreadyClaimed,
		AccountNotLinked,
		InvalidReceipt
	}

	public class PlayFabError
	{
		public int HttpCode;
		public PlayFabErrorCode Error;
		public string ErrorMessage;
		/// <summary>
		/// A plain string here, whereas the SDK's ErrorDetails is a dictionary from field name to a
		/// list of messages.
		/// </summary>
		public string ErrorDetails;

		public override string ToString()
		{
			return "PlayFabError(" + Error + ", " + ErrorMessage + ", " + ErrorDetails + ")";
		}
	}

	public static class PlayFabClientAPI
	{
		static string playerId;
		static string playerFolder;

		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Login("LoginWithCustomID", request.TitleId, request.CreateAccount, resultCallback, errorCallback, state =>
			{
				if (string.IsNullOrEmpty(request.CustomId))
				{
					throw new PlayFabServer.Refusal(PlayFabErrorCode.InvalidParams, "CustomId is required");
				}
				return state.Accounts.Values.FirstOrDefault(a => a.CustomId == request.CustomId);
			}, account => account.CustomId = request.CustomId);
		}

		public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			string facebookId = FacebookStandIn.UserIdOfToken(request.AccessToken);
			Login("LoginWithFacebook", request.TitleId, request.CreateAccount, resultCallback, errorCallback, state =>
			{
				if (facebookId == null)
				{
					throw new PlayFabServer.Refusal(PlayFabErrorCode.InvalidFacebookToken, "Invalid Facebook access token");
				}
				return state.Accounts.Values.FirstOrDefault(a => a.FacebookId == facebookId);
			}, account => account.FacebookId = facebookId);
		}

		public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call("GetAccountInfo", false, resultCallback, errorCallback, (state, me) => new GetAccountInfoResult
			{
				AccountInfo = new UserAccountInfo
				{
					PlayFabId = me.PlayFabId,
					TitleInfo = new UserTitleInfo { DisplayName = me.DisplayName },
					FacebookInfo = new UserFacebookInfo { FacebookId = me.FacebookId, FullName = FacebookStandIn.NameOf(me.FacebookId) }
				}
			});
		}

		public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			string facebookId = FacebookStandIn.UserIdOfToken(request.AccessToken);
			Call("LinkFacebookAccount", true, resultCallback, errorCallback, (state, me) =>
			{
				if (facebookId == null)
				{
					throw new PlayFabServer.Refusal(PlayFabErrorCode.InvalidFacebookToken, "Invalid Facebook access token");
				}
				if (me.FacebookId != null && me.FacebookId != facebookId)
				{
					throw new PlayFabServer.Refusal(PlayFabErrorCode.AccountAlreadyLinked, "This player is already linked to another Facebook account");
				}
				PlayFabServer.Account other = state.Accounts.Values.FirstOrDefault(a => a.FacebookId == facebookId && a != me);
				if (other != null)
				{
					if (request.ForceLink != true)
					{
						throw new PlayFabServer.Refusal(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "This Facebook account is linked to player " + other.PlayFabId);
					}
					other.FacebookId = null;
				}
				me.FacebookId = facebookId;
				return new LinkFacebookAccountResult();
			});
		}

		public static void UnlinkFacebookAccount(UnlinkFacebookAccountRequest request, Action<UnlinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call("UnlinkFacebookAccount", true, resultCallback, errorCallback, (state, me) =>
			{
				if (me.FacebookId == null)
				{
					throw new PlayFabServer.Refusal(PlayFabErrorCode.AccountNotLinked, "No Facebook account is linked to this player");
				}
				me.FacebookId = null;
				return new UnlinkFacebookAccountResult();
			});
		}

		public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call("UpdateUserTitleDisplayName", true, resultCallback, errorCallback, (state, me) =>
			{
				// Only an empty name is refused; PlayFab also refuses display names outside its
				// allowed length.
				if (string.IsNullOrEmpty(request.DisplayName))
				{
					throw new PlayFabServer.Refusal(PlayFabErrorCode.InvalidParams, "DisplayName is required");
				}
				me.DisplayName = request.DisplayName;
				return new UpdateUserTitleDisplayNameResult { DisplayName = me.DisplayName };
			});
		}

		public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call("GetFriendsList", false, resultCallback, errorCallback, (state, me) => new GetFriendsListResult
			{
				Friends = Friends(state, me, request.IncludeFacebookFriends == true).Select(a => new FriendInfo
				{
					FriendPlayFabId = a.PlayFabId,
					TitleDisplayName = a.DisplayName,
					FacebookInfo = new UserFacebookInfo { FacebookId = a.FacebookId, FullName = FacebookStandIn.NameOf(a.FacebookId) }
				}).ToList()
			});
		}

		public static void GetFriendLeaderboardAroundPlayer(GetFriendLeaderboardAroundPlayerRequest request, Action<GetFriendLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call("GetFriendLeaderboardAroundPlayer", false, resultCallback, errorCallback, (state, me) =>
			{
				if (string.IsNullOrEmpty(request.StatisticName))
				{
					throw new PlayFabServer.Refusal(PlayFabErrorCode.InvalidParams, "StatisticName is required");
				}
				string stat = request.StatisticName;
				List<PlayFabServer.Account> players = Friends(state, me, request.IncludeFacebookFriends == true).Where(a => a.Statistics.ContainsKey(stat)).ToList();
				players.Add(me);
				Func<PlayFabServer.Account, int> value = a => a.Statistics.ContainsKey(stat) ? a.Statistics[stat] : 0;
				players = players.OrderByDescending(value).ThenBy(a => a.PlayFabId, StringComparer.Ordinal).ToList();
				int max = Math.Max(1, request.MaxResultsCount ?? 10);
				int first = Math.Max(0, Math.Min(players.IndexOf(me) - max / 2, players.Count - max));
				return new GetFriendLeaderboardAroundPlayerResult
				{
					Leaderboard = players.Skip(first).Take(max).Select((a, i) => new PlayerLeaderboardEntry
					{
						PlayFabId = a.PlayFabId,
						DisplayName = a.DisplayName,
						StatValue = value(a),
						Position = first + i
					}).ToList()
				};
			});
		}

		public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call("UpdatePlayerStatistics", true, resultCallback, errorCallback, (state, me) =>
			{
				if (request.Statistics == null || request.Statistics.Count == 0 || request.Statistics.Any(s => string.IsNullOrEmpty(s.StatisticName)))
				{
					throw new PlayFabServer.Refusal(PlayFabErrorCode.InvalidParams, "Statistics need a StatisticName each");
				}
				foreach (StatisticUpdate update in request.Statistics)
				{
					me.Statistics[update.StatisticName] = update.Value;
				}
				return new UpdatePlayerStatisticsResult();
			});
		}

		public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call("GetTitleData", false, resultCallback, errorCallback, (state, me) => new GetTitleDataResult
			{
				Data = PlayFabServer.TitleData().Where(p => request.Keys == null || request.Keys.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value)
			});
		}

		public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call("GetUserData", false, resultCallback, errorCallback, (state, me) =>
			{
				PlayFabServer.Account owner = me;
				// Another player's data comes back in full here, as records have no public or
				// private permission; PlayFab shows other players only the public keys.
				if (request.PlayFabId != null && !state.Accounts.TryGetValue(request.PlayFabId, out owner))
				{
					throw new PlayFabServer.Refusal(PlayFabErrorCode.AccountNotFound, "No player " + request.PlayFabId);
				}
				return new GetUserDataResult
				{
					Data = owner.Data.Where(p => request.Keys == null || request.Keys.Contains(p.Key))
						.ToDictionary(p => p.Key, p => new UserDataRecord { Value = p.Value.Value, LastUpdated = p.Value.LastUpdated })
				};
			});
		}

		public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call("UpdateUserData", true, resultCallback, errorCallback, (state, me) =>
			{
				if (request.Data == null)
				{
					throw new PlayFabServer.Refusal(PlayFabErrorCode.InvalidParams, "Data is required");
				}
				foreach (KeyValuePair<string, string> pair in request.Data)
				{
					if (pair.Value == null)
					{
						me.Data.Remove(pair.Key);
					}
					else
					{
						me.Data[pair.Key] = new PlayFabServer.Record { Value = pair.Value, LastUpdated = DateTime.UtcNow };
					}
				}
				return new UpdateUserDataResult();
			});
		}

		public static void WritePlayerEvent(WriteClientPlayerEventRequest request, Action<WriteEventResponse> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call("WritePlayerEvent", true, resultCallback, errorCallback, (state, me) =>
			{
				if (string.IsNullOrEmpty(request.EventName))
				{
					throw new PlayFabServer.Refusal(PlayFabErrorCode.InvalidParams, "EventName is required");
				}
				PlayFabServer.PlayerEvent written = new PlayFabServer.PlayerEvent
				{
					EventId = Guid.NewGuid().ToString("N"),
					PlayFabId = me.PlayFabId,
					EventName = request.EventName,
					Timestamp = request.Timestamp ?? DateTime.UtcNow,
					Body = request.Body
				};
				state.Events.Add(written);
				return new WriteEventResponse { EventId = written.EventId };
			});
		}

		public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			// Always an empty catalog, whereas PlayFab returns the title's catalog items;
			// GetStoreItems below likewise always returns an empty store.
			Call("GetCatalogItems", false, resultCallback, errorCallback, (state, me) => new GetCatalogItemsResult { Catalog = new List<CatalogItem>() });
		}

		public static void GetStoreItems(GetStoreItemsRequest request, Action<GetStoreItemsResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Call("GetStoreItems", false, resultCallback, errorCallback, (state, me) => new GetStoreItemsResult { Store = new List<StoreItem>() });
		}

		public static void ValidateIOSReceipt(ValidateIOSReceiptRequest request, Action<ValidateIOSReceiptResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			// Every receipt is refused without asking Apple; PlayFab checks the receipt with Apple
			// and grants the matching catalog items.
			Call<ValidateIOSReceiptResult>("ValidateIOSReceipt", false, resultCallback, errorCallback, (state, me) =>
			{
				throw new PlayFabServer.Refusal(PlayFabErrorCode.InvalidReceipt, "The receipt could not be validated");
			});
		}

		// The accounts linked to the Facebook friends of the player's linked Facebook user.
		static List<PlayFabServer.Account> Friends(PlayFabServer.State state, PlayFabServer.Account me, bool facebook)
		{
			// Only Facebook friends are found; friends added within PlayFab itself, which the real
			// friends list also returns, do not exist in this stub.
			if (!facebook || me.FacebookId == null)
			{
				return new List<PlayFabServer.Account>();
			}
			List<string> ids = FacebookStandIn.FriendIdsOf(me.FacebookId);
			return state.Accounts.Values.Where(a => a != me && a.FacebookId != null && ids.Contains(a.FacebookId)).ToList();
		}

		static void Login(string api, string titleId, bool? create, Action<LoginResult> ok, Action<PlayFabError> fail, Func<PlayFabServer.State, PlayFabServer.Account> find, Action<PlayFabServer.Account> bind)
		{
			Answer(api, ok, fail, () => PlayFabServer.Run(state =>
			{
				if (string.IsNullOrEmpty(titleId ?? PlayFabSettings.TitleId))
				{
					throw new PlayFabServer.Refusal(PlayFabErrorCode.InvalidParams, "PlayFabSettings.TitleId must be set");
				}
				PlayFabServer.Account account = find(state);
				bool created = account == null;
				if (created)
				{
					if (create != true)
					{
						throw new PlayFabServer.Refusal(PlayFabErrorCode.AccountNotFound, "User not found");
					}
					account = state.NewAccount();
					bind(account);
				}
				account.LastLogin = DateTime.UtcNow;
				playerId = account.PlayFabId;
				playerFolder = Application.persistentDataPath;
				return new LoginResult { PlayFabId = account.PlayFabId, NewlyCreated = created };
			}, true));
		}

		static void Call<T>(string api, bool writes, Action<T> ok, Action<PlayFabError> fail, Func<PlayFabServer.State, PlayFabServer.Account, T> work)
		{
			Answer(api, ok, fail, () =>
			{
				// The SDK throws a PlayFabException from the call itself when no player is logged
				// in; this stub instead passes a NotAuthenticated error to the error callback.
				if (playerId == null || playerFolder != Application.persistentDataPath)
				{
					throw new PlayFabServer.Refusal(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
				}
				return PlayFabServer.Run(state =>
				{
					PlayFabServer.Account me;
					if (!state.Accounts.TryGetValue(playerId, out me))
					{
						throw new PlayFabServer.Refusal(PlayFabErrorCode.NotAuthenticated, "The logged-in player no longer exists");
					}
					return work(state, me);
				}, writes);
			});
		}

		// Calls back at once; an exception thrown by the game's callback is logged, not passed to the caller.
		static void Answer<T>(string api, Action<T> ok, Action<PlayFabError> fail, Func<T> run)
		{
			T result = default(T);
			PlayFabError error = null;
			try
			{
				result = run();
			}
			catch (PlayFabServer.Refusal refusal)
			{
				error = new PlayFabError { HttpCode = 400, Error = refusal.Code, ErrorMessage = refusal.Message, ErrorDetails = api + ": " + refusal.Code + ": " + refusal.Message };
			}
			Debug.Log("PlayFab stand-in: " + api + (error == null ? " ok" : " failed: " + error.ErrorMessage));
			try
			{
				if (error == null)
				{
					if (ok != null)
					{
						ok(result);
					}
				}
				else if (fail != null)
				{
					fail(error);
				}
			}
			catch (Exception e)
			{
				Debug.LogError("PlayFab stand-in: exception in the " + api + " callback: " + e);
			}
		}
	}
}
