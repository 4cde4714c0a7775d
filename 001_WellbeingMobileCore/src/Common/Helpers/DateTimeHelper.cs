/*
 * Converts between DateTime values and the colon-separated time strings used for cloud data, and
 * formats times for the current culture. It also maps DayOfWeek values to sort positions, the next
 * day and localization keys. Parsing returns DateTime.MinValue instead of throwing when input is
 * blank, has fewer than two parts, or gives an out-of-range time. Lists of day names are parsed
 * and compared without regard to order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.Common.Helpers
{
    public static class DateTimeHelper
    {
        public static string ToTimeString(this DateTime aDate) =>
            aDate.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern, CultureInfo.CurrentCulture);

        /// <summary>
        /// The fixed date only carries the time, since ToTimeString prints just the time part;
        /// out-of-range hours or minutes throw here because nothing catches them.
        /// </summary>
        public static string GetString(int hours, int minutes) => new DateTime(2000, 1, 1, hours, minutes, 0).ToTimeString();

        public static int GetDayOfWeekSortIndex(this DayOfWeek dayOfWeek)
        {
            // Gives the culture's first day index 0, and the +7 keeps the value non-negative
            // before the modulo. For example, with Monday (1) first, Sunday (0) gives (0 - 1 + 7)
            // % 7 = 6, so it sorts last.
            int dow = ((int)dayOfWeek - (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek + 7) % 7;
            return dow;
        }

        public static string ToShortTimeCloudString(this DateTime dt)
        {
            // Always a 24-hour, zero-padded form whatever the culture, so 9:05 PM becomes "21:05";
            // seconds are dropped.
            return dt.TimeOfDay.Hours.ToString().PadLeft(2, '0') + ":" + dt.TimeOfDay.Minutes.ToString().PadLeft(2, '0');
        }

        public static DateTime ToDateTimeFromCloudString(string timeString)
        {
            if (string.IsNullOrWhiteSpace(timeString))
                return DateTime.MinValue;

            string[] components = timeString.Split(':');
            if (components.Length < 2)
                return DateTime.MinValue;

            var dateTime = DateTime.MinValue;
            try
            {
                // The date is today's and only the time comes from the string. Seconds are read
                // only when there are exactly three parts. An invalid time such as "25:00" is
                // caught, leaving MinValue.
                dateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
                    StringHelper.ToInt32(components[0]), StringHelper.ToInt32(components[1]), components.Length == 3 ? StringHelper.ToInt32(components[2]) : 0);
            }
            catch (ArgumentOutOfRangeException) { }

            return dateTime;
        }

        public static DateTime ToDateTimeFromCloudString(string dayString, string timeString)
        {
            if (string.IsNullOrWhiteSpace(dayString) || string.IsNullOrWhiteSpace(timeString))
                return DateTime.MinValue;

            if (Enum.TryParse(dayString, out DayOfWeek day))
            {
                string[] components = timeString.Split(':');
                if (components.Length < 2)
                    return DateTime.MinValue;

                var dateTime = DateTime.MinValue;
                try
                {
                    // The day of the month is the DayOfWeek number plus one, in the current month.
                    // For example, "Monday" with "08:30" gives the 2nd at 08:30 and "Sunday" gives
                    // the 1st.
                    dateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, (int)day + 1,
                                        StringHelper.ToInt32(components[0]), StringHelper.ToInt32(components[1]),
                                        components.Length == 3 ? StringHelper.ToInt32(components[2]) : 0);
                }
                catch (ArgumentOutOfRangeException) { }

                return dateTime;
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Values outside the enum fall back to Monday.
        /// </summary>
        public static DayOfWeek GetNextDay(DayOfWeek day) =>
            day switch
            {
                DayOfWeek.Monday => DayOfWeek.Tuesday,
                DayOfWeek.Tuesday => DayOfWeek.Wednesday,
                DayOfWeek.Wednesday => DayOfWeek.Thursday,
                DayOfWeek.Thursday => DayOfWeek.Friday,
                DayOfWeek.Friday => DayOfWeek.Saturday,
                DayOfWeek.Saturday => DayOfWeek.Sunday,
                DayOfWeek.Sunday => DayOfWeek.Monday,
                _ => DayOfWeek.Monday,
            };

        /// <summary>
        /// Keys are numbered Monday = 1 to Sunday = 7, unlike DayOfWeek where Sunday is 0.
        /// Undefined values map to key 1.
        /// </summary>
        public static StringKey GetDayOfWeekStringKey(DayOfWeek day) =>
            day switch
            {
                DayOfWeek.Monday => StringKey.WeekdayLong1,
                DayOfWeek.Tuesday => StringKey.WeekdayLong2,
                DayOfWeek.Wednesday => StringKey.WeekdayLong3,
                DayOfWeek.Thursday => StringKey.WeekdayLong4,
                DayOfWeek.Friday => StringKey.WeekdayLong5,
                DayOfWeek.Saturday => StringKey.WeekdayLong6,
                DayOfWeek.Sunday => StringKey.WeekdayLong7,
                _ => StringKey.WeekdayLong1,
            };

        public static StringKey GetShortDayOfWeekStringKey(DayOfWeek day) =>
            day switch
            {
                DayOfWeek.Monday => StringKey.WeekdayShort1,
                DayOfWeek.Tuesday => StringKey.WeekdayShort2,
                DayOfWeek.Wednesday => StringKey.WeekdayShort3,
                DayOfWeek.Thursday => StringKey.WeekdayShort4,
                DayOfWeek.Friday => StringKey.WeekdayShort5,
                DayOfWeek.Saturday => StringKey.WeekdayShort6,
                DayOfWeek.Sunday => StringKey.WeekdayShort7,
                _ => StringKey.WeekdayShort1,
            };

        /// <summary>
        /// This is a lazy iterator, so the null check and parsing run only when the result is
        /// enumerated. Blank or unparsable names are skipped silently and duplicates are kept.
        /// </summary>
        public static IEnumerable<DayOfWeek> ParseDays(List<string> weekDays)
        {
            if (weekDays == null)
                yield break;

            foreach (string weekday in weekDays)
            {
                if (string.IsNullOrWhiteSpace(weekday))
                    continue;

                if (Enum.TryParse(weekday, out DayOfWeek day))
                {
                    yield return day;
                }
            }
        }

        public static bool AreDaysTheSame(IEnumerable<DayOfWeek> days1, IEnumerable<DayOfWeek> days2)
        {
            if (days1 == null && days2 == null)
                return true;

            if (days1 == null || days2 == null)
                return false;

            // Sorting both sides makes order irrelevant, but counts still matter: {Mon, Mon}
            // differs from {Mon}.
            return days1.OrderBy(t => t).SequenceEqual(days2.OrderBy(t => t));
        }

    }
}
