/*
 * Implements a group of SQL scalar functions, one class per function, each derived from
 * StaticFunction. Every constructor passes the SQL name, the result DbType and the minimum and
 * maximum argument counts to the base class. Every Evaluate receives an evaluation context and the
 * argument values and calls CheckArgumentsIsNull before reading them. The arguments are then
 * converted with ValueConverter, and a boxed result or null is returned. Failures are raised
 * through ExceptionHelper.Create under the "Function" category, and SYSDATETIME hands its work to
 * a fresh FunctionGETDATE.
 */
using System;
using System.Data;
using System.Data.CData.Reckon;

using EvdeFen.Sql;

namespace System.Data.CData.Reckon
{
	#region RTRIM
	internal class FunctionRTRIM : StaticFunction
	{
		public FunctionRTRIM()
			: base("RTRIM", DbType.String, 1, 1)
		{

		}

		public override object Evaluate(FunctionEvaluationContext c, object[] parameters)
		{
			this.CheckArgumentsIsNull(parameters);

			object result = null;
			// There is no IsNull guard here, so a null argument goes straight to the converter
			// with a null default, and StringHelper.TrimEnd decides the result.
			string str = ValueConverter.GetValueAsString(parameters[0], null);
			result = StringHelper.TrimEnd(str);
			return result;
		}
	}
	#endregion

	#region SECOND

	internal class FunctionSECOND : StaticFunction
	{
		public FunctionSECOND()
			: base("SECOND", DbType.Int32, 1, 1)
		{

		}

		public override object Evaluate(FunctionEvaluationContext c, object[] parameters)
		{
			this.CheckArgumentsIsNull(parameters);

			object result = null;

			// A null argument gives a null result. Otherwise the value is converted to a
			// MIRORELDateTime, with an empty instance as the fallback, and its seconds part is
			// returned.
			if (!IsNull(parameters[0]))
			{
				MIRORELDateTime date = ValueConverter.GetValueAsMIRORELDateTime(parameters[0], new MIRORELDateTime());
				result = date.GetSecond();
			}

			return result;
		}
	}
	#endregion

	#region SIGN

	internal class FunctionSIGN : StaticFunction
	{
		public FunctionSIGN()
			: base("SIGN", DbType.Int32, 1, 1)
		{

		}

		public override object Evaluate(FunctionEvaluationContext c, object[] parameters)
		{
			this.CheckArgumentsIsNull(parameters);

			double d;
			object o;

			if (IsNull(parameters[0]))
				return null;

			// The fallback of 1 applies only to the conversion, because null has already been
			// handled above.
			d = ValueConverter.GetValueAsDouble(parameters[0], 1);

			// Maps the value to -1, 0 or 1 as a boxed int; for example -3.5 gives -1. A NaN value
			// fails both comparisons, reaches the last branch and gives 1.
			if (d == 0) {
				o = 0;
			}
			else if (d < 0) {
				o = -1;
			}
			else {
				o = 1;
			}

			return o;
		}
	}
	#endregion

	#region SIN

	internal class FunctionSIN : StaticFunction
	{
		public FunctionSIN()
			: base("SIN", DbType.Double, 1, 1)
		{

		}

		public override object Evaluate(FunctionEvaluationContext c, object[] parameters)
		{
			this.CheckArgumentsIsNull(parameters);

			double d;
			double sin;
			object o;

			if (IsNull(parameters[0]))
				return null;

			// Math.Sin reads the value in radians. The raw double is returned without passing
			// through DoubleValue, unlike SQRT and TAN.
			d = ValueConverter.GetValueAsDouble(parameters[0], 0);

			sin = Math.Sin(d);

			o = sin;

			return o;
		}
	}
	#endregion

	#region SMALLDATETIMEFROMPARTS

	internal class FunctionSMALLDATETIMEFROMPARTS : StaticFunction
	{
		public FunctionSMALLDATETIMEFROMPARTS()
			: base("SMALLDATETIMEFROMPARTS", DbType.DateTime, 5, 5)
		{

		}

