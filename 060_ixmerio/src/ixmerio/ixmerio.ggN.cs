/*
 * Wraps a byte key as a License whose LicenseKey is rqm.w over the whole array.
 */
namespace ixmerio
{
	using System.ComponentModel;

	internal sealed class CwAuthorizeNetLicense : License
	{
		public byte[] keyBytes;
		public CwAuthorizeNetLicense(byte[] key)
		{
			this.keyBytes = key;
		}

		public override string LicenseKey
		{
			get
			{
				string licenseKey;
				if (this.keyBytes == null)
				{
					licenseKey = "";
				}
				else
				{
					licenseKey = rqm.w(this.keyBytes, 0, this.keyBytes.Length);
				}

				return licenseKey;
			}
		}

		/// <summary>
		/// Clearing the array makes later LicenseKey reads return an empty string.
		/// </summary>
		public override void Dispose()
		{
			this.keyBytes = null;
		}
	}
}
