using System.Security;
using System.Security.Cryptography;

namespace dlo220J 
{
	/// <summary>
	/// Summary description for IsAlphaFormatter.
	/// </summary>
	class PrL : Pre // IsAlphaFormatter is IfAlphaFormatter
	{
	}
}
