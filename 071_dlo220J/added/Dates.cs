using System;
using System.Globalization;

namespace dlo220J {
	/// <summary>
	/// A date, time or date-time value of the provider: C parses a text into it, Wc writes it in a format, o moves it
	/// by days; its kind (dc, Cs) is 0 for a date-time, 1 for a date, 2 for a time; dN is its DateTime and dv, dy,
	/// dk, dm its hour, minute, second and millisecond.
	/// </summary>
	internal sealed class DateTimeValue {
		private static readonly string[] TimeFormats = { "HH:mm:ss.FFFFFFF", "HH:mm:ss", "HH:mm", "h:mm tt", "h:mm:ss tt" };
		private DateTime value;
		private int kind;

		public DateTimeValue() : this(DateTime.Now) {
		}

		public DateTimeValue(DateTime value) {
			this.value = value;
		}

		/// <summary>A text as a value (null when it is not a date or time).</summary>
		public static DateTimeValue Parse(string text) {
			DateTime parsed;
			if(DateTime.TryParseExact(text, TimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault, out parsed)) {
				DateTimeValue time = new DateTimeValue(parsed);
				time.kind = 2;
				return time;
			}
			if(DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out parsed)) {
				DateTimeValue date = new DateTimeValue(parsed);
				date.kind = parsed.TimeOfDay == TimeSpan.Zero && text.IndexOf(':') < 0 ? 1 : 0;
				return date;
			}
			return null;
		}

		/// <summary>A text as a value; a text that is no date fails (the two flags change nothing here).</summary>
		public static DateTimeValue J(string text, bool first, bool second) {
			DateTimeValue parsed = Parse(text);
			if(parsed == null) {
				throw new ProviderException("", "'" + text + "' is not a valid date.");
			}
			return parsed;
		}

		/// <summary>Takes the value a text gives.</summary>
		public DateTimeValue C(string text) {
			DateTimeValue parsed = J(text, false, true);
			value = parsed.value;
			kind = parsed.kind;
			return this;
		}

		public string Wc(string format) {
			return value.ToString(format, CultureInfo.InvariantCulture);
		}

		public void o(int days) {
			value = value.AddDays(days);
		}

		public int dc() {
			return kind;
		}

		public void Cs(int newKind) {
			kind = newKind;
		}

		public DateTime dN() {
			return kind == 1 ? value.Date : value;
		}

		public int dv() {
			return value.Hour;
		}

		public int dy() {
			return value.Minute;
		}

		public int dk() {
			return value.Second;
		}

		public int dm() {
			return value.Millisecond;
		}
	}

	/// <summary>A time of day (p makes one); WS orders two.</summary>
	internal sealed class TimeOfDayValue {
		private readonly TimeSpan time;

		private TimeOfDayValue(TimeSpan time) {
			this.time = time;
		}

		public static TimeOfDayValue p(int hour, int minute, int second, int millisecond) {
			return new TimeOfDayValue(new TimeSpan(0, hour, minute, second, millisecond));
		}

		public int WS(TimeOfDayValue other) {
			return time.CompareTo(other.time);
		}

		public override bool Equals(object other) {
			return other is TimeOfDayValue && ((TimeOfDayValue)other).time == time;
		}

		public override int GetHashCode() {
			return time.GetHashCode();
		}

		public override string ToString() {
			return time.ToString("c", CultureInfo.InvariantCulture);
		}
	}
}
