/*
 * Base for the cipher classes, with virtual get and set methods over KeySize, BlockSize,
 * FeedbackSize, IV and Key, and a Mode property that also accepts two modes outside the standard
 * enumeration.
 */
using System.Security.Cryptography;

namespace bp220M
{
    internal abstract class Ims : SymmetricAlgorithm
    {
        public virtual int Q()
        {
            return this.KeySize;
        }

        public virtual void U(int value)
        {
            this.KeySize = value;
        }

        public virtual int w()
        {
            return this.BlockSize;
        }

        public virtual void e(int value)
        {
            this.BlockSize = value;
        }

        public virtual int L()
        {
            return this.FeedbackSize;
        }

        public virtual void L(int value)
        {
            this.FeedbackSize = value;
        }

        public virtual byte[] nq()
        {
            return this.IV;
        }

        public virtual void nl(byte[] value)
        {
            // The IV and key setters store a copy, so changing the caller's array afterwards does
            // not change the algorithm.
            this.IV = (byte[])value.Clone();
        }

        public virtual byte[] R()
        {
            return this.Key;
        }

        public virtual void nE(byte[] value)
        {
            this.Key = (byte[])value.Clone();
        }

        public override System.Security.Cryptography.CipherMode Mode
        {
            get
            {
                return base.Mode;
            }
            set
            {
                // For CBC, ECB, OFB, CFB, CTS, 6 and 7 the base setter is skipped, so these values
                // are kept without its checks. Any other value goes through base.Mode first, and
                // if that throws, ModeValue is left unchanged.
                if (!(value == System.Security.Cryptography.CipherMode.CTS || value == (System.Security.Cryptography.CipherMode)6 || (value >= System.Security.Cryptography.CipherMode.CBC && value <= System.Security.Cryptography.CipherMode.CFB) || value == (System.Security.Cryptography.CipherMode)7))
                    base.Mode = value;

                this.ModeValue = value;
            }
        }
    }
}