		public override object Evaluate(FunctionEvaluationContext c, object[] parameters)
		{
			this.CheckArgumentsIsNull(parameters);

			int year, month, day, hour, min;

			// Each part is converted on its own so that a failure names the part that was wrong.
			// No range checks are made here, so the MIRORELDateTime constructor decides which
			// combinations are valid.
			try {
				year = ValueConverter.GetValueAsInt(parameters[0], 0);
			}
			catch (Exception) {
				throw ExceptionHelper.Create("Function", ExceptionHelper.GetSentence("Year is not a valid value."));
			}

			try {
				month = ValueConverter.GetValueAsInt(parameters[1], 0);
			}
			catch (Exception) {
				throw ExceptionHelper.Create("Function", ExceptionHelper.GetSentence("Month is not a valid value."));
			}

			try {
				day = ValueConverter.GetValueAsInt(parameters[2], 0);
			}
			catch (Exception) {
				throw ExceptionHelper.Create("Function", ExceptionHelper.GetSentence("Day is not a valid value."));
			}

			try {
				hour = ValueConverter.GetValueAsInt(parameters[3], 0);
			}
			catch (Exception) {
				throw ExceptionHelper.Create("Function", ExceptionHelper.GetSentence("Hour is not a valid value."));
			}

			try {
				min = ValueConverter.GetValueAsInt(parameters[4], 0);
			}
			catch (Exception) {
				throw ExceptionHelper.Create("Function", ExceptionHelper.GetSentence("Minutes is not a valid value."));
			}

			// Seconds are always 0, because this function takes only year through minute.
			MIRORELDateTime ret = new MIRORELDateTime(year, month, day, hour, min, 0);

			return ret;
		}
	}
	#endregion

	#region SOUNDEX

	internal class FunctionSOUNDEX : StaticFunction
	{
		public FunctionSOUNDEX()
			: base("SOUNDEX", DbType.String, 1, 1)
		{

		}

		public override object Evaluate(FunctionEvaluationContext c, object[] parameters)
		{
			this.CheckArgumentsIsNull(parameters);

			// A null argument or an empty string gives "0000" without any further work.
			if (parameters[0] == null)
				return "0000";

			if (parameters[0] is string && ((string)parameters[0]).Length == 0)
				return "0000";

			string s = ValueConverter.GetValueAsString(parameters[0], null);
			// Upper-casing lets the case labels below match lowercase input too.
			s = s.ToUpper();

			// The first character is kept as a letter and is not coded; coding starts from the
			// second character.
			string result = Convert.ToString(s[0]);

			for (int i = 1; i < s.Length; i++)
			{
				// Coding stops once the result reaches four characters, which includes the leading
				// letter.
				if (result.Length >= 4)
					break;

				char ch = s[i];

				// Vowels, H, W, Y and non-letters add nothing. Adjacent equal codes are not
				// merged, so "BOBBY" gives "B11", which is then padded to "B110".
				switch (ch)
				{
					case 'B':
					case 'F':
					case 'P':
					case 'V':
						result += '1';
						break;

					case 'C':
					case 'G':
					case 'J':
					case 'K':
					case 'Q':
					case 'S':
					case 'X':
					case 'Z':
						result += '2';
						break;

					case 'D':
					case 'T':
						result += '3';
						break;

					case 'L':
						result += '4';
						break;

					case 'M':
					case 'N':
						result += '5';
						break;

					case 'R':
						result += '6';
						break;
				}
			}

			// Short results are padded with zeros, so "LEE" becomes "L000".
			while (result.Length < 4)
			{
				result += '0';
			}

			return result;
		}
	}
	#endregion

	#region SPACE

	internal class FunctionSPACE : StaticFunction
	{
		public FunctionSPACE()
			: base("SPACE", DbType.String, 1, 1)
		{

		}

		public override object Evaluate(FunctionEvaluationContext c, object[] parameters)
		{
			this.CheckArgumentsIsNull(parameters);

			if (IsNull(parameters[0]))
				return null;

			int i = 0;
			// Zero or a negative count skips the loop and gives an empty string, and 3 gives three
			// spaces.
			i = ValueConverter.GetValueAsInt(parameters[0], 0);

			string ret = "";

			while (i > 0)
			{
				ret += ' ';
				i--;
			}

			return ret;
		}
	}
	#endregion

	#region FunctionSPLIT

	internal class FunctionSPLIT : StaticFunction
	{
		public FunctionSPLIT()
			: base("SPLIT", DbType.String, 3, 3)
		{

		}

		public override object Evaluate(FunctionEvaluationContext c, object[] parameters)
		{
			this.CheckArgumentsIsNull(parameters);

			if (IsNull(parameters[0]) || IsNull(parameters[1]) || IsNull(parameters[2]))
				return null;

			string source = ValueConverter.GetValueAsString(parameters[0], null);
			string separator = ValueConverter.GetValueAsString(parameters[1], null);
			// An empty separator gives null instead of splitting.
			if (StringHelper.IsEmptyString(separator))
				return null;

			// The index is 1-based, and negative values count back from the end.
			int index = ValueConverter.GetValueAsInt(parameters[2], 1);

			// Only the first character of the separator is used.
			string[] strings = StringHelper.Split(source, separator[0]);

			// Worked case on "a,b,c" with ",": an index of 2 becomes 1 and gives "b", -1 becomes 2
			// and gives "c", and 0 becomes -1 and gives null.
			if (index < 0)
				index += strings.Length;
			else
				index--;

			if (index < 0 || index >= strings.Length)
				return null;
			else
				return strings[index];
		}
	}
	#endregion

