/*
 * Turns a past due local date-time into an overdue label measured from the user's current local
 * date-time. The nullable overload returns an empty string for null; the other hands off to
 * applyTasksOverDueByFormat, which reports a single unit: whole days if there are any, else whole
 * hours, else minutes.
 */
using System;
using NodaTime;
using NodaTime.Text;

namespace TeltaLor.Clock
{
    public static class UserClockServiceFormatTaskOverDueBy
    {
        public static String FormatLocalDateTimeFromNowForTaskOverDueBy(this UserClockService clock, LocalDateTime? aDateTime)
        {
            var retVal = "";
            if (aDateTime != null)
            {
                retVal = clock.FormatLocalDateTimeFromNowForTaskOverDueBy(aDateTime.Value);
            }
            return retVal;
        }

        public static String FormatLocalDateTimeFromNowForTaskOverDueBy(this UserClockService clock, LocalDateTime aDateTime)
        {
            return applyTasksOverDueByFormat(clock, aDateTime);
        }

        /// <summary>
        /// Text showing how overdue a task is.
        /// </summary>
        private static String applyTasksOverDueByFormat(this UserClockService clock, LocalDateTime aDateTime) 
        {
            String retVal = "";
            var nowLocalDateTime = clock.GetLocalDateTime();

            // The due time comes first, so an overdue task gives positive amounts; Days counts
            // every whole day, and hours and minutes are the remainders.
            var difference = Period.Between(aDateTime, nowLocalDateTime, PeriodUnits.Days | PeriodUnits.Hours | PeriodUnits.Minutes);
            var dayDifference = difference.Days;

            // Example: due 26 hours 10 minutes ago gives Days 1, so this prints "Overdue by 1
            // days" and the hours and minutes are dropped.
            if (dayDifference >= 1)
            {
                retVal = String.Format("Overdue by {0} days", Math.Abs(difference.Days));
            }
            else if (difference.Hours >= 1)
            {
                // Example: due 5 hours 20 minutes ago gives Days 0 and Hours 5, so this prints
                // "Overdue by 5 hours".
                retVal = String.Format("Overdue by {0} hours", Math.Abs(difference.Hours));
            }
            else
            {
                // Under an hour late prints the minute remainder. Example: due 15 minutes ago
                // gives "Overdue by 15 mins".
                retVal = string.Format("Overdue by {0} mins", Math.Abs(difference.Minutes));
            }

            return retVal;
        }
    }
}
