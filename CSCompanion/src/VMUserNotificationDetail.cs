/*
 * Exposes one UserNotification as display text, reading each field live from the wrapped
 * notification. The acknowledged and last-updated instants go through Format, which turns them
 * into local date-times with App.clockService.Clock and then smart-formats them.
 */
using NodaTime;
using CSCore;
using TeltaLor.Clock;

namespace CSCompanion
{
    /// <summary>
    /// One alert; its instants are shown in the user's time zone.
    /// </summary>
    public class VMUserNotificationDetail : VMBase
    {
        UserNotification _notification;

        public VMUserNotificationDetail(UserNotification aNotification)
        {
            _notification = aNotification;
        }

        public UserNotification TheNotification
        {
            get { return _notification; }
        }

        public string Message
        {
            get { return _notification.Message; }
        }

        public string Priority
        {
            get { return _notification.Priority; }
        }

        public bool Acknowledged
        {
            get { return _notification.Acknowledged; }
        }

        /// <summary>
        /// The negation of Acknowledged, so both read the same flag and always disagree.
        /// </summary>
        public bool CanAcknowledge
        {
            get { return !_notification.Acknowledged; }
        }

        public string AcknowledgedByUserName
        {
            get { return _notification.AcknowledgedByUserName; }
        }

        public string AcknowledgedDateTime
        {
            get { return Format(_notification.AcknowledgedDateTime); }
        }

        public string LastUpdatedDateTime
        {
            get { return Format(_notification.LastUpdatedDateTime); }
        }

        public string AcknowledgeComment
        {
            get { return _notification.AcknowledgeComment; }
        }

        /// <summary>
        /// A missing instant gives an empty string, so an alert never acknowledged shows a blank
        /// acknowledged time. Otherwise the clock's ToLocalDateTime converts the instant before
        /// SmartDateTime formats it.
        /// </summary>
        static string Format(Instant? instant)
        {
            var clock = App.clockService.Clock;
            return instant.HasValue ? UserClockServiceSmartFormat.SmartDateTime(clock, clock.ToLocalDateTime(instant.Value)) : "";
        }
    }
}
