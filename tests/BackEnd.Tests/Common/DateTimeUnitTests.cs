/*
 * Checks DateTimeUnit rounding of TimeSpans and ToHumanReadable, which words a duration in the
 * units it is given.
 */
using System;
using Syrilix.Common;
using Xunit;

namespace BackEnd.Tests.Common
{
    public class DateTimeUnitTests
    {
        /// <summary>
        /// Exactly half a unit rounds down (1:30 gives 1:00, 12 hours gives whole days), while past
        /// half rounds up: 1:59:31 is 119.52 minutes and becomes 2:00:00.
        /// </summary>
        [Theory]
        [InlineData("minute", "00:01:45", "00:02:00")]
        [InlineData("minute", "00:01:30", "00:01:00")]
        [InlineData("minute", "00:01:30.600", "00:02:00")]
        [InlineData("minute", "01:59:31", "02:00:00")]
        [InlineData("hour", "03:29:59", "03:00:00")]
        [InlineData("day", "1.12:00:00", "1.00:00:00")]
        public void RoundGoesToTheNearestWholeUnitAndHalfRoundsDown(string unit, string value, string expected)
        {
            DateTimeUnit dateTimeUnit = unit == "minute" ? DateTimeUnit.Minute
                : unit == "hour" ? DateTimeUnit.Hour
                : unit == "day" ? DateTimeUnit.Day
                : null;

            Assert.Equal(TimeSpan.Parse(expected), dateTimeUnit.Round(TimeSpan.Parse(value)));
        }

        /// <summary>
        /// Under a minute reads as less than 1 minute, 1:40 rounds to 2 minutes, and with Hour as
        /// the largest unit 2 days 3 hours reads as 51 hours.
        /// </summary>
        [Theory]
        [InlineData("00:00:20", "less than 1 minute")]
        [InlineData("00:01:40", "2 minutes")]
        [InlineData("01:01:10", "1 hour and 1 minute")]
        [InlineData("2.03:00:00", "51 hours")]
        public void ToHumanReadableNamesTheRoundedUnits(string value, string expected)
        {
            Assert.Equal(expected, TimeSpan.Parse(value).ToHumanReadable(DateTimeUnit.Minute, DateTimeUnit.Hour));
        }
    }
}
