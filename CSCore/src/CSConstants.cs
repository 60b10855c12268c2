/*
 * Holds shared constants: key names, payload field names, icon and sound names, user-facing text,
 * and numeric request codes for the platforms. Every member is const, so its value is copied into
 * each assembly that references it when that assembly is compiled. Changing a value therefore
 * means rebuilding those assemblies. No member refers to another, and the class keeps no state at
 * runtime.
 */
namespace CSCore
{
    public static class CSConstants
    {
        /// <summary>
        /// Matches the default cookie name that ASP.NET forms authentication uses.
        /// </summary>
        public const string AuthTokenName = ".ASPXAUTH";
        public const string CachedUsername = "CachedUsername";
        public const string UserInfoKeyName = "UserInfo";

        public const string LastLoginKey = "LastLoginKey";

        public const string RecipientsKey = "Recipients";

        public const string ApplicationJson = "application/json";

        public const string CurrentEnvironment = "CurrentEnvironment";

        /// <summary>
        /// A single non-ASCII character, so anything that writes or reads it must handle Unicode
        /// text.
        /// </summary>
        public const string CheckMark = "✔";
        public const string Space = " ";

        public const string DeviceType_iOS = "iOS";

        public const string DeviceType_Droid = "Android";

        public const string UUIDAppKey = "UUIDAppKey";
        public const string DeviceTokenPropertyKey = "DeviceTokenPropertyKey";

        public const string ConfigurationKey = "ConfigurationKey";

        public const string RemoteConfigurationKey = "RemoteConfigurationKey";

        public const string ResultType = "ResultType";

        public const string SuccessfullLoginResult = "SuccessfullLoginResult";

        public const string FailedPasswordLoginResult = "FailedPasswordLoginResult";

        public const string ExceptionMessage = "ExceptionMessage";
        public const string StackTrace = "StackTrace";

        /// <summary>
        /// This is the top-level dictionary key that Apple's push service uses for its standard
        /// alert, badge and sound fields.
        /// </summary>
        public const string RemoteNotificationApsKey_iOS = "aps";

        /// <summary>
        /// The iOS and Android custom-payload key constants hold the same string, so both platforms
        /// share one custom key.
        /// </summary>
        public const string RemoteNotificationTeltaLorKey_iOS = "teltalor";

        public const string RemoteNotificationTeltaLorKey_Droid = "teltalor";
        public const string RemoteNotificationTitleKey_Droid = "title";
        public const string RemoteNotificationBodyKey_Droid = "body";
        public const string RemoteNotificationBadgeKey_Droid = "badge";

        /// <summary>
        /// Icon names for three priority levels. They are plain strings, so renaming an icon
        /// resource means changing the value here to match.
        /// </summary>
        public const string NormalIcon = "pri_normal";
        public const string WarningIcon = "pri_warn";
        public const string UrgentIcon = "pri_urgent";

        public const string EntityTypeMessage = "Message";
        public const string EntityTypeTasks = "Tasks";

        public const string EntityTypeNotfication = "Notfication";

        /// <summary>
        /// Relative paths under a Sounds folder. One is for ordinary notifications and one is for
        /// alarms.
        /// </summary>
        public const string DefaultSoundFile = "Sounds/csc_default.mp3";

        public const string DefaultAlarmSoundFile = "Sounds/csc_alarm.mp3";

        public const string ApplicationName = "TeltaLor Companion";

        public const string Servers = "Servers";
        public const string Prod = "Prod";

        // Google Service Constants
        public const string GooglePlayNotAvailable = "Google Play Services are not available on this device, please download";
        /// <summary>
        /// Format string with one placeholder. For example, string.Format with "timeout" gives
        /// "Failed to register for notifications, timeout".
        /// </summary>
        public const string GoogleFailedToRegisterPushNotification = "Failed to register for notifications, {0}";

        public const string GoogleRegistrationIntentService = "RegistrationIntentService";

        public const string GoogleSenderId = "";

        public const string GoogleCloudMessageTopic = "/topics/teltalor";

        public const string TeltaLorNotificationTitle = "TeltaLor Notification";

        public const string GoogleNotificationPayload = "GoogleNotificationPayload";

        public const string RemoteNotificationKey = "RemoteNotificatioonKey";

        /// <summary>
        /// Holds the same text as EntityTypeMessage, so the two cannot be told apart by value.
        /// </summary>
        public const string MsgExceptionMessage = "Message";
        public const string MsgExceptionModelState = "ModelState";

        public const string CachFileName = "CacheFileName";

        #region CartCacheManagerKeys

        public const string CartCacheId = "CartCacheId";

        public const string TaskFoldersDisplayed = "TaskFoldersDisplayed";
        public const string MessageFoldersDisplayed = "MessageFoldersDisplayed";

        public const string MenuHasBeenChoosen = "MenuHasBeenChoosen";

        public const string ResidentPhotosDirectory = "TeltaLorPhotos";

        public const string AttachmentsDirectory = "Attachments";

        public const int SizeOfResidentPhotoInBytes = 8000;

        /// <summary>
        /// The two Android codes are kept distinct (10000 and 20000), so a callback that compares
        /// request codes can tell a photo result from a permission result.
        /// </summary>
        public const int AndroidIntentResultCodeForResidentPhoto = 10000;
        public const int AndroidPermissionRequestId = 20000;

        public const int MaxSizeOfResidentPhoto = 512;

        public const int MaxExceptionMessageToDisplay = 300;

        public const string LastPhotoCapturedFileName = "LastPhotoCapturedFileName";

        public const string PatientTaskCompletedResultPlaceholderText = "Enter a different result";

        public const string GoogleProjectKey = "YOUR_GOOGLE_PROJECT_KEY";

        public const string ImageMimeType = "image/jpg";

        /// <summary>
        /// Three fixed labels for grouping contacts. The third one's text differs from its member
        /// name, so match on the value.
        /// </summary>
        public const string ContactSelectorCompany = "Company";
        public const string ContactSelectorOther = "Other";
        public const string ContactSelectorCategory = "Care Provider";

        #endregion

    }
}
