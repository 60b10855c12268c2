/*
 * Builds short relative labels for a message list by comparing a local date-time with the user's
 * current local date-time from GetLocalDateTime. The nullable overload returns an empty string for
 * null and otherwise hands off to the non-null one, which calls the private
 * applyMessageListDifference. That method splits the gap into whole days plus hour and minute
 * remainders and picks a label by day band. Most bands end with the time appended; the sub-day,
 * weekday and full-date bands switch that off.
 */
using System;
using NodaTime;
using NodaTime.Text;

namespace TeltaLor.Clock
{
    public static class UserClockServiceFormatMessageList
    {
        [Obsolete("Use FormaFromNow")]
        public static String FormatLocalDateTimeFromNowForMessageList(this UserClockService clock, LocalDateTime? aDateTime)
        {
            var retVal = "";
            if (aDateTime != null)
            {
                retVal = clock.FormatLocalDateTimeFromNowForMessageList(aDateTime.Value);
            }
            return retVal;
        }

        [Obsolete("Use FormatFromNow")]
        public static String FormatLocalDateTimeFromNowForMessageList(this UserClockService clock, LocalDateTime aDateTime)
        {
            return applyMessageListDifference(clock, aDateTime);
        }

        /// <summary>
        /// Message-list labels: within a day it shows minutes, a bare time, or "Yesterday" or
        /// "Tomorrow" with a time; for older items it shows the date.
        /// </summary>
        private static String applyMessageListDifference(this UserClockService clock, LocalDateTime aDateTime, bool includeTime = true)
        {
            var retVal = "";
            var aDate = new LocalDate(aDateTime.Year, aDateTime.Month, aDateTime.Day);
            var aTime = new LocalTime(aDateTime.Hour, aDateTime.Minute, aDateTime.Second);

            var aDateString = clock.MonthDayYearPattern.Format(aDate);

            // Read once, so every comparison below uses the same moment.
            var nowLocalDateTime = clock.GetLocalDateTime();

            // Days counts every whole day; hours and minutes are the remainders.
            var difference = Period.Between(nowLocalDateTime, aDateTime, PeriodUnits.Days | PeriodUnits.Hours | PeriodUnits.Minutes);
            // Zero days means the gap is under 24 hours in either direction, which the sub-day
            // branch handles.
            var dayDifference = difference.Days;

            if (dayDifference >= 2 && aDateTime.Year > nowLocalDateTime.Year)
            {
                retVal = aDateString;
            }
            else if (dayDifference >= 2 && aDateTime.Year == nowLocalDateTime.Year)
            {
                retVal = clock.MonthDayPattern.Format(aDate);
            }
            else if (dayDifference == 1)
            {
                // A count of 1 means 24 to 48 hours ahead; the time is still appended at the end.
                retVal = ClockContants.TomorrowConstant;
            }
            else if (dayDifference < 1 && dayDifference > -1)
            {
                // The branches for recent times print their own time, or none, so the time is not
                // added again at the end.
                includeTime = false;

                // Example: 45 minutes ago gives minutes -45 and hours 0, printed as "45 Mins".
                if(difference.Minutes < 60 && difference.Hours == 0)
                {
                    // Math.Abs drops the sign, so a time 45 minutes ahead prints the same text as
                    // one 45 minutes ago.
                    retVal = Math.Abs(difference.Minutes) + " " + ClockContants.MinutesConstant;
                }
                else if (nowLocalDateTime.Date == aDate)
                {
                    retVal = clock.TimePattern.Format(aTime);
                }
                else
                {
                    // The gap is under 24 hours but the calendar date differs. Example: now 10:00,
                    // target 22:00 the day before gives Days 0 and Hours -12, so the minutes
                    // branch is skipped and this prints Yesterday followed by the time.
                    retVal = (aDate < nowLocalDateTime.Date ? ClockContants.YesterdayConstant : ClockContants.TomorrowConstant) + " " + clock.TimePattern.Format(aTime);
                }

            }
            else if (dayDifference == -1)
            {
                // Between 24 and 48 hours back. Example: 30 hours ago gives Days -1 and Hours -6,
                // and the time is appended at the end.
                retVal = ClockContants.YesterdayConstant;
            }
            else if (dayDifference < -1 && dayDifference > -8)
            {
                includeTime = false;
                // Two to seven whole days back show only the weekday.
                retVal = clock.DayOfWeekPattern.Format(aDate);
            }
            else if (dayDifference <= -8 && aDateTime.Year == nowLocalDateTime.Year)
            {
                // Eight or more days back in the current year keep the appended time.
                retVal = clock.MonthDayPattern.Format(aDate);
            }
            else
            {
                includeTime = false;
                // Items eight or more days back from an earlier year show the full date with no
                // time.
                retVal = aDateString;
            }

            if (includeTime)
            {
                retVal = retVal + " " + clock.TimePattern.Format(aTime);
            }

            return retVal;
        }
    }
}
