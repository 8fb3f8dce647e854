using System;
namespace bj220w
{
	/// <summary>
	/// Returns the value of the specified expression to the specified power.
	/// </summary>
	internal class PowerFunction : FunctionBase, IFunctionInfo
	{
		#region IFunctionResolver Members

		public string ck()
		{
			return "<mirorel:info title='POWER ( float_expression , y )' desc='Returns the value of the specified expression raised to the specified power.'><ns prefix=SqlMath" + 
				"        name=http://www.melmetro.com/formatters/string /><input name='float_expression' desc='The float expression.' required='true' /><input name='y' desc='The power to raise float_expression to.' required='true' /><output desc='The value of the specified expression raised to the specified power.' xs:type='double'/></mirorel:info>";
		}

		public override string cM(string[] args)
		{
			if(args.Length != 2)
			{
				throw FunctionErrors.O("POWER", 
					 "Two parameters are required.");
			}

			double[] input = new double[1];
			if(! NumberParser.J(args[0], input))
			{
				NumberParser.L("POWER", args[0]);
			}
			double n1 = input[0];

			if(! NumberParser.J(args[1], input))
			{
				NumberParser.L("POWER", args[1]);
			}
			double n2 = input[0];

			return Math.Pow(n1, n2).ToString();
		}
		#endregion
	}
}
