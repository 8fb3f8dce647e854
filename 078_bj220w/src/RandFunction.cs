namespace bj220w
{
	/// <summary>
	/// Returns a pseudo-random float value from 0 through 1, exclusive.
	/// @see http://msdn.microsoft.com/en-us/library/ms177610.aspx
	/// </summary>
	internal class RandFunction : FunctionBase, IFunctionInfo
	{
		#region IFunctionResolver Members

		public string ck()
		{
			return "<mirorel:info title='RAND ( [ integer_seed ] )' desc='Returns a pseudorandom float value from 0 through 1, exclusive.'><ns prefix=SqlMath" +
				"        name=http://www.melmetro.com/formatters/string /><input name='seed' desc='The optional integer expression that specifies the seed value. If seed is not specified, a seed value at random will be assigned.' /><output desc='The random number generated.' xs:type='double'/></mirorel:info>";
		}

		public override string cM(string[] args)
		{
			if(args.Length == 0)
			{
				// generate random seed.
				return NumberParser.N().ToString();
			}

			int[] input = new int[1];
			if(! NumberParser.N(args[0], input))
			{
				NumberParser.F("RAND", args[0]);
			}
			return NumberParser.y(input[0]).ToString();
		}

		#endregion
	}
}
