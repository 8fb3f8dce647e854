/*
 * Abstract SymmetricAlgorithm base that exposes the key, block and feedback sizes, the IV and the
 * key through virtual accessor methods. It also filters which Mode values reach the base setter.
 */
using System.Security.Cryptography;

namespace bs220P
{
    internal abstract class KKU : SymmetricAlgorithm
    {
        // abstract base class for AES since KeySize and BlockSize have different meanings for AES
        // than for more general-purpose algorithms like Rijndael
        public virtual int g() { int keySizeT = KeySize; return keySizeT; }
        public virtual void C(int keyBitLength) { KeySize = keyBitLength; }
        public virtual int a() { int bsT = BlockSize; return bsT; }
        public virtual void I(int blockBitLength) { BlockSize = blockBitLength; }
        public virtual int Y() { int fsT = FeedbackSize; return fsT; }
        public virtual void Y(int feedbackBitLength) { FeedbackSize = feedbackBitLength; }
        public virtual byte[] hG()
        {
            byte[] ivT = IV;
            return ivT;
        }
        public virtual void hy(byte[] ivValue)
        {
            // The incoming array is cloned before assignment, so a caller changing its own array
            // afterwards does not alter the stored IV; he does the same for Key. A null argument
            // throws here.
            IV = ((byte[])ivValue.Clone());
        }



        public virtual byte[] R()
        {
            byte[] keyT = Key;
            return keyT;
        }
        public virtual void he(byte[] keyValue)
        {
            Key = ((byte[])keyValue.Clone());
        }


        public override System.Security.Cryptography.CipherMode Mode
        {
            get
            {
                System.Security.Cryptography.CipherMode modeT = base.Mode;
                return modeT;
            }
            set
            {
                // Values CBC through CTS and the numeric modes 6 and 7 skip base.Mode and are kept
                // only in ModeValue, so the base setter's checks apply only to other values;
                // ModeValue is assigned afterwards in every case that does not throw.
                if (!(value == System.Security.Cryptography.CipherMode.CTS || value == (System.Security.Cryptography.CipherMode)6 ||
                    value >= System.Security.Cryptography.CipherMode.CBC && value <= System.Security.Cryptography.CipherMode.CFB || value == (System.Security.Cryptography.CipherMode)7))
                {
                    base.Mode = value;
                }
                ModeValue = value;
            }
        }
    }
}
