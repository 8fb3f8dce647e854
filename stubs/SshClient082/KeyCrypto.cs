// Stand-in for the key-file cryptography of part 082's SSH client library (ciphers, digests, S2K, OCB, MPI reading), on BouncyCastle.
using System;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;

namespace sr240k {
  /// <summary>
  /// A running cipher or digest. Q runs data through the cipher (the last call with final set);
  /// a digest is fed and finished through XtE.J and XtE.R.
  /// </summary>
  public sealed class VZA {
    private readonly Func<byte[], int, int, bool, byte[]> process;
    internal readonly IDigest Digest;

    internal VZA(Func<byte[], int, int, bool, byte[]> process) {
      this.process = process;
    }

    internal VZA(IDigest digest) {
      this.Digest = digest;
    }

    public byte[] Q(byte[] data, int offset, int count, bool final) {
      if (process == null) throw new AnX(120, "This context is a digest, not a cipher.");
      return process(data, offset, count, final);
    }
  }

  /// <summary>The cipher and digest helpers of the key readers; algorithms go by their OpenPGP numbers.</summary>
  public static class XtE {
    /// <summary>The text of a key file as its bytes.</summary>
    public static void G(string fileContent, ALA target) {
      target.d(fileContent);
    }

    /// <summary>True for a null or empty passphrase.</summary>
    public static bool Ae(string value) {
      return string.IsNullOrEmpty(value);
    }

    /// <summary>The passphrase as bytes (UTF-8).</summary>
    public static void qq(ALA target, string passphrase) {
      target.K(Encoding.UTF8.GetBytes(passphrase ?? ""));
    }

    /// <summary>Whether the platform allows only FIPS-approved algorithms.</summary>
    public static bool H() {
      return CryptoConfig.AllowOnlyFipsAlgorithms;
    }

    /// <summary>The text of an error number.</summary>
    public static string AP(int code) {
      switch (code) {
        case 122: return "Cannot decrypt the private key: the passphrase is wrong or the key data is damaged.";
        case 123: return "Cannot decode the private key.";
        default: return "Key error " + code + ".";
      }
    }

    /// <summary>The text of an error number with its detail.</summary>
    public static string ql(int code, string detail) {
      return AP(code) + " " + detail;
    }

    /// <summary>The OpenPGP number of a cipher name (AES, AES192, AES256, 3DES, CAST5, BLOWFISH, TWOFISH).</summary>
    public static int xe(string name) {
      switch ((name ?? "").Trim().ToLowerInvariant()) {
        case "3des": case "tripledes": return 2;
        case "cast5": return 3;
        case "blowfish": return 4;
        case "aes": case "aes128": return 7;
        case "aes192": return 8;
        case "aes256": return 9;
        case "twofish": return 10;
        default: throw new AnX(148, "Unsupported cipher algorithm " + name + ".");
      }
    }

    /// <summary>The OpenPGP number of a digest name (MD5, SHA1, RIPEMD160, SHA256, SHA384, SHA512, SHA224).</summary>
    public static int xA(string name) {
      switch ((name ?? "").Trim().ToLowerInvariant()) {
        case "md5": return 1;
        case "sha1": return 2;
        case "ripemd160": case "rmd160": return 3;
        case "sha256": return 8;
        case "sha384": return 9;
        case "sha512": return 10;
        case "sha224": return 11;
        default: throw new AnX(148, "Unsupported hash algorithm " + name + ".");
      }
    }

    /// <summary>The block size of a cipher in bits.</summary>
    public static int t(int cipher) {
      return NewEngine(cipher).GetBlockSize() * 8;
    }

    /// <summary>The key size of a cipher in bits.</summary>
    public static int AR(int cipher) {
      switch (cipher) {
        case 2: return 192;
        case 3: case 4: case 7: return 128;
        case 8: return 192;
        case 9: case 10: return 256;
        default: throw new AnX(148, "Unsupported cipher algorithm " + cipher + ".");
      }
    }

    /// <summary>A cipher (decrypting when decrypt is set) in CBC or CFB (full-block feedback) mode.</summary>
    public static VZA f(int cipher, byte[] key, byte[] iv, bool decrypt, CipherMode mode, PaddingMode padding) {
      IBlockCipher engine = NewEngine(cipher);
      if (padding != PaddingMode.None) throw new AnX(148, "Unsupported padding " + padding + ".");
      if (mode == CipherMode.CFB) return Cfb(engine, key, iv, decrypt);
      if (mode != CipherMode.CBC) throw new AnX(148, "Unsupported cipher mode " + mode + ".");
      BufferedBlockCipher cbc = new BufferedBlockCipher(new CbcBlockCipher(engine));
      cbc.Init(!decrypt, new ParametersWithIV(new KeyParameter(key), iv));
      return new VZA((input, offset, length, final) => final ? cbc.DoFinal(input, offset, length) : (cbc.ProcessBytes(input, offset, length) ?? new byte[0]));
    }

