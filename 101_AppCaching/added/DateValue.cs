using System;
using System.Globalization;
using EvdeFen.Sql;

namespace App.Caching
{
	/// <summary>
	/// A date-time value of a statement or a stored record, written back in a given format (LW).
	/// </summary>
	internal class DateValue
	{
		private readonly DateTime value;

		public DateValue(DateTime value)
		{
			this.value = value;
		}

		/// <summary>
		/// Reads text as a date-time, in the invariant culture when invariant is set; with toLocal a time with a
		/// zone becomes local time, else it is kept as written.
		/// </summary>
		public static DateValue G(string text, bool toLocal, bool invariant)
		{
			CultureInfo culture = invariant ? CultureInfo.InvariantCulture : CultureInfo.CurrentCulture;
			DateTimeStyles styles = toLocal ? DateTimeStyles.AssumeLocal : DateTimeStyles.RoundtripKind;
			return new DateValue(DateTime.Parse(text.Trim(), culture, styles));
		}

		/// <summary>The value in the format (invariant culture).</summary>
		public string LW(string format)
		{
			return value.ToString(format, CultureInfo.InvariantCulture);
		}
	}

	internal static class SqlValueExtensions
	{
		/// <summary>The value as a DateValue (text read in culture), or nullValue when it is NULL.</summary>
		public static DateValue GetValueAsDate(this SqlValue sqlValue, DateValue nullValue, CultureInfo culture)
		{
			object date = sqlValue.GetValueAsDate(null);
			if (date is DateTime)
			{
				return new DateValue((DateTime) date);
			}
			string text = sqlValue.GetValueAsString(null);
			return text == null ? nullValue : new DateValue(DateTime.Parse(text.Trim(), culture));
		}
	}
}
