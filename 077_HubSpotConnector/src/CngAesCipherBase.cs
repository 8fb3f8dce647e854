/*
 * Wraps a native provider opened under the algorithm name "AES". The constructor opens the
 * provider handle, and every SetKey imports the managed key as a native key handle. The factory
 * methods apply any supplied key, IV, counter or tag before building a transform. NativeEncryptor
 * and NativeDecryptor pass pending and final blocks to a NativeTransform, which holds one
 * operation's native state, a tag buffer and a finalized flag. Dispose and the finalizer release
 * the key handle and key object memory, then the provider handle.
 */
using System;
using System.Text;
using System.Security;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace HubSpotConnector
{
	abstract class CngAesCipherBase : SymmetricCore
	{
		/// <summary>
		/// Opened by the constructor and zeroed by Dispose; both ImportKey and NativeTransform
		/// query it.
		/// </summary>
		protected IntPtr ProviderHandle = IntPtr.Zero;
		/// <summary>
		/// Both this handle and keyObject are replaced on each key import and released together by
		/// ReleaseKey; keyObject is the unmanaged buffer handed to the import call.
		/// </summary>
		IntPtr keyHandle = IntPtr.Zero;
		IntPtr keyObject = IntPtr.Zero;
		string chainingMode = CngNative.fbs;
		internal static int FlagNone = 0;
		internal static int FlagFinal = 1;
		internal static int FlagStream = 2;
		public static string ProviderName = "Microsoft Primitive Provider";

		public CngAesCipherBase()
		{
			this.LegalBlockSizesValue = new System.Security.Cryptography.KeySizes[] { new System.Security.Cryptography.KeySizes(128, 128, 0) };
			this.LegalKeySizesValue = new System.Security.Cryptography.KeySizes[] { new System.Security.Cryptography.KeySizes(128, 256, 64) };
			this.eve = new System.Security.Cryptography.KeySizes[] { new System.Security.Cryptography.KeySizes(96, 128, 8) };
			this.BlockSizeValue = 128;
			this.KeySizeValue = 128;
			this.FeedbackSizeValue = 128;

			// A CryptographicException from q(128) is swallowed so construction goes on to open
			// the provider.
			try {
				q(128);
			} catch (CryptographicException) { }

			int ret = CngNative.X(out this.ProviderHandle, "AES", CngAesCipherBase.ProviderName, 0);
			if (ret != 0)
				throw new AuthMechanismException(1003, "Cannot open AES algorithm provider.");
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool HasChainMode()
		{
			return this.chainingMode != CngNative.I;
		}

		/// <summary>
		/// A null argument leaves the cipher's current key, IV or counter in place. Non-null ones
		/// are applied first, because the transform reads the cipher's IV and settings when it is
		/// built.
		/// </summary>
		public override BaseTransform CreateEncryptorCore(byte[] Key, byte[] rgbIV, byte[] rgbCounter)
		{
			if (Key != null)
				SetKey(Key);

			if (rgbIV != null)
				ZO(rgbIV);

			if (rgbCounter != null)
				this.L(rgbCounter);

			return new CngAesCipherBase.NativeEncryptor(this);
		}

		public override BaseTransform CreateDecryptorCore(byte[] Key, byte[] rgbIV, byte[] rgbCounter, byte[] rgbTag)
		{
			if (Key != null)
				SetKey(Key);

			if (rgbIV != null)
				ZO(rgbIV);

			if (rgbCounter != null)
				this.L(rgbCounter);

			if (rgbTag != null)
				this.B(rgbTag);

			return new CngAesCipherBase.NativeDecryptor(this);
		}

		public override void GenerateKey()
		{
			SetKey(RandomNumbers.s(this.KeySizeValue / 8));
		}

		/// <summary>
		/// The base call runs first because ImportKey builds its blob from this.Key.
		/// </summary>
		public override void SetKey(byte[] Key)
		{
			base.SetKey(Key);
			ImportKey();
		}

		/// <summary>
		/// Each handle is zeroed after release, so repeated calls from ImportKey, Dispose or the
		/// finalizer free nothing twice.
		/// </summary>
		void ReleaseKey()
		{
			if (this.keyHandle != System.IntPtr.Zero) {
				CngNative.Y(this.keyHandle);
				this.keyHandle = System.IntPtr.Zero;
			}

			if (this.keyObject != System.IntPtr.Zero) {
				System.Runtime.InteropServices.Marshal.FreeHGlobal(this.keyObject);
				this.keyObject = System.IntPtr.Zero;
			}
		}

		~CngAesCipherBase()
		{
			Dispose(false);
		}

		/// <summary>
		/// Key resources are freed before the provider handle they were created from. The flag is
		/// not checked, so the finalizer does the same work as Dispose.
		/// </summary>
		protected override void Dispose(bool b)
		{
			ReleaseKey();

			if (this.ProviderHandle != System.IntPtr.Zero) {
				CngNative.X(this.ProviderHandle, 0);
				this.ProviderHandle = System.IntPtr.Zero;
			}
		}

		void ImportKey()
		{
			byte[] keyBlob = CngNative.m(this.ProviderHandle, CngNative.fbv);
			// The first four bytes of the value returned for CngNative.fbv give the size of the
			// key object memory allocated below.
			int keyObjectLen = BitConverter.ToInt32(keyBlob, 0);

			// Free existing key
			ReleaseKey();

			// Create new key
			this.keyObject = System.Runtime.InteropServices.Marshal.AllocHGlobal(keyObjectLen);
			int offset = 4;
			int keyLen = 4;
			// The blob is laid out as the CngNative.G bytes, then a four-byte field with first
			// byte 1 and the rest zero, then the key length as a four-byte BitConverter integer,
			// then the key. For a 32-byte key and a G of n bytes the buffer is n + 40 bytes.
			byte[] buffer = new byte[CngNative.G.Length + offset + keyLen + this.Key.Length];
			int curOffset = 0;

			ArrayUtil.d(CngNative.G, 0, buffer, curOffset, CngNative.G.Length);
			curOffset += CngNative.G.Length;
			buffer[curOffset] = 0x01;
			curOffset += offset;

			byte[] pKeyLen = BitConverter.GetBytes(this.Key.Length);
			ArrayUtil.d(pKeyLen, 0, buffer, curOffset, keyLen);
			curOffset += keyLen;
			ArrayUtil.d(this.Key, 0, buffer, curOffset, this.Key.Length);

			// A nonzero status raises error 1004 with the code; keyObject stays allocated until
			// the next ReleaseKey.
			uint ret = CngNative.C(this.ProviderHandle, System.IntPtr.Zero, CngNative.b, out this.keyHandle, this.keyObject, keyObjectLen, buffer, buffer.Length, 0);

			if (ret != 0)
				throw new AuthMechanismException(1004, string.Format("Cannot import key, status code:{0}", ret));
		}

		/// <summary>
		/// Holds one operation's native state. Both directions start from the cipher's IV,
		/// cipher.F() and cipher.m(); encryption uses an empty tag and decryption uses cipher.Y().
		/// </summary>
		private sealed class NativeTransform : BaseTransform
		{
			public NativeTransform(CngAesCipherBase cipher, bool encrypt)
			{
				this.owner = cipher;
				this.encrypting = encrypt;

				if (encrypt)
					Initialize(cipher.IV, cipher.F(), EmptyBytes.dss, cipher.m());
				else
					Initialize(cipher.IV, cipher.F(), cipher.Y(), cipher.m());
			}

			// Init or reset state
			void Initialize(byte[] iv, byte[] authData, byte[] tag, int tagBits)
			{
				try {
					// Bytes 4 to 7 of the returned value are read as authTagMaxLength, which sets
					// the size of tagBuffer and of the state.
					byte[] authTagLengths = CngNative.m(this.owner.ProviderHandle, CngNative.S);
					int authTagMaxLength;

					byte[] lenBytes = new byte[4];

					lenBytes[0] = authTagLengths[4];
					lenBytes[1] = authTagLengths[5];
					lenBytes[2] = authTagLengths[6];
					lenBytes[3] = authTagLengths[7];

					authTagMaxLength = System.BitConverter.ToInt32(lenBytes, 0);
					this.tagBuffer = new byte[authTagMaxLength];

					// A missing tag becomes a zero-filled array of tagBits / 8 bytes (16 for 128
					// bits), so the state always receives a tag of the configured size.
					if (tag == null || tag.Length == 0)
						tag = new byte[tagBits / 8];

					// Init or reset state
					this.state.Dispose();
					// The previous state is disposed before being replaced, so Reset does not hold
					// two states at once.
					this.state = new CngNative.od(iv, authData, tag, authTagMaxLength);

					// With a chain mode, the FlagFinal bit stays set on the state until
					// TransformFinalBlock clears it.
					if (this.owner.HasChainMode())
						this.state.v |= CngAesCipherBase.FlagFinal;
				} catch {
					Dispose();
					throw;
				}
			}

			public byte[] ReadOutput()
			{
				byte[] tag = new byte[this.state.H];
				// Copies state.H bytes from the unmanaged pointer into a new array; the decrypt
				// check in TransformFinalBlock compares its length with the expected tag size.
				System.Runtime.InteropServices.Marshal.Copy(this.state.fcj, tag, 0, this.state.H);

				return tag;
			}

			public void FeedInput(byte[] authData)
			{
				this.state.F(authData);
			}

			public bool CanReuseTransform {
				get {
					bool b = false;
					return b;
				}
			}

			public bool CanTransformMultipleBlocks {
				get {
					bool b = true;
					return b;
				}
			}

			public int InputBlockSize { get { return this.owner.BlockSize; } }
			public int OutputBlockSize { get { return this.owner.BlockSize; } }

			public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
			{
				int ret = 0;

				// Without a chain mode nothing is processed and 0 is reported as written.
				if (this.owner.HasChainMode()) {
					byte[] data = this.Process(inputBuffer, inputOffset, inputCount);
					Array.Copy(data, 0, outputBuffer, outputOffset, data.Length);
					ret = data.Length;
				}

				return ret;
			}

			public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
			{
				// A second final call returns an empty array instead of repeating the native call;
				// only Reset clears the flag.
				if (this.finalized)
					return EmptyBytes.dss;

				this.finalized = true;

				string tagCheckError = "Failed to decrypt: invalid cipher/tag.";

				// for decryption, CNG Api requires to  fetch tag in advance, so if user forget set it, once final block called, we need ensure
				// throw correspond error
				if (!this.encrypting) {
					// Only for the CngNative.fbs chaining mode: if m() / 8 differs from the length
					// read from the state, error 2001 is raised before any data is processed.
					if (this.owner.chainingMode == CngNative.fbs) {
						if (this.owner.m() / 8 != ReadOutput().Length)
							throw new AuthMechanismException(2001, tagCheckError);
					}
				}

				// Clears the bit set in Initialize so the closing Process call runs without it.
				this.state.v &= ~CngAesCipherBase.FlagFinal;

				return this.Process(inputBuffer, inputOffset, inputCount);
			}

			byte[] Process(byte[] data, int offset, int count)
			{
				byte[] input = null;
				byte[] ret;

				try {
				// The caller's array is used directly only when the call covers all of it (offset
				// 0 or less and count equal to its length). Otherwise the slice is copied, and
				// that copy is wiped in finally even if the native call throws.
				if (!(offset <= 0 && count == data.Length))
				{
					input = new byte[count];
					Array.Copy(data, offset, input, 0, input.Length);
				}
				else
				{
					input = data;
				}

				if (this.encrypting)
					ret = CngNative.j(this.owner.keyHandle, input, this.tagBuffer, ref this.state);
				else
					ret = CngNative.Y(this.owner.keyHandle, input, this.tagBuffer, ref this.state);
				} finally {
					if (input != data)
						Array.Clear(input, 0, input.Length);
				}

				return ret;
			}

			~NativeTransform()
			{
				Release(false);
			}

			public void Dispose()
			{
				Release(true);
				System.GC.SuppressFinalize(this);
			}

			void Release(bool disposing)
			{
				this.state.Dispose();
			}

			public void Reset(byte[] data, byte[] authData, byte[] tag, int tagBits)
			{
				finalized = false;
				Initialize(data, authData, tag, tagBits);
				// q(tagBits) runs after Initialize, so if initialization throws, the owner is not
				// updated.
				this.owner.q(tagBits);
			}
	
			CngAesCipherBase owner = null;
			byte[] tagBuffer;
			CngNative.od state;
			bool encrypting = false;
			bool finalized = false;
		}

		internal sealed class NativeEncryptor : BlockEncryptorBase
		{
			/// <summary>
			/// The base is set up for CBC with no padding and units of one block; the cipher work
			/// itself goes through the NativeTransform built below.
			/// </summary>
			public NativeEncryptor(CngAesCipherBase cipher) : 
					base(cipher.IV,
						cipher.BlockSize / 8,
						cipher.BlockSize / 8,
						System.Security.Cryptography.CipherMode.CBC,
						System.Security.Cryptography.PaddingMode.None,
						cipher.FeedbackSize
						)
			{
				this.transform = new CngAesCipherBase.NativeTransform(cipher, true);
				this.eux = true;
			}

			public override void UpdateEncrypt(byte[] iv, byte[] authData, int tagBits)
			{
				this.transform.Reset(iv, authData, EmptyBytes.dss, tagBits);
			}

			/// <summary>
			/// Runs the buffered eut bytes through the transform in place, so the output overwrites
			/// the input.
			/// </summary>
			protected override void ProcessPendingBlock()
			{
				this.transform.TransformBlock(this.eut, 0, this.eut.Length, this.eut, 0);
			}

			public override byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
			{
				byte[] retValue = this.transform.TransformFinalBlock(inputBuffer, inputOffset, inputCount);
				return retValue;
			}

			public byte[] ReadOutput()
			{
				byte[] tag = this.transform.ReadOutput();
				return tag;
			}

			public void FeedInput(byte[] authData)
			{
			}

			CngAesCipherBase.NativeTransform transform = null;
		}

		internal sealed class NativeDecryptor : BlockDecryptorBase
		{
			public NativeDecryptor(CngAesCipherBase cipher) :
					base(cipher.IV,
						cipher.BlockSize / 8,
						cipher.BlockSize / 8,
						System.Security.Cryptography.CipherMode.CBC,
						System.Security.Cryptography.PaddingMode.None,
						cipher.FeedbackSize)
			{
				transform = new CngAesCipherBase.NativeTransform(cipher, false);
				eux = true;
			}

			public override void UpdateDecrypt(byte[] iv, byte[] authData, byte[] tag, int tagBits)
			{
				this.transform.Reset(iv, authData, tag, tagBits);
			}

			protected override void ProcessPendingBlock()
			{
				this.transform.TransformBlock(this.eut, 0, this.eut.Length, this.eut, 0);
			}

			public override byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
			{
				byte[] retValue = this.transform.TransformFinalBlock(inputBuffer, inputOffset, inputCount);
				return retValue;
			}

			public byte[] ReadOutput()
			{
				// The tag can be read only through the encryptor; the decryptor gets its expected
				// tag through Reset or from the cipher at construction.
				throw new System.NotSupportedException();
			}

			public void FeedInput(byte[] authData)
			{
				this.transform.FeedInput(authData);
			}

			NativeTransform transform = null;
		}
	}
}
