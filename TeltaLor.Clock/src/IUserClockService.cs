/*
 * Contract for a per-user clock that reports the current moment in the user's time zone, converts
 * between instants and local dates or times in that zone, and supplies localized month names.
 * UserClockService is the implementation shown, and the formatting extensions depend on it.
 */
using System.Collections.Generic;
using NodaTime;

namespace TeltaLor.Clock
{
    public interface IUserClockService
    {
        DateTimeZone GetTimezone();
        Instant GetCurrentInstant();
        LocalDateTime GetLocalDateTime();
        LocalDate GetLocalDate();
        LocalTime GetLocalTime();
        ZonedDateTime GetZonedDateTime();
        Instant ToInstant(LocalDateTime local);
        Instant ToInstant(LocalDate localDate);
        LocalDateTime ToLocalDateTime(Instant instant);
        Instant ToInstantAtStartOfDay(LocalDateTime local);
        Instant ToInstantAtStartOfNextDay(LocalDateTime local);
        Instant ToInstantAtStartOfDay(LocalDate local);
        Instant ToInstantAtStartOfNextDay(LocalDate local);
        Instant ToInstantAtEndOfDay(LocalDate local);
        /// <summary>
        /// These lists are one-based: index 0 is null and indexes 1 to 12 hold the months.
        /// </summary>
        IList<string> GetMonthNames();
        IList<string> GetMonthNamesLong();
    }
}
