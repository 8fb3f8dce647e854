/*
 * Builds a date-time value, precise to the minute, from five integer arguments and returns it as
 * formatted text. cM parses the arguments in order and stops at the first one that fails, raising
 * an error that names that part. It then constructs an up value with the sixth constructor
 * argument fixed at zero and renders it with vR using the pattern yyyy-MM-dd HH:mm:ss.
 */
using System;
namespace bj220w
{
	/// <summary>
	/// Returns a datetime value representing the specified date and time, with precision to the minute.
	/// @see http://msdn.microsoft.com/en-us/library/hh213228.aspx
	/// </summary>
	internal class Vss : FunctionBase, IFunctionInfo
	{
		public string ck()
		{
			return 
				("<mirorel:info title='SMALLDATETIMEFROMPARTS(integer_year, integer_month, integer_day, integer_hour, integer_minute)' desc='Returns the datetime value for the specified date and time.'><ns prefix=SqlDate" + 
				"         name=http://www.melmetro.com/formatters/string /><input name='year' desc='The integer expression specifying the year.' req='true'/><input name='month' desc='The integer expression specifying the month.' req='true'/><input name='day' desc='The integer expression specifying the day.' req='true'/><input name='hour' desc='The integer expression specifying the hour.' req='true'/><input name='minute' desc='The integer expression specifying the minute.' req='true'/><output desc='The datetime value for the specified date and time.' xs:type='datetime'/></mirorel:info>");
		}

		public override string cM(string[] args)
		{
			// The argument count is checked before any parsing, so a short list never reaches
			// int.Parse.
			if(args.Length != 5)
			{
				throw FunctionErrors.O(gp.mD(this), 
					 "You must set five parameters.");
			}

			int year = 0;
			// int.Parse throws on null, non-numeric or out-of-range text, and each such failure
			// becomes a function error naming the year. The same pattern repeats for month, day,
			// hour and minute.
			try
			{
				year = int.Parse(args[0]);
			}
			catch(Exception)
			{
				throw FunctionErrors.O(
					gp.mD(this), "Year is not a valid value.");
			}

			int month = 0;
			try
			{
				month = int.Parse(args[1]);
			}
			catch(Exception)
			{
				throw FunctionErrors.O(
					gp.mD(this), "Month is not a valid value.");
			}

			int day = 0;
			try
			{
				day = int.Parse(args[2]);
			}
			catch(Exception)
			{
				throw FunctionErrors.O(
					gp.mD(this), "Day is not a valid value.");
			}

			int hour = 0;
			try
			{
				hour = int.Parse(args[3]);
			}
			catch(Exception)
			{
				throw FunctionErrors.O(
					gp.mD(this), "Hour is not a valid value.");
			}

			int minute = 0;
			try
			{
				minute = int.Parse(args[4]);
			}
			catch(Exception)
			{
				throw FunctionErrors.O(
					gp.mD(this), "Minutes is not a valid value.");
			}

			// None of the parsed values is range-checked here; they go straight to up, so any
			// handling of values such as month 13 rests with up.
			return 
				(new up(year, month, day, hour, minute, 0)).vR(
					"yyyy-MM-dd HH:mm:ss");
		}
	}
}
