/*
 * Holds a message count and an urgent-message count, with no logic.
 */
namespace CSCore
{
    public class UnReadMessageCount
    {
        public UnReadMessageCount()
        {
        }

        public int Count { get; set; }
        public int UrgentMessages { get; set; }
    }
}
