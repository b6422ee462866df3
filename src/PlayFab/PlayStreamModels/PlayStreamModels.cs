/*
 * Plain data classes for PlayStream event payloads and the shared models they carry, with public
 * fields and no logic. Each event class derives from PlayStreamEventBase and adds its own fields.
 * The shared models are marked Serializable and nest inside events, as ExecuteCloudScriptResult
 * does in the scheduled CloudScript event. Many value-type fields are declared nullable, so a
 * missing value stays null instead of taking the type's default.
 */
using System;
using System.Collections.Generic;

namespace PlayFab.PlayStreamModels
{
    #region Event Types
    /// <summary>
    /// Event classes carry no Serializable attribute, unlike the shared models further down.
    /// </summary>
    public class TitleAbortedTaskEventData : PlayStreamEventBase
    {
        public string TaskInstanceId;
        public string UserId;
        public string DeveloperId;
    }

    /// <summary>
    /// Version and Revision are plain ints. ScriptNames is a list that stays null unless assigned.
    /// </summary>
    public class TitleAddedCloudScriptEventData : PlayStreamEventBase
    {
        public int Version;
        public int Revision;
        public bool Published;
        public List<string> ScriptNames;
        public string UserId;
        public string DeveloperId;
    }

    /// <summary>
    /// Has the same six fields as TitleModifiedGameBuildEventData, but the two classes share
    /// nothing beyond the base type.
    /// </summary>
    public class TitleAddedGameBuildEventData : PlayStreamEventBase
    {
        public string BuildId;
        public List<Region> Regions;
        public int MinFreeGameSlots;
        public int MaxGamesPerHost;
        public string UserId;
        public string DeveloperId;
    }

    public class TitleAPISettingsChangedEventData : PlayStreamEventBase
    {
        /// <summary>
        /// Carries both the old and the new APISettings, so a consumer can compare them field by
        /// field.
        /// </summary>
        public APISettings PreviousSettingsValues;
        public APISettings SettingsValues;
        public string UserId;
        public string DeveloperId;
    }

    public class TitleCatalogUpdatedEventData : PlayStreamEventBase
    {
        public string CatalogVersion;
        public bool Deleted;
        public string UserId;
        public string DeveloperId;
    }

    /// <summary>
    /// Same fields as TitleHighErrorRateEventData. Level and AlertState are nullable.
    /// </summary>
    public class TitleClientRateLimitedEventData : PlayStreamEventBase
    {
        public string GraphUrl;
        public string AlertEventId;
        public string API;
        public string ErrorCode;
        public AlertLevel? Level;
        public AlertStates? AlertState;
    }

    public class TitleCompletedTaskEventData : PlayStreamEventBase
    {
        public string TaskType;
        public string TaskInstanceId;
        public bool IsAborted;
        /// <summary>
        /// AbortedAt and Result are nullable while IsAborted is a plain bool. Summary is typed
        /// object, so its shape is not fixed here.
        /// </summary>
        public DateTime? AbortedAt;
        public TaskInstanceStatus? Result;
        public object Summary;
    }

    public class TitleCreatedTaskEventData : PlayStreamEventBase
    {
        public NameIdentifier ScheduledTask;
        public string UserId;
        public string DeveloperId;
    }

    public class TitleDeletedTaskEventData : PlayStreamEventBase
    {
        public NameIdentifier ScheduledTask;
        public string UserId;
        public string DeveloperId;
    }

    /// <summary>
    /// LimitValue and Value are non-nullable doubles here, whereas the limit change events use
    /// nullable doubles.
    /// </summary>
    public class TitleExceededLimitEventData : PlayStreamEventBase
    {
        public string LimitId;
        public string LimitDisplayName;
        public MetricUnit? Unit;
        public double LimitValue;
        public double Value;
        /// <summary>
        /// Maps string keys to values of any type.
        /// </summary>
        public Dictionary<string, object> Details;
    }

    public class TitleHighErrorRateEventData : PlayStreamEventBase
    {
        public string GraphUrl;
        public string AlertEventId;
        public string API;
        public string ErrorCode;
        public AlertLevel? Level;
        public AlertStates? AlertState;
    }
    
