using System;

namespace Syrilix.Data.Synchronization.UI
{
	public partial class LicenseExpirationInfo
	{
		public string Message { get; }
		public bool IsUrgent { get; }

		private LicenseExpirationInfo(string message, bool isUrgent) {
			Message = message;
			IsUrgent = isUrgent;
		}

		public static LicenseExpirationInfo Create(DateTime expiration) {
			var now = DateTime.Now;
			// An expiration in the past, or DateTime.MaxValue as "never", produces an empty,
			// non-urgent message.
			if(expiration < now || expiration == DateTime.MaxValue) {
				return new LicenseExpirationInfo(String.Empty, false);
			}
			var timeSpan = (expiration - now);
			// With 3.7 days left the text is "in 3 days"; with under one day it is "today".
			var days = timeSpan.TotalDays < 1 ? "today" : String.Format("in {0:F0} days", Math.Floor(timeSpan.TotalDays));
			var message = "License will expire " + days + ".";
			// Fewer than 14 days left marks the message as urgent.
			var urgent = timeSpan.TotalDays < 14;
			return new LicenseExpirationInfo(message, urgent);
		}
	}
}
