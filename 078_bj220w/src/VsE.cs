/*
 * Implements a three-argument string replace function. cM checks the argument count, maps any null
 * argument to a null result, and hands the three strings to a shared NpZ instance that builds the
 * result. ck returns the function's descriptive markup.
 */
namespace bj220w
{
	/// <summary>
	/// Replaces all occurrences of a specified string value with another string value. 
	/// @see http://msdn.microsoft.com/en-us/library/ms186862.aspx
	/// </summary>
	internal class VsE : FunctionBase, IFunctionInfo
	{
		private	static readonly
				NpZ l = new NpZ();
		
		public string ck()
		{
			return 
				("<mirorel:info title='REPLACE(string_expression, string_pattern, string_replacement)' desc='Replaces all occurrences of a string with another string.'><ns prefix=SqlString" +
				"         name=http://www.melmetro.com/formatters/string /><input name='string_expression' desc='The string expression to be searched. Can be a character or binary data type.' req='true' /><input name='string_pattern' desc='The substring to be found. Cannot be an empty string.' req='true'/><input name='string_replacement' desc='The replacement string.' req='true'/><output desc='The new string.'/></mirorel:info>");
		}

		public override string cM(string[] args)
		{
			// A null array is rejected together with a wrong count, so the element reads below
			// never index past the end.
			if(args == null ||args.Length != 3)
			{
				throw FunctionErrors.O(gp.mD(this), 
					 "You must set three parameters.");
			}

			// A null in any position yields null rather than an exception.
			if(args[0] == null || args[1] == null || args[2] == null)
			{
				return null;
			}
			return 
				l.eu(args[0], args[1], args[2]);
		}
		
	}
}
