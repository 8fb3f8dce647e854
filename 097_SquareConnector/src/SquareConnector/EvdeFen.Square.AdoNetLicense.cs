/*
 * Wraps a raw license key as a System.ComponentModel.License, giving its text form through
 * LicenseUtil.j and dropping the bytes on Dispose.
 */
namespace SquareConnector
{
	internal sealed class BinaryLicense : System.ComponentModel.License
	{
	public byte[] KeyBytes;
	internal static char[] Alphabet;

	public BinaryLicense(byte[] licenseKey)
	{
		KeyBytes = licenseKey;
	}

	public override string LicenseKey
	{
		get
		{
			return KeyBytes == null ? "" : LicenseUtil.j(KeyBytes, 0, KeyBytes.Length);
		}
	}

	public override void Dispose()
	{
		KeyBytes = null;
	}
	}
}
