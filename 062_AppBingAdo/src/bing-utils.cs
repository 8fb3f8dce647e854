/*
 * Adds two mode values beyond the standard CipherMode members. It also provides a
 * SymmetricAlgorithm base whose get and set methods forward to the standard properties and whose
 * Mode setter admits the extra modes.
 */
namespace App.BingAdo
{
internal static class CipherModes {
	public const System.Security.Cryptography.CipherMode Counter = (System.Security.Cryptography.CipherMode)6;
	public const System.Security.Cryptography.CipherMode Custom = (System.Security.Cryptography.CipherMode)7;
}

internal abstract class SymmetricCipherBase : System.Security.Cryptography.SymmetricAlgorithm {
	public virtual int GetKeySize() {
		return KeySize;
	}

	public virtual void SetKeySize(int size) {
		KeySize = size;
	}

	public virtual int GetBlockSize() {
		return BlockSize;
	}

	public virtual void SetBlockSize(int size) {
		BlockSize = size;
	}

	public virtual int GetFeedbackSize() {
		return FeedbackSize;
	}

	public virtual void SetFeedbackSize(int size) {
		FeedbackSize = size;
	}

	public virtual byte[] GetIV() {
	    byte[] iv = IV;
		return iv;
	}

	public virtual void SetIV(byte[] iv) {
		// Stores a clone, so the caller may reuse its array afterwards; SetKey does the same.
		IV = (byte[])iv.Clone();
	}

	public virtual byte[] GetKey() {
	    byte[] key = this.Key;
		return key;
	}

	public virtual void SetKey(byte[] key) {
		Key = (byte[])key.Clone();
	}

	public override System.Security.Cryptography.CipherMode Mode {
		get {
		    System.Security.Cryptography.CipherMode mode = base.Mode;
			return mode;
		}
		set {
			// CBC, ECB, OFB, CFB, CTS, Counter and Custom are stored straight into ModeValue, so
			// the base setter's range check never sees Counter or Custom. Any other value is
			// passed to base.Mode first.
			bool supported = value == System.Security.Cryptography.CipherMode.CTS || value == CipherModes.Counter || value >= System.Security.Cryptography.CipherMode.CBC && value <= System.Security.Cryptography.CipherMode.CFB || value == CipherModes.Custom;
			if (!supported) {
				base.Mode = value;
			}
			ModeValue = value;
		}
	}
}
}
