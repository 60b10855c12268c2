/*
 * Builds a "Due N ... ago" label from how long ago a due time was, measured against the clock's
 * current local time, so a clock offset moves it too. The nullable overload returns an empty
 * string for null. The other overload passes the value to one private formatter, which picks the
 * largest unit that has reached at least one.
 */
using System;
using NodaTime;
using NodaTime.Text;

namespace TeltaLor.Clock
{
    public static class UserClockServiceFormatTaskDueAgo
    {
        public static String FormatLocalDateTimeFromNowForTaskDueAgo(this UserClockService clock, LocalDateTime? aDateTime)
        {
            var retVal = "";
            if (aDateTime != null)
            {
                retVal = clock.FormatLocalDateTimeFromNowForTaskDueAgo(aDateTime.Value);
            }
            return retVal;
        }

        public static String FormatLocalDateTimeFromNowForTaskDueAgo(this UserClockService clock, LocalDateTime aDateTime)
        {
            return applyTasksDueAgoFormat(clock, aDateTime);
        }

        private static String applyTasksDueAgoFormat(this UserClockService clock, LocalDateTime aDateTime) 
        {
            String retVal = "";
            var nowLocalDateTime = clock.GetLocalDateTime();

            // The period is measured from the due time to now, so the amounts are positive for
            // past times.
            var difference = Period.Between(aDateTime, nowLocalDateTime, PeriodUnits.Days | PeriodUnits.Hours | PeriodUnits.Minutes);
            var dayDifference = difference.Days;

            // Days counts every whole day; hours and minutes are each only the remainder.
            if (dayDifference >= 1)
            {
                // Due 26 hours 5 minutes ago gives Days 1 and "Due 1 days ago". Due 90 minutes ago
                // gives Days 0 and Hours 1, so "Due 1 hours ago".
                retVal = string.Format("Due {0} days ago", Math.Abs(difference.Days));
            }
            else if (difference.Hours >= 1)
            {
                retVal = string.Format("Due {0} hours ago", Math.Abs(difference.Hours));
            }
            else
            {
                retVal = string.Format("Due {0} mins ago", Math.Abs(difference.Minutes));
            }

            return retVal;
        }
    }
}
