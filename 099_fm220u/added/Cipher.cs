using System;
using System.IO;
using System.Numerics;
using System.Security.Cryptography;

namespace fm220u {
	/// <summary>A cipher error with its code (1001 mode, 1002 padding, 1003 provider, 1004 key, 1005 call, 2001 tag).</summary>
	internal sealed class NbE : CryptographicException {
		internal readonly int Code;

		public NbE(int code, string message) : base(message) {
			Code = code;
		}
	}

	/// <summary>Shared values of the cipher code: dbg is the empty byte array.</summary>
	internal static class NiG {
		public static readonly byte[] dbg = new byte[0];
	}

	/// <summary>Byte copies (E: source, offset, target, offset, count).</summary>
	internal static class YNP {
		public static void E(byte[] source, int sourceOffset, byte[] target, int targetOffset, int count) {
			Array.Copy(source, sourceOffset, target, targetOffset, count);
		}
	}

	/// <summary>
	/// Numbers in bytes: t/Z write and read a number big-endian over a range, J/Vg little-endian; V copies a range
	/// out.
	/// </summary>
	internal static class YNL {
		public static void t(long value, byte[] buffer, int offset, int length) {
			for(int i = length - 1; i >= 0; i--) {
				buffer[offset + i] = (byte)value;
				value >>= 8;
			}
		}

		public static long Z(byte[] buffer, int offset, int length) {
			long value = 0;
			for(int i = 0; i < length; i++) {
				value = (value << 8) | buffer[offset + i];
			}
			return value;
		}

		public static void J(long value, byte[] buffer, int offset, int length) {
			for(int i = 0; i < length; i++) {
				buffer[offset + i] = (byte)value;
				value >>= 8;
			}
		}

		public static long Vg(byte[] buffer, int offset, int length) {
			long value = 0;
			for(int i = length - 1; i >= 0; i--) {
				value = (value << 8) | buffer[offset + i];
			}
			return value;
		}

		public static byte[] V(byte[] buffer, int offset, int length) {
			byte[] part = new byte[length];
			Array.Copy(buffer, offset, part, 0, length);
			return part;
		}
	}

	/// <summary>Bit shifts without sign (m, o) and random bytes (o fills a range, i makes an array).</summary>
	internal static class NSU {
		private static readonly RandomNumberGenerator random = RandomNumberGenerator.Create();

		public static int m(int value, int bits) {
			return (int)((uint)value >> bits);
		}

		public static long o(long value, int bits) {
			return (long)((ulong)value >> bits);
		}

		public static void o(byte[] buffer, int offset, int count) {
			byte[] bytes = i(count);
			Array.Copy(bytes, 0, buffer, offset, count);
		}

		public static byte[] i(int count) {
			byte[] bytes = new byte[count];
			lock(random) {
				random.GetBytes(bytes);
			}
			return bytes;
		}
	}

	/// <summary>A byte buffer that grows: N and V add bytes, d gives them, J their count.</summary>
	internal sealed class YNf {
		private readonly MemoryStream bytes = new MemoryStream();

		public void N(byte[] data) {
			bytes.Write(data, 0, data.Length);
		}

		public void V(byte[] data, int offset, int count) {
			bytes.Write(data, offset, count);
		}

		public byte[] d() {
			return bytes.ToArray();
		}

		public int J() {
			return (int)bytes.Length;
		}
	}

	/// <summary>A whole number for the prime search (NEX): e is its value, d adds, G makes one, f tests it as a probable prime.</summary>
	internal sealed class NEf {
		internal readonly BigInteger e;

		private NEf(BigInteger value) {
			e = value;
		}

		public static NEf G(long value) {
			return new NEf(value);
		}

		public NEf d(NEf other) {
			return new NEf(e + other.e);
		}

