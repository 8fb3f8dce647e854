/*
 * HTML-decodes the attribute value through Utility.HtmlDecode.
 */
using System.Security;
using System.Security.Cryptography;

namespace dlo220J
{
	/// <summary>
	/// Summary description for HtmlDecodeFormatter.
	/// </summary>
	class Prv : AttributeFormatterBase, IFormatter
	{
		public string GetInfo()
		{
			string info = "<mirorel:info title = '[rss:attr | htmldecode()]' desc='Converts the attribute value to an HTML-decoded string.'>"
				+"<ns prefix=HTML             name=http://www.formatters.example/formatters/html />"
				+"<output desc='The result of HTML decoding.'/>"
				+"</mirorel:info>";

			return info;
		}

		public override string Format(string value, string[] parms)
		{
			// Empty input returns an empty string without calling the decoder.
			if (Utility.IsEmpty(value))
				return "";
			return Utility.HtmlDecode(value);
		}
	}
}
