using System;

namespace Syrilix.Common
{
    /// <summary>
    /// Provides extensions for the <see cref="DateTime" /> class.
    /// </summary>
    internal static class DateTimeExtender
    {
        /// <summary>
        /// Converts this instance of type <see cref="DateTime" /> into a human-readable <see cref="string" /> value that states "today", "yesterday", "tomorrow" or "on ..." instead of the date.
        /// </summary>
        /// <param name="value">The <see cref="DateTime" /> instance.</param>
        /// <returns>
        /// A human-readable <see cref="string" /> representation of the instance.
        /// </returns>
        public static string ToHumanReadableDate(this DateTime value)
        {
            // DateTime.MinValue acts as "never set" and is checked first, so it never reaches the
            // "on" text.
            if (value.Date == DateTime.MinValue)
            {
                return Syrilix_Common_Texts.NeverText;
            }

            // Compared with local time, so a UTC value near midnight can fall on the wrong day;
            // DateTime.Now is read anew for each comparison.
            if (value.Date == DateTime.Now.Date)
            {
                return Syrilix_Common_Texts.TodayText;
            }

            if (value.Date == DateTime.Now.AddDays(-1).Date)
            {
                return Syrilix_Common_Texts.YesterdayText;
            }

            if (value.Date == DateTime.Now.AddDays(+1).Date)
            {
                return Syrilix_Common_Texts.TomorrowText;
            }

            // Dates beyond yesterday and tomorrow use the long date format of the current culture.
            return Syrilix_Common_Texts.OnText + value.ToLongDateString();
        }

        /// <summary>
        /// Converts this instance of type <see cref="DateTime" /> into a human-readable <see cref="string" /> value that states "today", "yesterday", "tomorrow" or "on ..." instead of the date.
        /// </summary>
        /// <param name="value">The <see cref="DateTime" /> instance.</param>
        /// <returns>
        /// A human-readable <see cref="string" /> representation of the instance.
        /// </returns>
        public static string ToHumanReadableDateTime(this DateTime value)
        {
            string dateString = ToHumanReadableDate(value);

            // A "never" value gets no time part; for all others the format text receives the date
            // phrase and the long time string.
            return dateString == Syrilix_Common_Texts.NeverText ? dateString : string.Format(Syrilix_Common_Texts.AtText, dateString, value.ToLongTimeString());
        }
    }
}
