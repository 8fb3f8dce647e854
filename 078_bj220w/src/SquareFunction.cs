namespace bj220w
{
	/// <summary>
	/// Returns the square of the specified float value.
	/// @see http://msdn.microsoft.com/library/ms188902.aspx
	/// </summary>
	internal class SquareFunction : FunctionBase, IFunctionInfo
	{
		public string ck()
		{
			return "<mirorel:info title='SQUARE ( float_expression )' desc='Returns the square of the specified float value.'><ns prefix=SqlMath" + 
				"        name=http://www.melmetro.com/formatters/string /><input name='float_expression' desc='The expression of type float.' required='true' /><output desc='The square of the specified float value.' xs:type='double'/></mirorel:info>";
		}

		public override string cM(string[] args)
		{
			if(args.Length < 1)
			{
				throw FunctionErrors.O("SQUARE", 
					 "You must set one parameter.");
			}

			double[] input = new double[1];
			if(! NumberParser.J(args[0], input))
			{
				NumberParser.L("SQUARE", args[0]);
			}

			return (input[0] * input[0]).ToString();
		}
	}
}
