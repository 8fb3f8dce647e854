/*
 * Tests the attribute value against the first parameter through XML.MatchCondition and returns one
 * of two strings. These are the second and third parameters, or true and false when those are
 * absent. GetInfo returns the fixed markup that documents this call.
 */
using System;

namespace dlo220J
{
	/// <summary>
	/// Summary description for IfMatchesFormatter.
	/// </summary>
	class PrH : AttributeFormatterBase, IFormatter
	{
		public string GetInfo()
		{
			string info = "<mirorel:info title='[rss:attr | ifmatches(value[, ifmatch][, ifnotmatch])]' desc='Returns true (or ifmatch) if the attribute value matches the first parameter, otherwise false (or ifnotmatch).'>"
				+"<ns prefix=String         name=http://www.formatters.example/formatters/string />"
				+"<input name='value'      desc='The value that will be compared with the attribute value.' required='true' />"
				+"<input name='ifmatch'    desc='The optional value returned if the attribute value matches the parameter value.' default='true'  />"
				+"<input name='ifnotmatch' desc='The optional value returned if the attribute value does not match the parameter value.' default='false' />"
				+"<output desc='The result of the match.'/>"
				+"</mirorel:info>";

			return info;
		}

		public override string Format(string value, string[] parms)
		{
			string ifmatch = "true";
			string ifnotmatch = "false";
			
			// The pattern to match is required. The check runs after the defaults are set but
			// before any parameter is read.
			if (parms.Length < 1)
				throw new FormatterException(Utility.GetFormatterName(this), "You must set at least one parameter.");
			if (parms.Length > 1)
				ifmatch = parms[1];
			if (parms.Length > 2)
				ifnotmatch = parms[2];
			
			// How matching works is decided entirely by XML.MatchCondition. This method only maps
			// its boolean result onto ifmatch or ifnotmatch.
			string res = XML.MatchCondition(value, parms[0])?ifmatch:ifnotmatch;

			return res;
		}
	}
}