	#region SQRT

	internal class FunctionSQRT : StaticFunction
	{
		public FunctionSQRT()
			: base("SQRT", DbType.Double, 1, 1)
		{

		}

		public override object Evaluate(FunctionEvaluationContext c, object[] parameters)
		{
			this.CheckArgumentsIsNull(parameters);

			double d;
			double sqrt;
			object o;

			if (IsNull(parameters[0]))
				return null;

			d = ValueConverter.GetValueAsDouble(parameters[0], 0);

			// Math.Sqrt of a negative input is NaN, and that NaN is what reaches DoubleValue.
			sqrt = Math.Sqrt(d);

			o = this.DoubleValue(sqrt);

			return o;
		}
	}
	#endregion

	#region SQUARE

	internal class FunctionSQUARE : StaticFunction
	{
		public FunctionSQUARE()
			: base("SQUARE", DbType.Double, 1, 1)
		{

		}

		public override object Evaluate(FunctionEvaluationContext c, object[] parameters)
		{
			this.CheckArgumentsIsNull(parameters);

			double d;
			object result;

			if (IsNull(parameters[0]))
				return null;

			d = ValueConverter.GetValueAsDouble(parameters[0], 0);

			// Plain double multiplication, so a result that is too large becomes infinity and does
			// not throw.
			result = (d * d);

			return result;
		}
	}
	#endregion

	#region FunctionSTARTSWITH

	internal class FunctionSTARTSWITH : StaticFunction
	{
		public FunctionSTARTSWITH()
			: base("STARTSWITH", DbType.Int32, 2, 2)
		{

		}

		public override object Evaluate(FunctionEvaluationContext c, object[] parameters)
		{
			this.CheckArgumentsIsNull(parameters);

			// Null arguments give 0, not null, so this function always returns 0 or 1.
			if (IsNull(parameters[0]) || IsNull(parameters[1]))
				return 0;

			// Both sides are upper-cased, which makes the prefix test case-insensitive. An empty
			// prefix always matches.
			string s = ValueConverter.GetValueAsString(parameters[0], "").ToUpper();
			string s2 = ValueConverter.GetValueAsString(parameters[1], "").ToUpper();

			return s.StartsWith(s2) ? 1 : 0;
		}
	}
	#endregion

	#region STR

	internal class FunctionSTR : StaticFunction
	{
		public FunctionSTR()
			: base("STR", DbType.String, 1, 3)
		{

		}

