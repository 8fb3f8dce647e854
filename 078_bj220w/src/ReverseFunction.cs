namespace bj220w
{
	/// <summary>
	/// Returns the reverse order of a string value. 
	/// @see http://msdn.microsoft.com/en-us/library/ms188746.aspx
	/// </summary>
	internal class ReverseFunction : FunctionBase, IFunctionInfo
	{
		public string ck()
		{
			return "<mirorel:info title='REVERSE ( string_expression )' desc='Returns the reverse order of the string expression.'><ns prefix=SqlString" + 
				"         name=http://www.melmetro.com/formatters/string /><input name='string_expression' desc='The string.' required='true' /><output desc='The reversed string.'/></mirorel:info>";
		}

		public override string cM(string[] args)
		{
			if(args.Length != 1)
			{
				throw FunctionErrors.O("reverse", 
					 "You must set one parameter.");
			}

			if(args[0] == null)
			{
				return null;
			}

			TextBuilder strb = new TextBuilder(args[0]);
			return (strb.E()).ToString();
		}
	}
}
