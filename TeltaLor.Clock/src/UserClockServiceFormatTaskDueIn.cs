/*
 * Turns a due local date-time into a countdown label measured from the user's current local
 * date-time. The nullable overload returns an empty string for null; the other hands off to
 * applyTasksDueInFormat, which reports a single unit: whole days if there are any, else whole
 * hours, else minutes.
 */
using System;
using NodaTime;
using NodaTime.Text;

namespace TeltaLor.Clock
{
    public static class UserClockServiceFormatTaskDueIn
    {
        public static String FormatLocalDateTimeFromNowForTaskDueIn(this UserClockService clock, LocalDateTime? aDateTime)
        {
            var retVal = "";
            if (aDateTime != null)
            {
                retVal = clock.FormatLocalDateTimeFromNowForTaskDueIn(aDateTime.Value);
            }
            return retVal;
        }

        public static String FormatLocalDateTimeFromNowForTaskDueIn(this UserClockService clock, LocalDateTime aDateTime)
        {
            return applyTasksDueInFormat(clock, aDateTime);
        }

        /// <summary>
        /// Text showing how long until a task is due.
        /// </summary>
        private static String applyTasksDueInFormat(this UserClockService clock, LocalDateTime aDateTime) 
        {
            String retVal = "";
            var nowLocalDateTime = clock.GetLocalDateTime();

            // Days counts every whole day; hours and minutes are the remainders.
            var difference = Period.Between(nowLocalDateTime, aDateTime, PeriodUnits.Days | PeriodUnits.Hours | PeriodUnits.Minutes);
            var dayDifference = difference.Days;

            // Example: due 2 days 5 hours from now gives Days 2, so this prints "Due in 2 days"
            // and the hours are dropped.
            if (dayDifference >= 1)
            {
                retVal = string.Format("Due in {0} days", Math.Abs(difference.Days));
            }
            else if (difference.Hours >= 1)
            {
                // Example: due 3 hours 40 minutes ahead gives Days 0 and Hours 3, so this prints
                // "Due in 3 hours".
                retVal = string.Format("Due in {0} hours", Math.Abs(difference.Hours));
            }
            else
            {
                // Under an hour ahead prints the minute remainder; a due time equal to now gives
                // "Due in 0 mins".
                retVal = string.Format("Due in {0} mins", Math.Abs(difference.Minutes));
            }

            return retVal;
        }
    }
}
