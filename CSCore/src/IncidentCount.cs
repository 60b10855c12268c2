/*
 * Wraps a single integer count and has no behavior of its own.
 */
namespace CSCore
{
    public class IncidentCount
    {
        public IncidentCount()
        {
        }

        public int Count { get; set; }
    }
}
