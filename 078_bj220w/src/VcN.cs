// STARTS WITH is not in SQL 2008!
// Added for backwards-compatibility.
namespace bj220w
{
	/// <summary>
	/// Returns 1 if character_expression begins with the specified character_prefix; otherwise, returns 0.
	/// @see http://msdn.microsoft.com/en-us/library/ms187931.aspx
	/// </summary>
	internal class VcN : FunctionBase, IFunctionInfo
	{
		private static readonly NAL s = new NAL();
		#region IFunctionResolver Members

		public string ck()
		{
			return 
				("<mirorel:info title='STARTSWITH(character_expression, character_prefix)' desc='Returns 1 if character_expression starts with character_prefix; otherwise, 0.'><ns prefix=SqlString" + 
				"         name=http://www.melmetro.com/formatters/string /><input name='character_expression' desc='The character expression.' req='true'/><input name='character_prefix' desc='The character prefix to search for.' req='true'/><output desc='Returns 1 if character_expression starts with character_prefix; otherwise, 0.' xs:type='int'/></mirorel:info>");
		}

		public override string cM(string[] args)
		{
			if(args.Length != 2)
			{
				throw FunctionErrors.O(gp.mD(this), 
					 "Two parameters are required.");
			}

			return s.eu(args[0], args[1], "1", "0");
		}
		#endregion
	}
}
