/*
 * Holds one UserNotification for the comment page, passing its message through read-only and its
 * acknowledge comment through for editing.
 */
using CSCore;

namespace CSCompanion
{
    /// <summary>
    /// Acknowledging an alert with a comment, which writes through to the alert.
    /// </summary>
    public class VMUserNotificationComment : VMBase
    {
        UserNotification _notification;

        /// <summary>
        /// The notification is kept rather than copied from, so each read shows its current values.
        /// </summary>
        public VMUserNotificationComment(UserNotification aNotification)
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

        public string AcknowledgeComment
        {
            get { return _notification.AcknowledgeComment; }
            set { SetProperty(_notification, value); }
        }
    }
}
