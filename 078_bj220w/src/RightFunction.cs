using System;
namespace bj220w
{
	/// <summary>
	/// Returns the right part of a character string with the specified number of characters. 
	/// @see http://msdn.microsoft.com/en-us/library/ms177532.aspx
	/// </summary>
	internal class RightFunction : FunctionBase, IFunctionInfo
	{
		public string ck()
		{
			return 
				("<mirorel:info title='RIGHT ( character_expression , integer_expression )' desc='Returns the right part of the string with the specified number of characters.'><ns prefix=SqlString" +
				"         name=http://www.melmetro.com/formatters/string /><input name='character_expression' desc='The character expression.' required='true' /><input name='integer_expression' desc='The positive integer that specifies how many characters of the character expression will be returned.' required='true' /><output desc='The substring.'/></mirorel:info>");
		}

		public override string cM(string[] args)
		{
			if(args.Length != 2)
			{
				throw FunctionErrors.O("left", 
					 "You must set two parameters.");
			}

			if(args[0] == null)
			{
				return null;
			}

			string x = args[0];
			int nrVars = -1;
			try
			{
				nrVars = int.Parse(args[1]);
			}
			catch(Exception)
			{
			}

			if(nrVars < 0)
			{
				throw FunctionErrors.O("right", 
					 "You must provide a positive number for the characters to count.");
			}

			return TextHelper.w(x, Math.Max(0, x.Length - nrVars), x.Length);
		}
	}
}
