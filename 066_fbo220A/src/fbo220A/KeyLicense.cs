/*
 * Wraps key bytes as a License: LicenseKey runs the whole array through lTO.U, or gives "" once
 * Dispose has nulled Key.
 */
using System.ComponentModel;
namespace fbo220A
{
	internal sealed class KeyLicense : License
	{
		public KeyLicense(byte[] key)
		{
			this.Key = key;
		}

		public override string LicenseKey
		{
			get
			{
				if (this.Key == null)
				{
					return "";
				}
				return lTO.U(this.Key, 0, this.Key.Length);
			}
		}

		public override void Dispose()
		{
			this.Key = null;
		}

		public byte[] Key;
	}
}
