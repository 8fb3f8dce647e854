/*
 * Implements SQL-style scalar functions for math, strings and dates as small internal classes, all
 * deriving from SqlFunction and implementing iSqlFunction. Every class pairs GetInfo, which
 * returns a constant markup description of the title, inputs and output, with an eval override
 * that takes the arguments as strings and returns the result as a string or null. Text arguments
 * are parsed through StringUtility, int.Parse or DateAndTime.Parse, and bad counts or values
 * become exceptions from ErrorFactory. Several functions hand their work to a static evaluator
 * shared by all calls. The date functions map datepart aliases to integer codes through static
 * dictionaries filled in static constructors.
 */
using System;
using System.Collections.Generic;

namespace evdefen.jira.udf
{
#region SqlMath.ACOS
	
	/// <summary>
	/// Arc cosine of one argument parsed as a float, returning null instead of a number when the
	/// input lies outside [-1, 1].
	/// </summary>
	internal class ACOS : SqlFunction , iSqlFunction
	{
		
		/// <summary>
		/// Like every GetInfo in this file, this returns a fixed string, and eval never reads it.
		/// </summary>
		public string GetInfo() {
			return "<mirorel:info title='ACOS ( float_expression )' desc='Returns the arc cosine, the angle in radians whose cosine is the specified float expression.'><ns prefix=SqlMath        name=http://www.formatters.example/formatters/string /><input name='float_expression' desc='The float expression that specifies the cosine of the angle to be returned. Values outside the range from -1 to 1 return null.' req=true /><output desc='The angle in radians.' xs:type='double'/></mirorel:info>";
		}
		/// <summary>
		/// Requires exactly one argument, so both zero and two or more arguments are rejected
		/// before parsing.
		/// </summary>
		public override string eval(string[] args) {
			if ( args.Length != 1 ) {
				throw ErrorFactory.Create("ACOS", "You must set one parameter.", new object[0]);
			}
			// The one-element array is the output slot for TryParseFloat, which reports success
			// through its return value and stores the parsed number at index 0.
			var x = new float[1];
			var val = StringUtility.TryParseFloat(args[0], x);
			if ( !val ) {
				StringUtility.ThrowInvalidFloat("ACOS", args[0]);
			}
			// The two negated comparisons keep x in the closed range [-1, 1]. ACOS("1") gives "0",
			// ACOS("-1") gives π (about 3.14159) as text, and ACOS("1.5") falls through to the
			// null return.
			if ( !( -1f > x[0] ) && !( x[0] > 1f ) )
			{
					// ToString() is called without a culture, so the decimal separator follows the
					// current culture.
					return Math.Acos(x[0]).ToString();				
			}
			return null;
		}
		
	}
	
#endregion 
 
#region SqlString.ASCII
	
	/// <summary>
	/// Character code of the first character of the argument, with "0" for missing or empty input
	/// instead of an error.
	/// </summary>
	internal class @ASCII : SqlFunction , iSqlFunction
	{
		
		public string GetInfo() {
			return "<mirorel:info title='ASCII(character_expression)' desc='Returns the ASCII code value of the left-most character of the character expression.'><ns prefix=SqlString         name=http://www.formatters.example/formatters/string /><input name='character_expression' desc='The character expression.' req='true' /><output desc='The ASCII code value of the left-most character of the character expression.' xs:type='int'/></mirorel:info>";
		}
		public override string eval(string[] args) {

			// Zero arguments, a null first argument and an empty string all take this branch and
			// return "0".
			if ( (args.Length <= 0) || (args[0] == null) || (args[0].Length == 0) ) {
				return 0.ToString();
			}else{
				// Only the first character of the first argument is read, and any further
				// arguments are ignored. The cast yields the UTF-16 code unit, so "Abc" gives "65"
				// and a non-ASCII character gives a value above 127.
				var charValue = args[0][0];
				return ((int) charValue).ToString();
			}
		}
		
	}
	
#endregion 
 
#region SqlMath.ASIN
	
	/// <summary>
	/// Arc sine of one argument parsed as a double, in radians.
	/// </summary>
	internal class ASIN : SqlFunction , iSqlFunction
	{
		
		public string GetInfo() {
			return "<mirorel:info title='ASIN ( float_expression )' desc='Returns the arc sine, the angle in radians whose sine is the specified float expression.'><ns prefix=SqlMath        name=http://www.formatters.example/formatters/string /><input name='float_expression' desc='The float expression that specifies the sine of the angle to be returned. Values outside the range from -1 to 1 return null.' required='true' /><output desc='The angle in radians.' xs:type='double'/></mirorel:info>";
		}
		public override string eval(string[] args) {
			if ( args.Length != 1 ) {
				throw ErrorFactory.Create("ASIN", "You must set one parameter.", new object[0]);
			}
			// Parses into a double buffer, whereas ACOS parses into a float.
			var x = new double[1];
			var val = StringUtility.TryParseDouble(args[0], x);
			if ( !val ) {
				StringUtility.ThrowInvalidDouble("ASIN", args[0]);
			}
			return Math.Asin(x[0]).ToString();
		}
		
	}
	
#endregion 
 
#region SqlMath.ATAN
	
