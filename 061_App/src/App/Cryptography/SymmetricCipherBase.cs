/*
 * Wraps the framework SymmetricAlgorithm with virtual get and set methods for the sizes, the key
 * and the IV, which AesCipher uses to store the values it generates. SetKey and SetIV store a
 * clone of the caller's array, so later changes to that array do not reach the algorithm. The Mode
 * override lets a listed group of modes, including the raw values 6 and 7, skip the base property.
 */
using System.Security.Cryptography;


namespace App.Cryptography
{
    //Algorithm to be used for encrypting or decrpyting data
    internal abstract class SymmetricCipherBase : SymmetricAlgorithm
    {
        public virtual int GetKeySize()
        {
            int result = base.KeySize;
            return result;
        }

        public virtual void SetKeySize(int value)
        {
            base.KeySize = value;
        }

        public virtual int GetBlockSize()
        {
            int result = base.BlockSize;
            return result;
        }

        public virtual void SetBlockSize(int value)
        {
            base.BlockSize = value;
        }

        public virtual int GetFeedbackSize()
        {
            int result = base.FeedbackSize;
            return result;
        }

        public virtual void SetFeedbackSize(int value)
        {
            base.FeedbackSize = value;
        }

        public virtual byte[] GetIV()
        {
            return base.IV;
        }

        public virtual void SetIV(byte[] value)
        {
            base.IV = (byte[])value.Clone();
        }

        public virtual byte[] GetKey()
        {
            return base.Key;
        }

        public virtual void SetKey(byte[] value)
        {
            base.Key = (byte[])value.Clone();
        }

        public override CipherMode Mode
        {
            get
            {
                return base.Mode;
            }
            set
            {
                // Listed modes skip the base setter, which rejects modes outside the range it
                // supports, and are stored only in ModeValue. Any other value goes through
                // base.Mode first, so an invalid one throws before ModeValue changes.
                bool handledLocally = value == CipherMode.CTS
                    || value == (CipherMode)6
                    || value == CipherMode.CBC
                    || value == CipherMode.ECB
                    || value == CipherMode.OFB
                    || value == CipherMode.CFB
                    || value == (CipherMode)7;

                if (!handledLocally)
                {
                    base.Mode = value;
                }

                this.ModeValue = value;
            }
        }
    
    }
}
