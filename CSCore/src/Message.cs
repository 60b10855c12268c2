/*
 * Message model with sender, recipients, subject, body, priority, NodaTime dates and thread
 * position. The default constructor sets Normal priority. The copy constructor copies every
 * same-named public property from another Message through ReflectionHelper.Merge.
 */
using NodaTime;

namespace CSCore
{
    public class Message: ModelBase
    {
        public Message()
        {
            Priority = MessagePriority.Normal;
        }

        public Message(Message aMessage)
        {
            // Priority is not preset on this path. It arrives from the source along with the other
            // properties.
            ReflectionHelper.Merge(this, aMessage);
        }

        public string From { get; set; }

        public string To { get; set; }

        public string RecipientList { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public int Priority { get; set; }

        public LocalDateTime DateSent { get; set; }

        public LocalDateTime? DateRecieved { get; set; }

        public bool Isread { get; set; }

        public bool MultipleRecipients { get; set; }

        public string ThreadGuid { get; set; }

        public int ThreadSeqNo { get; set; }

    }
}