	/// <summary>
	/// Arc tangent of one argument in radians, for any real input. The result lies within [-π/2,
	/// π/2], and ATAN("1") is about 0.785.
	/// </summary>
	internal class ATAN : SqlFunction , iSqlFunction
	{
		
		public string GetInfo() {
			return "<mirorel:info title='ATAN ( float_expression )' desc='Returns the arc tangent, the angle in radians whose tangent is the specified float expression.'><ns prefix=SqlMath        name=http://www.formatters.example/formatters/string /><input name='float_expression' desc='The float expression that specifies the tangent of the angle to be returned.' required='true' /><output desc='The angle in radians.' xs:type='double'/></mirorel:info>";
		}
		public override string eval(string[] args) {
			if ( args.Length != 1 ) {
				throw ErrorFactory.Create("ATAN", "You must set one parameter.", new object[0]);
			}
			var x = new double[1];
			var val = StringUtility.TryParseDouble(args[0], x);
			if ( !val ) {
				StringUtility.ThrowInvalidDouble("ATAN", args[0]);
			}
			return Math.Atan(x[0]).ToString();
		}
		
	}
	
#endregion 
 
#region SqlMath.ATN2
	
	/// <summary>
	/// Two-argument arc tangent: the angle of the point whose y-coordinate is the first argument
	/// and whose x-coordinate is the second.
	/// </summary>
	internal class ATN2 : SqlFunction , iSqlFunction
	{
		
		public string GetInfo() {
			return "<mirorel:info title='ATN2 ( float_expression1 , float_expression2 )' desc='Returns the angle in radians between the positive x-axis and the ray from the origin to the point (y, x) where x and y are the values of the two specified float expressions.'><ns prefix=SqlMath        name=http://www.formatters.example/formatters/string /><input name='float_expression1' desc='The float expression that is the y-coordinate.' required='true' /><input name='float_expression2' desc='The float expression that is the x-coordinate.' required='true' /><output desc='The angle in radians between the two coordinates.' xs:type='double'/></mirorel:info>";
		}
		public override string eval(string[] args) {
			if ( args.Length != 2 ) {
				throw ErrorFactory.Create("ATN2", "Two parameters are required.", new object[0]);
			}
			// One buffer is reused for both parses, so its slot is overwritten by the second call.
			var x = new double[1];
			var val = StringUtility.TryParseDouble(args[0], x);
			if ( !val ) {
				StringUtility.ThrowInvalidDouble("ATN2", args[0]);
			}
			// Copies the first parsed value out before the buffer is reused for args[1].
			double x1 = x[0];
			val = StringUtility.TryParseDouble(args[1], x);
			if ( !val ) {
				StringUtility.ThrowInvalidDouble("ATN2", args[1]);
			}
			double x2 = x[0];

			// Math.Atan2 takes y first. ATN2("1","1") is about 0.785, ATN2("1","0") gives π/2, and
			// ATN2("0","-1") gives π.
			return Math.Atan2(x1, x2).ToString();
		}
		
	}
	
#endregion 
 
#region SqlMath.CEILING
	
	/// <summary>
	/// Smallest integer not below the argument, returned as integer text.
	/// </summary>
	internal class CEILING : SqlFunction , iSqlFunction
	{
		
		public string GetInfo() {
			return "<mirorel:info title='CEILING ( numeric_expression )' desc='Returns the smallest integer greater than or equal to the specified numeric expression.'><ns prefix=SqlMath        name=http://www.formatters.example/formatters/string /><input name='numeric_expression' desc='The expression of an indeterminate numeric data type except for the bit data type.' required='true' /><output desc='The smallest integer greater than or equal to the specified numeric expression.' xs:type='int'/></mirorel:info>";
		}
		public override string eval(string[] args) {

			// Only a lower bound on the argument count is checked, so any extra arguments are
			// ignored.
			if ( args.Length < 1 ) {
				throw ErrorFactory.Create("CEILING", "At least one parameter is required.", new object[0]);
			}

			var x = new double[1];
			var val = StringUtility.TryParseDouble(args[0], x);
			if ( !val ) {
				StringUtility.ThrowInvalidDouble("CEILING", args[0]);
			}

			// Math.Ceiling rounds toward positive infinity: 2.1 becomes 3, -2.1 becomes -2, and 5
			// stays 5. The double is then converted by StringUtility.ToInteger before it is
			// formatted.
			return ( StringUtility.ToInteger(Math.Ceiling(x[0]))).ToString();
		}
		
	}
	
#endregion 
 
#region SqlString.CHAR
	
	/// <summary>
	/// Character for an integer code from 0 through 255, returned as a one-character string, or
	/// null for other codes.
	/// </summary>
	internal class @CHAR : SqlFunction , iSqlFunction
	{
		
