/*
 * Configures a symmetric algorithm for 128-bit blocks and 128-, 192- or 256-bit keys (128 to 256
 * in steps of 64), defaulting to a 256-bit key, CBC and no padding. Each encryptor or decryptor is
 * a new AesBlockTransform built from the current mode, padding and feedback size.
 */
using System.Security;
using System.Security.Cryptography;

namespace HubSpotConnector
{
	sealed class AesCbcProvider : SymmetricAlgorithmBase
	{
		public AesCbcProvider()
		{
			this.LegalKeySizesValue = new KeySizes[] { new KeySizes(128, 256, 64) };
			this.LegalBlockSizesValue = new KeySizes[] { new KeySizes(128, 128, 0) };
			this.BlockSizeValue = 128;
			this.FeedbackSizeValue = 128;
			this.KeySizeValue = 256;
			this.ModeValue = System.Security.Cryptography.CipherMode.CBC;
			this.PaddingValue = System.Security.Cryptography.PaddingMode.None;
		}

		public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
		{
			ICryptoTransform ret = new AesBlockTransform(rgbKey, rgbIV, false, this.ModeValue, this.PaddingValue, this.FeedbackSize);
			return ret;
		}

		public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
		{
			ICryptoTransform ret = new AesBlockTransform(rgbKey, rgbIV, true, this.ModeValue, this.PaddingValue, this.FeedbackSize);
			return ret;
		}

		public override void GenerateIV()
		{
			// The block size is fixed at 128, so the requested length is 128 / 8 = 16.
			ZO(RandomNumbers.s(BlockSizeValue / 8));
		}

		public override void GenerateKey()
		{
			// With the default 256-bit key the requested length is 256 / 8 = 32.
			SetKey(RandomNumbers.s(KeySizeValue / 8));
		}
	}
}
