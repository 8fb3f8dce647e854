namespace bj220w
{
	/// <summary>
	/// Converts degrees to radians. 
	/// @see http://msdn.microsoft.com/en-us/library/ms174193.aspx
	/// </summary>
	internal class RadiansFunction : FunctionBase, IFunctionInfo
	{
		public string ck()
		{
			return "<mirorel:info title='RADIANS ( float_expression )' desc='Returns the angle in radians of the angle in degrees.'><ns prefix=SqlMath" + 
				"        name=http://www.melmetro.com/formatters/string /><input name='float_expression' desc='The degrees of the angle as a float expression.' required='true' /><output desc='The angle in radians.' xs:type='double'/></mirorel:info>";
		}

		public override string cM(string[] args)
		{
			if(args.Length < 1)
			{
				throw FunctionErrors.O("RADIANS", "You must set one parameter.");
			}

			double[] input = new double[1];
			if(! NumberParser.J(args[0], input))
			{
				NumberParser.L("RADIANS", args[0]);
			}

			return (NumberParser.S(input[0])).ToString();
		}
	}
}
