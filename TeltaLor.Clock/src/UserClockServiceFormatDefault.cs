/*
 * Extension methods that turn dates and times into display text for the clock's user, either in
 * the culture's short formats or as labels relative to the clock's current local date. The
 * nullable overloads return an empty string for null and otherwise call the plain overload. Every
 * FromNow overload reaches FormatDifference: instants are first converted into the user's zone,
 * and dates are treated as midnight with the time left off. "Now" comes from GetLocalDateTime, so
 * a clock offset also shifts these labels.
 */
using System;
using NodaTime;
using NodaTime.Text;

namespace TeltaLor.Clock
{
    public static class UserClockServiceFormatDefault
    {
        public static String Format(this UserClockService clock, LocalDate date)
        {
            return clock.ShortDatePattern.Format(date);
        }

        public static String Format(this UserClockService clock, LocalDateTime dateTime)
        {
            return clock.ShortDateTimePattern.Format(dateTime);
        }

        public static String Format(this UserClockService clock, LocalDate? aDate)
        {
            var retVal = "";
            if (aDate != null)
            {
                retVal = clock.Format(aDate.Value);
            }
            return retVal;
        }

        public static String Format(this UserClockService clock, LocalDateTime? aDateTime)
        {
            var retVal = "";
            if(aDateTime != null)
            {
                retVal = clock.Format(aDateTime.Value);
            }
            return retVal;
        }

        public static String FormatFromNow(this UserClockService clock, Instant instant)
        {
            return FormatFromNow(clock, clock.ToLocalDateTime(instant));
        }
        
        public static String FormatFromNow(this UserClockService clock, LocalDate aDate)
        {
            // The time part does not matter here, because includeTime is false and the time is
            // never shown.
            var aDateTime = new LocalDateTime(aDate.Year, aDate.Month, aDate.Day, 0, 0, 0);
            return FormatDifference(clock, aDateTime, false);
        }

        public static String FormatFromNow(this UserClockService clock, LocalDateTime? aDateTime)
        {
            var retVal = "";
            if (aDateTime != null)
            {
                retVal = clock.FormatFromNow(aDateTime.Value);
            }
            return retVal;
        }

        public static String FormatFromNow(this UserClockService clock, LocalDateTime aDateTime)
        {
            return FormatDifference(clock, aDateTime);
        }

        /// <summary>
        /// Labels by calendar days between today and the target date, with the time added when
        /// includeTime is set.
        /// </summary>
        private static String FormatDifference(this UserClockService clock, LocalDateTime aDateTime, bool includeTime = true)
        {
            var retVal = "";
            var aDate = new LocalDate(aDateTime.Year, aDateTime.Month, aDateTime.Day);
            // Sub-second parts are dropped, and the "t" pattern may show only hours and minutes.
            var aTime = new LocalTime(aDateTime.Hour, aDateTime.Minute, aDateTime.Second);

            var aDateString = clock.MonthDayYearPattern.Format(aDate);

            var nowLocalDateTime = clock.GetLocalDateTime();

            // Counts the calendar days between the two dates. Example: now 23:00, target 08:00
            // next day is 1 day and gives "Tomorrow".
            var difference = Period.Between(nowLocalDateTime.Date, aDate, PeriodUnits.Days);
            var dayDifference = difference.Days;

            // Two or more days ahead: a target in a later year shows the full date with the year,
            // and a target in the same year shows only month and day.
            if(dayDifference >= 2 && aDateTime.Year > nowLocalDateTime.Year)
            {
                retVal = aDateString;
            } 
            else if(dayDifference >= 2 && aDateTime.Year == nowLocalDateTime.Year)
            {
                retVal = clock.MonthDayPattern.Format(aDate);
            }
            else if (dayDifference == 1)
            {
                retVal = ClockContants.TomorrowConstant;
            }
            else if(dayDifference < 1 && dayDifference > -1)
            {
                retVal = ClockContants.TodayConstant;
            }
            else if (dayDifference == -1)
            {
                retVal = ClockContants.YesterdayConstant;
            }
            else if (dayDifference < -1 && dayDifference > -8)
            {
                retVal = clock.DayOfWeekPattern.Format(aDate);
            }
            else if (dayDifference <= -8 && aDateTime.Year == nowLocalDateTime.Year)
            {
                retVal = clock.MonthDayPattern.Format(aDate);
            }
            else
            {
                retVal = aDateString;
            }

            if (includeTime)
            {
                // A target at 14:30 later today gives "Today", a space and the culture's short
                // form of 14:30.
                retVal = retVal + " " + clock.TimePattern.Format(aTime);
            }

            return retVal;
        }
    }
}