		public string GetInfo() {
			return "<mirorel:info title='CHAR(integer_expression)' desc='Converts the integer ASCII code to the corresponding character.'><ns prefix=SqlString         name=http://www.formatters.example/formatters/string /><input name='integer_expression' desc='The integer from 0 through 255.' req=true /><output desc='The character corresponding to the specified ASCII code. A value of null is returned if the integer is not in the range from 0 to 255.'/></mirorel:info>";
		}
		public override string eval(string[] args) {
			if ( args.Length != 1 ) {
				// Unlike most functions here, this builds a FunctionException directly and uses
				// ErrorFactory.Format only for the message.
				throw new FunctionException("CHAR", ErrorFactory.Format("You must set one parameter.", new object[0]));
			}
			
			// A null argument returns a string holding the single NUL character, not null.
			if ( args[0] == null ) {
				return '\0'.ToString();
			}
			// -1 is the sentinel. Text that int.Parse rejects, such as "abc", "3.5" or an
			// out-of-range number, leaves it at -1 and so leads to the null result.
			var value = -1;
			try {
				value = int.Parse(args[0]);
			}
			catch ( Exception ) {}
			
			// "65" gives "A", while "256" or "-1" gives null. Adding "" turns the char into a
			// one-character string.
			if ( (value >= 0) && (value <= 255) ) {
				return (char) value + "";
			}else{
				return null;
			}
		}
		
	}
	
#endregion 
 
#region SqlString.CHARINDEX
	
	/// <summary>
	/// Position of one string inside another, computed entirely by a shared Evaluator.
	/// </summary>
	internal class CHARINDEX : SqlFunction , iSqlFunction
	{
		/// <summary>
		/// A single static instance serves every CHARINDEX call.
		/// </summary>
		private static Evaluator EVALUATOR = new Evaluator();
		
		public string GetInfo() {
			return "<mirorel:info title='CHARINDEX(expressionToFind ,expressionToSearch [,start_location ])' desc='Returns the starting position of the specified expression in the character string.'><ns prefix=SqlString         name=http://www.formatters.example/formatters/string /><input name='expressionToFind' desc='The character expression to find.' req=true/><input name='expressionToSearch' desc='The character expression, typically a column, to search.' req=true/><input name='start_location' desc='The optional character position to start searching for expressionToFind in expressionToSearch.'/><output desc='The starting position if found. Otherwise, returns -1.' xs:type='int'/></mirorel:info>";
		}
		public override string eval(string[] args) {
			string value;
			// Accepts two or three arguments, and each bound has its own message.
			if ( args.Length < 2 ) {
				throw ErrorFactory.Create(Utility.GetFunctionName(this), "You must set at least two parameters.", new object[0]);
			}
			if ( args.Length > 3 ) {
				throw ErrorFactory.Create(Utility.GetFunctionName(this), "You can set at most three parameters.", new object[0]);
			}
			// Reorders the arguments. expressionToSearch becomes the value passed to DoFormat, and
			// expressionToFind, plus start_location when it is given, goes into the parameter
			// array. The returned position is whatever DoFormat produces.
			if ( args.Length == 2 ) {
				value = EVALUATOR.DoFormat(args[1], new string[] {args[0]});
			}else{
				value = EVALUATOR.DoFormat(args[1], new string[] {args[0], args[2]});
			} 
			return value;
		}
		
	}
	
#endregion 
 
#region SqlString.CONCAT
	
	/// <summary>
	/// Concatenates its arguments in order.
	/// </summary>
	internal class CONCAT : SqlFunction , iSqlFunction
	{
		
		public string GetInfo() {
			return "<mirorel:info title='CONCAT(string_value1, string_value2 [, string_valueN])' desc='Returns the string that is the concatenation of two or more string values.'><ns prefix=SqlString         name=http://www.formatters.example/formatters/string /><input name='string_value1' desc='The first string to be concatenated.' req=true/><input name='string_value2' desc='The second string to be concatenated.' req=true/><input name='*' desc='The optional additional strings to be concatenated.' /><output desc='The concatenated string.' /></mirorel:info>";
		}
		public override string eval(string[] args) {
			// There is no count check, and every argument is joined with an empty separator, so
			// ("ab","c","d") gives "abcd".
			var value = Utility.JoinStrings("", args);
			return value;
		}
		
	}
	
#endregion 
 
#region SqlString.CONTAINS
	
	/// <summary>
	/// Test for whether one string occurs in another, delegated to a shared CaseEvaluator.
	/// </summary>
	internal class CONTAINS : SqlFunction , iSqlFunction
	{
		/// <summary>
		/// A single static instance serves every CONTAINS call.
		/// </summary>
		private static CaseEvaluator BOOL_EVALUATOR = new CaseEvaluator();
		
		public string GetInfo() {
			return "<mirorel:info title='CONTAINS(expressionToSearch, expressionToFind)' desc='Returns 1 if expressionToFind is found within expressionToSearch; otherwise, 0.'><ns prefix=SqlString         name=http://www.formatters.example/formatters/string /><input name='expressionToSearch' desc='The character expression, typically a column, to search.' req='true'/><input name='expressionToFind' desc='The character expression to find.' req='true'/><output desc='Returns 1 if expressionToFind is found within expressionToSearch; otherwise, 0.' xs:type='int'/></mirorel:info>";
		}
		public override string eval(string[] args) {
			string value;
			if ( args.Length != 2 ) {
				throw ErrorFactory.Create(Utility.GetFunctionName(this), "Two parameters are required.", new object[0]);
			}
			// The search text is the formatted value. The term to find is followed by the literals
			// "1" and "0", the found and not-found results that GetInfo documents.
			value = BOOL_EVALUATOR.DoFormat(args[0], new string[] {args[1], "1", "0"}); 
			return value;
		}
		
	}
	
#endregion 
 
#region SqlMath.COS
	
