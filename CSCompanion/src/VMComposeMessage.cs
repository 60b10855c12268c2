/*
 * Prepares a message for the compose screen from an existing one and checks it before sending. The
 * constructor builds a new Message from the given one, quotes the sender, sent time and body into
 * the new body, then rewrites recipients, sender and subject by the message action: reply goes
 * back to the sender, reply-all to the sender plus the old To list, forward clears To, and a new
 * message drops the quoted body. IsUrgent mirrors Priority, and ApplySelectedRecipients rebuilds
 * To from picked recipients. The screen then edits To, Subject and Body, and TheMessage hands back
 * the result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CSCore;


namespace CSCompanion
{
    public class VMComposeMessage : VMBase
    {
        private const string _RE = "RE: ";
        private const string _FWD = "FWD: ";

        private Message _message;
        private bool _isUrgent;


        public Message TheMessage { get { return _message; } }

        public VMComposeMessage(Message theMessage)
        {
            _message = new Message(theMessage);

            // Runs before the action branches, so it quotes the original From and DateSent; a new
            // message clears the quote afterwards.
            PrefixBodyWith(_message.From, _message.DateSent, _message.Body);

            if (_message.Action == (int)MessageAction.Reply)
            {
                // The original sender becomes the recipient, so "First Last" in From becomes
                // "Last,First" in To.
                _message.To = PrepareUserNameForSending(_message.From);
                _message.From = SecurityManager.UserInfo.Username;
                // The subject keeps a trailing space: "Status" becomes "RE: Status ".
                var theSubject = String.Format("{0}{1} ", _RE, _message.Subject);
                _message.Subject = theSubject;
            }
            else if (_message.Action == (int)MessageAction.ReplyAll)
            {
                // Reply-all joins the sender and each ";"-separated name of To with ";".
                var theTo = String.Format("{0};{1}", PrepareUserNameForSending(_message.From), String.Join(";", Array.ConvertAll((_message.To ?? "").Split(';'), aName => PrepareUserNameForSending(aName.Trim()))));
                // With From "First Last" and To "A B; C D", To becomes "Last,First;B,A;D,C"; an
                // empty To leaves a trailing ";" after the sender.
                _message.To = theTo;

                _message.From = SecurityManager.UserInfo.Username;

                var theSubject = String.Format("{0}{1} ", _RE, _message.Subject);
                _message.Subject = theSubject;
            }
            else if (_message.Action == (int)MessageAction.Forward)
            {
                _message.To = "";
                _message.From = SecurityManager.UserInfo.Username;
                var theSubject = String.Format("{0}{1} ", _FWD, _message.Subject);
                _message.Subject = theSubject;
            }
            else if (_message.Action == (int)MessageAction.New)
            {
                _message.From = SecurityManager.UserInfo.Username;
                _message.Body = ""; //clear body for new msg
            }

            // Any other priority leaves IsUrgent at false without touching Priority.
            if (_message.Priority == MessagePriority.Normal)
            {
                IsUrgent = false;
            }
            else if (_message.Priority == MessagePriority.Urgent)
            {
                IsUrgent = true;
            }
        }

        public String To
        {
            get { return _message.To; }
            set { SetProperty(_message, value, nameof(To)); }
        }

        public String Subject
        {
            get { return _message.Subject; }
            set { SetProperty(_message, value, nameof(Subject)); }
        }

        public String Body
        {
            get { return _message.Body; }
            set { SetProperty(_message, value, nameof(Body)); }
        }

        public bool IsUrgent
        {
            get { return _isUrgent; }
            set
            {
                SetProperty(ref _isUrgent, value, nameof(IsUrgent));
                // Priority is written after the flag, so both always agree after a set.
                _message.Priority = _isUrgent ? MessagePriority.Urgent : MessagePriority.Normal;
            }
        }

        public String Title
        {
            get
            {
                String titleStr = "";

                if (_message.Subject != null)
                {
                    // Titles hold at most the first 15 characters of the subject; a null subject
                    // gives an empty title.
                    if (_message.Subject.Length > 15)
                    {
                        titleStr = _message.Subject.Substring(0, 15);
                    }
                    else
                    {
                        titleStr = _message.Subject;
                    }
                }

                return titleStr;
            }
        }

        public void ApplySelectedRecipients(List<VMMessageRecipient> theRecipients)
        {

            StringBuilder sb = new StringBuilder();

            foreach (var theRecipient in theRecipients)
            {
                if (sb.Length == 0)
                {
                    // The first recipient is written as "Last,First" and each later one as "
                    // ;Last,First", so two give "L1,F1 ;L2,F2"; an empty list sets To to an empty
                    // string.
                    sb.Append(String.Format("{0},{1}", theRecipient.LastName, theRecipient.FirstName));
                }
                else
                {
                    sb.Append(String.Format(" ;{0},{1}", theRecipient.LastName, theRecipient.FirstName));

                }
            }
            To = sb.ToString();
        }

        private void PrefixBodyWith(string originalSender, NodaTime.LocalDateTime theDateSent, string theBody)
        {
            // The quote is a newline, a "--- sender wrote on date ---" line, a blank line, then a
            // space and the old body; the date uses LocalDateTime's default text form.
            String prefix = String.Format("{0}--- {1} wrote on {2} ---{3}{4} {5}", Environment.NewLine, originalSender, theDateSent, Environment.NewLine, Environment.NewLine, theBody);
            _message.Body = prefix;
        }

        public bool MessageOkToSend()
        {
            bool result = false;

            // To, Subject and Body must all be non-empty; text made only of spaces still counts.
            if (_message.To != null && _message.To.Length > 0 && _message.Subject != null && _message.Subject.Length > 0 && _message.Body != null && _message.Body.Length > 0)
            {
                result = true;
            }

            return result;
        }

        private string PrepareUserNameForSending(string aUser)
        {
            //we want a Teltalor user name display like: Last,First ; Last,First
            string result = aUser;
            if (!String.IsNullOrEmpty(aUser))
            {
                // Splits on single spaces and uses only the first two parts: "A B C" gives "B,A",
                // while a single word or an empty name is returned unchanged.
                string[] names = aUser.Split(' ');
                if (names.Length > 1)
                {
                    result = String.Format("{0},{1}", names[1], names[0]);
                }
            }

            return result;
        }
    }
}
