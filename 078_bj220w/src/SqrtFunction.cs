using System;
namespace bj220w
{
	/// <summary>
	/// Returns the square root of the specified float value.
	/// @see http://msdn.microsoft.com/library/ms189509.aspx
	/// </summary>
	internal class SqrtFunction : FunctionBase, IFunctionInfo
	{
		public string ck()
		{
			return "<mirorel:info title='SQRT ( float_expression )' desc='Returns the square root of the specified float value.'><ns prefix=SqlMath" + 
				"        name=http://www.melmetro.com/formatters/string /><input name='float_expression' desc='The expression of type float.' required='true' /><output desc='The square root of the specified float expression.' xs:type='double'/></mirorel:info>";
		}

		public override string cM(string[] args)
		{
			if(args.Length < 1)
			{
				throw FunctionErrors.O("SQRT", 
					 "You must set one parameter.");
			}

			double[] input = new double[1];
			if(! NumberParser.J(args[0], input))
			{
				NumberParser.L("SQRT", args[0]);
			}

			return (Math.Sqrt(input[0])).ToString();
		}
	}
}
