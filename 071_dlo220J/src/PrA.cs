/*
 * HTML-encodes an attribute value through Utility.HtmlEncode. An optional first parameter decides
 * whether spaces are encoded as well.
 */
using System;
using System.Security;
using System.Security.Cryptography;

namespace dlo220J 
{
	/// <summary>
	/// Summary description for HtmlEncodeFormatter.
	/// </summary>
	class PrA : AttributeFormatterBase, IFormatter
	{
		public string GetInfo() 
		{
			string info = "<mirorel:info title = '[rss:attr | htmlencode([escapespaces])]' desc='Converts the attribute value to an HTML-encoded string.'>"
				+"<ns prefix=HTML             name=http://www.formatters.example/formatters/html />"
				+"<input name='escapespaces' desc='The optional boolean value specifying whether or not to encode spaces in the value. The default value is false.'/>"
				+"<output desc='The result of HTML encoding.'/>"
				+"</mirorel:info>";

			return info;
		}

		public override string Format( string value, string[] parms ) 
		{
			// Empty input returns an empty string without calling the encoder.
			if (Utility.IsEmpty(value))
				return "";
			// Only the text "true", compared after lowercasing, turns on space encoding. Any other
			// first parameter, such as "yes" or "1", leaves it off.
			if ( parms!=null && parms.Length>0)
				return Utility.HtmlEncode(value, parms[0].ToLower().Equals("true"));
			else
				return Utility.HtmlEncode(value, false);
		}
 	}
}