		/// <summary>
		/// Formats a number as text. The default length is 10, and the optional decimal count is
		/// capped at 16. A minus sign uses one position of the length. The whole part is rounded
		/// when no decimals are asked for and floored otherwise. A whole part longer than the
		/// length turns the result into '*' characters, and decimals get only the room that is
		/// left.
		/// </summary>
		public override object Evaluate(FunctionEvaluationContext c, object[] parameters)
		{
			double value = 0;
			this.CheckArgumentsIsNull(parameters);

			try
			{
				value = ValueConverter.GetValueAsDouble(parameters[0], 0);
			}
			catch (Exception)
			{
				throw ExceptionHelper.Create("Function", ExceptionHelper.GetSentence("You must provide a number to convert."));
			}

			// Without a second argument the length is 10. A given length of 0 returns null below,
			// and a negative length throws.
			int len = 10;
			if (parameters.Length > 1)
			{
				len = -1;
				len = ValueConverter.GetValueAsInt(parameters[1], 0);
				if (len < 0)
				{
					throw ExceptionHelper.Create("Function", ExceptionHelper.GetSentence("You must specify a positive number for the length."));
				}
			}

			if (len == 0)
				return null;

			// -1 means no decimal count was given. Like 0, it makes the result a whole number.
			int decimalLen = -1;
			if (parameters.Length > 2)
			{
				decimalLen = ValueConverter.GetValueAsInt(parameters[2], 0);
				if (decimalLen < 0)
				{
					throw ExceptionHelper.Create("Function", ExceptionHelper.GetSentence("You must provide a positive number for the decimal parameter."));
				}
				else if (decimalLen > 16)
				{
					decimalLen = 16;
				}
			}

			string prefix = "";
			if (value < 0)
			{
				prefix = "-";
				value = Math.Abs(value);
				// Reserves one position of the length for the "-" that is added back at the end.
				len--;
			}
			// Get the long value of the whole part of this number, rounded when no decimals are shown.
			long longValue = DoubleToLong(decimalLen <= 0 ? Math.Round(value, MidpointRounding.AwayFromZero) : Math.Floor(value));

			string leftValue = "";
			// If the len is smaller than the length of the long value, return only '*'
			if (LongToString(longValue).Length > len)
			{
				// One '*' is written per remaining position; for example 12345 with length 3 gives
				// "***".
				while (len-- > 0)
				{
					leftValue += "*";
				}
				return leftValue;
			}
			leftValue = LongToString(longValue);
			len -= leftValue.Length;

			// If there is no need for decimal part, return it
			if (decimalLen <= 0)
				return prefix + leftValue;

			// If there is no room left for decimals
			if (len <= 1)
				return prefix + leftValue;

			// remove one for the '.'
			len--;

			// This point is reached only when decimals were asked for and at least two positions
			// remain: one for the point and one or more for digits.
			leftValue += ".";

			// The fraction of the non-negative value; for example 123.456 gives about 0.456.
			double doubleValue = value % 1;

			// Double check to make sure the precision is right
			doubleValue = Round(decimalLen, doubleValue);
			// Digits are limited to the room left. For 123.456 with length 6 and 3 decimals, two
			// positions remain after "123", and one goes to the point. That leaves maxLen 1, so
			// the result is "123.5".
			int maxLen = Math.Min(len, decimalLen);

			// Adding 1 before scaling keeps leading zeros of the fraction, and Substring(1) drops
			// that 1 again. Example: 0.05 with two decimals gives (1.05 * 100) = 105, then "05".
			// If rounding has carried the fraction up to 1.0, the leading digit becomes 2, and the
			// carry is added to the whole part.
			long fractionValue = DoubleToLong(Math.Round((doubleValue + 1) * Math.Pow(10, maxLen), MidpointRounding.AwayFromZero));
			// Example of a carry: 0.996 with 2 decimals rounds to 1.0, and (2.0 * 100) gives
			// "200". The whole part then goes from 0 to 1 and the digits "00" follow, giving
			// "1.00".
			if (LongToString(fractionValue)[0] == '2')
				leftValue = LongToString(longValue + 1) + ".";
			return prefix + leftValue + LongToString(fractionValue).Substring(1);
		}

		#region Conversion helpers
		/// <summary>
		/// The cast truncates toward zero. Callers pass values that are already whole or
		/// non-negative.
		/// </summary>
		private static long DoubleToLong(double input)
		{
			long ret = (long)input;
			return ret;
		}

		/// <summary>
		/// Concatenation with an empty string yields the decimal digits of the value.
		/// </summary>
		private static string LongToString(long input)
		{
			string ret = "" + input;
			return ret;
		}

		/// <summary>
		/// Math.Round with a digit count uses round-half-to-even by default, unlike the
		/// AwayFromZero calls in Evaluate.
		/// </summary>
		private static double Round(int decimalLen, double input)
		{
			double ret = Math.Round(input, decimalLen);
			return ret;
		}
		#endregion
	}
	#endregion

	#region STRTODATE

	internal class FunctionSTRTODATE : StaticFunction
	{
		public FunctionSTRTODATE()
			: base("STRTODATE", DbType.DateTime, 2, 2)
		{

		}

		public override object Evaluate(FunctionEvaluationContext c, object[] parameters)
		{
			this.CheckArgumentsIsNull(parameters);

			// A null date throws instead of returning null, which is different from most functions
			// here.
			if (IsNull(parameters[0]))
			{
				throw ExceptionHelper.Create("Function", ExceptionHelper.GetSentence("Convert String to Date fail."));
			}

			string date = ValueConverter.GetValueAsString(parameters[0], "");
			string format = ValueConverter.GetValueAsString(parameters[1], "");

			// Try to convert.
			try
			{
				// Any parse failure, whatever its cause, is replaced by the same generic
				// conversion error.
				MIRORELDateTime result = MIRORELDateTime.CreateFromString(date, format);
				return result;
			}
			catch (Exception)
			{
				throw ExceptionHelper.Create("Function", ExceptionHelper.GetSentence("Convert String to Date fail."));
			}
		}

	}

	#endregion

	#region FunctionSTUFF

	internal class FunctionSTUFF : StaticFunction
	{
		public FunctionSTUFF()
			: base("STUFF", DbType.String, 4, 4)
		{

		}

