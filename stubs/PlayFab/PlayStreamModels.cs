// Stand-in for the PlayFab SDK's PlayStream base types that the game's own
// src/PlayFab/PlayStreamModels/PlayStreamModels.cs builds on (that file declares the event classes).
namespace PlayFab.PlayStreamModels
{
	public class PlayStreamEventBase
	{
	}

	// The game only names these types; none of their values is used.
	public enum Region
	{
	}

	public enum AlertLevel
	{
	}

	public enum AlertStates
	{
	}

	public enum TaskInstanceStatus
	{
	}

	public enum MetricUnit
	{
	}

	public enum NewsStatus
	{
	}

	public enum StatisticResetIntervalOption
	{
	}

	public enum ContinentCode
	{
	}

	public enum CountryCode
	{
	}

	public enum PushNotificationPlatform
	{
	}

	public enum LoginIdentityProvider
	{
	}
}
