/*
 * Sets up a SymmetricAlgorithm with a fixed 128-bit block, keys of 128, 192 or 256 bits (16, 24 or
 * 32 bytes), and defaults of a 256-bit key, CBC and no padding. Mode 7 gets xhJ with only the key
 * for both directions, while the other modes get xho or xhv with the key, IV, mode, padding and
 * feedback size.
 */
using System;
using System.Security.Cryptography;

namespace ShopifyConnector {
	
	internal class AesCipher : 
			SymmetricAlgorithmBase
	{
		public AesCipher() : base()
		{		
			LegalKeySizesValue = new KeySizes[]{ new KeySizes(128, 256, 64) };
			LegalBlockSizesValue = new KeySizes[]{ new KeySizes(128, 128, 0) };
			BlockSizeValue = 128;
			FeedbackSizeValue = 128;
			KeySizeValue = 256;
			ModeValue = CipherMode.CBC;
			PaddingValue = PaddingMode.None;
		}

		public override void GenerateKey()
		{
			// Requests KeySizeValue / 8 bytes from xWo.lI, which is 32 for the default 256-bit
			// key; SetKey stores a clone of them.
			SetKey(xWo.lI(KeySizeValue / 8));
		}

		public override void GenerateIV()
		{
			// BlockSizeValue / 8 is 16 bytes, exactly one block.
			SetIV(xWo.lI(BlockSizeValue / 8));
		}

		public override ICryptoTransform CreateDecryptor(Byte[] rgbKey, Byte[] rgbIV)
		{
			ICryptoTransform returnValue;
			
			if (this.ModeValue == (CipherMode)7) returnValue=new xhJ(rgbKey, false);
			else returnValue=new xhv(rgbKey, rgbIV, this.ModeValue, this.PaddingValue, this.FeedbackSizeValue);

			return returnValue;
		}

		public override ICryptoTransform CreateEncryptor(Byte[] rgbKey, Byte[] rgbIV)
		{
			ICryptoTransform returnValue;

			if (this.ModeValue == (CipherMode)7) returnValue=new xhJ(rgbKey, true);
			else returnValue=new xho(rgbKey, rgbIV, this.ModeValue, this.PaddingValue, this.FeedbackSizeValue);

			return returnValue;
		}
	}
}