		public override object Evaluate(FunctionEvaluationContext c, object[] parameters)
		{
			this.CheckArgumentsIsNull(parameters);

			if (IsNull(parameters[0]))
				return null;

			// A null inserted text adds nothing, because C# string concatenation treats null as
			// empty.
			string text = ValueConverter.GetValueAsString(parameters[0], null);
			string insertedText = ValueConverter.GetValueAsString(parameters[3], null);
			int position;
			try
			{
				// The SQL position is 1-based and is converted to a 0-based index here.
				position = ValueConverter.GetValueAsInt(parameters[1], 0) - 1;
			}
			catch (Exception)
			{
				throw ExceptionHelper.Create("Function", ExceptionHelper.GetSentence("You must specify an integer for the start position."));
			}
			int length;
			try
			{
				length = ValueConverter.GetValueAsInt(parameters[2], 0);
			}
			catch (Exception)
			{
				throw ExceptionHelper.Create("Function", ExceptionHelper.GetSentence("You must specify an integer for the length."));
			}

			// A start outside the text or a negative length gives null.
			if (position < 0 || position >= text.Length || length < 0)
				return null;

			// Deleted characters that would run past the end are clamped to the end. For example,
			// "abcdef" at position 2 with length 3 and "XY" gives "a" + "XY" + "ef" = "aXYef".
			return text.Substring(0, position) + insertedText + text.Substring(Math.Min(text.Length, position + length));
		}
	}
	#endregion

	#region FunctionSUBSTRING

	internal class FunctionSUBSTRING : StaticFunction
	{
		public FunctionSUBSTRING()
			: base("SUBSTRING", DbType.String, 2, 3)
		{

		}

		public override object Evaluate(FunctionEvaluationContext c, object[] parameters)
		{
			this.CheckArgumentsIsNull(parameters);

			if (IsNull(parameters[0]))
				return null;

			string s = ValueConverter.GetValueAsString(parameters[0], null);

			int i = -1;

			// The start is 1-based. A start of 0 or less is moved to the first character, but the
			// length is not reduced, so ("hello", 0, 2) gives "he".
			i = ValueConverter.GetValueAsInt(parameters[1], 0) - 1;

			if (i < 0)
			{
				i = 0;
			}

			// A start past the end gives an empty string rather than null.
			if (i >= s.Length)
				return "";

			// Without a length argument the rest of the string is taken.
			int len = s.Length - i;
			if (parameters.Length > 2)
				len = ValueConverter.GetValueAsInt(parameters[2], 0);

			if (len < 0)
			{
				throw ExceptionHelper.Create("Function", ExceptionHelper.GetSentence("You must specify a positive number for the length."));
			}

			// The length is clamped to the end of the string; ("hello", 2, 10) gives "ello".
			return s.Substring(i, Math.Min(s.Length, i + len) - i);
		}
	}
	#endregion

	#region SYSDATETIME

	internal class FunctionSYSDATETIME : StaticFunction
	{
		public FunctionSYSDATETIME()
			: base("SYSDATETIME", DbType.DateTime, 0, 0)
		{

		}

		public override object Evaluate(FunctionEvaluationContext c, object[] parameters)
		{
			this.CheckArgumentsIsNull(parameters);

			// A new GETDATE instance is built on each call and receives the same context and the
			// same empty argument array.
			FunctionGETDATE fgetdate = new FunctionGETDATE();
			object t = fgetdate.Evaluate(c, parameters);

			return t;
		}
	}

	#endregion

	#region SYSUTCDATETIME

	internal class FunctionSYSUTCDATETIME : StaticFunction
	{
		public FunctionSYSUTCDATETIME()
			: base("SYSUTCDATETIME", DbType.DateTime, 0, 0)
		{

		}

		public override object Evaluate(FunctionEvaluationContext c, object[] parameters)
		{
			this.CheckArgumentsIsNull(parameters);

			// Reads UTC time directly instead of going through GETDATE, and returns what ToDate
			// produces.
			return MIRORELDateTime.GetUTCNow().ToDate();
		}
	}
	#endregion

	#region FunctionTAN

	internal class FunctionTAN : StaticFunction
	{
		public FunctionTAN()
			: base("TAN", DbType.Double, 1, 1)
		{

		}

		public override object Evaluate(FunctionEvaluationContext c, object[] parameters)
		{
			this.CheckArgumentsIsNull(parameters);

			double d;
			double tan;
			object o;

			if (IsNull(parameters[0]))
				return null;

			d = ValueConverter.GetValueAsDouble(parameters[0], 0);

			// Math.Tan reads the value in radians, and the result passes through DoubleValue like
			// SQRT's.
			tan = Math.Tan(d);

			o = this.DoubleValue(tan);
			return o;
		}
	}
	#endregion

	#region TIMEFROMPARTS

	internal class FunctionTIMEFROMPARTS : StaticFunction
	{
		public FunctionTIMEFROMPARTS()
			: base("TIMEFROMPARTS", DbType.String, 5, 5)
		{

		}

