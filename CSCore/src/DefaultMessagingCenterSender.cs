/*
 * Sender object carrying one free-text AdditionalInfo field and a shared string constant.
 */
namespace CSCore
{
    public class DefaultMessagingCenterSender
    {
        public const string NO_RESPONSE_REQUIRED = "NoResponseRequired";

        public DefaultMessagingCenterSender()
        {
        }

        public string AdditionalInfo { get; set; }



    }
}
