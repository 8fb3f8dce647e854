/*
 * Passes the UTF-16 bytes of CngNative.fbs to CngNative.V on the provider handle opened by the
 * base constructor, and makes GenerateIV request 12 bytes instead of a full block.
 */
using System.Text;
using System.Security;
using System.Security.Cryptography;

namespace HubSpotConnector
{
	sealed class CngAesGcmCipher : CngAesCipherBase
	{
		public CngAesGcmCipher()
		{
			byte[] aead = System.Text.Encoding.Unicode.GetBytes(CngNative.fbs);
			CngNative.V(this.ProviderHandle, CngNative.R, aead);
		}

		public override void GenerateIV()
		{
			ZO(RandomNumbers.s(12));
		}
	}
}
