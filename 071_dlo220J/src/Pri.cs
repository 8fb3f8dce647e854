/*
 * Joins all values of a multi-valued attribute into one string with a separator. Format rejects a
 * null values array, takes the separator from the first parameter or uses a single space, and
 * appends the values to a StringBuffer.
 */
using System;
using System.Security;
using System.Security.Cryptography;

namespace dlo220J
{
	/// <summary>
	/// Summary description for ImplodeFormatter.
	/// </summary>
	class Pri : IFormatter
	{
		public string GetInfo()
		{
			string info = "<mirorel:info title='[rss:attr | " + Utility.GetFormatterName(this) + "([separator])]' desc='Implodes multiple values to a string separated by a separator.'>"
				+"<ns prefix=String         name=http://www.formatters.example/formatters/string />"
				+"<input name='separator' desc='The optional separator.' default=' ' />"
				+"<output desc='All the values of the attribute concatenated using the separator.'/>.'"
				+"</mirorel:info>";

			return info;
		}

		public string Format(string[] values, string[] parms)
		{
			string separator = " ";

			if (values == null)
				throw new FormatterException(Utility.GetFormatterName(this), "The attribute must exist for it to be exploded.");
			if (parms != null && parms.Length > 0)
				separator = parms[0];

			StringBuffer res = new StringBuffer();
			for (int i = 0; i < values.Length; i++)
			{
				// The separator goes before every value except the first, so ["a","b","c"] with
				// "," becomes "a,b,c", and an empty array gives an empty string.
				if (i != 0)
					res.Append(separator);
				res.Append(values[i]);
			}

			return res.ToString();
		}
	}
}
