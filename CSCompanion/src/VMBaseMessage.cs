/*
 * Wraps one Message so pages can bind to it. Each writable property stores into the message
 * through VMBase's reflection-based SetProperty, which finds the message property with the same
 * name as the caller. The constructor fixes the priority text and icon once, from the priority it
 * reads at that moment. The read-only summaries trim the subject and body for short display, and
 * DateSent shows the sent time formatted against the app clock.
 */
using Xamarin.Forms;
using CSCore;
using TeltaLor.Clock;

namespace CSCompanion
{
    public class VMBaseMessage : VMBase
    {
        /// <summary>
        /// The constructor reads Priority from this at once, so a null message throws there.
        /// </summary>
        protected Message _message;
        protected FileImageSource _imageSource;

        public Message TheMessage
        {
            get { return _message; }
        }

        /// <summary>
        /// Starts empty, so a priority other than Urgent shows no text.
        /// </summary>
        protected string _urgentText = "";

        /// <summary>
        /// Only Normal and Urgent set an icon; any other priority leaves PriorityIcon null and the
        /// text empty.
        /// </summary>
        public VMBaseMessage(Message aMessage)
        {
            _message = aMessage;
            if (_message.Priority == MessagePriority.Normal)
            {
                _urgentText = "";
                PriorityIcon = "pri_normal";
            }
            else if (_message.Priority == MessagePriority.Urgent)
            {
                _urgentText = MessagePriority.GetPriorityText(MessagePriority.Urgent);
                PriorityIcon = "pri_urgent";
            }
        }

        public string Id
        {
            get { return _message.Id; }
            // The setter works only because the message has a property named like this one; an
            // equal value changes nothing and raises no event.
            set { SetProperty(_message, value); }
        }

        public string To
        {
            get { return _message.To; }
            set { SetProperty(_message, value); }
        }

        public string From
        {
            get { return _message.From; }
            private set { SetProperty(_message, value); }
        }

        public string Subject
        {
            get { return _message.Subject; }
            private set { SetProperty(_message, value); }
        }

        public string Body
        {
            get { return _message.Body; }
            private set { SetProperty(_message, value); }
        }

        public int Priority
        {
            get { return _message.Priority; }
            set { SetProperty(_message, value); }
        }

        public string PriorityText
        {
            get { return _urgentText; }
            // The constructor writes _urgentText directly, so setting the text there raises no
            // change event.
            private set { SetProperty(ref _urgentText, value); }
        }

        public FileImageSource PriorityIcon
        {
            get { return _imageSource; }
            private set { SetProperty(ref _imageSource, value); }
        }

        public bool DisplayMarkAsRead
        {
            // Simply the inverse of Isread: an unread message shows the mark-as-read option.
            get
            {
                if (this._message.Isread)
                    return false;
                else
                    return true;
            }
        }

        public bool MultipleRecipients
        {
            get { return _message.MultipleRecipients; }
        }

        public string DateSent
        {
            // The formatted string depends on App.clockService, which must be set before this
            // getter runs.
            get { return UserClockServiceSmartFormat.SmartDateTime(App.clockService.Clock, _message.DateSent); }
            // The getter returns a formatted string, not the stored value; the setter hands the
            // string to SetProperty, which converts it to the DateSent property's type unless that
            // type is Nullable.
            private set { SetProperty(_message, value); }
        }

        public string SubjectSummary
        {
            get
            {
                var subjectSummary = "";
                if(_message.Subject!=null)
                {
                    // Subjects over 50 characters are cut to exactly 50.
                    if(_message.Subject.Length>50)
                    {
                        // For example, an 80-character subject gives its first 50 characters, with
                        // no ellipsis added.
                        subjectSummary = _message.Subject.Substring(0, 50);
                    }
                    else
                    {
                        subjectSummary = _message.Subject;
                    }
                }
                return subjectSummary;
            }
        }

        public string BodySummary
        {
            get
            {
                // A null body gives an empty summary rather than null.
                var bodySummary = "";
                if(_message.Body!=null)
                {
                    // Bodies over 100 characters are cut to 100.
                    if(_message.Body.Length>100)
                    {
                        bodySummary = _message.Body.Substring(0, 100);
                    }
                    else
                    {
                        bodySummary = _message.Body;
                    }
                }
                return bodySummary;
            }
        }
    }
}