    public class TitleInitiatedPlayerPasswordResetEventData : PlayStreamEventBase
    {
        public string PlayerId;
        public string PlayerRecoveryEmailAddress;
        public string PasswordResetId;
        public string UserId;
        public string DeveloperId;
    }

    /// <summary>
    /// Previous and new price and value are each nullable, so any of them can be absent on its own.
    /// </summary>
    public class TitleLimitChangedEventData : PlayStreamEventBase
    {
        public string LimitId;
        public string LimitDisplayName;
        public MetricUnit? Unit;
        public string TransactionId;
        public double? PreviousPriceUSD;
        public double? PreviousValue;
        public double? PriceUSD;
        public double? Value;
    }

    public class TitleModifiedGameBuildEventData : PlayStreamEventBase
    {
        public string BuildId;
        public List<Region> Regions;
        public int MinFreeGameSlots;
        public int MaxGamesPerHost;
        public string UserId;
        public string DeveloperId;
    }

    public class TitleNewsUpdatedEventData : PlayStreamEventBase
    {
        public string NewsId;
        public string NewsTitle;
        /// <summary>
        /// DateCreated is a non-nullable DateTime, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime DateCreated;
        public NewsStatus? Status;
    }

    public class TitlePermissionsPolicyChangedEventData : PlayStreamEventBase
    {
        public string PolicyName;
        public string NewPolicy;
        public string UserId;
        public string DeveloperId;
    }

    public class TitlePublishedCloudScriptEventData : PlayStreamEventBase
    {
        public int Revision;
        public string UserId;
        public string DeveloperId;
    }

    public class TitleRequestedLimitChangeEventData : PlayStreamEventBase
    {
        public string LimitId;
        public string LimitDisplayName;
        public MetricUnit? Unit;
        public string TransactionId;
        public string PreviousLevelName;
        public double? PreviousPriceUSD;
        public double? PreviousValue;
        public string LevelName;
        public double? PriceUSD;
        public double? Value;
        public string UserId;
        public string DeveloperId;
    }

    public class TitleScheduledCloudScriptExecutedEventData : PlayStreamEventBase
    {
        /// <summary>
        /// Uses NameId, while the other task events use NameIdentifier. Both classes have the same
        /// Name and Id string fields.
        /// </summary>
        public NameId ScheduledTask;
        public string FunctionName;
        public ExecuteCloudScriptResult CloudScriptExecutionResult;
    }

    public class TitleSecretKeyEventData : PlayStreamEventBase
    {
        public string SecretKeyId;
        public string SecretKeyName;
        /// <summary>
        /// Disabled, ExpiryDate and Deleted are all nullable, so any that are not set stay null.
        /// </summary>
        public bool? Disabled;
        public DateTime? ExpiryDate;
        public bool? Deleted;
        public string UserId;
        public string DeveloperId;
    }

    public class TitleStartedTaskEventData : PlayStreamEventBase
    {
        public NameIdentifier ScheduledTask;
        public string TaskType;
        public object Parameter;
        public string TaskInstanceId;
        public string ScheduledByUserId;
        public string UserId;
        public string DeveloperId;
    }

    public class TitleStatisticVersionChangedEventData : PlayStreamEventBase
    {
        public string StatisticName;
        /// <summary>
        /// StatisticVersion is unsigned here, while PlayerStatistic stores its version as int.
        /// </summary>
        public uint StatisticVersion;
        public StatisticResetIntervalOption? ScheduledResetInterval;
        public DateTime? ScheduledResetTime;
    }

    public class TitleStoreUpdatedEventData : PlayStreamEventBase
    {
        public string CatalogVersion;
        public string StoreId;
        public bool Deleted;
        public string UserId;
        public string DeveloperId;
    }

    public class TitleUpdatedTaskEventData : PlayStreamEventBase
    {
        public NameIdentifier ScheduledTask;
        public bool HasRenamed;
        public string UserId;
        public string DeveloperId;
    }
    #endregion    

    #region Shared Models
    /// <summary>
    /// Marked Serializable, as are all the shared models from here down.
    /// </summary>
    [Serializable]
    public class StatisticLeaderboardSource
    {
        public string StatisticName;
        public uint StatisticId;
    }

