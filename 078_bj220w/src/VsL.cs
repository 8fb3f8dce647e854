/*
 * Wraps a string in delimiter characters and doubles each occurrence of the closing delimiter
 * inside it. cM accepts one or two arguments, and the optional second argument picks the
 * delimiter, with brackets as the default.
 */
using System.Text;
namespace bj220w
{
	/// <summary>
	/// Returns a valid SQL Server-delimited identifier by adding the necessary delimiters to the specified Unicode string.
	/// @see http://msdn.microsoft.com/en-us/library/ms176073.aspx
	/// </summary>
	internal class VsL : FunctionBase, IFunctionInfo
	{
		#region IFunctionResolver Members
		public string ck()
		{
			return "<mirorel:info title='QUOTENAME(character_string [, quote_character])' desc='Returns a valid SQL Server-delimited identifier by adding the necessary delimiters to the specified Unicode string.'><ns prefix=SqlString" + 
				"         name=http://www.melmetro.com/formatters/string /><input name='character_string' desc='The string of Unicode character data. The string is limited to 128 characters. Inputs greater than 128 characters return null.' req='true' /><input name='quote_character' desc='The optional single character to be used as the delimiter. Can be a single quotation mark, a left or right bracket, or a double quotation mark. If quote_character is not specified brackets are used.' /><output desc='The quoted string.'/></mirorel:info>";
		}

		public override string cM(string[] args)
		{
			if(args.Length < 1)
			{
				throw FunctionErrors.O(gp.mD(this), 
					 "At least one parameter is required.");
			}

			if(args.Length > 2)
			{
				throw FunctionErrors.O(gp.mD(this), 
					 "You must set two parameters.");
			}

			// Null, empty, or longer than 128 characters yields null, not an error.
			if(args[0] == null || args[0].Length <= 0 || args[0].Length > 128)
			{
				return null;
			}

			string s = args[0];

			char c = ']';
			// Only the first character of the second argument is used. A null or empty second
			// argument keeps the bracket default.
			if(args.Length > 1 && args[1] != null && args[1].Length > 0)
			{
				c = args[1][0];
			}

			// Both '[' and ']' select bracket quoting. c holds the closing ']', which is used for
			// escaping and for the final append, while the opening '[' is written separately
			// below.
			if(c == '[')
			{
				c = ']';
			}

			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			if(c == ']')
			{
				builder.Append('[');
			}
			else
			{
				builder.Append(c);
			}

			for(int x=0; x < s.Length; x++)
			{
				char ch = s[x];
				// Only the closing delimiter is doubled. Example: a]b with brackets gives [a]]b],
				// and x"y with '"' gives "x""y".
				if(ch == c)
				{
					builder.Append(ch).Append(ch);
				}
				else
				{
					builder.Append(ch);
				}
			}

			builder.Append(c);

			return builder.ToString();
		}
		#endregion
	}
}
