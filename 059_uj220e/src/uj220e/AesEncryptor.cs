/*
 * Binds the shared block-mode logic to one block step. The constructor fills roundKeys through
 * AesBlock.J and keeps its result as rounds. Each mode step then calls LT, which passes the
 * working block cqe, roundKeys and rounds to AesBlock.K.
 */
namespace uj220e
{
	using System.Security.Cryptography;

	internal sealed class AesEncryptor : BlockModeTransform
	{
		internal AesEncryptor(byte[] key, byte[] iv, System.Security.Cryptography.CipherMode mode, System.Security.Cryptography.PaddingMode padding, int feedbackSize)
		: base(iv, 16, 16, mode, padding, feedbackSize)
		{
			rounds = AesBlock.J(key, 0, key.Length, roundKeys, new uint[64]);
			// These make CanReuseTransform and CanTransformMultipleBlocks report true.
			cqa = true;
			cqb = true;
		}

		protected override void LT()
		{
			AesBlock.K(cqe, roundKeys, rounds);
		}

		private uint[] roundKeys = new uint[64];

		private int rounds = 10;
	}
}