	/// <summary>
	/// Cosine of an angle in radians, parsed as a double.
	/// </summary>
	internal class COS : SqlFunction , iSqlFunction
	{
		
		public string GetInfo() {
			return "<mirorel:info title='COS ( float_expression )' desc='Returns the trigonometric cosine of the specified angle in radians in the specified expression.'><ns prefix=SqlMath        name=http://www.formatters.example/formatters/string /><input name='float_expression' desc='The float expression of the specified angle in radians.' required='true' /><output desc='The trigonometric cosine of the angle.' xs:type='double'/></mirorel:info>";
		}
		public override string eval(string[] args) {
			// Only the lower bound is checked, so arguments after the first are ignored.
			if ( args.Length < 1 ) {
				throw ErrorFactory.Create("COS", "You must set one parameter.", new object[0]);
			}
			var x = new double[1];
			var val = StringUtility.TryParseDouble(args[0], x);
			if ( !val ) {
				StringUtility.ThrowInvalidDouble("COS", args[0]);
			}
			// COS("0") gives "1".
			return Math.Cos(x[0]).ToString();
		}
		
	}
	
#endregion 
 
#region SqlMath.COT
	
	/// <summary>
	/// Cotangent of an angle in radians.
	/// </summary>
	internal class COT : SqlFunction , iSqlFunction
	{
		
		public string GetInfo() {
			return "<mirorel:info title='COT ( float_expression )' desc='Returns the trigonometric cotangent of the angle in radians specified by float_expression.'><ns prefix=SqlMath        name=http://www.formatters.example/formatters/string /><input name='float_expression' desc='The float expression of the angle in radians.' required='true' /><output desc='Returns the trigonometric cotangent of the angle in radians.' xs:type='double'/></mirorel:info>";
		}
		public override string eval(string[] args) {
			if ( args.Length < 1 ) {
				throw ErrorFactory.Create("COT", "You must set one parameter.", new object[0]);
			}
			var x = new double[1];
			var val = StringUtility.TryParseDouble(args[0], x);
			if ( !val ) {
				StringUtility.ThrowInvalidDouble("COT", args[0]);
			}
			// System.Math has no cotangent, so this computes cos/sin. At x = 0, sin is 0 and cos
			// is 1, so the double division yields positive infinity rather than throwing. At π/4
			// the result is about 1.
			return ((Math.Cos(x[0])) / (Math.Sin(x[0]))).ToString();
		}
		
	}
	
#endregion 
 
#region SqlDate.current_date
	
	/// <summary>
	/// Current date and time formatted with an optional pattern.
	/// </summary>
	internal class current_date : SqlFunction , iSqlFunction
	{
		
		public string GetInfo() {
			return "<mirorel:info title='CURRENT_DATE()' desc='Returns the current datetime value.'><ns prefix=SqlDate         name=http://www.formatters.example/formatters/string /><input name='outputformat' desc='The format specifier. Valid specifiers: d (short date pattern), D (long date pattern), f (long date/short time pattern), F (long date/time pattern), g (general short date/time pattern), G (general short date/long time pattern), r or R (RFC1123 pattern), s (sortable date/time pattern), t (short time pattern), T (long time pattern), file (Windows file time), MM/dd/yy, etc.' /><output desc='Returns the current system time stamp.' xs:type='datetime'/></mirorel:info>";
		}
		public override string eval(string[] args) {
			// Accepts zero or one argument.
			if ( args.Length > 1 ) {
				throw ErrorFactory.Create("current_date", "You must set one parameter.", new object[0]);
			}
			// With no argument, the "G" pattern is used. With one argument, args[0] is passed
			// through as the format, such as "d" or "MM/dd/yy".
			var value = DateAndTime.Now().ToString(( args != null) && (args.Length > 0) ? args[0] : "G");
			return value;
		}
		
	}
	
#endregion 
 
#region SqlDate.CURRENT_TIMESTAMP
	
	/// <summary>
	/// Current timestamp, produced entirely by a shared TimestampEvaluator.
	/// </summary>
	internal class CURRENT_TIMESTAMP : SqlFunction , iSqlFunction
	{
		/// <summary>
		/// A single static formatter serves every call.
		/// </summary>
		private static TimestampEvaluator FORMATTER = new TimestampEvaluator();
		
		/// <summary>
		/// This is the only GetInfo in the file declared virtual, so a derived class can replace
		/// the description.
		/// </summary>
		public virtual string GetInfo() {
			return "<mirorel:info title='CURRENT_TIMESTAMP()' desc='Returns the current time stamp of the database system as a datetime value. This value is equal to GETDATE and SYSDATETIME.'><ns prefix=SqlDate         name=http://www.formatters.example/formatters/string /><output desc='Returns the current system time stamp as a datetime value.' xs:type='datetime'/></mirorel:info>";
		}
		public override string eval(string[] args) {
			string value;
			// Any argument at all is rejected.
			if ( args.Length > 0 ) {
				throw ErrorFactory.Create(Utility.GetFunctionName(this), "No parameters are accepted.", new object[0]);
			}
			// Passes an empty value and an empty parameter array, so the output depends only on
			// TimestampEvaluator.
			value = FORMATTER.DoFormat("", new string[0]); 
			return value;
		}
		
	}
	
#endregion 
 
#region SqlDate.DATEADD
	
