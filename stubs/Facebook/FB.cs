// Stand-in for the Facebook Unity SDK (Facebook.Unity): FB calls answered by FacebookStandIn from its
// data file and this device's session; callbacks run at once. App events are recorded in FB.sent.
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST
	}

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
	}

	public interface IAppInviteResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}

	internal class Result : ILoginResult, IGraphResult, IAppRequestResult, IAppInviteResult, IShareResult
	{
		public string Error { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		public string RawResult { get; private set; }
		public bool Cancelled { get; private set; }
		public string PostId { get; private set; }

		public static Result Ok(Dictionary<string, object> reply)
		{
			object postId;
			reply.TryGetValue("postId", out postId);
			return new Result { ResultDictionary = reply, RawResult = Json.Serialize(reply), PostId = postId as string };
		}

		public static Result Fail(string message)
		{
			Dictionary<string, object> reply = new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", message } } } };
			return new Result { Error = message, ResultDictionary = reply, RawResult = Json.Serialize(reply) };
		}

		public static Result Cancel()
		{
			Dictionary<string, object> reply = new Dictionary<string, object> { { "cancelled", true } };
			return new Result { Cancelled = true, ResultDictionary = reply, RawResult = Json.Serialize(reply) };
		}
	}

	public class AccessToken
	{
		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }

		public static AccessToken CurrentAccessToken
		{
			get
			{
				FacebookStandIn.Session s = FacebookStandIn.Current;
				if (!FacebookStandIn.Initialized || s.Token == null)
				{
					return null;
				}
				return new AccessToken { TokenString = s.Token, UserId = s.UserId, Permissions = new List<string>(s.Permissions) };
			}
		}
	}

	public static class FB
	{
		public static readonly List<string> sent = new List<string>();

		public static bool IsInitialized
		{
			get { return FacebookStandIn.Initialized; }
		}

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
		{
			FacebookStandIn.Initialized = true;
			Record("Init");
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			Answer(callback, FacebookStandIn.LogIn(permissions));
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			Answer(callback, FacebookStandIn.LogIn(permissions));
		}

		public static void LogOut()
		{
			FacebookStandIn.LogOut();
		}

		public static void ActivateApp()
		{
			Record("ActivateApp");
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			Record("LogAppEvent " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "") + " " + Json.Serialize(parameters));
		}

		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
			Record("LogPurchase " + logPurchase + " " + currency + " " + Json.Serialize(parameters));
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			Answer(callback, FacebookStandIn.Graph(query, method, formData));
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
		{
			Answer(callback, FacebookStandIn.Graph(query, method, null));
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Answer(callback, FacebookStandIn.AppRequest(message, to));
		}

		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			Answer(callback, FacebookStandIn.Share("FeedShare " + link + " " + linkName));
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			Answer(callback, FacebookStandIn.Share("ShareLink " + contentURL + " " + contentTitle));
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
			{
				Record("AppInvite " + appLinkUrl);
				Answer(callback, IsInitialized ? Result.Ok(new Dictionary<string, object> { { "didComplete", true } }) : Result.Fail("FB.Init() has not been called"));
			}
		}

		internal static void Record(string line)
		{
			sent.Add(line);
			Debug.Log("Facebook stand-in: " + line);
		}

		// Calls back at once; an exception thrown by the game's callback is logged, not passed to the caller.
		static void Answer<T>(FacebookDelegate<T> callback, Result result) where T : IResult
		{
			try
			{
				if (callback != null)
				{
					callback((T)(IResult)result);
				}
			}
			catch (Exception e)
			{
				Debug.LogError("Facebook stand-in: exception in a callback: " + e);
			}
		}
	}
}
