/*
 * Returns the character count of the attribute value as a string.
 */
using System;
using System.Security;
using System.Security.Cryptography;

namespace dlo220J 
{
	/// <summary>
	/// Summary description for LengthFormatter.
	/// </summary>
	class PrP : AttributeFormatterBase, IFormatter
	{
	    public string GetInfo()
		{
			string info = "<mirorel:info title='[rss:attr | getlength()]' desc='Returns the number of characters in the attribute value.'>"
				+"<ns prefix=String         name=http://www.formatters.example/formatters/string />"
				+"<output desc='The number of characters.'/>"
				+"</mirorel:info>";

			return info;
		}

		public override string Format(string value, string[] parms) 
		{
            // An empty value gives the string form of 0 without reading value.Length.
            if (Utility.IsEmpty(value))
		  		return Utility.ToString(0);
			// Length counts UTF-16 code units, so a character outside the Basic Multilingual Plane
			// adds 2.
			return Utility.ToString(value.Length);
		}
 	}
}
