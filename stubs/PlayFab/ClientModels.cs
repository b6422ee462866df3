// Stand-in for the PlayFab client SDK's request and result models (PlayFab.ClientModels), with the
// fields the game sets and reads.
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
	/// <summary>
	/// Unlike the SDK's request classes, these do not derive from PlayFabRequestCommon.
	/// </summary>
	public class LoginWithCustomIDRequest
	{
		public string TitleId;
		public string CustomId;
		public bool? CreateAccount;
	}

	public class LoginWithFacebookRequest
	{
		public string TitleId;
		public string AccessToken;
		public bool? CreateAccount;
	}

	/// <summary>
	/// The SDK's results derive from PlayFabResultCommon and carry Request and CustomData back; the
	/// results here derive from nothing.
	/// </summary>
	public class LoginResult
	{
		public string PlayFabId;
		public bool NewlyCreated;
	}

	/// <summary>
	/// Empty here, so only the caller's own account can be asked for; the SDK's request can name
	/// another player.
	/// </summary>
	public class GetAccountInfoRequest
	{
	}

	public class GetAccountInfoResult
	{
		public UserAccountInfo AccountInfo;
	}

	public class UserAccountInfo
	{
		public string PlayFabId;
		public string Username;
		public UserTitleInfo TitleInfo;
		public UserFacebookInfo FacebookInfo;
	}

	public class UserTitleInfo
	{
		public string DisplayName;
	}

	public class UserFacebookInfo
	{
		public string FacebookId;
		public string FullName;
	}

	public class LinkFacebookAccountRequest
	{
		public string AccessToken;
		public bool? ForceLink;
	}

	public class LinkFacebookAccountResult
	{
	}

	public class UnlinkFacebookAccountRequest
	{
	}

	public class UnlinkFacebookAccountResult
	{
	}

	public class UpdateUserTitleDisplayNameRequest
	{
		public string DisplayName;
	}

	public class UpdateUserTitleDisplayNameResult
	{
		public string DisplayName;
	}

	public class GetFriendsListRequest
	{
		public bool? IncludeFacebookFriends;
	}

	public class GetFriendsListResult
	{
		public List<FriendInfo> Friends;
	}

	public class FriendInfo
	{
		public string FriendPlayFabId;
		public string TitleDisplayName;
		public UserFacebookInfo FacebookInfo;
	}

	public class GetFriendLeaderboardAroundPlayerRequest
	{
		public string StatisticName;
		public int? MaxResultsCount;
		public bool? IncludeFacebookFriends;
	}

	public class GetFriendLeaderboardAroundPlayerResult
	{
		public List<PlayerLeaderboardEntry> Leaderboard;
	}

	public class PlayerLeaderboardEntry
	{
		public string PlayFabId;
		public string DisplayName;
		public int StatValue;
		public int Position;
	}

	public class UpdatePlayerStatisticsRequest
	{
		public List<StatisticUpdate> Statistics;
	}

	public class UpdatePlayerStatisticsResult
	{
	}

	public class StatisticUpdate
	{
		public string StatisticName;
		public int Value;
	}

	public class GetTitleDataRequest
	{
		public List<string> Keys;
	}

	public class GetTitleDataResult
	{
		public Dictionary<string, string> Data;
	}

	public class GetUserDataRequest
	{
		public string PlayFabId;
		public List<string> Keys;
	}

	public class GetUserDataResult
	{
		public Dictionary<string, UserDataRecord> Data;
	}

	public class UserDataRecord
	{
		public string Value;
		public DateTime LastUpdated;
	}

	public class UpdateUserDataRequest
	{
		public Dictionary<string, string> Data;
	}

	public class UpdateUserDataResult
	{
	}

	public class WriteClientPlayerEventRequest
	{
		public string EventName;
		public Dictionary<string, object> Body;
		public DateTime? Timestamp;
	}

	public class WriteEventResponse
	{
		public string EventId;
	}

	public class GetCatalogItemsRequest
	{
		public string CatalogVersion;
	}

	public class GetCatalogItemsResult
	{
		public List<CatalogItem> Catalog;
	}

	public class CatalogItem
	{
		public string ItemId;
	}

	public class GetStoreItemsRequest
	{
		public string CatalogVersion;
		public string StoreId;
	}

	public class GetStoreItemsResult
	{
		public List<StoreItem> Store;
	}

	public class StoreItem
	{
		public string ItemId;
	}

	public class ValidateIOSReceiptRequest
	{
		public string ReceiptData;
		public string CurrencyCode;
		public int PurchasePrice;
	}

	public class ValidateIOSReceiptResult
	{
	}
}
