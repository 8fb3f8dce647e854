/*
 * Maps date-part names, either quoted words such as 'quarter' or sql_tsi_* keywords, to a
 * DatePartInfo that holds an SQL name, a date-part unit, a multiplier and an original name. The
 * static constructor fills one shared table once, and every key in it is lowercase. Resolve
 * lowercases its input before the lookup, so matching ignores case. When the lookup gives null,
 * Resolve builds an entry from the name itself.
 */
using System;
namespace PostgresDriver
{
	internal sealed class DatePartMap
	{
		/// <summary>
		/// Immutable record: the constructor sets the four fields, and the class exposes them only
		/// through getters.
		/// </summary>
		internal sealed class DatePartInfo
		{
			private string sqlName;

			private string datePart;

			private int multiplier;

			private string originalName;

			public string GetSqlName()
			{
				string name = this.sqlName;
				return name;
			}

			public string GetDatePart()
			{
				string part = datePart;
				return part;
			}

			public int GetMultiplier()
			{
				int value = multiplier;
				return value;
			}

			public string GetOriginalName()
			{
				string name = originalName;
				return name;
			}

			public DatePartInfo(string sqlName, string datePart, int multiplier, string originalName)
			{
				this.sqlName = sqlName;
				this.datePart = datePart;
				this.multiplier = multiplier;
				this.originalName = originalName;
			}
		}

		private static KeyValueMap<string, DatePartInfo> parts;

		static DatePartMap()
		{
			parts = new KeyValueMap<string, DatePartInfo>();
			// Both quarter entries pair the month unit with a multiplier of 3. They differ only in
			// the original name they keep.
			parts.Ak("'quarter'", new DatePartInfo("'quarter'", "month", 3, "'quarter'"));
			parts.Ak("'weekday'", new DatePartInfo("'dow'", "day", 1, "'day'"));
			parts.Ak("'dayofyear'", new DatePartInfo("'doy'", "day", 1, "'day'"));
			if (!DataAccessFactory.isRegistered)
			{
				parts.Ak("sql_tsi_frac_second", new DatePartInfo("'ms'", "ms", 1, "ms"));
			}
			else
			{
				parts.Ak("sql_tsi_frac_second", new DatePartInfo("'ms'", "ms", 1, "ms"));
			}
			parts.Ak("sql_tsi_second", new DatePartInfo("'second'", "second", 1, "second"));
			parts.Ak("sql_tsi_minute", new DatePartInfo("'minute'", "minute", 1, "minute"));
			parts.Ak("sql_tsi_hour", new DatePartInfo("'hour'", "hour", 1, "hour"));
			parts.Ak("sql_tsi_day", new DatePartInfo("'day'", "day", 1, "day"));
			parts.Ak("sql_tsi_week", new DatePartInfo("'week'", "week", 1, "week"));
			parts.Ak("sql_tsi_month", new DatePartInfo("'month'", "month", 1, "month"));
			parts.Ak("sql_tsi_quarter", new DatePartInfo("'quarter'", "month", 3, "month"));
			parts.Ak("sql_tsi_year", new DatePartInfo("'year'", "year", 1, "year"));
		}

		internal static DatePartInfo Resolve(string name)
		{
			DatePartInfo found = parts.a(name.ToLower());
			// Without a table entry the name stands for itself. For "'hour'", the SQL name and the
			// original name stay "'hour'", the date part is "hour" with the quotes removed, and
			// the multiplier is 1. A null name throws at ToLower.
			DatePartInfo result = ((found == null) ? new DatePartInfo(name, name.Replace("'", string.Empty), 1, name) : found);
			return result;
		}
	}
}
