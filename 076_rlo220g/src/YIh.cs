/*
 * Algorithm settings for 128-bit blocks and 128–256-bit keys in 64-bit steps, defaulting to a
 * 256-bit key, CBC and no padding; CCM goes to Ylg, other modes to Ylj or Ylm.
 */
using System.Security.Cryptography;

namespace rlo220g
{
	internal class YIh : YIu
	{
		public YIh()
		{
			LegalKeySizesValue = new KeySizes[1]
			{
				new KeySizes(128, 256, 64)
			};
			LegalBlockSizesValue = new KeySizes[1]
			{
				new KeySizes(128, 128, 0)
			};
			BlockSizeValue = 128;
			// Feedback equals the block size in bits, so CFB and OFB default to full-block rather
			// than 8-bit feedback.
			FeedbackSizeValue = BlockSizeValue;
			KeySizeValue = 256;
			ModeValue = CipherMode.CBC;
			PaddingValue = PaddingMode.None;
		}

		public override void GenerateKey()
		{
			// KeySizeValue is in bits, so a 256-bit key passes 32 to YSm.PP.
			cy(YSm.PP(KeySizeValue / 8));
		}

		public override void GenerateIV()
		{
			this.cD(YSm.PP(BlockSizeValue / 8));
		}

		public override ICryptoTransform CreateDecryptor(byte[] key, byte[] iv)
		{
			if (ModeValue == CCM)
			{
				return new Ylg(key, false);
			}
			return new Ylj(key, iv, ModeValue, PaddingValue, FeedbackSizeValue);
		}

		public override ICryptoTransform CreateEncryptor(byte[] key, byte[] iv)
		{
			if (ModeValue == CCM)
			{
				return new Ylg(key, true);
			}
			return new Ylm(key, iv, ModeValue, PaddingValue, FeedbackSizeValue);
		}
	}
}
