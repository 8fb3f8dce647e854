using System;
using System.Globalization;

namespace EvdeFen.Reckon {
	/// <summary>
	/// The errors of the Reckon actions: a code and a message format with its values.
	/// </summary>
	internal static class ErrorUtil {
		public static Exception CreateException(string code, string format, object[] args) {
			return new bao220o.QbException(code, string.Format(CultureInfo.InvariantCulture, format, args));
		}
	}
}

namespace EvdeFen.Interop.Reckon {
	/// <summary>
	/// The errors of the Reckon queries: a code and a message (a format with its value).
	/// </summary>
	internal static class ProviderErrors {
		public static Exception Create(string code, string message) {
			return new bao220o.QbException(code, message);
		}

		public static Exception Create(string code, string format, string value) {
			return new bao220o.QbException(code, string.Format(CultureInfo.InvariantCulture, format, value));
		}
	}
}

namespace EvdeFen.Interop.Reckon {
	/// <summary>
	/// Text helpers of the queries and formatters.
	/// </summary>
	internal static class Utilities {
		public static bool IsNullOrEmpty(string value) { return string.IsNullOrEmpty(value); }
		public static string GetName(object value) { return value.GetType().Name; }
		public static string Convert(int value) { return value.ToString(CultureInfo.InvariantCulture); }

		/// <summary>
		/// The parts of a text between separators (empty parts only when asked).
		/// </summary>
		public static string[] Split(string value, bool keepEmpty, string separator) {
			return value.Split(new string[] { separator }, keepEmpty ? StringSplitOptions.None : StringSplitOptions.RemoveEmptyEntries);
		}
	}

	/// <summary>
	/// A formatter of an attribute's value (its parameters given).
	/// </summary>
	internal interface Formatter {
		string GetValue(string[] attributes, string[] parameters);
		string GetSchema();
	}
}

namespace EvdeFen.Reckon {
	internal static class StringUtil {
		public static bool IsNullOrEmpty(string value) { return string.IsNullOrEmpty(value); }
	}
}
