/*
 * Per-user settings read once by the UserClockService constructor: time zone code, locale, and an
 * optional clock offset given as a period or as a fixed date with an optional time.
 */
using NodaTime;

namespace TeltaLor.Clock
{
    public class UserInfoModel
    {
        public string TimezoneCode { get; set; }
        public string Locale { get; set; }
        public Period ClockOffsetPeriod { get; set; }
        public LocalDate? ClockOffsetDate { get; set; }
        public LocalTime? ClockOffsetTime { get; set; }
    }
}
