using System;
using System.Security;
using System.Security.Cryptography;

namespace dlo220J 
{
	/// <summary>
	/// Summary description for IsAlphaNumFormatter.
	/// </summary>
	class PrZ : Prm // IsAlphaNumFormatter is IfAlphaNumFormatter
	{
		/// <summary>
		/// Adds a static byte array field to the inherited alphanumeric check.
		/// </summary>
		internal static Byte[]	HJ;
	}
}
