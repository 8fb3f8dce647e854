/*
 * Computes an HMAC-MD5 of the attribute value, keyed by the first parameter, and returns it as
 * text. Both key and value are UTF-8 encoded before hashing. The hash bytes then go to
 * Utility.ToHexString and, unless the second parameter turns it off, on to Utility.ToBase64.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Security;
using System.Security.Cryptography;

namespace dlo220J 
{
	/// <summary>
	/// Summary description for HmacMD5Formatter.
	/// </summary>
	class PrC : AttributeFormatterBase, IFormatter
	{
		public string GetInfo() 
		{
            string info = "<mirorel:info title='[rss:attr | hmacmd5([key], [toBase64])]' desc='Encrypt a string with the passed-in key and HmacMD5 algorithm.'>"
				+"<ns prefix=String         name=http://www.formatters.example/formatters/string />"
				+"<input name='key' desc='The string as a secret key used for encryption.' required='true' />"
				+"<input name='toBase64' desc='The optional boolean value that specifies whether to convert the result into a base 64 encoded string. Default is true.' required='false' />"
				+"<output desc='The encrypted result.'/>"
				+"</mirorel:info>";

			return info;
		}

		public override string Format( string value, string[] parms )  
		{
			// The key is required. Without it a FormatterException is raised before any hashing.
			if (parms.Length < 1)
				throw new FormatterException(Utility.GetFormatterName(this), "You must set at least one parameter.");
			// An empty value is returned as it is, without being hashed.
			if (Utility.IsEmpty(value))
				return value;
			try
			{
				byte[] data = System.Text.UTF8Encoding.UTF8.GetBytes(parms[0]);
				byte[] _HMAC_ = System.Text.UTF8Encoding.UTF8.GetBytes(value);
				// The UTF-8 bytes of the key parameter become the HMAC key; the value's bytes are
				// what gets hashed.
				HMACMD5 mac = new HMACMD5(data);
				byte[] result = mac.ComputeHash(_HMAC_);
				// The result is Base64-encoded unless a second parameter parses as false, which
				// gives the plain hex string.
				if (parms.Length < 2 || Utility.ToBoolean(parms[1], true))
					return (Utility.ToBase64(Utility.ToHexString(result, true)));
				else
					return (Utility.ToHexString(result));
			}
			catch (Exception ex)
			{
				// Any failure is rethrown as a FormatterException carrying the full text of the
				// caught exception and its inner exception.
				throw new FormatterException(Utility.GetFormatterName(this), ex.ToString(), ex.InnerException);
			}
		}
 	}
}
