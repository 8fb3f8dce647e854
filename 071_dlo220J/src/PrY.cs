/*
 * Tests whether the attribute value is strictly greater than a numeric parameter and returns one
 * of two strings. Format parses both sides to double and returns the second parameter, the third,
 * or the defaults true and false. GetInfo builds its title from the registered formatter name.
 */
using System;
using System.Security;
using System.Security.Cryptography;

namespace dlo220J 
{
	/// <summary>
	/// Summary description for GreaterThanFormatter.
	/// </summary>
	class PrY : AttributeFormatterBase, IFormatter
	{
		public string GetInfo() 
		{
			string info = "<mirorel:info title='[rss:attr | " + Utility.GetFormatterName(this) + "(value[, ifgreater][, ifnotgreater])]' desc='Returns true (or ifgreater) if the attribute value is greater than the parameter value, false (or ifnotgreater) otherwise.'>"
				+"<ns prefix=Math             name=http://www.formatters.example/formatters/math />"
				+"<input name='value' desc='The numeric value to compare with the attribute value.' required='true' />"
				+"<input name='ifgreater'    desc='The optional value returned if the attribute value is greater than the parameter value.' default='true'  />"
				+"<input name='ifnotgreater' desc='The optional value returned if the attribute value is not greater than the parameter value.' default='false' />"
				+"<output desc='The string true/false or ifgreater/ifnotgreater as described.'/>"
				+"</mirorel:info>";

			return info;
		}

		public override string Format( string value, string[] parms ) 
		{
			// The comparison value is required. With no parameters a FormatterException is thrown.
			if (parms.Length < 1)
				throw new FormatterException(Utility.GetFormatterName(this), "You must set one parameter.");
			
			double valued = Utility.ToDouble(value, 0d);
			double parmd = Utility.ToDouble(parms[0], 0d);
			string ifgreater = parms != null && parms.Length > 1 ? parms[1] : "true";
			string ifnotgreater = parms != null && parms.Length > 2 ? parms[2] : "false";
			// The test is strict, so value 5 against parameter 5 gives ifnotgreater, while 5.1
			// against 5 gives ifgreater.
			string res = (valued > parmd) ? ifgreater : ifnotgreater;
			return res;
		}
	}
}