	/// <summary>
	/// Applies a signed integer amount of a named date part to a parsed date and formats the
	/// result.
	/// </summary>
	internal class DATEADD : SqlFunction , iSqlFunction
	{
		/// <summary>
		/// Maps lowercase datepart names and abbreviations to codes 0 through 12, which select the
		/// switch cases in eval. It is shared by all instances and filled once.
		/// </summary>
		private static Dictionary < string , int > dateparts = new Dictionary < string , int >();
		
		/// <summary>
		/// Dictionary.Add throws on a duplicate key, so repeating an alias here would make the
		/// static constructor fail and leave the type unusable.
		/// </summary>
		static DATEADD()
		{
			dateparts.Add("year", 0);
			dateparts.Add("yy", 0);
			dateparts.Add("yyyy", 0);
			dateparts.Add("quarter", 1);
			dateparts.Add("qq", 1);
			dateparts.Add("q", 1);
			dateparts.Add("month", 2);
			dateparts.Add("mm", 2);
			dateparts.Add("m", 2);
			dateparts.Add("dayofyear", 3);
			dateparts.Add("dy", 3);
			dateparts.Add("y", 3);
			dateparts.Add("day", 4);
			dateparts.Add("dd", 4);
			dateparts.Add("d", 4);
			dateparts.Add("week", 5);
			dateparts.Add("wk", 5);
			dateparts.Add("ww", 5);
			dateparts.Add("weekday", 6);
			dateparts.Add("dw", 6);
			dateparts.Add("hour", 7);
			dateparts.Add("hh", 7);
			dateparts.Add("minute", 8);
			dateparts.Add("mi", 8);
			dateparts.Add("n", 8);
			dateparts.Add("second", 9);
			dateparts.Add("ss", 9);
			dateparts.Add("s", 9);
			dateparts.Add("millisecond", 10);
			dateparts.Add("ms", 10);
			dateparts.Add("microsecond", 11);
			dateparts.Add("mcs", 11);
			dateparts.Add("nanosecond", 12);
			dateparts.Add("ns", 12);
		}		
		
		public string GetInfo() {
			return "<mirorel:info title='DATEADD (datepart , integer_number , date [, dateformat])' desc='Returns the datetime value that results from adding the specified number (a signed integer) to the specified date part of the date.'><ns prefix=SqlDate         name=http://www.formatters.example/formatters/string /><input name='datepart' desc='The part of the date to add the specified number to. The valid values and abbreviations are year (yy, yyyy), quarter (qq, q), month (mm, m), dayofyear (dy, y), day (dd, d), week (wk, ww), weekday (dw), hour (hh), minute (mi, n), second (ss, s), and millisecond (ms).' req=true/><input name='number' desc='The number to be added.' req=true/><input name='date' desc='The expression of the datetime data type.' /><input name='dateformat' desc='The optional output date format.' /><output desc='The new date.' xs:type='date'/></mirorel:info>";
		}
		public override string eval(string[] args) {
			// Accepts three or four arguments, and both bounds report the same message.
			if ( args.Length < 3 ) {
				throw ErrorFactory.Create(Utility.GetFunctionName(this), "You must set one parameter.", new object[0]);
			}
			if ( args.Length > 4 ) {
				throw ErrorFactory.Create(Utility.GetFunctionName(this), "You must set one parameter.", new object[0]);
			}
			var interval = 0;
			// The amount is parsed first. Text such as "1.5" or "" is rejected, and the message
			// echoes the text that was given.
			try {
				interval = int.Parse(args[1]);
			}
			catch ( Exception ) {
				throw ErrorFactory.Create(Utility.GetFunctionName(this), "You must provide an integer. Provided [{0}].", new object[] {args[1]});
			}
			DateAndTime originalDateAndTime;
			try {
				// The date is parsed before the datepart is checked, so a bad date is reported
				// even when the datepart is also invalid.
				originalDateAndTime = DateAndTime.Parse(args[2]);
			}
			catch ( Exception ) {
				throw ErrorFactory.Create(Utility.GetFunctionName(this), "The value is not a valid datetime. Provided [{0}].", new object[] {args[2]});
			}
			String dateFormat = null;
			// The optional fourth argument selects the output format.
			if ( args.Length > 3 ) {
				dateFormat = args[3];
			}
			// Lowercasing lets "YEAR" and "Yy" match. A null datepart becomes "", which is not a
			// key, so the type stays -1 and reaches the default error.
			var datepart = args[0] != null ? args[0].ToLower() : "";
			var type = -1;
			if ( dateparts.ContainsKey(datepart) ) {
				type = dateparts[datepart];
			}
			// Several codes share a unit: dayofyear, day and weekday all add days. A quarter adds
			// three months, so 2 quarters adds 6 months, and a week adds seven days, so 3 weeks
			// adds 21 days.
			switch (type) {
				case 0:
					originalDateAndTime.AddYears(interval);
					break;
				case 1:
					originalDateAndTime.AddMonths(interval * 3);
					break;
				case 2:
					originalDateAndTime.AddMonths(interval);
					break;
				case 3:
					originalDateAndTime.AddDays(interval);
					break;
				case 4:
					originalDateAndTime.AddDays(interval);
					break;
				case 5:
					originalDateAndTime.AddDays(7 * interval);
					break;
				case 6:
					originalDateAndTime.AddDays(interval);
					break;
				case 7:
					originalDateAndTime.AddHours(interval);
					break;
				case 8:
					originalDateAndTime.AddMinutes(interval);
					break;
				case 9:
					originalDateAndTime.AddSeconds(interval);
					break;
				case 10:
					originalDateAndTime.AddMilliseconds(interval);
					break;
				// Microsecond and nanosecond are in the map but rejected here, so they get a
				// specific message rather than the invalid-datepart one.
				case 11:
					throw ErrorFactory.Create("dateadd", "Microsecond is not yet supported.", new object[0]);
				case 12:
					throw ErrorFactory.Create("dateadd", "Nanosecond is not yet supported.", new object[0]);
				default:
					throw ErrorFactory.Create("dateadd", "Invalid date part string [{0}].", new object[] {datepart});
			}
			String value;
			// Without a format argument, the parameterless ToString of DateAndTime is used.
			if ( dateFormat == null ) {
				value = originalDateAndTime.ToString();
			}else{
				value = originalDateAndTime.ToString(dateFormat);
			} 
			return value;
		}
		
	}
	
#endregion 
 
#region SqlDate.DATEDIFF
	