    /// <summary>A digest by its OpenPGP number.</summary>
    public static VZA d(int hash) {
      return new VZA(NewDigest(hash));
    }

    public static void J(VZA digest, byte[] data, int count) {
      digest.Digest.BlockUpdate(data, 0, count);
    }

    /// <summary>Finishes a digest into the buffer.</summary>
    public static void R(VZA digest, XnV target) {
      byte[] result = new byte[digest.Digest.GetDigestSize()];
      digest.Digest.DoFinal(result, 0);
      target.R(result);
    }

    /// <summary>The two-byte sum (modulo 65536, high byte first) of the data.</summary>
    public static void P(byte[] data, int count, ALA target) {
      int sum = 0;
      for (int i = 0; i < count; i++) sum = (sum + data[i]) & 0xFFFF;
      target.z((byte)(sum >> 8));
      target.z((byte)sum);
    }

    internal static IDigest NewDigest(int hash) {
      switch (hash) {
        case 1: return new MD5Digest();
        case 2: return new Sha1Digest();
        case 3: return new RipeMD160Digest();
        case 8: return new Sha256Digest();
        case 9: return new Sha384Digest();
        case 10: return new Sha512Digest();
        case 11: return new Sha224Digest();
        default: throw new AnX(148, "Unsupported hash algorithm " + hash + ".");
      }
    }

    private static IBlockCipher NewEngine(int cipher) {
      switch (cipher) {
        case 2: return new DesEdeEngine();
        case 3: return new Cast5Engine();
        case 4: return new BlowfishEngine();
        case 7: case 8: case 9: return new AesEngine();
        case 10: return new TwofishEngine();
        default: throw new AnX(148, "Unsupported cipher algorithm " + cipher + ".");
      }
    }

    /// <summary>
    /// CFB with full-block feedback over data of any length (a last part shorter than a block is
    /// taken as it is): each block is XORed with the encrypted previous cipher block (the IV first).
    /// </summary>
    private static VZA Cfb(IBlockCipher engine, byte[] key, byte[] iv, bool decrypt) {
      engine.Init(true, new KeyParameter(key));
      int size = engine.GetBlockSize();
      byte[] feedback = (byte[])iv.Clone();
      return new VZA((input, offset, length, final) => {
        byte[] output = new byte[length];
        byte[] stream = new byte[size];
        for (int at = 0; at < length; at += size) {
          int n = Math.Min(size, length - at);
          engine.ProcessBlock(feedback, 0, stream, 0);
          byte[] next = new byte[size];
          for (int i = 0; i < n; i++) {
            byte c = input[offset + at + i];
            output[at + i] = (byte)(c ^ stream[i]);
            next[i] = decrypt ? c : output[at + i];
          }
          feedback = next;
        }
        return output;
      });
    }
  }
}

namespace sr240k {
  /// <summary>
  /// OpenPGP string-to-key: C sets the mode (0 simple, 1 salted, 3 salted and iterated), digest,
  /// iteration byte count (a coded count below 256 is decoded as OpenPGP codes it) and salt; O
  /// derives a key of the given size from a passphrase.
  /// </summary>
  public sealed class XKD {
    private int mode;
    private int hash = 2;
    private long count;
    private byte[] salt = new byte[0];

    public void C(int mode, int hash, int iterationCount, byte[] salt, int saltLength) {
      this.mode = mode;
      this.hash = hash;
      this.count = iterationCount < 256 && iterationCount >= 0 ? (16L + (iterationCount & 15)) << ((iterationCount >> 4) + 6) : iterationCount;
      this.salt = XII.d(salt, 0, saltLength);
    }

    public void O(XnV key, string passphrase, int keyBits) {
      byte[] secret = Encoding.UTF8.GetBytes(passphrase ?? "");
      int keyLength = (keyBits + 7) / 8;
      byte[] result = new byte[keyLength];
      int filled = 0;
      for (int round = 0; filled < keyLength; round++) {
        IDigest digest = XtE.NewDigest(hash);
        for (int i = 0; i < round; i++) digest.Update(0);
        byte[] seed = mode == 0 ? secret : Concat(salt, secret);
        long total = mode == 3 ? Math.Max(count, seed.Length) : seed.Length;
        for (long done = 0; done < total; done += seed.Length) {
          digest.BlockUpdate(seed, 0, (int)Math.Min(seed.Length, total - done));
        }
        byte[] part = new byte[digest.GetDigestSize()];
        digest.DoFinal(part, 0);
        int n = Math.Min(part.Length, keyLength - filled);
        Buffer.BlockCopy(part, 0, result, filled, n);
        filled += n;
      }
      key.R(result);
    }

    private static byte[] Concat(byte[] a, byte[] b) {
      byte[] r = new byte[a.Length + b.Length];
      Buffer.BlockCopy(a, 0, r, 0, a.Length);
      Buffer.BlockCopy(b, 0, r, a.Length, b.Length);
      return r;
    }
  }

