/*
 * Configures a symmetric algorithm that allows 128-, 192- or 256-bit keys and only a 128-bit
 * block, defaulting to CBC with no padding. It hands out encryptor and decryptor transforms for
 * the chosen mode.
 */
namespace uj220e
{
	using System.Security.Cryptography;
	using System.Security.Cryptography.X509Certificates;
	using System.Diagnostics.CodeAnalysis;


	internal class AesCipher : ExtendedModeSymmetricAlgorithm
	{
		public AesCipher()
		{
			LegalKeySizesValue = new KeySizes[]
			{
				new KeySizes(128, 256, 64)
			};
			LegalBlockSizesValue = new KeySizes[]
			{
				new KeySizes(128, 128, 0)
			};
			BlockSizeValue = 128;
			FeedbackSizeValue = 128;
			KeySizeValue = 256;
			ModeValue = System.Security.Cryptography.CipherMode.CBC;
			PaddingValue = System.Security.Cryptography.PaddingMode.None;
		}

		public override void GenerateKey()
		{
			// Key length is KeySizeValue / 8 bytes, so the default 256 bits gives 32 random bytes.
			// LV stores a copy of them as Key.
			LV(RandomBytes.xH(KeySizeValue / 8));
		}

		public override void GenerateIV()
		{
			LP(RandomBytes.xH(BlockSizeValue / 8));
		}

		public override System.Security.Cryptography.ICryptoTransform CreateDecryptor(byte[] key, byte[] iv)
		{
			// Key-wrap mode builds AesKeyWrapTransform from the key alone, so iv, padding and
			// feedback size are ignored.
			if (ModeValue == KeyWrapMode)
			{
				return new AesKeyWrapTransform(key, false);
			}
			return new AesDecryptor(key, iv, ModeValue, PaddingValue, FeedbackSizeValue);
		}

		public override System.Security.Cryptography.ICryptoTransform CreateEncryptor(byte[] key, byte[] iv)
		{
			if (ModeValue == KeyWrapMode)
			{
				return new AesKeyWrapTransform(key, true);
			}
			return new AesEncryptor(key, iv, ModeValue, PaddingValue, FeedbackSizeValue);
		}
	}
}
