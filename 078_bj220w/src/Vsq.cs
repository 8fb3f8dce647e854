/*
 * Repeats a string a given number of times. cM requires two arguments. It returns an empty string
 * for a null input string and null for a count below one; otherwise it appends the input that many
 * times to a StringBuilder.
 */
using System;
using System.Text;
namespace bj220w
{
	/// <summary>
	/// Repeats a string value a specified number of times. 
	/// @see http://msdn.microsoft.com/en-us/library/ms174383.aspx
	/// </summary>
	internal class Vsq : FunctionBase, IFunctionInfo
	{
		public string ck()
		{
			return 
				("<mirorel:info title='REPLICATE ( string_expression ,integer_expression ) ' desc='Repeats the string value the specified number of times.'><ns prefix=SqlString" +
				"         name=http://www.melmetro.com/formatters/string /><input name='string_expression' desc='The string to replicate.' req='true' /><input name='integer_expression' desc='The repeat count.' req='true' /><output desc='The replicated string.'/></mirorel:info>");
		}

		public override string cM(string[] args)
		{
			if(args.Length != 2)
			{
				throw FunctionErrors.O(gp.mD(this), 
					 "You must set two parameters.");
			}

			if(args[0] == null)
			{
				return "";
			}

			int nr = 0;
			// A null or unparsable count throws, and the error is reported under the literal name
			// replicate rather than gp.mD(this).
			try
			{
				nr = int.Parse(args[1]);
			}
			catch(Exception)
			{
				throw FunctionErrors.O(
					"replicate", "You must provide a positive number for the repeat count.");
			}

			// A zero or negative count gives null, whereas a null string gave an empty string
			// above. Example: ab with 3 yields ababab.
			if(nr < 1)
			{
				return null;
			}

			System.Text.StringBuilder buffer = new System.Text.StringBuilder();
			string input = args[0];
			while(nr > 0)
			{
				buffer.Append(input);
				nr--;
			}
			return buffer.ToString();
		}
	}
}