		/// <summary>
		/// Builds a time as text, not as a date value, which matches the String result type. Hour,
		/// minute and second are not zero-padded, so 9, 5 and 3 give "9:5:3".
		/// </summary>
		public override object Evaluate(FunctionEvaluationContext c, object[] parameters)
		{
			this.CheckArgumentsIsNull(parameters);

			int hour, minutes, seconds, fraction, precision;

			try
			{
				hour = ValueConverter.GetValueAsInt(parameters[0], 0);
			}
			catch (Exception)
			{
				throw ExceptionHelper.Create("Function", ExceptionHelper.GetSentence("Hour is not a valid value."));
			}

			try
			{
				minutes = ValueConverter.GetValueAsInt(parameters[1], 0);
			}
			catch (Exception)
			{
				throw ExceptionHelper.Create("Function", ExceptionHelper.GetSentence("Minutes is not a valid value."));
			}

			try
			{
				seconds = ValueConverter.GetValueAsInt(parameters[2], 0);
			}
			catch (Exception)
			{
				throw ExceptionHelper.Create("Function", ExceptionHelper.GetSentence("Seconds is not a valid value."));
			}

			try
			{
				fraction = ValueConverter.GetValueAsInt(parameters[3], 0);
			}
			catch (Exception)
			{
				throw ExceptionHelper.Create("Function", ExceptionHelper.GetSentence("Fraction is not valid."));
			}

			try
			{
				precision = ValueConverter.GetValueAsInt(parameters[4], 0);
			}
			catch (Exception)
			{
				throw ExceptionHelper.Create("Function", ExceptionHelper.GetSentence("Precision parameter is not valid."));
			}

			if (hour < 0 || hour > 23)
			{
				throw ExceptionHelper.Create("Function", ExceptionHelper.GetSentence("Value of hour does not fall into the valid range."));
			}

			if (minutes < 0 || minutes > 59)
			{
				throw ExceptionHelper.Create("Function", ExceptionHelper.GetSentence("Value of minute does not fall into the valid range."));
			}

			if (seconds < 0 || seconds > 59)
			{
				throw ExceptionHelper.Create("Function", ExceptionHelper.GetSentence("Value of seconds does not fall into the valid range."));
			}

			// The fraction itself has no range check; only the precision is limited to 0 through
			// 7.
			if (precision < 0 || precision > 7)
			{
				throw ExceptionHelper.Create("Function", ExceptionHelper.GetSentence("Value of precision does not fall into the valid range."));
			}

			string result = hour + ":" + minutes + ":" + seconds;

			string strFraction = fraction + "";

			// Fraction digits are padded on the right or cut to the precision. Fraction 5 at
			// precision 3 gives "500", so the result is "9:5:3.500", and 12345 at precision 2
			// gives "12". Precision 0 drops the fraction.
			if (precision > strFraction.Length)
			{
				for (int i = precision - strFraction.Length; i > 0; i--)
				{
					strFraction += "0";
				}
			}
			else if (precision > 0)
			{
				strFraction = strFraction.Substring(0, precision);
			}
			else
			{
				strFraction = "";
			}

			if (strFraction.Length > 0)
			{
				result = result + "." + strFraction;
			}

			return result;
		}
	}
	#endregion

	#region TOSTRING
	internal class FunctionTOSTRING : StaticFunction
	{
		public FunctionTOSTRING()
			: base("TOSTRING", DbType.String, 1, 1)
		{

		}

		public override object Evaluate(FunctionEvaluationContext c, object[] parameters)
		{
			this.CheckArgumentsIsNull(parameters);

			// With no arguments the result is an empty string. Otherwise the first argument is
			// converted, with an empty-string default.
			if (parameters != null && parameters.Length > 0)
			{
				return ValueConverter.GetValueAsString(parameters[0], "");
			}
			else
				return "";
		}
	}
	#endregion

	#region TO_DAYS
	internal class FunctionTO_DAYS : StaticFunction
	{
		public FunctionTO_DAYS()
			: base("TO_DAYS", DbType.Int32, 1, 1)
		{

		}

		public override object Evaluate(FunctionEvaluationContext c, object[] parameters)
		{
			this.CheckArgumentsIsNull(parameters);

			// A value that does not convert to a date gives null.
			MIRORELDateTime date = ValueConverter.GetValueAsMIRORELDateTime(parameters[0], null);

			if (date == null)
				return null;

			// Only years are compared, so any date in 1582 or later goes on to the day count.
			if (date.GetYear() < minDate.GetYear())
			{
				string s1 = "Function";
				string s2 = "The parameter '{0}' shouldn't be earlier than 1582-10-15, since for date earlier than 1582-10-15, the TO_DAYS function is not reliable.";
				object[] parms = new object[1];
				parms[0] = date.ToString();
				throw ExceptionHelper.Create(s1, s2, parms);
			}
			else
				return (int)date.DaysDifference(minDate, 0) + BASE_TO_DAYS;
		}

