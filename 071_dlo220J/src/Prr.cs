/*
 * Interprets the attribute value as a boolean and returns one of two strings. These are the first
 * and second parameters, or true and false when those are absent.
 */
using System;

namespace dlo220J
{
	/// <summary>
	/// Summary description for IfTrueFormatter.
	/// </summary>
	class Prr : OptionalAttributeFormatterBase, IFormatter
	{
	    public string GetInfo()
		{
			string info = "<mirorel:info title='[rss:attr | " + Utility.GetFormatterName(this) + "([iftrue][, iffalse])]' desc='Checks the attribute value and returns true (or iftrue) if true and false (or iffalse) if false.'>"
				+"<ns prefix=String         name=http://www.formatters.example/formatters/string />"
				+"<input name='iftrue' desc='The optional value returned if the attribute value is true.' default= 'true' />"
				+"<input name='iffalse' desc='The optional value returned if the attribute value is false.' default= 'false' />"
				+"<output desc='The string true/false or iftrue/iffalse as described.'/>"
				+"</mirorel:info>";

			return info;
		}

		public override string Format(string value, string[] parms)
		{
			string iftrue  = "true";
			string iffalse = "false";
			string res;

			// Parameters are optional here. Each one present replaces the matching default.
			if (parms.Length > 0)
				iftrue = parms[0];
			if (parms.Length > 1)
				iffalse = parms[1];
			
			try
			{
				// Utility.ToBoolean is given false as its fallback.
				res = Utility.ToBoolean(value, false)?iftrue:iffalse;
			}
			catch (Exception)
			{
				// If the conversion throws, the result is iffalse rather than an error.
				res = iffalse;
			}
			return res;
		}
	}
}
