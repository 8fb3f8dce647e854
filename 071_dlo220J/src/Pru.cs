/*
 * Inserts the second parameter into the attribute value at the position given by the first
 * parameter.
 */
using System;

namespace dlo220J
{
	/// <summary>
	/// Summary description for InsertFormatter.
	/// </summary>
	class Pru : AttributeFormatterBase, IFormatter
	{
		public string GetInfo()
		{
			string info = "<mirorel:info title='[rss:attr | insert(integer_index, string)]' desc='Inserts the specified string at the specified index.'>"
				+"<ns prefix=String         name=http://www.formatters.example/formatters/string />"
				+"<input name='index' desc='The zero-based index of the position in the original value where the new string should be inserted.' required='true' />"
				+"<input name='string' desc='The string to insert into the original value.' required='true' />"
				+"<output desc='The updated string.'/>"
				+"</mirorel:info>";

			return info;
		}

		public override string Format(string value, string[] parms)
		{
			// Both the index and the text to insert are required. With fewer, a FormatterException
			// is raised.
			if (parms.Length < 2)
				throw new FormatterException(Utility.GetFormatterName(this), "Not enough arguments.");

			int index = Utility.ToInt(parms[0], 0);
			// The index is clamped to the range 0 to value.Length. For "abc", index 10 becomes 3
			// and appends the text, while -2 becomes 0 and prepends it.
			index = Math.Max(index, 0);
			index = Math.Min(index, value.Length);
			string insert = parms[1];
			// The result is the prefix up to the index, then the inserted text, then the rest of
			// the value from the index on.
			return StringUtil.Substring(value, 0, index) + insert + StringUtil.Substring(value, index);
		}
	}
}
