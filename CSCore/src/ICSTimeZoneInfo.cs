/*
 * Maps a UTC offset in hours to a TimeZoneInfo. The double type also allows fractional offsets
 * such as 5.5.
 */
using System;

namespace CSCore
{
    public interface ICSTimeZoneInfo
    {
        TimeZoneInfo GetTimeZoneInfoFor(double baseOffsetInHours);
    }
}
