/*
 * Fixed English labels that the relative-date formatting in this namespace shows for tomorrow,
 * today and yesterday.
 */
namespace TeltaLor.Clock
{
    public static class ClockContants
    {
        public const string TomorrowConstant = "Tomorrow";
        public const string TodayConstant = "Today";
        public const string YesterdayConstant = "Yesterday";
        public const string MinutesConstant = "Mins";
    }
}