    [Serializable]
    public class LeaderboardSource
    {
        /// <summary>
        /// Wraps a single statistic source.
        /// </summary>
        public StatisticLeaderboardSource Statistic;
    }

    [Serializable]
    public class CouponGrantedInventoryItem
    {
        public string InstanceId;
        public string ItemId;
        public string CatalogVersion;
    }

    [Serializable]
    public class LogStatement
    {
        public string Level;
        public string Message;
        /// <summary>
        /// Data is typed object, so a log entry may carry any payload.
        /// </summary>
        public object Data;
    }
    [Serializable]
    public class ScriptExecutionError
    {
        public string Error;
        public string Message;
        public string StackTrace;
    }

    [Serializable]
    public class ExecuteCloudScriptResult
    {
        /// <summary>
        /// Logs holds LogStatement entries. Error holds a ScriptExecutionError and defaults to
        /// null.
        /// </summary>
        public string FunctionName;
        public int Revision;
        public object FunctionResult;
        public List<LogStatement> Logs;
        public double ExecutionTimeSeconds;
        public double ProcessorTimeSeconds;
        /// <summary>
        /// Stored as uint, so values above 4,294,967,295 bytes cannot be represented.
        /// </summary>
        public uint MemoryConsumedBytes;
        public int APIRequestsIssued;
        public int HttpRequestsIssued;
        public ScriptExecutionError Error;
    }

    [Serializable]
    public class PlayerLocation
    {
        /// <summary>
        /// Unlike EventLocation, continent and country here are non-nullable, so an unset one holds
        /// its type's default.
        /// </summary>
        public ContinentCode ContinentCode;
        public CountryCode CountryCode;
        public string City;
        public double? Latitude;
        public double? Longitude;
    }

    [Serializable]
    public class AdCampaignAttribution
    {
        public string Platform;
        public string CampaignId;
        /// <summary>
        /// Non-nullable, so an unset AttributedAt reads as DateTime.MinValue.
        /// </summary>
        public DateTime AttributedAt;
    }

    [Serializable]
    public class PushNotificationRegistration
    {
        /// <summary>
        /// Platform is nullable and NotificationEndpointARN is a string.
        /// </summary>
        public PushNotificationPlatform? Platform;
        public string NotificationEndpointARN;
    }

    [Serializable]
    public class PlayerLinkedAccount
    {
        public LoginIdentityProvider? Platform;
        public string PlatformUserId;
        public string Username;
        public string Email;
    }

    [Serializable]
    public class PlayerStatistic
    {
        public string Id;
        public int StatisticVersion;
        /// <summary>
        /// StatisticValue and StatisticVersion are plain ints.
        /// </summary>
        public int StatisticValue;
        public string Name;
    }

    [Serializable]
    public class NameIdentifier
    {
        public string Name;
        public string Id;
    }

    [Serializable]
    public class APISettings
    {
        /// <summary>
        /// All eight switches are plain bools and default to false.
        /// </summary>
        public bool AllowClientToAddVirtualCurrency;
        public bool AllowClientToSubtractVirtualCurrency;
        public bool AllowClientToPostPlayerStatistics;
        public bool AllowClientToStartGames;
        public bool AllowServerToDeleteUsers;
        public bool UseSandboxPayments;
        public bool UseExternalGameServerProvider;
        public bool AllowNonUniquePlayerDisplayNames;
    }
    [Serializable]
    public class EventLocation
    {
        public ContinentCode? ContinentCode;
        public CountryCode? CountryCode;
        public string City;
        public double? Latitude;
        public double? Longitude;
    }

    /// <summary>
    /// Same two string fields as NameIdentifier.
    /// </summary>
    [Serializable]
    public class NameId
    {
        public string Name;
        public string Id;
    }
    /// <summary>
    /// Two string ids and one bool flag.
    /// </summary>
    [Serializable]
    public class PlayStreamEventHistory
    {
        public string ParentTriggerId;
        public string ParentEventId;
        public bool TriggeredEvents;
    }
    #endregion
}
