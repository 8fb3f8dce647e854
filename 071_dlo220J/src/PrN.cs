/*
 * Highlights whole-word occurrences of a keyword in the attribute value by wrapping each one in a
 * span with a fixed background-color style.
 */
using System;
using System.Text.RegularExpressions;
using System.Security;
using System.Security.Cryptography;

namespace dlo220J 
{
	/// <summary>
	/// Summary description for HighlightFormatter.
	/// </summary>
	class PrN : AttributeFormatterBase, IFormatter
	{
		public string GetInfo() 
		{
            string info = "<mirorel:info title='[rss:attr | " + Utility.GetFormatterName(this) + "(keyword)]' desc='Highlights occurrences of the specified keyword for easier viewing.'>"
				+"<ns prefix=HTML             name=http://www.formatters.example/formatters/html />"
				+"<input name='keyword' desc='The keyword to highlight.' required='true'/>"
				+"<output desc='The highlighted HTML string.' />"
				+"</mirorel:info>";

			return info;
		}

		public override string Format( string value, string[] parms ) 
		{
			// The keyword parameter must be present, or a FormatterException is raised.
			if (parms.Length < 1)
				throw new FormatterException(Utility.GetFormatterName(this), "You must set one parameter.");

			// An empty keyword leaves the value unchanged.
			if (Utility.IsEmpty(parms[0]))
				return value;

			// Each match is replaced by the keyword as given, not as found. So with keyword "net",
			// the text "NET" comes out highlighted as "net".
			string rep = "<span style='background-color:#FFFF00'>" + parms[0] + "</span>";
			// The keyword goes through Utility.MakeBASICRegExp and is framed by \b word
			// boundaries, and the replace ignores case.
			string rex = @"\b" + Utility.MakeBASICRegExp(parms[0]) + @"\b";

			return Regex.Replace(value, rex, rep, RegexOptions.IgnoreCase);
		}
 	}
}
