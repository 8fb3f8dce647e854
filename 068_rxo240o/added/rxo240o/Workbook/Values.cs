using System;
using System.Globalization;

namespace rxo240o {
	/// <summary>
	/// A date value read from a cell (kind 5): u(date) makes one; its text is yyyy-MM-dd.
	/// </summary>
	internal sealed class CellDate {
		public readonly DateTime Value;

		private CellDate(DateTime value) {
			Value = value.Date;
		}

		public static CellDate u(DateTime value) {
			return new CellDate(value);
		}

		public override string ToString() {
			return Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// A date and time value read from a cell (kind 6); its text is yyyy-MM-dd HH:mm:ss, with the
	/// milliseconds when there are any.
	/// </summary>
	internal sealed partial class CellDateTime {
		public readonly DateTime Value;

		public CellDateTime(DateTime value) {
			Value = value;
		}

		public override string ToString() {
			return Value.ToString(Value.Millisecond != 0 ? "yyyy-MM-dd HH:mm:ss.fff" : "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// A time of day read from a cell (kind 17): F(span) makes one from a span counted from
	/// DateTime.MinValue (as the serial conversion gives it); its text is HH:mm:ss.
	/// </summary>
	internal sealed class CellTime {
		public readonly TimeSpan Value;

		private CellTime(TimeSpan value) {
			Value = value;
		}

		public static CellTime F(TimeSpan span) {
			return new CellTime(new DateTime(span.Ticks).TimeOfDay);
		}

		public override string ToString() {
			return new DateTime(Value.Ticks).ToString(Value.Milliseconds != 0 ? "HH:mm:ss.fff" : "HH:mm:ss", CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// The names of the value kinds: b(kind) gives the data type name of a column of that kind.
	/// </summary>
	internal static class ValueKindNames {
		public static string b(int kind) {
			switch (kind) {
				case 3:
					return "bool";
				case 5:
					return "date";
				case 6:
					return "datetime";
				case 8:
					return "double";
				case 11:
					return "int";
				case 17:
					return "time";
				default:
					return "string";
			}
		}
	}

	/// <summary>
	/// A column that the row enumerator SheetRowEnumerator saw: k its internal name (the column letters), q() its value kind.
	/// </summary>
	internal sealed class SheetColumn {
		public string k;

		private readonly int kind;

		public SheetColumn(string name, int valueKind) {
			k = name;
			kind = valueKind;
		}

		public int q() {
			return kind;
		}
	}
}
