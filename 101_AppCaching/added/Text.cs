using System;
using System.Globalization;
using System.Security;
using rxo240o;

namespace App.Caching
{
	/// <summary>
	/// The string helpers of the part's request executor.
	/// </summary>
	internal static class StringHelper
	{
		/// <summary>The value, or fallback when it is null or empty.</summary>
		public static string hv(string value, string fallback)
		{
			return string.IsNullOrEmpty(value) ? fallback : value;
		}

		/// <summary>True when the text is null or empty.</summary>
		public static bool yu(string value)
		{
			return string.IsNullOrEmpty(value);
		}

		/// <summary>True when the two texts are equal, ignoring case.</summary>
		public static bool hs(string a, string b)
		{
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The text split at each separator.</summary>
		public static string[] MQ(string value, string separator)
		{
			return value.Split(new string[] { separator }, StringSplitOptions.None);
		}

		/// <summary>The text split at each separator, the parts trimmed when trim is set.</summary>
		public static string[] KW(string value, bool trim, string separator)
		{
			string[] parts = MQ(value, separator);
			for (int i = 0; trim && i < parts.Length; i++)
			{
				parts[i] = parts[i].Trim();
			}
			return parts;
		}

		/// <summary>The text as an integer, or fallback when it is not one.</summary>
		public static int hQ(string value, int fallback)
		{
			int result;
			return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : fallback;
		}

		/// <summary>The text as a boolean ("true"/"false", ignoring case), or fallback when it is not one.</summary>
		public static bool hN(string value, bool fallback)
		{
			bool result;
			return bool.TryParse(value == null ? null : value.Trim(), out result) ? result : fallback;
		}

		public static string yK(int value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>The message of an exception.</summary>
		public static string mx(Exception ex)
		{
			return PY.gs(ex);
		}

		/// <summary>The text with the XML special characters escaped.</summary>
		public static string bb(string value)
		{
			return SecurityElement.Escape(value);
		}

		/// <summary>The format with {0}, {1}... replaced by the arguments.</summary>
		public static string MW(string format, string[] args)
		{
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}

		/// <summary>Copies the named values of from into to; an existing value is kept unless overwrite is set.</summary>
		public static void KZ(IRequestMessage from, IRequestMessage to, bool overwrite)
		{
			foreach (string name in from.Bt())
			{
				if (overwrite || to.BF(name) == null)
				{
					to.QB(name, from.BF(name));
				}
			}
		}
	}

	/// <summary>
	/// Substrings by start and end index, and exact comparison.
	/// </summary>
	internal static class StringSlices
	{
		public static string T(string value, int start)
		{
			return value.Substring(start);
		}

		/// <summary>The characters from start up to (not including) end.</summary>
		public static string T(string value, int start, int end)
		{
			return value.Substring(start, end - start);
		}

		/// <summary>True when the two texts are equal (case-sensitive).</summary>
		public static bool N(string a, string b)
		{
			return string.Equals(a, b, StringComparison.Ordinal);
		}
	}

	internal static class ExceptionFormatter
	{
		/// <summary>The message of an exception (its type name when it has none).</summary>
		public static string l(Exception ex)
		{
			return PY.gs(ex);
		}
	}

	/// <summary>
	/// The builder of XML text: the engine's string builder JZB, with kd(text) appending.
	/// </summary>
	internal class XmlBuilder : JZB
	{
		public XmlBuilder kd(string value)
		{
			We(value);
			return this;
		}
	}
}
