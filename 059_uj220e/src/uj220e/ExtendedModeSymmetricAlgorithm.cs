/*
 * Extends SymmetricAlgorithm with two extra cipher mode values, counter (6) and key wrap (7), plus
 * method-style accessors over the standard properties. The key and IV setters store copies of the
 * arrays they are given.
 */
namespace uj220e
{
	using System.Security.Cryptography;

	internal abstract class ExtendedModeSymmetricAlgorithm : SymmetricAlgorithm
	{
		internal const System.Security.Cryptography.CipherMode CounterMode = (System.Security.Cryptography.CipherMode)6;

		internal const System.Security.Cryptography.CipherMode KeyWrapMode = (System.Security.Cryptography.CipherMode)7;

		public virtual int d()
		{
			return KeySize;
		}

		public virtual void J(int value)
		{
			KeySize = value;
		}

		public virtual int K()
		{
			return BlockSize;
		}

		public virtual void l(int value)
		{
			BlockSize = value;
		}

		public virtual int p()
		{
			return FeedbackSize;
		}

		public virtual void g(int value)
		{
			FeedbackSize = value;
		}

		public virtual byte[] Lx()
		{
			return IV;
		}

		public virtual void LP(byte[] value)
		{
			IV = (byte[])value.Clone();
		}

		public virtual byte[] I()
		{
			return Key;
		}

		public virtual void LV(byte[] value)
		{
			Key = (byte[])value.Clone();
		}

		public override System.Security.Cryptography.CipherMode Mode
		{
			get
			{
				return base.Mode;
			}
			set
			{
				// CBC through CFB, CTS and the two extended values skip base.Mode and go straight
				// into ModeValue. Any other value is handed to base.Mode first.
				if (!(value == System.Security.Cryptography.CipherMode.CTS || value == CounterMode || value >= System.Security.Cryptography.CipherMode.CBC && System.Security.Cryptography.CipherMode.CFB >= value || value == KeyWrapMode))
				{
					base.Mode = value;
				}
				ModeValue = value;
			}
		}
	}
}
