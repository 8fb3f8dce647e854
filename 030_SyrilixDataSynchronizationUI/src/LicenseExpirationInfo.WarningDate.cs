/*
 * Pairs a license expiration date with a warning date seven days earlier. Instances come only from
 * Create, because the constructor is private.
 */
using System;

namespace Syrilix.Data.Synchronization.UI
{
    public partial class LicenseExpirationInfo
    {
        private LicenseExpirationInfo(DateTime? expirationDate, DateTime? expirationWarnDate) 
        {   
            ExpirationDate = expirationDate;
            ExpirationWarnDate = expirationWarnDate;
        }
     
        public DateTime? ExpirationDate { get; }

        public DateTime? ExpirationWarnDate { get; }

        public static LicenseExpirationInfo Create(DateTime? expirationDate)
        {
            // Without an expiration date, neither date is set.
            if (!expirationDate.HasValue) return new LicenseExpirationInfo(null, null);

            var expirationWarnDate = CalculateWarnDate(expirationDate.Value);

            return new LicenseExpirationInfo(expirationDate, expirationWarnDate);
        }

        private static DateTime? CalculateWarnDate(DateTime dateTime)
        {
            // An expiration at noon on the 10th gives a warning at noon on the 3rd.
            return dateTime - PeriodUntilWarning;
        }

        /// <summary>
        /// Seven days, with zero hours, minutes and seconds.
        /// </summary>
        private static TimeSpan PeriodUntilWarning = new TimeSpan(7, 0, 0, 0);
    }
}