	/// <summary>
	/// Difference between two parsed dates in a named unit, supporting only day, hour, minute,
	/// second and millisecond.
	/// </summary>
	internal class DATEDIFF : SqlFunction , iSqlFunction
	{
		/// <summary>
		/// This is its own copy of the alias map, with the same entries as DATEADD's, so editing
		/// one map does not change the other.
		/// </summary>
		private static Dictionary < string , int > dateparts = new Dictionary < string , int >();
		
		static DATEDIFF()
		{
			dateparts.Add("year", 0);
			dateparts.Add("yy", 0);
			dateparts.Add("yyyy", 0);
			dateparts.Add("quarter", 1);
			dateparts.Add("qq", 1);
			dateparts.Add("q", 1);
			dateparts.Add("month", 2);
			dateparts.Add("mm", 2);
			dateparts.Add("m", 2);
			dateparts.Add("dayofyear", 3);
			dateparts.Add("dy", 3);
			dateparts.Add("y", 3);
			dateparts.Add("day", 4);
			dateparts.Add("dd", 4);
			dateparts.Add("d", 4);
			dateparts.Add("week", 5);
			dateparts.Add("wk", 5);
			dateparts.Add("ww", 5);
			dateparts.Add("weekday", 6);
			dateparts.Add("dw", 6);
			dateparts.Add("hour", 7);
			dateparts.Add("hh", 7);
			dateparts.Add("minute", 8);
			dateparts.Add("mi", 8);
			dateparts.Add("n", 8);
			dateparts.Add("second", 9);
			dateparts.Add("ss", 9);
			dateparts.Add("s", 9);
			dateparts.Add("millisecond", 10);
			dateparts.Add("ms", 10);
			dateparts.Add("microsecond", 11);
			dateparts.Add("mcs", 11);
			dateparts.Add("nanosecond", 12);
			dateparts.Add("ns", 12);
		}		
		