		/// <summary>
		/// The day count is measured from this date, and BASE_TO_DAYS is added to it.
		/// </summary>
		private static MIRORELDateTime minDate = new MIRORELDateTime(1582, 10, 15, 0, 0, 0);

		private static int BASE_TO_DAYS = 578101;
	}

	#endregion

	#region FunctionTRIM

	internal class FunctionTRIM : StaticFunction
	{
		// The values for the parameters
		#region internal Static Data
		private static int LEADING = 0;
		private static int TRAILING = 1;
		private static int BOTH = 2;
		#endregion

		public FunctionTRIM()
			: base("TRIM", DbType.String, 1, 3)
		{

		}

		public override object Evaluate(FunctionEvaluationContext c, object[] parameters)
		{
			this.CheckArgumentsIsNull(parameters);

			string srcString = null;
			string trimString = " ";
			// Space is the default trim set and BOTH is the default mode. The first argument,
			// however, must always name the mode.
			int trimType = BOTH;

			// The mode keyword is required; anything other than LEADING, TRAILING or BOTH throws.
			String selection = ValueConverter.GetValueAsString(parameters[0], null);

			if (StringHelper.EqualString("LEADING", selection))
				trimType = LEADING;
			else if (StringHelper.EqualString("TRAILING", selection))
				trimType = TRAILING;
			else if (StringHelper.EqualString("BOTH", selection))
				trimType = BOTH;
			else
				throw ExceptionHelper.Create("Function", ExceptionHelper.GetSentence("The first parameter of function TRIM is invalid. The possible values are 'LEADING', 'TRAILING' or 'BOTH'."));

			// With two arguments the second is the text; with three, the second is the trim set
			// and the third is the text. With one argument the text stays null, and an empty
			// string is returned.
			if (parameters.Length == 2)
			{
				srcString = ValueConverter.GetValueAsString(parameters[1], null);
			}
			else if(parameters.Length == 3)
			{
				trimString = ValueConverter.GetValueAsString(parameters[1], null);
				srcString = ValueConverter.GetValueAsString(parameters[2], null);
			}

			// A null trim set falls back to a single space.
			if (StringHelper.IsEmptyString(srcString))
				return "";
			else if (trimType == LEADING)
				return trimString == null ? TrimLeading(" ", srcString) : TrimLeading(trimString, srcString);
			else if (trimType == TRAILING)
				return trimString == null ? TrimTrailing(" ", srcString) : TrimTrailing(trimString, srcString);
			else
				return trimString == null ? TrimBoth(" ", srcString) : TrimBoth(trimString, srcString);
		}

		/// <summary>
		/// The trim set is a set of characters, not a substring. With "xy" as the set, "yxabcxx"
		/// loses y and x at the front and x and x at the back, giving "abc".
		/// </summary>
		private static string TrimBoth(string trimSet, string text)
		{
			char[] chars = trimSet.ToCharArray();

			int start = 0;
			int end = text.Length;

			bool found = true;

			// Each pass checks the current front character against every character in the set. The
			// loop stops at the first character outside the set or when the whole text is
			// consumed.
			while (start < end && found)
			{
				found = false;
				for (int i = 0; i < chars.Length; i++)
				{
					if (text[start] == chars[i])
					{
						found = true;
						start++;
						break;
					}
				}
			}

			found = true;
			// Works from the back, but never past start, so text made only of set characters ends
			// up empty.
			while (end > start && found)
			{
				found = false;
				for (int i = 0; i < chars.Length; i++)
				{
					if (text[end - 1] == chars[i])
					{
						found = true;
						end--;
						break;
					}
				}
			}

			// When nothing was removed, the original string instance is returned.
			return (start > 0 || end < text.Length) ? text.Substring(start, end - start) : text;
		}

		private static string TrimLeading(string trimSet, string text)
		{
			char[] chars = trimSet.ToCharArray();

			int start = 0;
			int end = text.Length;

			bool found = true;

			while (start < end && found)
			{
				found = false;
				for (int i = 0; i < chars.Length; i++)
				{
					if (text[start] == chars[i])
					{
						found = true;
						start++;
						break;
					}
				}
			}

			// Only the front is trimmed, and end stays at the full length.
			return start > 0 ? text.Substring(start, end - start) : text;
		}

		private static string TrimTrailing(string trimSet, string text)
		{
			char[] chars = trimSet.ToCharArray();

			int start = 0;
			int end = text.Length;

			bool found = true;

			while (end > start && found)
			{
				found = false;
				for (int i = 0; i < chars.Length; i++)
				{
					if (text[end - 1] == chars[i])
					{
						found = true;
						end--;
						break;
					}
				}
			}

			// Only the back is trimmed, and start stays at 0.
			return end < text.Length ? text.Substring(start, end - start) : text;
		}
	}
	#endregion

