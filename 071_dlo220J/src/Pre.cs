/*
 * Reports whether every character of the attribute value is a letter, returning one of two
 * caller-supplied strings or true and false. GetInfo builds its description from the registered
 * formatter name.
 */
using System;
using System.Security;
using System.Security.Cryptography;

namespace dlo220J 
{
	/// <summary>
	/// Summary description for IfAlphaFormatter.
	/// </summary>
	class Pre : AttributeFormatterBase, IFormatter
	{
	    public string GetInfo() 
		{
            string info = "<mirorel:info title='[rss:attr | " + Utility.GetFormatterName(this) + "([ifalpha][, ifnotalpha])]' desc='Returns true (or ifalpha) if all characters in the attribute value are alphabetic and there is at least one character, false (or ifnotalpha) otherwise.'>"
				+"<ns prefix=String         name=http://www.formatters.example/formatters/string />"
				+"<input name='ifalpha' desc='The optional value returned if the attribute value is alphabetic.' default= 'true' />"
				+"<input name='ifnotalpha' desc='The optional value returned if the attribute value is not alphabetic.' default= 'false' />"
				+"<output desc='The string true/false or ifalpha/ifnotalpha as described.'/>"
				+"</mirorel:info>";

			return info;
		}

		public override string Format( string value, string[] parms ) 
		{
			// No parameter is required. The first and second parameters, when present, replace the
			// "true" and "false" defaults.
			string ifalpha     = parms != null && parms.Length > 0 ? parms[0] : "true";
			string ifnotalpha  = parms != null && parms.Length > 1 ? parms[1] : "false";
			// An empty value counts as not alphabetic, so ifalpha needs at least one character.
			if (Utility.IsEmpty(value))
				return ifnotalpha;
			
			for (int i = 0; i < value.Length; i++)
			{
				char ch = value[i];
				// Char.IsLetter accepts letters from any script but not digits or spaces. So "abc"
				// returns ifalpha, while "ab c" or "abc1" return ifnotalpha at the first such
				// character.
				if (! Char.IsLetter(ch))
					return ifnotalpha;
			}
			return ifalpha;
		}
 	}
}
