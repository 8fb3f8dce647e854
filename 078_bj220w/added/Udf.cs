using System;
using System.Globalization;

namespace evdefen.jira.udf {
    /// <summary>
    /// A date and time that the part's date functions change in place (AddX) and read by part; diff gives the
    /// whole days (0), hours (1), minutes (2), seconds (3) or milliseconds (4) from another one to this one.
    /// </summary>
    internal sealed class DateAndTime {
        private DateTime value;

        private DateAndTime(DateTime value) {
            this.value = value;
        }

        public DateAndTime(int year, int month, int day) : this(new DateTime(year, month, day)) {
        }

        public static DateAndTime Now() {
            return new DateAndTime(DateTime.Now);
        }

        public static DateAndTime Parse(string text) {
            return new DateAndTime(DateTime.Parse(text, CultureInfo.InvariantCulture));
        }

        public void AddYears(int count) { value = value.AddYears(count); }
        public void AddMonths(int count) { value = value.AddMonths(count); }
        public void AddDays(int count) { value = value.AddDays(count); }
        public void AddHours(int count) { value = value.AddHours(count); }
        public void AddMinutes(int count) { value = value.AddMinutes(count); }
        public void AddSeconds(int count) { value = value.AddSeconds(count); }
        public void AddMilliseconds(int count) { value = value.AddMilliseconds(count); }

        public int Year() { return value.Year; }
        public int Month() { return value.Month; }
        public int Day() { return value.Day; }
        public int DayOfYear() { return value.DayOfYear; }
        public int Hour() { return value.Hour; }
        public int Minute() { return value.Minute; }
        public int Second() { return value.Second; }
        public int Millisecond() { return value.Millisecond; }

        public DateTime ToUniversalTime() {
            return value.ToUniversalTime();
        }

        public string ToDateString() {
            return value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public long diff(DateAndTime start, int unit) {
            TimeSpan span = value - start.value;
            switch (unit) {
                case 0: return (long)span.TotalDays;
                case 1: return (long)span.TotalHours;
                case 2: return (long)span.TotalMinutes;
                case 3: return (long)span.TotalSeconds;
                default: return (long)span.TotalMilliseconds;
            }
        }

        public string ToString(string format) {
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        public override string ToString() {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}

namespace EvdeFen.ADO.UsingJIRA {
    /// <summary>The settings of a request (names without regard to case): Get gives null for one not set.</summary>
    internal sealed class PropertyBag {
        private readonly global::KeyValueMap<string, string> values = new global::KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);

        public string Get(string name) {
            return values.Get(name);
        }

        public void Set(string name, string value) {
            values.Put(name, value);
        }

        /// <summary>Copies the settings into another bag (over the ones it has, or only where it has none).</summary>
        public void CopyTo(PropertyBag target, bool overwrite) {
            foreach (System.Collections.Generic.KeyValuePair<string, string> entry in values) {
                if (overwrite || target.Get(entry.Key) == null) {
                    target.Set(entry.Key, entry.Value);
                }
            }
        }
    }

    /// <summary>Where a command records the rows it changed: their count and the rows, on the server connection.</summary>
    internal static class ResultInfo {
        public static void SetRowsAffected(ServerConnection connection, int count) {
            connection.SetObject("RowsAffected", count);
        }

        public static void SetAffectedRows(ServerConnection connection, ValueList<object> rows) {
            connection.SetObject("AffectedRows", rows);
        }
    }
}