		public string GetInfo() {
			return "<mirorel:info title='DATEDIFF ( datepart , startdate , enddate )' desc='Returns the difference (a signed integer) of the specified time interval between the specified start date and end date.'><ns prefix=SqlDate         name=http://www.formatters.example/formatters/string /><input name='datepart' desc='The part of the date that is the time interval of the difference between the start date and end date. The valid values and abbreviations are day (dd, d), hour (hh), minute (mi, n), second (ss, s), and millisecond (ms).' req=true/><input name='startdate' desc='The datetime expression of the start date.' req=true/><input name='enddate' desc='The datetime expression of the end date.' req=true/><output desc='The difference (integer).' xs:type='int'/></mirorel:info>";
		}
		public override string eval(string[] args) {
			if ( args.Length != 3 ) {
				throw ErrorFactory.Create(Utility.GetFunctionName(this), "You must set three parameters.", new object[0]);
			}
			DateAndTime start;
			try {
				// The start date comes from the second argument and the end date from the third,
				// and a failed parse echoes the offending text.
				start = DateAndTime.Parse(args[1]);
			}catch( Exception )	{
				throw ErrorFactory.Create(Utility.GetFunctionName(this), "The value is not a valid datetime. Provided [{0}].", new object[] {args[1]});
			}
			DateAndTime end;
			try {
				end = DateAndTime.Parse(args[2]);
			}catch( Exception )	{
				throw ErrorFactory.Create(Utility.GetFunctionName(this), "The value is not a valid datetime. Provided [{0}].", new object[] {args[2]});
			}
			var datepart = args[0] != null ? args[0].ToLower() : "";
			var type = -1;
			if ( dateparts.ContainsKey(datepart) ) {
				type = dateparts[datepart];
			}
			String value;
			// Only codes 4 and 7 through 10 produce a value. They call end.diff(start, unit) with
			// unit 0 for day, 1 for hour, 2 for minute, 3 for second and 4 for millisecond, so
			// "hh" maps to code 7 and then to diff(start, 1). Other known parts throw "not yet
			// supported", and unknown ones throw with "DataException" as the function name.
			switch (type) {
				case 0:
					throw ErrorFactory.Create("datediff", "Year is not yet supported.", new object[0]);
				case 1:
					throw ErrorFactory.Create("datediff", "Quarter is not yet supported.", new object[0]);
				case 2:
					throw ErrorFactory.Create("datediff", "Month is not yet supported.", new object[0]);
				case 3:
					throw ErrorFactory.Create("datediff", "Dayofyear is not yet supported.", new object[0]);
				case 4:
					value = end.diff(start, 0) + "";
					break;
				case 5:
					throw ErrorFactory.Create("datediff", "Week is not yet supported.", new object[0]);
				case 6:
					throw ErrorFactory.Create("datediff", "Weekday is not yet supported.", new object[0]);
				case 7:
					value = end.diff(start, 1) + "";
					break;
				case 8:
					value = end.diff(start, 2) + "";
					break;
				case 9:
					value = end.diff(start, 3) + "";
					break;
				case 10:
					value = end.diff(start, 4) + "";
					break;
				case 11:
					throw ErrorFactory.Create("datediff", "Microsecond is not yet supported.", new object[0]);
				case 12:
					throw ErrorFactory.Create("datediff", "Nanosecond is not yet supported.", new object[0]);
				default:
					throw ErrorFactory.Create("DataException", "Invalid date part string [{0}].", new object[] {datepart});
			}			
			return value;
		}
		
	}
	
#endregion 
 
#region SqlDate.DATEFROMPARTS
	
	/// <summary>
	/// Builds a date from integer year, month and day arguments and returns it as date text.
	/// </summary>
	internal class DATEFROMPARTS : SqlFunction , iSqlFunction
	{
		
		public string GetInfo() {
			return "<mirorel:info title='DATEFROMPARTS(integer_year, integer_month, integer_day)' desc='Returns the datetime value for the specified year, month, and day.'><ns prefix=SqlDate         name=http://www.formatters.example/formatters/string /><input name='year' desc='The integer expression specifying the year.' req='true'/><input name='month' desc='The integer expression specifying the month.' req='true'/><input name='day' desc='The integer expression specifying the day.' req='true'/><output desc='The datetime expression for the specified year, month, and day.' xs:type='datetime'/></mirorel:info>";
		}
		public override string eval(string[] args) {
			if ( args.Length != 3 ) {
				throw ErrorFactory.Create(Utility.GetFunctionName(this), "You must set three parameters.", new object[0]);
			}
			int year;
			// Each part is parsed on its own, so the error names the bad part. Unlike DATEADD, the
			// message does not echo the input.
			try {
				year = int.Parse(args[0]);
			}catch( Exception ) {
				throw ErrorFactory.Create(Utility.GetFunctionName(this), "Year is not a valid value.", new object[0]);
			}
			int month;
			try {
				month = int.Parse(args[1]);
			}catch( Exception ) {
				throw ErrorFactory.Create(Utility.GetFunctionName(this), "Month is not a valid value.", new object[0]);
			}		
			int day;
			try {
				day = int.Parse(args[2]);
			}catch( Exception ) {
				throw ErrorFactory.Create(Utility.GetFunctionName(this), "Day is not a valid value.", new object[0]);
			}		
			// No range checks are made here, so whether the combination is a valid date is left to
			// the DateAndTime constructor. The result is formatted with ToDateString.
			var value = new DateAndTime(year, month , day).ToDateString();
			return value;
		}
		
	}
	
#endregion 
 
#region SqlDate.DATENAME
	
	/// <summary>
	/// Text for one named part of a parsed date: numbers for most parts, and names for month and
	/// weekday.
	/// </summary>
	internal class DATENAME : SqlFunction , iSqlFunction
	{
		/// <summary>
		/// This map adds tzoffset and tz as code 13 to the aliases used by DATEADD and DATEDIFF.
		/// </summary>
		private static Dictionary < string , int > dateparts = new Dictionary < string , int >();
		
