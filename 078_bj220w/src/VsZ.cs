/*
 * Returns a string of spaces whose length comes from the single argument. cM checks the argument
 * count and turns a null argument into an empty string; ck supplies the descriptive markup.
 */
using System;
namespace bj220w
{
	/// <summary>
	/// Returns character data, repeated a specified number of times.
	/// @see http://msdn.microsoft.com/en-us/library/ms188375.aspx
	/// </summary>
	internal class VsZ : FunctionBase, IFunctionInfo
	{
		public string ck()
		{
			return 
				("<mirorel:info title='SPACE(repeatcount)' desc='Returns the string that consists of repeated spaces.'><ns prefix=SqlString" + 
				"         name=http://www.melmetro.com/formatters/string /><input name='repeatcount' desc='The number of spaces.' required='true' /><output desc='The string of spaces.'/></mirorel:info>");
		}

		public override string cM(string[] args)
		{
			if(args.Length != 1)
			{
				throw FunctionErrors.O(gp.mD(this), 
					 "You must set one parameter.");
			}

			if(args[0] == null)
			{
				return "";
			}

			int nrReps = 0;
			try
			{
				// An unparsable count leaves nrReps at 0, and zero or negative counts skip the
				// loop. All such inputs therefore give an empty string, not an error. Example: "3"
				// yields three spaces.
				nrReps = int.Parse(args[0]);
			}
			catch(Exception){}
			
			string sa = "";
			while(nrReps > 0)
			{
				sa += ' ';
				nrReps--;
			}
			return sa;
		}
	}
}
