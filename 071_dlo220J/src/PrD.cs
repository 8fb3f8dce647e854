/*
 * Returns a newly generated GUID on every call. The attribute value is never read.
 */
using System;
using System.Security;
using System.Security.Cryptography;

namespace dlo220J 
{
	/// <summary>
	/// Summary description for GuidFormatter.
	/// </summary>
	class PrD : OptionalAttributeFormatterBase, IFormatter
	{
		public string GetInfo() 
		{
			string info = "<mirorel:info title='[rss:attr | guid([printslashes])]' desc='Returns a new GUID.  If true is specified as a parameter, the slashes will be included.'>"
				+"<ns prefix=Miscellaneous    name=http://www.formatters.example/formatters/misc />"
				+"<input name='printslashes' desc='The optional boolean value specifying whether to include slashes in the new GUID.' default='False'/>"
				+"<output desc='The new GUID.'/>"
				+"</mirorel:info>";

			return info;
		}

		public override string Format( string value, string[] parms ) 
		{
			bool printslashes = false;
			// The first parameter, parsed with false as the fallback, decides whether the hyphens
			// are kept.
			if (parms != null && parms.Length > 0)
				printslashes = Utility.ToBoolean(parms[0], false);
			string guid = Guid.NewGuid().ToString();
			// Guid.ToString gives the 36-character hyphenated form. Removing the four hyphens
			// leaves 32 hex digits.
			if (!printslashes)
				guid = guid.Replace("-","");
			return guid;
		}
	}
}
