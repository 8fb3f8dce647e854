using System;

namespace bj220w
{
	/// <summary>
	/// Returns the integer that represents the month of the date.
	/// @see http://msdn.microsoft.com/library/windows/desktop/ms187809.aspx
	/// </summary>
	internal class MonthFunction : FunctionBase, IFunctionInfo
	{
		private static readonly Npg F = new Npg();

		#region IFunctionResolver Members
		public string ck()
		{
			return "<mirorel:info title='MONTH(date)' desc='Returns the integer that represents the month of the specified date.'><ns prefix=String" +
				"         name=http://www.melmetro.com/formatters/string /><input name='date' desc='The datetime string.' req=true/><output desc='The integer that represents the month of the specified date.' xs:type='int'/></mirorel:info>";
		}

		public override string cM(string[] args)
		{
			if(args.Length != 1)
			{
				throw FunctionErrors.O("MONTH", 
					 "You must set one parameter.");
			}

			return F.eu(args[0]);
		}
		#endregion
	}
}