	#region FunctionTRUNC
	internal class FunctionTRUNC : StaticFunction
	{
		#region FunctionTRUNC()

		/// <summary>
		/// For creating a static function, need to provide:
		/// the function name
		/// the function return type
		/// the minimal parameters for the function
		/// the maximum parameters for the function
		/// </summary>
		public FunctionTRUNC():base("TRUNC", DbType.Decimal, 1, 2)
		{
		}
		#endregion

		#region override
		public override object Evaluate(FunctionEvaluationContext c, object[] parameters)
		{
			this.CheckArgumentsIsNull(parameters);

			if (IsNull(parameters[0]))
				return null;

			int roundIndex = 0;

			if (parameters.Length > 1)
			{
				// The second argument is the number of decimals to keep, and a negative value
				// zeroes digits left of the point. The default is 0.
				roundIndex = ValueConverter.GetValueAsInt(parameters[1], 0);
			}
			decimal decimalValue;

			// The first argument is converted by its runtime type. Types not listed throw.
			if (parameters[0] is decimal)
			{
				decimalValue = (decimal)parameters[0];
			}
			else if (parameters[0] is string)
			{
				// A string that fails to parse leaves decimalValue at 0 and so gives 0.
				decimal.TryParse((string)parameters[0], out decimalValue);
			}
			else if (parameters[0] is double)
                decimalValue = new decimal((double)parameters[0]);

			else if (parameters[0] is float)
                decimalValue = new decimal((float)parameters[0]);

			else if (parameters[0] is long)
                decimalValue = new decimal((long)parameters[0]);

			else if (parameters[0] is int)
                decimalValue = new decimal((int)parameters[0]);

			else if (parameters[0] is short)
                decimalValue = new decimal((short)parameters[0]);

			else
			{
				throw ExceptionHelper.Create("Function", ExceptionHelper.GetSentence("Invalid date-part string."));
			}

			// Zero is returned as it is, without truncation.
			if (decimalValue == new decimal(0))
				return decimalValue;

			if (roundIndex == 0)
			{
				// decimal.Truncate drops the fraction toward zero, so -2.7 gives -2.
				return decimal.Truncate(decimalValue);
			}

			decimal leftValue, rightValue;

			leftValue = decimal.Truncate(decimalValue);
			rightValue = decimalValue - leftValue;

			// With 2 decimals, 12.3456 splits into 12 and 0.3456, and 34.56 truncates to 34,
			// giving 12.34. A negative input goes toward zero too, so -12.3456 gives -12.34.
			if (roundIndex > 0)
			{
				int tmp = (int)Math.Pow(10, roundIndex);
				rightValue = decimal.Truncate(rightValue * tmp) / tmp;
			}
			else if (roundIndex < 0)
			{
				// With -2, 1234.5 drops its fraction, then 1234 / 100 = 12.34 truncates to 12, and
				// times 100 gives 1200.
				rightValue = new decimal(0);
				int tmp = (int)Math.Pow(10, (0 - roundIndex));
				leftValue = decimal.Truncate(leftValue / tmp) * tmp;
			}
			return leftValue + rightValue;
		}
		#endregion
	}
	#endregion

	#region FunctionUNICODE

	internal class FunctionUNICODE : StaticFunction
	{
		public FunctionUNICODE()
			: base("UNICODE", DbType.Int32, 1, 1)
		{

		}

		public override object Evaluate(FunctionEvaluationContext c, object[] parameters)
		{
			this.CheckArgumentsIsNull(parameters);

			// A null argument gives 0, not null.
			if (IsNull(parameters[0]))
				return 0;
			// An empty text has no first character, so it gives null, as SQL Server's UNICODE does.
			else if (ValueConverter.GetValueAsString(parameters[0], "").Length == 0)
				return null;
			else
				return (int)ValueConverter.GetValueAsString(parameters[0], null)[0];
		}
	}
	#endregion

	#region UPPER
	internal class FunctionUPPER : StaticFunction
	{
		public FunctionUPPER()
			: base("UPPER", DbType.String, 1, 1)
		{

		}

		public override object Evaluate(FunctionEvaluationContext c, object[] parameters)
		{
			this.CheckArgumentsIsNull(parameters);

			if (IsNull(parameters[0]))
				return null;

			// ToUpper without a culture argument uses the current culture.
			string st = ValueConverter.GetValueAsString(parameters[0], "");

			return st.ToUpper();
		}
	}
	#endregion
}
