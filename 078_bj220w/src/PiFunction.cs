using System;
namespace bj220w
{
	/// <summary>
	/// Returns the constant value of the PI.
	/// @see http://msdn.microsoft.com/library/windows/desktop/ms177596.aspx
	/// </summary>
	internal class PiFunction : FunctionBase, IFunctionInfo
	{
		public string ck()
		{
			return "<mirorel:info title='PI ( )' desc='Returns the constant value of pi.'><ns prefix=SqlMath" + 
				"        name=http://www.melmetro.com/formatters/string /><output desc='The constant value of pi.' xs:type='double'/></mirorel:info>";
		}

		public override string cM(string[] args)
		{
			if(args.Length != 0)
			{
				throw FunctionErrors.O("LOG", "No parameters are accepted.");
			}

			return Math.PI.ToString();
		}
	}
}
