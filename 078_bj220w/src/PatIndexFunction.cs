using System;
using System.Text;
using System.Text.RegularExpressions;
namespace bj220w
{
	/// <summary>
	/// Returns the starting position of the first occurrence of a pattern in a specified expression, or zeros if the pattern is not found, on all valid text and character data types.
	/// @see http://msdn.microsoft.com/en-us/library/ms188395.aspx
	/// </summary>
	internal class PatIndexFunction : FunctionBase, IFunctionInfo
	{
		#region IFunctionResolver Members

		public string ck()
		{
			return 
				("<mirorel:info title='PATINDEX(pattern, expression)' desc='Returns the starting position of the first occurrence of the pattern in the expression. Returns 0 if the pattern is not found.'><ns prefix=SqlString" +
				"         name=http://www.melmetro.com/formatters/string /><input name='pattern' desc='The character expression that contains the sequence to be found. The wild-card character % can be used only at the start or end of the expression.' req='true'/><input name='expression' desc='The expression, typically a column, to search for the pattern.' req='true'/><output desc='The starting position of the first occurrence of the pattern in the expression.' xs:type='int'/></mirorel:info>");
		}

		public override string cM(string[] args)
		{
			if(args[0] == null || args[0].Length <= 0)
			{
				return null;
			}
			string pattern = args[0];

			//detect the patterns.
			bool startMatch = false;
			bool endMatch = false;
			
			if(pattern.StartsWith("%"))
			{
				startMatch = true;
			}
			
			if(pattern.EndsWith("%"))
			{
				endMatch = true;
			}
			if(startMatch && endMatch)
			{
				pattern = TextHelper.w(pattern, 1, pattern.Length - 1);
			}
			else if(startMatch && !endMatch)
			{
				pattern = pattern.Substring(1) + "$";
			}
			else if(!startMatch && endMatch)
			{
				pattern = "^" + pattern.Substring(0, pattern.Length - 1);
			}
			else
			{
				return "0";
			}

			//http://pubs.opengroup.org/onlinepubs/9699919799/
			// Table 9-4 Patterns for Matching a Single Character
			StringBuilder regPattern = new StringBuilder();
			for(int i = 0; i < pattern.Length; i++ )
			{
				char c = pattern[i];
				if(c == '_')
				{
					regPattern.Append(".+");
				}
				else
				{
					regPattern.Append(c);
				}
			}
			pattern = regPattern.ToString();
			
			Regex rex = new System.Text.RegularExpressions.Regex(
				pattern, RegexOptions.Singleline);
			System.Text.RegularExpressions.Match m = 
				rex.Match(args[1]);
			if(m.Success)
			{
				return ((int)m.Index + 1).ToString();
			}

			return "0";
		}
		#endregion
	}
}
