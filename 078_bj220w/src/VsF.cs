/*
 * Implements a one-argument trailing-blank trim. cM checks that exactly one argument was given and
 * passes it on, possibly null, to a shared NsR instance, which produces the result; ck supplies
 * the descriptive markup.
 */
namespace bj220w
{
	/// <summary>
	/// Returns a character string after truncating all trailing blanks.
	/// @see http://msdn.microsoft.com/en-us/library/ms180209.aspx
	/// </summary>
	internal class VsF : FunctionBase, IFunctionInfo
	{
		private static readonly NsR X = new NsR();

		public string ck()
		{
			return 
				("<mirorel:info title='RTRIM(character_expression)' desc='Returns the character expression after it removes trailing blanks.'><ns prefix=SqlString" +
				"         name=http://www.melmetro.com/formatters/string /><input name='character_expression' desc='The character expression.' req='true'/><output desc='The character expression with no trailing blanks.'/></mirorel:info>");
		}

		public override string cM(string[] args)
		{
			if(args.Length != 1)
			{
				throw FunctionErrors.O(gp.mD(this), 
					 "You must set one parameter.");
			}

			// There is no null check here, so null handling is left entirely to X.eu.
			return X.eu(args[0]);
		}
	}
}