		static DATENAME()
		{
			dateparts.Add("year", 0);
			dateparts.Add("yy", 0);
			dateparts.Add("yyyy", 0);
			dateparts.Add("quarter", 1);
			dateparts.Add("qq", 1);
			dateparts.Add("q", 1);
			dateparts.Add("month", 2);
			dateparts.Add("mm", 2);
			dateparts.Add("m", 2);
			dateparts.Add("dayofyear", 3);
			dateparts.Add("dy", 3);
			dateparts.Add("y", 3);
			dateparts.Add("day", 4);
			dateparts.Add("dd", 4);
			dateparts.Add("d", 4);
			dateparts.Add("week", 5);
			dateparts.Add("wk", 5);
			dateparts.Add("ww", 5);
			dateparts.Add("weekday", 6);
			dateparts.Add("dw", 6);
			dateparts.Add("hour", 7);
			dateparts.Add("hh", 7);
			dateparts.Add("minute", 8);
			dateparts.Add("mi", 8);
			dateparts.Add("n", 8);
			dateparts.Add("second", 9);
			dateparts.Add("ss", 9);
			dateparts.Add("s", 9);
			dateparts.Add("millisecond", 10);
			dateparts.Add("ms", 10);
			dateparts.Add("microsecond", 11);
			dateparts.Add("mcs", 11);
			dateparts.Add("nanosecond", 12);
			dateparts.Add("ns", 12);
			dateparts.Add("tzoffset", 13);
			dateparts.Add("tz", 13);
		}		
		
		public string GetInfo() {
			return "<mirorel:info title='DATENAME(datepart , date)' desc='Returns the character string that represents the specified date part of the specified date.'><ns prefix=SqlDate         name=http://www.formatters.example/formatters/string /><input name='datepart' desc='The part of the date to return. The valid values and abbreviations are year (yy, yyyy), quarter (qq, q), month (mm, m), dayofyear (dy, y), day (dd, d), week (wk, ww), weekday (dw), hour (hh), minute (mi, n), second (ss, s), millisecond (ms), microsecond (mcs), nanosecond (ns), and TZoffset (tz).' req='true'/><input name='date' desc='The datetime expression.' req='true'/><output desc='The string that represents the specified date part of the specified date.' /></mirorel:info>";
		}
		public override string eval(string[] args) {
			if ( args.Length != 2 ) {
				throw ErrorFactory.Create(Utility.GetFunctionName(this), "Two parameters are required.", new object[0]);
			}
			// A null or empty datepart is rejected before the date is parsed, so this error comes
			// before any date error.
			if ( ( args[0] == null ) || ( args[0].Length == 0 ) ) {
				throw ErrorFactory.Create(Utility.GetFunctionName(this), "The date part cannot be null.", new object[0]);
			}
			var dateString = args[1];
			DateAndTime date;
			try {
				date = DateAndTime.Parse(dateString);
			}
			catch ( Exception ) {
				throw ErrorFactory.Create(Utility.GetFunctionName(this), "Invalid date-time string.", new object[0]);
			}
			var type = -1;
			// The datepart is lowercased for both the lookup and the read, so matching is
			// case-insensitive.
			if ( dateparts.ContainsKey(args[0].ToLower()) ) {
				type = dateparts[args[0].ToLower()];
			}
			String value;
			switch (type) {
				case 0:
					value = date.Year() + "";
					break;
				case 1:
					// Integer division groups the months into quarters: month 1 gives 1, month 5
					// gives (4/3)+1 = 2, and month 12 gives (11/3)+1 = 4.
					value = ((date.Month() - 1) / 3) + 1 + "";
					break;
				case 2:
					// The "MMMM" pattern yields the full month name rather than its number. The
					// weekday case uses "dddd" in the same way.
					value = date.ToString("MMMM");
					break;
				case 3:
					value = date.DayOfYear() + "";
					break;
				case 4:
					value = date.Day() + "";
					break;
				case 5:
					// With FirstDay and Sunday, week 1 starts on January 1 and each Sunday starts
					// a new week, so if January 1 is a Saturday, January 2 is in week 2. The week
					// is taken from date.ToUniversalTime(), not from the parsed value itself.
					value = new System.Globalization.GregorianCalendar().GetWeekOfYear(date.ToUniversalTime(), System.Globalization.CalendarWeekRule.FirstDay, DayOfWeek.Sunday) + "";
					break;
				case 6:
					value = date.ToString("dddd");
					break;
				case 7:
					value = date.Hour() + "";
					break;
				case 8:
					value = date.Minute() + "";
					break;
				case 9:
					value = date.Second() + "";
					break;
				case 10:
					value = date.Millisecond() + "";
					break;
				case 11:
					// Six fractional-second digits are read as an integer. A fraction of .1234567
					// s gives "123456", which becomes 123456, and leading zeros drop, so "000042"
					// becomes 42.
					value = int.Parse(date.ToString("ffffff")) + "";
					break;
				case 12:
					// Seven fractional digits count 100-ns units, so multiplying by 100 gives
					// nanoseconds: "1234567" becomes 123456700. The largest possible value,
					// 9999999 × 100 = 999999900, fits in an int.
					value = int.Parse(date.ToString("fffffff")) * 100 + "";
					break;
				case 13:
					// tzoffset is recognised by the map but always throws here.
					throw ErrorFactory.Create(Utility.GetFunctionName(this), "TZoffset is not yet supported.", new object[0]);
				default:
					// An unrecognised datepart throws custdbException directly instead of going
					// through ErrorFactory.Create.
					throw new custdbException(ErrorFactory.Format("Invalid date-part string.", new object[0]));
			}
			return value;
		}
		
	}
	
#endregion 
 
}
