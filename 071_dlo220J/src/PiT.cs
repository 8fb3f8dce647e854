using System.Security;
using System.Security.Cryptography;

namespace dlo220J 
{
	/// <summary>
	/// Summary description for IsNumFormatter.
	/// </summary>
	class PiT : PiP
	{
		
	}
}
