/*
 * Compares an attribute value numerically with one parameter and returns one of two strings.
 * GetInfo returns a fixed markup description of the call syntax and inputs. Format parses both
 * sides to double and returns the second or third parameter when given, or the literal strings
 * true and false otherwise.
 */
using System;
using System.Security;
using System.Security.Cryptography;

namespace dlo220J 
{
	/// <summary>
	/// Summary description for IsEqualFormatter.
	/// </summary>
	class PiG : AttributeFormatterBase, IFormatter
	{
		public string GetInfo() 
		{
			string info = "<mirorel:info title='[rss:attr | isequal(value[, ifequal][, ifnotequal])]' desc='Returns true (or ifequal) if the attribute value is equal to the parameter value, false (or ifnotequal) otherwise.'>"
				+"<ns prefix=Math             name=http://www.formatters.example/formatters/math />"
				+"<input name='value' desc='The numeric value to compare with the attribute value.' required='true' />"
				+"<input name='ifequal'    desc='The optional value returned if the attribute value is equal to the parameter value.' default='true'  />"
				+"<input name='ifnotequal' desc='The optional value returned if the attribute value is not equal to the parameter value.' default='false' />"
				+"<output desc='The string true/false or ifequal/ifnotequal as described.'/>"
				+"</mirorel:info>";

			return info;
		}

		public override string Format( string value, string[] parms ) 
		{
			// The value to compare against is required. With no parameters the call fails with a
			// FormatterException naming this formatter.
			if (parms.Length < 1)
				throw new FormatterException(Utility.GetFormatterName(this), "You must set one parameter.");
				
			double valued = Utility.ToDouble(value, 0d);
			double parmd  = Utility.ToDouble(parms[0], 0d);
			string ifequal    = parms != null && parms.Length > 1 ? parms[1] : "true";
			string ifnotequal = parms != null && parms.Length > 2 ? parms[2] : "false";
			// Exact double equality decides the branch. For example, value "5" with parms ["5.0",
			// "yes", "no"] gives "yes" when both sides parse to 5.
			string res = (valued == parmd) ? ifequal : ifnotequal;
			return res;
		}
 	}
}
