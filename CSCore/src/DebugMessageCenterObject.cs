/*
 * Empty class with only a default constructor and no state.
 */
namespace CSCore
{
    public class DebugMessageCenterObject
    {
        public DebugMessageCenterObject()
        {
        }
    }
}
