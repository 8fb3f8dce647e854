/*
 * Reports whether an attribute value is made only of digit characters, returning one of two
 * caller-supplied strings or true and false. GetInfo builds its title from the formatter's
 * registered name, and Format does the check.
 */
using System;
using System.Security;
using System.Security.Cryptography;

namespace dlo220J 
{
	/// <summary>
	/// Summary description for IsNumFormatter.
	/// </summary>
	class PiP : AttributeFormatterBase, IFormatter
	{
		public string GetInfo() 
		{
            string info = "<mirorel:info title='[rss:attr | " + Utility.GetFormatterName(this) + "([ifnum][, ifnotnum])]' desc='Returns true (or ifnum) if all characters in the attribute value are digits and there is at least one character, false (or ifnotnum) otherwise.'>"
				+"<ns prefix=String         name=http://www.formatters.example/formatters/string />"
				+"<input name='ifnum' desc='The optional value returned if the attribute value is numeric.' default= 'true' />"
				+"<input name='ifnotnum' desc='The optional value returned if the attribute value is not numeric.' default= 'false' />"
				+"<output desc='The string true/false or ifnum/ifnotnum as described.'/>"
				+"</mirorel:info>";

			return info;
		}

		public override string Format( string value, string[] parms ) 
		{
			// No parameter is required here. Both results have defaults, and the first and second
			// parameters override them in that order.
			string ifnum  = parms != null && parms.Length > 0 ? parms[0] : "true";
			string ifnotnum = parms != null && parms.Length > 1 ? parms[1] : "false";

			// An empty value counts as not numeric, so ifnum needs at least one character.
			if (Utility.IsEmpty(value))
				return ifnotnum;
			
			for (int i = 0; i < value.Length; i++)
			{
				char ch = value[i];
				// Char.IsDigit accepts only Unicode decimal digits. So "12.5" or "-3" returns
				// ifnotnum as soon as the loop reaches the dot or the sign.
				if (! Char.IsDigit(ch))
					return ifnotnum;
			}
			return ifnum;
		}
 	}
}
