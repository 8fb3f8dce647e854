namespace bj220w
{
	/// <summary>
	/// Returns the positive (+1), zero (0), or negative (-1) sign of the specified expression. SIGN returns -1.0, or +1.0 as a float.
	/// @see http://msdn.microsoft.com/en-us/library/ms188420.aspx
	/// </summary>
	internal class SignFunction : FunctionBase, IFunctionInfo
	{
		public string ck()
		{
			return "<mirorel:info title='SIGN ( numeric_expression )' desc='Returns the positive sign (1), 0, or negative sign (-1) of the specified expression.'><ns prefix=SqlMath" + 
				"        name=http://www.melmetro.com/formatters/string /><input name='numeric_expression' desc='The expression of an indeterminate data type except for the bit data type.' required='true' /><output desc='The positive sign (1) , 0, or negative sign (-1).' xs:type='int'/></mirorel:info>";
		}

		public override string cM(string[] args)
		{
			if(args.Length != 1)
			{
				throw FunctionErrors.O("SIGN", 
					 "You must set one parameter.");
			}

			double[] input = new double[1];
			if(! NumberParser.J(args[0], input))
			{
				NumberParser.L("SIGN", args[0]);
			}

			if(input[0] == 0)
			{
				return "0";
			}

			if(input[0] < 0)
			{
				return "-1";
			}

			return "1";
		}
	}
}
