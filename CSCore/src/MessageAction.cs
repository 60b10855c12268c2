/*
 * Ways to compose a message. New is 0 and is therefore the default value.
 */
namespace CSCore
{
    public enum MessageAction
    {
        New,
        Reply,
        ReplyAll,
        Forward
    }
}
