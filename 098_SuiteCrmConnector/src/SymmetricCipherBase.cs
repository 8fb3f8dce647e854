/*
 * Adds get and set wrappers around the SymmetricAlgorithm properties and widens the cipher modes
 * it accepts. SetIV and SetKey store clones, so later edits to the caller's array do not change
 * the stored IV or key. ErrorContext is the setter for KeySize.
 */
using System.Security.Cryptography;
namespace SuiteCrmConnector {
internal abstract class SymmetricCipherBase : System.Security.Cryptography.SymmetricAlgorithm {
    
    public virtual int GetKeySize() {
        int a = KeySize;
        return a;
    }
    public virtual void ErrorContext(int a) {
        KeySize = a;
    }
    public virtual int GetBlockSize() {
        int a = BlockSize;
        return a;
    }
    public virtual void SetBlockSize(int a) {
        BlockSize = a;
    }
    public virtual int GetFeedbackSize() {
        int a = FeedbackSize;
        return a;
    }
    public virtual void SetFeedbackSize(int a) {
        FeedbackSize = a;
    }
    public virtual byte[] GetIV() {
        byte[] a = IV;
        return a;
    }
    public virtual void SetIV(byte[] a) {
        IV = (byte[])a.Clone();
    }
    public virtual byte[] GetKey() {
        byte[] a = Key;
        return a;
    }
    public virtual void SetKey(byte[] a) {
        Key = (byte[])a.Clone();
    }
    public override System.Security.Cryptography.CipherMode Mode {
        get {
            System.Security.Cryptography.CipherMode a = base.Mode;
            return a;
        }
        set {
            // Values 1 through 7, CBC up to CTS plus 6 and 7, skip the base setter and only write
            // ModeValue. base.Mode is called only for values outside that range, and ModeValue is
            // written after it.
            bool a = value == System.Security.Cryptography.CipherMode.CTS || value == (System.Security.Cryptography.CipherMode)6 || (int)value >= (int)System.Security.Cryptography.CipherMode.CBC && 4 >= (int)value || value == (System.Security.Cryptography.CipherMode)7;
            if (!a) {
                base.Mode = value;
            }
            ModeValue = value;
        }
    }
    
}
}
