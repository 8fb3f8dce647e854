using System;
namespace bj220w
{
	/// <summary>
	/// Returns a numeric value, rounded to the specified length or precision. 
	/// @see http://msdn.microsoft.com/en-us/library/ms175003.aspx
	/// </summary>
	internal class RoundFunction : FunctionBase, IFunctionInfo
	{
		public string ck()
		{
			return 
				("<mirorel:info title='ROUND ( numeric_expression , integer_length [ ,function ] )' desc='Returns the numeric value rounded to the specified length or precision.'><ns prefix=SqlMath" + 
				"        name=http://www.melmetro.com/formatters/string /><input name='numeric_expression' desc='The expression of a numeric data type.' required='true' /><input name='length' desc='The precision to round the numeric expression to.' required='true' /><input name='function' desc='The optional type of operation to perform. When the function parameter is omitted or has a value of 0 (default), numeric_expression is rounded. When a value other than 0 is specified, numeric_expression is truncated.' /><output desc='The absolute (positive) value of the specified numeric expression.' xs:type='double'/></mirorel:info>");
		}

		public override string cM(string[] args)
		{
			if(args.Length < 2)
			{
				throw FunctionErrors.O("ROUND", 
					 "You must set at least two parameters.");
			}

			if (args.Length > 3)
			{
				throw FunctionErrors.O("ROUND", 
					 "You can set at most three parameters.");
			}

			int point = args[0].IndexOf('.');
			int precision = 0;
			if(point > -1)
			{
				precision = args[0].Substring(point + 1).Length;
			}
			double[] input = new double[1];
			if(! NumberParser.J(args[0], input))
			{
				NumberParser.L("ROUND", args[0]);
			}

			int[] decimals = new int[1];
			if(! NumberParser.N(args[1], decimals))
			{
				NumberParser.F("ROUND", args[1]);
			}

			bool truncate = false;
			int[] function = new int[1];
			if(args.Length > 2)
			{
				if(! NumberParser.N(args[2], function))
				{
					NumberParser.F("ROUND", args[2]);
				}

				if(function[0] != 0)
				{
					truncate = true;
				}
			}

			double round = NumberParser.V(precision, input[0]);
			if(truncate)
			{
				round = NumberParser.y(decimals[0], round);
			}
			else
			{
				round = NumberParser.V(decimals[0], round);
			}

			string format = round == 0 ? "0" : "#";
			if(precision > 0)
			{
				format = format + "." + (new Vsq()).cM(new string[] {"0","" + precision});
			}
			return round.ToString(format);
		}
	}
}
