/*
 * Short names for the relative labels: SmartDate shows only the date and SmartDateTime adds the
 * time, both through FormatFromNow. Null inputs give an empty string.
 */
using System;
using NodaTime;
using NodaTime.Text;

namespace TeltaLor.Clock
{
    public static class UserClockServiceSmartFormat
    {
        public static String SmartDate(this UserClockService clock, LocalDate? aDate)
        {
            var retVal = "";
            if (aDate != null)
            {
                retVal = clock.SmartDate(aDate.Value);
            }
            return retVal;
        }

        /// <summary>
        /// No time is shown because the LocalDate overload of FormatFromNow passes includeTime as
        /// false.
        /// </summary>
        public static String SmartDate(this UserClockService clock, LocalDate aDate)
        {
            return clock.FormatFromNow(aDate);
        }

        public static String SmartDateTime(this UserClockService clock, LocalDateTime? aDateTime)
        {
            var retVal = "";
            if (aDateTime != null)
            {
                retVal = clock.SmartDateTime(aDateTime.Value);
            }
            return retVal;
        }

        public static String SmartDateTime(this UserClockService clock, LocalDateTime aDateTime)
        {
            return clock.FormatFromNow(aDateTime);
        }
    }
}
