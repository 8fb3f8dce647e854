using System;
using System.Data;
using System.Globalization;
using EvdeFen.Sql;

namespace System.Data.CData.Reckon {
	/// <summary>
	/// The base of the provider's SQL functions: name, result type and argument counts; Evaluate is each function's.
	/// </summary>
	internal abstract class StaticFunction : IFunction {
		private readonly string name;
		private readonly DbType returnType;
		private readonly int minArgs;
		private readonly int maxArgs;

		protected StaticFunction(string name, DbType returnType, int minArgs, int maxArgs) {
			this.name = name;
			this.returnType = returnType;
			this.minArgs = minArgs;
			this.maxArgs = maxArgs;
		}

		public abstract object Evaluate(FunctionEvaluationContext c, object[] parameters);

		public IFunctionArg Prepare(IFunctionArg[] args) { return null; }
		public string GetName() { return name; }
		public int GetReturnDataType() { return (int)returnType; }
		public int GetMaxArgs() { return maxArgs; }
		public int GetMinArgs() { return minArgs; }
		public bool IsServerSideFunction() { return false; }
		public bool IsAggregateFunction() { return false; }
		public bool IsPreEvaluatable() { return true; }

		/// <summary>
		/// Refuses a call without its argument list.
		/// </summary>
		protected void CheckArgumentsIsNull(object[] parameters) {
			if(parameters == null) {
				throw ExceptionHelper.Create("Function", "The function {0} was called without its arguments.", new object[] { name });
			}
		}

		protected static bool IsNull(object value) { return value == null || value is DBNull; }

		/// <summary>
		/// A double result; not-a-number and infinities come back as null.
		/// </summary>
		protected object DoubleValue(double value) {
			return double.IsNaN(value) || double.IsInfinity(value) ? null : (object)value;
		}
	}

	/// <summary>
	/// GETDATE: the local date and time now.
	/// </summary>
	internal class FunctionGETDATE : StaticFunction {
		public FunctionGETDATE() : base("GETDATE", DbType.DateTime, 0, 0) {
		}

		public override object Evaluate(FunctionEvaluationContext c, object[] parameters) {
			return DateTime.Now;
		}
	}

	/// <summary>
	/// Argument values as text, numbers and dates (the default for a null or unreadable value).
	/// </summary>
	internal static class ValueConverter {
		public static string GetValueAsString(object value, string nullValue) {
			if(value == null || value is DBNull) {
				return nullValue;
			}
			if(value is DateTime) {
				return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			}
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public static int GetValueAsInt(object value, int nullValue) {
			double d = GetValueAsDouble(value, double.NaN);
			return double.IsNaN(d) ? nullValue : (int)d;
		}

		public static double GetValueAsDouble(object value, double nullValue) {
			double d;
			return double.TryParse(GetValueAsString(value, null), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : nullValue;
		}

		public static MIRORELDateTime GetValueAsMIRORELDateTime(object value, MIRORELDateTime nullValue) {
			if(value is DateTime) {
				return new MIRORELDateTime((DateTime)value);
			}
			DateTime d;
			return DateTime.TryParse(GetValueAsString(value, null), CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? new MIRORELDateTime(d) : nullValue;
		}
	}

	internal static class StringHelper {
		public static bool EqualString(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
		public static bool IsEmptyString(string value) { return string.IsNullOrEmpty(value); }
		public static string TrimEnd(string value) { return value == null ? null : value.TrimEnd(); }
		public static string[] Split(string value, char separator) { return value.Split(separator); }
	}

	/// <summary>
	/// The errors of the functions: a source and a message (a format with its values).
	/// </summary>
	internal static class ExceptionHelper {
		public static Exception Create(string source, string message) { return new QbException(source, message); }

		public static Exception Create(string source, string format, object[] args) {
			return new QbException(source, string.Format(CultureInfo.InvariantCulture, format, args));
		}

		public static string GetSentence(string text) { return text; }

		private class QbException : bao220o.QbException {
			public QbException(string source, string message) : base("500", source + ": " + message) { }
		}
	}

	/// <summary>
	/// A date and time of the functions.
	/// </summary>
	internal class MIRORELDateTime {
		private readonly DateTime value;

		public MIRORELDateTime() : this(DateTime.MinValue) { }
		public MIRORELDateTime(DateTime value) { this.value = value; }
		public MIRORELDateTime(int year, int month, int day, int hour, int minute, int second) : this(new DateTime(year, month, day, hour, minute, second)) { }

		public static MIRORELDateTime CreateFromString(string text, string format) {
			return new MIRORELDateTime(DateTime.ParseExact(text, format, CultureInfo.InvariantCulture));
		}

		public static MIRORELDateTime GetUTCNow() { return new MIRORELDateTime(DateTime.UtcNow); }

		public int GetYear() { return value.Year; }
		public int GetSecond() { return value.Second; }
		public DateTime ToDate() { return value; }

		/// <summary>
		/// Whole days from another date to this one.
		/// </summary>
		public double DaysDifference(MIRORELDateTime other, int unit) { return Math.Floor((value.Date - other.value.Date).TotalDays); }

		public override string ToString() { return value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
	}
}
