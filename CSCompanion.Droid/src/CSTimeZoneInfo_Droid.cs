/*
 * Maps a UTC offset given in hours to a system time zone for shared code through the
 * ICSTimeZoneInfo dependency service.
 */
using CSCore;
using System;
using Android.Telephony;
using Android.Content;
using Android.Hardware;
using Android.Util;

[assembly: Xamarin.Forms.Dependency(typeof(CSCompanion.Droid.CSTimeZoneInfo_Droid))]

namespace CSCompanion.Droid
{
    public class CSTimeZoneInfo_Droid : ICSTimeZoneInfo
    {

        public CSTimeZoneInfo_Droid()
        {
        }

        public TimeZoneInfo GetTimeZoneInfoFor(double baseOffsetInHours)
        {

            TimeZoneInfo aTimeZoneInfo = null;

            var aTimeSpan = TimeSpan.FromHours(baseOffsetInHours);

            foreach (TimeZoneInfo info in TimeZoneInfo.GetSystemTimeZones())
            {
                // BaseUtcOffset ignores daylight saving, and the first zone in system order wins.
                // For 5.5, the first zone whose standard offset is 05:30 is returned; if no zone
                // matches, null is returned.
                if (info.BaseUtcOffset == aTimeSpan)
                {
					aTimeZoneInfo = info;
					break;
                }
            }

            return aTimeZoneInfo;

        }

    }
}
