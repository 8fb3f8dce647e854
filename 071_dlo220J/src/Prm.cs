/*
 * Reports whether every character of the attribute value is a letter or a digit, returning one of
 * two caller-supplied strings or true and false. GetInfo builds its description from the
 * registered formatter name.
 */
using System;
using System.Security;
using System.Security.Cryptography;

namespace dlo220J 
{
	/// <summary>
	/// Summary description for IsAlphaNumFormatter.
	/// </summary>
	class Prm : AttributeFormatterBase, IFormatter
	{
		public string GetInfo() 
		{
            string info = "<mirorel:info title='[rss:attr | " + Utility.GetFormatterName(this) + "([ifalphanum][, ifnotalphanum]) ]' desc='Returns true (or ifalphanum) if all characters in the attribute value are alphanumeric and there is at least one character, false (or ifnotalphanum) otherwise.'>"
				+"<ns prefix=String         name=http://www.formatters.example/formatters/string />"
				+"<input name='ifalphanum' desc='The optional value returned if the attribute value contains only alphabetic or numeric characters.' default= 'true' />"
				+"<input name='ifnotalphanum' desc='The optional value returned if the attribute value contains nonalphabetic or nonnumeric characters.' default= 'false' />"
				+"<output desc='The string true/false or ifalphanum/ifnotalphanum as described.'/>"
				+"</mirorel:info>";

			return info;
		}

		public override string Format( string value, string[] parms ) 
		{
			// No parameter is required. The first and second parameters, when present, replace the
			// "true" and "false" defaults.
			string ifalphanum  = parms != null && parms.Length >0 ? parms[0] : "true";
			string ifnotalphanum = parms != null && parms.Length > 1 ? parms[1] : "false";

			// An empty value counts as not alphanumeric, so ifalphanum needs at least one
			// character.
			if (Utility.IsEmpty(value))
				return ifnotalphanum;
			
			for (int i = 0; i < value.Length; i++)
			{
				char ch = value[i];
				// Char.IsLetterOrDigit rejects spaces, punctuation and signs. So "abc123" returns
				// ifalphanum, while "abc-123" returns ifnotalphanum when the loop reaches the
				// hyphen.
				if (! Char.IsLetterOrDigit(ch))
					return ifnotalphanum;
			}
			return ifalphanum;
		}

		
	}
}
