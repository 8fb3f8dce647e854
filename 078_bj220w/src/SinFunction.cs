using System;
namespace bj220w
{
	/// <summary>
	/// Returns the trigonometric sine of the specified angle, in radians, in an approximate numeric expression. 
	/// @see http://msdn.microsoft.com/en-us/library/ms189508.aspx
	/// </summary>
	internal class SinFunction : FunctionBase, IFunctionInfo
	{
		public string ck()
		{
			return "<mirorel:info title='SIN ( float_expression )' desc='Returns the trigonometric sine of the angle in radians.'><ns prefix=SqlMath" + 
				"        name=http://www.melmetro.com/formatters/string /><input name='float_expression' desc='The float expression specifying the angle in radians.' required='true' /><output desc='The trigonometric sine.' xs:type='double'/></mirorel:info>";
		}

		public override string cM(string[] args)
		{
			if(args.Length != 1)
			{
				throw FunctionErrors.O("SIN", 
					 "You must set one parameter.");
			}

			double[] input = new double[1];
			if(! NumberParser.J(args[0], input))
			{
				NumberParser.L("SIN", args[0]);
			}

			return (Math.Sin(input[0])).ToString();
		}
	}
}
