/*
 * Implements the ABS scripting function. GetDescriptor returns its XML signature text. Evaluate
 * takes exactly one argument string, passes it to BjZ.j together with a one-element double array,
 * and returns the absolute value of that array's first slot as text.
 */
namespace ActiveDirectoryProvider.Settings
{
	internal class AbsFunction : ooR, fZs
	{
		public string GetDescriptor()
		{
			return "<mirorel:info title=\'ABS ( numeric_expression )\' desc=\'Returns the absolute (positive) value of the specified numeric expression.\'><ns prefix=SqlMath        name=http://www.scripting.example/formatters/string /><input name=\'numeric_expression\' desc=\'The expression of an indeterminate numeric data type except for the bit data type.\' required=\'true\' /><output desc=\'The absolute (positive) value of the specified numeric expression.\' xs:type=\'double\'/></mirorel:info>";
		}

		public override string Evaluate(string[] args)
		{
			// Any other argument count, including none, is rejected before any parsing is tried.
			if (args.Length != 1)
			{
				throw Bjy.k("ABS", "You must set one parameter.", System.Array.Empty<object>());
			}
			double[] values = new double[1];
			if (!BjZ.j(args[0], values))
			{
				// If BjZ.l returns normally, values[0] keeps its default of 0, so the result is
				// "0".
				BjZ.l("ABS", args[0]);
			}
			return System.Math.Abs(values[0]).ToString();
		}
	}
}
