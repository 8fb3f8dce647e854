/*
 * Checks how LicenseExpirationInfo turns an expiration time into a message, an urgency flag and a
 * warning date. Each case calls its Create factory, either with a time relative to now or with a
 * fixed date.
 */
using System;
using Syrilix.Data.Synchronization.UI;
using Xunit;

namespace BackEnd.Tests.UI
{
    public class LicenseExpirationInfoTests
    {
        [Theory]
        [InlineData(30.5, "License will expire in 30 days.", false)]
        [InlineData(14.5, "License will expire in 14 days.", false)]
        [InlineData(13.9, "License will expire in 13 days.", true)]
        [InlineData(0.5, "License will expire today.", true)]
        [InlineData(-1, "", false)]   // already expired
        public void The_message_counts_whole_days_and_is_urgent_under_two_weeks(double daysLeft, string message, bool urgent)
        {
            // Fractional day counts keep each case away from whole-day edges. 13.9 days left reads
            // as 13 days and is urgent, while 14.5 reads as 14 and is not, so the message
            // truncates and urgency begins below fourteen days.
            var info = LicenseExpirationInfo.Create(DateTime.Now.AddDays(daysLeft));

            Assert.Equal(message, info.Message);
            Assert.Equal(urgent, info.IsUrgent);
        }

        [Fact]
        public void No_expiry_gives_no_message_and_the_warning_starts_a_week_before()
        {
            // DateTime.MaxValue counts as no expiry, so no message is produced.
            Assert.Equal(string.Empty, LicenseExpirationInfo.Create(DateTime.MaxValue).Message);

            var expiration = new DateTime(2030, 5, 20, 8, 30, 0);
            // The warning date is exactly seven days before the expiration, with the same time of
            // day. A null expiration gives no warning date at all.
            var info = LicenseExpirationInfo.Create((DateTime?)expiration);
            Assert.Equal(new DateTime(2030, 5, 13, 8, 30, 0), info.ExpirationWarnDate);
            Assert.Null(LicenseExpirationInfo.Create((DateTime?)null).ExpirationWarnDate);
        }
    }
}
