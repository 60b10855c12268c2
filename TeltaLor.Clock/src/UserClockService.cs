/*
 * Works out the current time for one user from an injected clock, the user's time zone and an
 * optional offset, and converts local values to instants in that zone. The constructor resolves
 * the zone, locale and culture once. GetCurrentInstant applies the offset, and the local getters
 * and GetZonedDateTime all go through it, so an offset shifts them together. Conversions from
 * local values resolve skipped or ambiguous times rather than throwing. The internal patterns feed
 * the formatting extensions, and the culture's month-name arrays are turned into one-based lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using NodaTime;
using NodaTime.Text;
using NodaTime.TimeZones;

namespace TeltaLor.Clock
{
    public class UserClockService : IUserClockService
    {
        private const string DefaultLocale = "en-US";

        private readonly DateTimeZone _userTimeZone;
        /// <summary>
        /// Ignored when an offset date is set, because GetCurrentInstant checks the date first.
        /// </summary>
        private readonly Period _userOffsetPeriod;
        private readonly LocalDate? _userOffsetDate;
        /// <summary>
        /// Read only inside the offset-date branch, so setting it without an offset date has no
        /// effect.
        /// </summary>
        private readonly LocalTime? _userOffsetTime;
        private readonly String _locale;
        private readonly IClock _clock;
        private readonly CultureInfo _cultureInfo;
        private readonly DateTimeFormatInfo _dateTimeFormat;

        /// <summary>
        /// A null clock falls back to the system clock.
        /// </summary>
        public UserClockService(UserInfoModel userInfoModel, IClock clock = null)
        {
            _clock = clock ?? SystemClock.Instance;

            // With no user info there is no offset, the zone is UTC and the locale is en-US.
            if (userInfoModel == null)
            {
                _userTimeZone = DateTimeZone.Utc;
                _locale = DefaultLocale;
            }
            else
            {
                _locale = userInfoModel.Locale ?? DefaultLocale;
                _userOffsetPeriod = userInfoModel.ClockOffsetPeriod;
                _userOffsetDate = userInfoModel.ClockOffsetDate;
                _userOffsetTime = userInfoModel.ClockOffsetTime;

                // An empty code and a code the TZDB provider does not recognize both fall back to
                // UTC instead of throwing.
                _userTimeZone = !String.IsNullOrEmpty(userInfoModel.TimezoneCode)
                    ? DateTimeZoneProviders.Tzdb.GetZoneOrNull(userInfoModel.TimezoneCode) ?? DateTimeZone.Utc
                    : DateTimeZone.Utc;
            }

            // GetCultureInfo throws for a culture name .NET does not know.
            _cultureInfo = CultureInfo.GetCultureInfo(_locale);
            _dateTimeFormat = _cultureInfo.DateTimeFormat;
        }

        /// <summary>
        /// Each pattern property builds a new pattern with a new CultureInfo on every access. "t",
        /// "d" and "g" are NodaTime's culture-specific short time, short date and short date-time
        /// patterns.
        /// </summary>
        internal LocalDatePattern MonthDayYearPattern => LocalDatePattern.Create("MMM d, yyyy", new CultureInfo(_locale));
        internal LocalDatePattern MonthDayPattern => LocalDatePattern.Create("MMM d", new CultureInfo(_locale));
        internal LocalDatePattern DayOfWeekPattern => LocalDatePattern.Create("dddd", new CultureInfo(_locale));
        internal LocalTimePattern TimePattern => LocalTimePattern.Create("t", new CultureInfo(_locale));
        internal LocalDatePattern ShortDatePattern => LocalDatePattern.Create("d", new CultureInfo(_locale));
        internal LocalDateTimePattern ShortDateTimePattern => LocalDateTimePattern.Create("g", new CultureInfo(_locale));

        public DateTimeZone GetTimezone()
        {
            return _userTimeZone;
        }

        public Instant GetCurrentInstant()
        {
            //if an offset is applied, use it, else, return instant
            var localDateTime = _clock.GetCurrentInstant().InZone(_userTimeZone).LocalDateTime;

            // A fixed offset date wins over a period: the date is replaced outright and the period
            // is never read.
            if(_userOffsetDate != null)
            {
                // Without an offset time the current wall-clock hour and minute are kept. Seconds
                // and smaller units are dropped in both cases.
                var hour = localDateTime.Hour;
                var minutes = localDateTime.Minute;

                if(_userOffsetTime != null)
                {
                    hour = _userOffsetTime.Value.Hour;
                    minutes = _userOffsetTime.Value.Minute;
                }

                var overrideLocalDateTime = new LocalDateTime(_userOffsetDate.Value.Year, _userOffsetDate.Value.Month, _userOffsetDate.Value.Day, hour, minutes);

                // Leniency moves a skipped local time forward and maps an ambiguous one to the
                // earlier offset instead of throwing.
                return overrideLocalDateTime.InZoneLeniently(_userTimeZone).ToInstant() ; 
            }
            else if (_userOffsetPeriod != null)
            {
                // Years and months are added to the local value one at a time and then zeroed, so
                // only days and smaller units remain in the builder.
                var builder = _userOffsetPeriod.ToBuilder();

                if (builder.Years != 0)
                {
                    localDateTime = localDateTime.PlusYears(builder.Years);
                    builder.Years = 0;
                }

                // Month arithmetic clamps to the end of the month, so January 31 plus one month
                // gives the last day of February.
                if (builder.Months != 0)
                {
                    localDateTime = localDateTime.PlusMonths(builder.Months);
                    builder.Months = 0;
                }

                // The rest of the period is added to the local value, so a one-day offset moves
                // the wall clock by one calendar day even across a daylight-saving change.
                return localDateTime.Plus(builder.Build()).InZoneLeniently(_userTimeZone).ToInstant();
            }
            else
            {
                // With no offset, the clock's instant is returned unchanged, without the zone
                // round trip above.
                return _clock.GetCurrentInstant();
            }
        }

        public LocalDateTime GetLocalDateTime()
        {
            return GetCurrentInstant().InZone(_userTimeZone).LocalDateTime;
        }

        public LocalDate GetLocalDate()
        {
            return GetLocalDateTime().Date;
        }

        public LocalTime GetLocalTime()
        {
            return GetLocalDateTime().TimeOfDay;
        }

        public ZonedDateTime GetZonedDateTime()
        {
            return GetCurrentInstant().InZone(_userTimeZone);
        }

        //this is lenient to never throw a skipped local time error - takes a local time to correct time (eg does not exist local time - jumping over a timezone) and corrects it
        public Instant ToInstant(LocalDateTime local)
        {
            return local.InZone(_userTimeZone, Resolvers.LenientResolver).ToInstant(); 
        }

        public Instant ToInstant(LocalDate localDate)
        {
            // If midnight is skipped, AtStartOfDayInZone gives the earliest valid time of that
            // day.
            return localDate.AtStartOfDayInZone(_userTimeZone).ToInstant();
        }

        public LocalDateTime ToLocalDateTime(Instant instant)
        {
            return instant.InZone(_userTimeZone).LocalDateTime;
        }

        public Instant ToInstantAtStartOfDay(LocalDateTime local)
        {
            return ToInstantAtStartOfDay(local.Date);
        }

        public Instant ToInstantAtStartOfNextDay(LocalDateTime local)
        {
            return ToInstantAtStartOfNextDay(local.Date);
        }

        public Instant ToInstantAtStartOfDay(LocalDate local)
        {
            return local.AtStartOfDayInZone(_userTimeZone).ToInstant();
        }

        public Instant ToInstantAtStartOfNextDay(LocalDate local)
        {
            // Adding the day before converting keeps the result correct when the day is 23 or 25
            // hours long.
            return local.PlusDays(1).AtStartOfDayInZone(_userTimeZone).ToInstant();
        }

        public Instant ToInstantAtEndOfDay(LocalDate local)
        {
            // End of day is 23:59:59, resolved leniently, so anything after that second on the
            // date falls after the returned instant.
            return ToInstant(new LocalDateTime(local.Year, local.Month, local.Day, 23, 59, 59));
        }

        public IList<string> GetMonthNames()
        {
            return ConvertToOneBasedArray(_dateTimeFormat.AbbreviatedMonthNames);
        }

        public IList<string> GetMonthNamesLong()
        {
            return ConvertToOneBasedArray(_dateTimeFormat.MonthNames);
        }

        /// <summary>
        /// The culture arrays hold 13 entries. Inserting null at index 0 and dropping the last
        /// entry leaves the months at indexes 1 to 12, so list[3] is the third month's name.
        /// </summary>
        private IList<string> ConvertToOneBasedArray(string[] source)
        {
            var destination = source.ToList();
            
            destination.Insert(0, null);
            destination.RemoveAt(destination.Count - 1);
            return new ReadOnlyCollection<string>(destination);
        }
    }
}
