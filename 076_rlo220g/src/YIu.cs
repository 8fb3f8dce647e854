/*
 * SymmetricAlgorithm base that adds CTR and CCM as mode values 6 and 7 outside CipherMode and
 * wraps the standard properties in methods; cD and cy store clones of the arrays passed in.
 */
using System.Security.Cryptography;

namespace rlo220g
{
	internal abstract class YIu : SymmetricAlgorithm
	{
		internal const CipherMode CTR = (CipherMode)6;

		internal const CipherMode CCM = (CipherMode)7;

		public virtual int A()
		{
			return KeySize;
		}

		public virtual void R(int value)
		{
			KeySize = value;
		}

		public virtual int k()
		{
			return BlockSize;
		}

		public virtual void H(int value)
		{
			BlockSize = value;
		}

		public virtual int P()
		{
			return FeedbackSize;
		}

		public virtual void B(int value)
		{
			FeedbackSize = value;
		}

		public virtual byte[] cc()
		{
			return IV;
		}

		public virtual void cD(byte[] value)
		{
			IV = (byte[])value.Clone();
		}

		public virtual byte[] j()
		{
			return Key;
		}

		public virtual void cy(byte[] value)
		{
			Key = (byte[])value.Clone();
		}

		public override CipherMode Mode
		{
			get
			{
				return base.Mode;
			}
			set
			{
				// The modes these transforms handle, including the two added ones, skip the base
				// setter's checks and are written straight to ModeValue; any other value goes
				// through base.Mode first.
				if (value != CipherMode.CTS && value != CipherMode.CFB && value != CipherMode.CBC && value != CipherMode.ECB && value != CipherMode.OFB && value != CTR && value != CCM)
				{
					base.Mode = value;
				}
				ModeValue = value;
			}
		}
	}
}