		/// <summary>The Miller-Rabin test with the given number of rounds of random bases.</summary>
		public bool f(int rounds, Random random) {
			if(e < 2) {
				return false;
			}
			if(e < 4) {
				return true;
			}
			if(e.IsEven) {
				return false;
			}
			BigInteger d = e - 1;
			int s = 0;
			while(d.IsEven) {
				d >>= 1;
				s++;
			}
			byte[] bytes = e.ToByteArray();
			for(int round = 0; round < rounds; round++) {
				BigInteger a;
				do {
					random.NextBytes(bytes);
					bytes[bytes.Length - 1] &= 0x7F;
					a = new BigInteger(bytes) % (e - 3) + 2;
				} while(a < 2);
				BigInteger x = BigInteger.ModPow(a, d, e);
				if(x.IsOne || x == e - 1) {
					continue;
				}
				bool composite = true;
				for(int i = 1; i < s && composite; i++) {
					x = BigInteger.ModPow(x, 2, e);
					composite = x != e - 1;
				}
				if(composite) {
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>The work number of the sieve (NEX): E sets its value, l leaves the value modulo a divisor at K[F].</summary>
	internal sealed class NiE {
		private BigInteger value;
		public int[] K = new int[1];
		public int F;

		public void E(BigInteger number) {
			value = number;
		}

		public void l(int divisor, NiE scratch) {
			K[0] = (int)(value % divisor);
			F = 0;
		}
	}

	/// <summary>A symmetric algorithm of the part: nL sets the IV, nD the key.</summary>
	internal abstract class NNb : SymmetricAlgorithm {
		public void nL(byte[] iv) {
			IV = iv;
		}

		public virtual void nD(byte[] key) {
			Key = key;
		}
	}

	/// <summary>
	/// An authenticated cipher (GCM, CCM): cte the legal tag sizes, i sets the tag size (an illegal one is refused),
	/// V gives it; x is the authenticated data and N the expected tag; Lz and Uw make its encryptor and decryptor.
	/// </summary>
	internal abstract class NYS : NNb {
		protected KeySizes[] cte;
		private int tagBits = 128;
		private byte[] authenticatedData = NiG.dbg;
		private byte[] tag = NiG.dbg;

		public void i(int bits) {
			if(cte != null && !Legal(bits)) {
				throw new CryptographicException("The tag size " + bits + " is not supported.");
			}
			tagBits = bits;
		}

		public int V() {
			return tagBits;
		}

		public byte[] x() {
			return authenticatedData;
		}

		public byte[] N() {
			return tag;
		}

		public abstract NYD Lz(byte[] key, byte[] nonce, byte[] authData);

		public abstract NYD Uw(byte[] key, byte[] nonce, byte[] authData, byte[] tag);

		public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV) {
			return Lz(rgbKey, rgbIV, x());
		}

		public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV) {
			return Uw(rgbKey, rgbIV, x(), N());
		}

		private bool Legal(int bits) {
			foreach(KeySizes sizes in cte) {
				for(int size = sizes.MinSize; size <= sizes.MaxSize; size += Math.Max(sizes.SkipSize, 1)) {
					if(size == bits) {
						return true;
					}
				}
			}
			return false;
		}
	}

	/// <summary>An authenticated transform: nn gives the tag it made, nF sets the tag to check.</summary>
	internal interface NYD : ICryptoTransform {
		byte[] nn();

		void nF(byte[] tag);
	}

	/// <summary>
	/// The base of a block transform that works on its buffer csw: TransformBlock puts the input there, has the
	/// subclass process it (run) and gives it back. csz marks a subclass that processes whole buffers itself.
	/// </summary>
	internal abstract class TransformBase : ICryptoTransform {
		protected byte[] csw = NiG.dbg;
		protected internal bool csz;
		private readonly int blockSize;

		protected TransformBase(byte[] iv, int blockSize, int outputBlockSize, CipherMode mode, PaddingMode padding, int feedbackSize) {
			this.blockSize = blockSize;
		}

		protected abstract void Process();

		public int InputBlockSize {
			get { return blockSize / 8; }
		}

		public int OutputBlockSize {
			get { return blockSize / 8; }
		}

		public bool CanTransformMultipleBlocks {
			get { return true; }
		}

		public bool CanReuseTransform {
			get { return false; }
		}

		public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset) {
			csw = new byte[inputCount];
			Array.Copy(inputBuffer, inputOffset, csw, 0, inputCount);
			Process();
			Array.Copy(csw, 0, outputBuffer, outputOffset, inputCount);
			return inputCount;
		}

		public abstract byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount);

		public void Dispose() {
			Array.Clear(csw, 0, csw.Length);
		}
	}

	/// <summary>The base of an authenticated encryptor: LT starts a message (nonce, data, tag size), nv processes the buffer.</summary>
	internal abstract class NYk : TransformBase {
		protected NYk(byte[] iv, int blockSize, int outputBlockSize, CipherMode mode, PaddingMode padding, int feedbackSize)
			: base(iv, blockSize, outputBlockSize, mode, padding, feedbackSize) {
		}

		public abstract void LT(byte[] nonce, byte[] authData, int tagBits);

		protected abstract void nv();

		protected override void Process() {
			nv();
		}
	}

	/// <summary>The base of an authenticated decryptor: gz starts a message (nonce, data, tag, tag size), nR processes the buffer.</summary>
	internal abstract class NYN : TransformBase {
		protected NYN(byte[] iv, int blockSize, int outputBlockSize, CipherMode mode, PaddingMode padding, int feedbackSize)
			: base(iv, blockSize, outputBlockSize, mode, padding, feedbackSize) {
		}

		public abstract void gz(byte[] nonce, byte[] authData, byte[] tag, int tagBits);

		protected abstract void nR();

		protected override void Process() {
			nR();
		}
	}
}
