/*
 * Tests whether an attribute value lies in an inclusive numeric range given by two parameters, and
 * returns one of two strings. GetInfo returns the markup that documents the call syntax. Format
 * parses the value and both bounds to double, then returns the third parameter, the fourth, or the
 * defaults true and false.
 */
using System;
using System.Security;
using System.Security.Cryptography;

namespace dlo220J 
{
	/// <summary>
	/// Summary description for IsBetweenFormatter.
	/// </summary>
	class PiJ : AttributeFormatterBase, IFormatter
	{
		public string GetInfo() 
		{
			string info = "<mirorel:info title='[rss:attr | isbetween(integer_lowvalue, integer_highvalue[, ifbetween][, ifnotbetween])]' desc='Returns true (or ifbetween) if the attribute value is greater than or equal to the first parameter value and less than or equal to the second parameter value, false (or ifnotbetween) otherwise.'>"
				+"<ns prefix=Math             name=http://www.formatters.example/formatters/math />"
				+"<input name='lowvalue' desc='The lower bound of the range to check.' required='true' />"
				+"<input name='highvalue' desc='The higher bound of the range to check.' required='true' />"
				+"<input name='ifbetween'    desc='The optional value returned if the attribute value is greater than or equal to the first parameter value and less than or equal to the second parameter value.' default='true'  />"
				+"<input name='ifnotbetween' desc='The optional value returned if the attribute value is less than the first parameter value or greater than the second parameter value.' default='false' />"
				+"<output desc='The string true/false or ifbetween/ifnotbetween as described.'/>"
				+"</mirorel:info>";

			return info;
		}

		public override string Format( string value, string[] parms ) 
		{
			// Both bounds are required. With fewer than two parameters a FormatterException is
			// raised before anything is parsed.
			if (parms.Length < 2)
				throw new FormatterException(Utility.GetFormatterName(this), "You must set two parameters.");

			double valued = Utility.ToDouble(value, 0d);
			double parmd  = Utility.ToDouble(parms[0], 0d);
			double parmd2 = Utility.ToDouble(parms[1], 0d);
			string ifbetween = parms != null && parms.Length > 2 ? parms[2] : "true";
			string ifnotbetween = parms != null && parms.Length > 3 ? parms[3] : "false";
			// Both ends are inclusive and the bounds are never swapped. Value 10 with bounds 5 and
			// 10 gives ifbetween, but bounds 10 and 5 can never match, since no number is both at
			// least 10 and at most 5.
			string res = (valued >= parmd && valued <= parmd2) ? ifbetween : ifnotbetween;
			return res;
		}
 	}
}