  /// <summary>Reads OpenPGP multi-precision integers (two bytes of bit count, then the bytes): J sets the data, a reads the next.</summary>
  public sealed class XbK {
    private byte[] data = new byte[0];
    private int position;

    public void J(byte[] bytes, int count) {
      data = XII.d(bytes, 0, count);
      position = 0;
    }

    public void a(ALA target) {
      if (position + 2 > data.Length) throw new AnX(123, "The key data ends before its next number.");
      int bits = (data[position] << 8) | data[position + 1];
      int length = (bits + 7) / 8;
      position += 2;
      if (position + length > data.Length) throw new AnX(123, "The key data ends inside a number.");
      target.f(XII.d(data, position, length), length);
      position += length;
    }
  }

  /// <summary>Finds a cipher by name (M); "aes-ocb" gives AES in OCB mode.</summary>
  public static class VFK {
    public static object M(string name) {
      if (string.Equals(name, "aes-ocb", StringComparison.OrdinalIgnoreCase)) return new VEP();
      throw new AnX(148, "Unsupported cipher " + name + ".");
    }
  }

  /// <summary>AES in OCB mode: f takes the key size (the key given to mV has it, so it is not kept), mV gives the decryptor of a key, nonce, associated data and tag.</summary>
  public sealed class VEP {
    public void f(int bits) {
    }

    public VEK mV(byte[] key, byte[] nonce, byte[] associatedData, byte[] tag) {
      return new VEK(key, nonce, associatedData, tag);
    }
  }

  /// <summary>An OCB decryptor: TransformFinalBlock decrypts the data and checks it against the tag.</summary>
  public sealed class VEK {
    private readonly byte[] key, nonce, associatedData, tag;

    internal VEK(byte[] key, byte[] nonce, byte[] associatedData, byte[] tag) {
      this.key = key;
      this.nonce = nonce;
      this.associatedData = associatedData;
      this.tag = tag;
    }

    public byte[] TransformFinalBlock(byte[] data, int offset, int count) {
      OcbBlockCipher ocb = new OcbBlockCipher(new AesEngine(), new AesEngine());
      ocb.Init(false, new AeadParameters(new KeyParameter(key), tag.Length * 8, nonce, associatedData));
      byte[] input = new byte[count + tag.Length];
      Buffer.BlockCopy(data, offset, input, 0, count);
      Buffer.BlockCopy(tag, 0, input, count, tag.Length);
      byte[] output = new byte[ocb.GetOutputSize(input.Length)];
      int n = ocb.ProcessBytes(input, 0, input.Length, output, 0);
      n += ocb.DoFinal(output, n);
      return XII.d(output, 0, n);
    }
  }

  /// <summary>
  /// An EC key: b the curve (0-2 NIST P-256/384/521, 3 Ed25519, 4 Ed448, 5 Curve25519, 6 Curve448,
  /// 7-10 secp k1 curves, 14/16/17 brainpool); M an Edwards curve, Q a Montgomery curve (their
  /// public point T and secret eot); the other curves' public X (eos) and Y (U) and secret eor.
  /// </summary>
  public sealed class VIO {
    public int b;
    public byte[] T;
    public byte[] eot;
    public byte[] eos;
    public byte[] U;
    public byte[] eor;

    public bool M() {
      return b == 3 || b == 4;
    }

    public bool Q() {
      return b == 5 || b == 6;
    }

    /// <summary>The length of the public point of an Edwards or Montgomery curve.</summary>
    public int P() {
      switch (b) {
        case 3: case 5: return 32;
        case 4: return 57;
        case 6: return 56;
        default: return 0;
      }
    }

    /// <summary>Sets X and Y from an uncompressed point (0x04, X, Y).</summary>
    public void K(byte[] point) {
      if (point == null || point.Length < 3 || point[0] != 4 || point.Length % 2 == 0) throw new AnX(148, "The EC point is not an uncompressed point.");
      int half = (point.Length - 1) / 2;
      eos = XII.d(point, 1, half);
      U = XII.d(point, 1 + half, half);
    }

    /// <summary>The point (0x04, X, Y); compressed points are not written.</summary>
    public byte[] H(bool compressed) {
      if (compressed) throw new AnX(148, "Compressed EC points are not written.");
      byte[] point = new byte[1 + eos.Length + U.Length];
      point[0] = 4;
      Buffer.BlockCopy(eos, 0, point, 1, eos.Length);
      Buffer.BlockCopy(U, 0, point, 1 + eos.Length, U.Length);
      return point;
    }
  }

  /// <summary>An ElGamal key: A the prime p, r the generator g, p the public y, d the secret x.</summary>
  public sealed class VII {
    public byte[] A;
    public byte[] r;
    public byte[] p;
    public byte[] d;
  }
}
