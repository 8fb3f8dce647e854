/*
 * Evaluation helpers for the SQL engine's aggregates: a single shared null value, add, subtract
 * and divide on boxed values, the aggregate and window function names, an assertion, default
 * column aliases, and size lookups by data-type number. Arithmetic reads each operand's raw object
 * through GetValue and returns NullValue.Instance when any operand is null, so callers get one
 * null result shape. It chooses decimal or double arithmetic from the operands' System.TypeCode,
 * and it narrows whole results back to long.
 */
using System;
using EvdeFen.Sql;

namespace ActiveDirectoryProvider.Settings {
	/// <summary>The null value (Instance, X: the same one).</summary>
	internal static class NullValue {
		/// <summary>
		/// The one null value returned by every arithmetic method here when an operand's raw value
		/// is null.
		/// </summary>
		internal static readonly IValue Instance = new ValueBase(null, 0, null);

		/// <summary>
		/// Holds the same reference as Instance, not a second null value.
		/// </summary>
		internal static readonly IValue X = Instance;
	}

	/// <summary>Arithmetic on values as the aggregates use it: numbers as decimal when both are whole or decimal, else
	/// as double; TypeCodes gives the System.TypeCode numbers values report.</summary>
	internal static class Arithmetic {
		/// <summary>
		/// Mirrors the System.TypeCode members used for numbers; ToCode turns one into its integer,
		/// e.g. TypeCode.Int32 gives 9 and TypeCode.Decimal gives 15.
		/// </summary>
		internal static class TypeCodes {
			internal static readonly TypeCode Byte = TypeCode.Byte;
			internal static readonly TypeCode Int16 = TypeCode.Int16;
			internal static readonly TypeCode Int32 = TypeCode.Int32;
			internal static readonly TypeCode Int64 = TypeCode.Int64;
			internal static readonly TypeCode Single = TypeCode.Single;
			internal static readonly TypeCode Double = TypeCode.Double;
			internal static readonly TypeCode Decimal = TypeCode.Decimal;
		}

		internal static int ToCode(this TypeCode code) {
			return (int)code;
		}

		/// <summary>
		/// True for decimal and for every integer type from SByte to UInt64 (type codes 5 to 12);
		/// float, double, char and boolean are not exact. Apply checks for null before calling
		/// this.
		/// </summary>
		private static bool Exact(object value) {
			TypeCode code = Convert.GetTypeCode(value);
			return code == TypeCode.Decimal || (code >= TypeCode.SByte && code <= TypeCode.UInt64);
		}

		/// <summary>
		/// The result depends on the operand types. Two integers give a long when the result is
		/// whole and fits, e.g. int 2 + long 3 gives decimal 5 and then long 5. When either operand
		/// is a decimal the result stays decimal, e.g. 2.5m + 1 gives 3.5m. Any float or double
		/// operand gives a double, e.g. 1.5f + 2 gives 3.5. long.MaxValue + 1 is outside long's
		/// range, so it comes back as a decimal.
		/// </summary>
		private static IValue Apply(object a, object b, Func<decimal, decimal, decimal> exact, Func<double, double, double> inexact) {
			if (a == null || b == null) {
				return NullValue.Instance;
			}
			if (Exact(a) && Exact(b)) {
				decimal result = exact(Convert.ToDecimal(a), Convert.ToDecimal(b));
				if (Convert.GetTypeCode(a) != TypeCode.Decimal && Convert.GetTypeCode(b) != TypeCode.Decimal && result == decimal.Truncate(result) && result >= long.MinValue && result <= long.MaxValue) {
					return new ValueBase((long)result);
				}
				return new ValueBase(result);
			}
			return new ValueBase(inexact(Convert.ToDouble(a), Convert.ToDouble(b)));
		}

		internal static IValue Add(IValue a, IValue b, IRowContext context) {
			return Apply(a.GetValue(), b.GetValue(), (x, y) => x + y, (x, y) => x + y);
		}

		internal static IValue Subtract(IValue a, IValue b, IRowContext context) {
			return Apply(a.GetValue(), b.GetValue(), (x, y) => x - y, (x, y) => x - y);
		}

		/// <summary>a / count, as a decimal or double (never a whole-number division).</summary>
		internal static IValue Divide(IValue a, long count) {
			object value = a.GetValue();
			if (value == null) {
				return NullValue.Instance;
			}
			return Exact(value) ? new ValueBase(Convert.ToDecimal(value) / count) : new ValueBase(Convert.ToDouble(value) / count);
		}
	}

	/// <summary>The names of the aggregate and window functions.</summary>
	internal static class FunctionNames {
		internal const string Count = "COUNT";
		internal const string CountBig = "COUNT_BIG";
		internal const string Avg = "AVG";
		internal const string Var = "VAR";
		internal const string VarP = "VARP";
		internal const string StDev = "STDEV";
		internal const string StDevP = "STDEVP";
		internal const string Min = "MIN";
		internal const string Max = "MAX";
		internal const string Sum = "SUM";
		internal const string Median = "MEDIAN";
		internal const string FirstValue = "FIRST_VALUE";
		internal const string LastValue = "LAST_VALUE";
		internal const string Lag = "LAG";
		internal const string Lead = "LEAD";
		internal const string Ntile = "NTILE";
		internal const string PercentRank = "PERCENT_RANK";
	}

	internal static class Assert {
		/// <summary>
		/// Throws InvalidOperationException when the condition is false, and does nothing
		/// otherwise.
		/// </summary>
		internal static void IsTrue(bool condition) {
			if (!condition) {
				throw new InvalidOperationException("Assertion failed.");
			}
		}
	}

	/// <summary>The alias a formula column gets when none is written: its text.</summary>
	internal static class AliasBuilder {
		/// <summary>
		/// Uses the written alias when the column has one, and otherwise uses the column's own
		/// name.
		/// </summary>
		internal static string BuildAlias(SqlFormulaColumn column) {
			return column.HasAlias() ? column.GetAlias() : column.GetColumnName();
		}
	}

	/// <summary>The sizes of the engine's data types (1 binary, 3 boolean, 5 date, 6 datetime, 7 decimal, 8 double,
	/// 9 guid, 11 int, 12 long, 16 string, 17 time).</summary>
	internal static class SqlTypeMapper {
		/// <summary>
		/// Types not listed here, including 1 (binary) and 16 (string), get 2000.
		/// </summary>
		internal static int GetColumnSize(int dataType) {
			switch (dataType) {
				case 3: return 1;
				case 5: return 10;
				case 6: return 23;
				case 7: return 38;
				case 8: return 15;
				case 9: return 36;
				case 11: return 10;
				case 12: return 19;
				case 17: return 12;
			}
			return 2000;
		}

		/// <summary>
		/// Only decimal, double, int and long report a precision, equal to their column size (38,
		/// 15, 10 and 19); every other type reports 0.
		/// </summary>
		internal static int GetPrecision(int dataType) {
			return dataType == 7 || dataType == 8 || dataType == 11 || dataType == 12 ? GetColumnSize(dataType) : 0;
		}

		/// <summary>
		/// Decimal and double add 2 to the given size, e.g. a decimal of size 38 displays as 40;
		/// other types display at their size.
		/// </summary>
		internal static int GetDisplaySize(int dataType, int size) {
			return dataType == 7 || dataType == 8 ? size + 2 : size;
		}
	}
}
