using System;
namespace bj220w
{
	/// <summary>
	/// Returns the Unicode character represented by the code which can be entered with Unicode data or with ASCII character data inserted with explicit type conversion.
	/// @see http://msdn.microsoft.com/en-us/library/windows/desktop/ms182673.aspx
	/// </summary>
	internal class VsB : FunctionBase, IFunctionInfo
	{
		#region IFunctionResolver Members

		public string ck()
		{
			return 
				("<mirorel:info title='NCHAR(integer_expression)' desc='Returns the Unicode character with the specified integer code as defined by the Unicode standard.'><ns prefix=SqlString" +
				"         name=http://www.melmetro.com/formatters/string /><input name='integer_expression' desc='The integer from 0 through 255. ' req=true/><output desc='The Unicode character corresponding to the specified integer code.'/></mirorel:info>");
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
				return ((char) 0).ToString();
			}

			int x = -1;
			try
			{
				x = int.Parse(args[0]);
			}
			catch(Exception)
			{
			}

			if(x < 0 || x > 65535)
			{
				return null;
			}
			return ((char) x).ToString();
		}

		#endregion
	}
}
