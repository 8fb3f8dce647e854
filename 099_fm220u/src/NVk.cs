/*
 * Encrypts and decrypts with AES through native handles in ECB, CBC, CFB and a counter mode
 * assembled here. XTS runs through a native XTS-AES provider when one opens, or else through a
 * software tweak path. G, or E for XTS, must run first: it opens the algorithm handle, sets the
 * chaining mode and imports key blobs into unmanaged key objects. q and T then process buffers and
 * send XTS work to k, which advances the dataUnit counter that V sets. FreeKeys drops key state
 * when the instance is set up again, and u or the finalizer releases everything.
 */
namespace fm220u {
using System;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using nsoftware.Sys;
using nsoftware.Sys.Internal.Public;

internal sealed class NVk 
{
  /// <summary>
  /// These values lie past CipherMode's defined members and serve only as internal markers for
  /// counter mode and XTS.
  /// </summary>
  private const CipherMode ModeCTR = (CipherMode)6;
  private const CipherMode ModeXTS = (CipherMode)7;

  private CipherMode cipherMode;
  private PaddingMode paddingMode;
  private byte[] iv;
  private int ivLength;
  private long dataUnit;
  private int dataUnitLength;
  /// <summary>
  /// Set once per process by the static constructor and shared by all instances. It picks the
  /// native or software XTS path and decides whether u writes to the key handle.
  /// </summary>
  private static bool xtsSupported;
  /// <summary>
  /// Bytes per input block: 16 in most modes, or feedbackSize / 8 in CFB, so CFB with an 8-bit
  /// feedback size gives 1.
  /// </summary>
  private int blockSize = 16;
  private IntPtr algHandle = IntPtr.Zero; // AES
  private IntPtr keyHandle = IntPtr.Zero; // AES key
  private IntPtr keyObject = IntPtr.Zero; // secret
  private IntPtr tweakKeyHandle = IntPtr.Zero; // XTS-AES key
  private IntPtr tweakKeyObject = IntPtr.Zero; // secret
  /// <summary>
  /// Scratch space for counter-mode keystream; ProcessCtr enlarges it when it is too small and
  /// keeps it for later calls.
  /// </summary>
  private byte[] ctrBuffer = NiG.dbg;

  /// <summary>
  /// Probes for an XTS-AES provider by opening one and releasing it at once; only whether the open
  /// succeeded is kept.
  /// </summary>
  static NVk() {
    xtsSupported = false;
    IntPtr handle = IntPtr.Zero;
    int result = NEW.r(out handle, "XTS-AES", null, 0);
    xtsSupported = (result == 0);
    if (handle != IntPtr.Zero) {
      NEW.B(handle, 0);
      handle = IntPtr.Zero;
    }
  }

  ~NVk() {
    Release(false);
  }

#region SBISymmetricCrypto methods

  /// <summary>
  /// XTS jumps straight to E with a data unit length of 512 and ignores initVector. The encrypt
  /// flag is never read here, because q and T choose the direction.
  /// </summary>
  public void G(byte[] key, byte[] initVector, bool encrypt, CipherMode mode, PaddingMode padding, int feedbackSize) {
    int result = 0;
    this.paddingMode = padding;
    cipherMode = mode;
    if (cipherMode == ModeXTS) {
      E(key, 512);
      return;
    }
    if (mode == CipherMode.ECB) {
      this.iv = null;
      this.ivLength = 0;
    }
    else {
      // initVector is copied into a zero-filled 16-byte array, so a shorter vector leaves trailing
      // zeros. In counter mode this array is the running counter.
      this.iv = new byte[16];
      this.ivLength = 16;
      YNP.E(initVector, 0, this.iv, 0, initVector.Length);
    }
    result = NEW.r(out this.algHandle, "AES", null, 0);
    if (result != 0) {
      throw new NbE(1003, "Cannot open AES algorithm provider.");
    }
    byte[] chainingMode;
    if (mode == CipherMode.CBC) {
      chainingMode = System.Text.Encoding.Unicode.GetBytes(NEW.C);
    }
    else if (mode == CipherMode.ECB) {
      chainingMode = System.Text.Encoding.Unicode.GetBytes(NEW.dac);
    }
    else if (mode == CipherMode.CFB) {
      chainingMode = System.Text.Encoding.Unicode.GetBytes(NEW.Y);
    }
    else if (mode == ModeCTR) {
      chainingMode = System.Text.Encoding.Unicode.GetBytes(NEW.dac);
    }
    else {
      throw new NbE(1001, "Invalid cipher mode.");
    }
    NEW.W(this.algHandle, NEW.V, chainingMode);
    byte[] feedback;
    if (mode == CipherMode.CFB) {
      // An 8-bit feedback size gives blockSize 1, which is written as a 4-byte integer.
      this.blockSize = feedbackSize / 8;
      feedback = BitConverter.GetBytes(this.blockSize);
      result = NEW.k(this.algHandle, NEW.T, feedback, 0);
      // This one status stops setup only when blockSize is 16; for other feedback sizes it is
      // passed over, while any other nonzero status throws.
      if (result == unchecked((int)0xc00000bb)) {
        if (this.blockSize == 16) {
          throw new NbE(1001, "CFB 128 cipher mode is not supported.");
        }
      }
      else if (result != 0) {
        throw new NbE(1001, "Failed to set cipher mode. Error code: " + result);
      }
    }
    else {
      this.blockSize = 16;
    }
    // Releases any key from an earlier setup before new key objects are allocated.
    FreeKeys();
    byte[] objectLengthBytes = NEW.i(this.algHandle, NEW.dad);
    int objectLength = BitConverter.ToInt32(objectLengthBytes, 0);
    this.keyObject = System.Runtime.InteropServices.Marshal.AllocHGlobal(objectLength);
    // Blob layout is NEW.dae, then a 4-byte field whose first byte is 1, then the 4-byte key
    // length, then the key. A 32-byte key gives NEW.dae.Length + 40 bytes.
    byte[] keyBlob = new byte[NEW.dae.Length + 4 + 4 + key.Length];
    int blobPos = 0;
    YNP.E(NEW.dae, 0, keyBlob, blobPos, NEW.dae.Length);
    blobPos += NEW.dae.Length;
    keyBlob[blobPos] = 1;
    blobPos += 4;
    byte[] keyLength = BitConverter.GetBytes(key.Length);
    YNP.E(keyLength, 0, keyBlob, blobPos, 4);
    blobPos += 4;
    YNP.E(key, 0, keyBlob, blobPos, key.Length);
    // keyObject must stay allocated for as long as keyHandle is in use; only FreeKeys frees it.
    result = (int)NEW.D(this.algHandle, IntPtr.Zero, NEW.dak, out this.keyHandle, this.keyObject, objectLength, keyBlob, keyBlob.Length, 0);
    if (result != 0) {
      throw new NbE(1004, "Cannot import key. Error code: " + result);
    }
  }

  /// <summary>
  /// Sets up XTS with a data unit length in bytes. With native support, the whole key goes to NEW.G
  /// and the unit length is set on the key handle. Otherwise the key is split into halves: the
  /// first is imported as keyHandle and the second as tweakKeyHandle, both under AES with the ECB
  /// chaining value. A 64-byte key therefore yields two 32-byte keys.
  /// </summary>
  public void E(byte[] key, int unitLength) {
    FreeKeys();
    cipherMode = ModeXTS;
    dataUnitLength = unitLength;
    int result;
    if (xtsSupported) {
      result = NEW.r(out this.algHandle, "XTS-AES", null, 0);
      if (result != 0) {
        throw new NbE(1003, "Cannot open XTS-AES algorithm provider.");
      }
      result = NEW.G(this.algHandle, out this.keyHandle, null, 0, key, key.Length, 0);
      if (result != 0) {
        throw new NbE(1004, "Failed to generate symmetric key.");
      }
      byte[] lengthBytes = BitConverter.GetBytes(unitLength);
      result = NEW.o(this.keyHandle, NEW.T, lengthBytes, lengthBytes.Length, 0);
      if (result != 0) {
        throw new NbE(1005, "Failed to set MessageBlockLength property.");
      }
      return;
    }
    byte[] dataKey = YNL.V(key, 0, key.Length / 2);
    byte[] tweakKey = YNL.V(key, (key.Length / 2), key.Length / 2);
    result = NEW.r(out this.algHandle, "AES", null, 0);
    if (result != 0) {
      throw new NbE(1003, "Cannot open AES algorithm provider.");
    }
    NEW.W(this.algHandle, NEW.V, System.Text.Encoding.Unicode.GetBytes(NEW.dac));
    byte[] objectLengthBytes = NEW.i(this.algHandle, NEW.dad);
    int objectLength = BitConverter.ToInt32(objectLengthBytes, 0);
    this.keyObject = System.Runtime.InteropServices.Marshal.AllocHGlobal(objectLength);
    YNf dataBlob = new YNf();
    dataBlob.N(NEW.dae);
    dataBlob.N(new byte[] {1, 0, 0, 0});
    dataBlob.V(BitConverter.GetBytes(dataKey.Length), 0, 4);
    dataBlob.V(dataKey, 0, dataKey.Length);
    result = (int)NEW.D(this.algHandle, IntPtr.Zero, NEW.dak, out this.keyHandle, this.keyObject, objectLength, dataBlob.d(), dataBlob.J(), 0);
    if (result != 0) {
      throw new NbE(1004, "Cannot import key. Error code: " + result);
    }
    // The tweak key needs its own buffer of the same size, because keyObject already backs
    // keyHandle.
    this.tweakKeyObject = System.Runtime.InteropServices.Marshal.AllocHGlobal(objectLength);
    YNf tweakBlob = new YNf();
    tweakBlob.N(NEW.dae);
    tweakBlob.N(new byte[] {1, 0, 0, 0});
    tweakBlob.V(BitConverter.GetBytes(tweakKey.Length), 0, 4);
    tweakBlob.V(tweakKey, 0, tweakKey.Length);
    result = (int)NEW.D(this.algHandle, IntPtr.Zero, NEW.dak, out this.tweakKeyHandle, this.tweakKeyObject, objectLength, tweakBlob.d(), tweakBlob.J(), 0);
    if (result != 0) {
      throw new NbE(1004, "Cannot import key. Error code: " + result);
    }
  }
  
  public CipherMode t() {
    return cipherMode;
  }

  public PaddingMode A() {
    return paddingMode;
  }

  public int i() {
    return this.blockSize;
  }

  /// <summary>
  /// Non-final calls must be whole multiples of 16 bytes, while a final call pads the remainder.
  /// Example: length 37 with PKCS7 and isFinal gives remainder 5; the loop handles 32 bytes and
  /// padding fills 11 bytes of value 11, returning 48. With padding None and blockSize 1, any
  /// length goes through the loop.
  /// </summary>
  public int q(byte[] input, int inputOffset, int length, byte[] output, int outputOffset, bool isFinal) {
    if (this.cipherMode == ModeXTS) {
      return this.k(input, inputOffset, length, output, outputOffset, dataUnit, true, isFinal);
    }
    int result = 0;
    bool ctr = (this.cipherMode == ModeCTR);
    int remainder;
    if (this.paddingMode == PaddingMode.None && this.blockSize == 1) {
      remainder = 0;
    }
    else {
      remainder = length % 16;
    }
    if (isFinal) {
      if (remainder > 0 && this.paddingMode == PaddingMode.None) {
        throw new NbE(1002, "Length is not a multiple of InputBlockSize and Padding is set to None.");
      }
      // Requires room for the length rounded up to 16, or for a whole extra block when the length
      // is already a multiple of 16.
      if (this.paddingMode != PaddingMode.None && output.Length - outputOffset < length + this.blockSize - remainder) {
        throw new NbE(1005, "The output buffer is too small.");
      }
    }
    else {
      if (remainder > 0) {
        throw new NbE(1005, "Length must be a multiple of InputBlockSize.");
      }
    }
    int processed = 0;
    int count = 0;
    int chunk = length - remainder;
    byte[] inBuf = input;
    byte[] outBuf = output;
    // Repeats until the block-aligned part is consumed; chunk is recomputed as what is left, and
    // offsets advance by the count the native call returns.
    while (chunk > processed) {
      chunk = (length - remainder) - processed;
      if (ctr) {
        count = this.ProcessCtr(input, inputOffset, chunk, output, outputOffset);
      }
      else {
        // A nonzero offset is handled by copying into a fresh zero-based array, because the native
        // call takes whole arrays. Results are then copied back to the caller's offset.
        if (inputOffset > 0) {
          inBuf = new byte[chunk];
          Array.Copy(input, inputOffset, inBuf, 0, inBuf.Length);
        }
        if (outputOffset > 0) {
          outBuf = new byte[chunk];
        }
        result = NEW.d(this.keyHandle, inBuf, chunk, IntPtr.Zero, this.iv, this.ivLength, outBuf, outBuf.Length, out count, 0);
        if (result != 0) {
          throw new NbE(1005, "Encrypt Error: " + result);
        }
        if (outputOffset > 0) {
          Array.Copy(outBuf, 0, output, outputOffset, count);
        }
      }
      processed += count;
      inputOffset += count;
      outputOffset += count;
    }
    // Padding always adds at least one byte: a remainder of 0 makes AddPadding receive count 16
    // and fill a whole block.
    if (isFinal && this.paddingMode != PaddingMode.None) {
      inBuf = new byte[16];
      Array.Copy(input, inputOffset, inBuf, 0, remainder);
      NVk.AddPadding(inBuf, remainder, 16 - remainder, this.paddingMode);
      if (ctr) {
        count = this.ProcessCtr(inBuf, 0, inBuf.Length, inBuf, 0);
      }
      else {
        result = NEW.d(this.keyHandle, inBuf, inBuf.Length, IntPtr.Zero, this.iv, this.ivLength, inBuf, inBuf.Length, out count, 0);
        if (result != 0) {
          throw new NbE(1005, "Encrypt Error: " + result);
        }
      }
      Array.Copy(inBuf, 0, output, outputOffset, count);
      processed += count;
    }
    return processed;
  }

  /// <summary>
  /// Input must be a multiple of blockSize. A final call with padding strips the padding from the
  /// decrypted bytes and returns the shorter length. Empty input returns 0 before any check runs.
  /// </summary>
  public int T(byte[] input, int inputOffset, int length, byte[] output, int outputOffset, bool isFinal) {
    if (this.cipherMode == ModeXTS) {
      return this.k(input, inputOffset, length, output, outputOffset, dataUnit, false, isFinal);
    }
    if (length == 0) {
      return 0;
    }
    int result = 0;
    bool ctr = (this.cipherMode == ModeCTR);
    if (isFinal && output.Length - outputOffset < this.blockSize) {
      throw new NbE(1005, "The output buffer is too small.");
    }
    if (length % this.blockSize > 0) {
      throw new NbE(1005, "Length must be a multiple of InputBlockSize.");
    }
    int processed = 0;
    int count = 0;
    int chunk = length;
    byte[] inBuf = input;
    byte[] outBuf = output;
    while (chunk > processed) {
      chunk = length - processed;
      if (ctr) {
        count = this.ProcessCtr(input, inputOffset, chunk, output, outputOffset + processed);
      }
      else {
        if (inputOffset > 0) {
          inBuf = new byte[chunk];
          Array.Copy(input, inputOffset, inBuf, 0, inBuf.Length);
        }
        if (outputOffset > 0) {
          outBuf = new byte[chunk];
        }
        result = NEW.J(this.keyHandle, inBuf, chunk, IntPtr.Zero, this.iv, this.ivLength, outBuf, outBuf.Length, out count, 0);
        if (result != 0) {
          throw new NbE(1005, "Decrypt Error: " + result);
        }
        if (outputOffset > 0) {
          Array.Copy(outBuf, 0, output, outputOffset + processed, count);
        }
      }
      processed += count;
      inputOffset += count;
    }
    if (isFinal && this.paddingMode != PaddingMode.None) {
      // RemovePadding returns a copy of the unpadded prefix, which is written back over the start
      // of the output.
      outBuf = NVk.RemovePadding(output, outputOffset, processed, this.paddingMode);
      Array.Copy(outBuf, 0, output, outputOffset, outBuf.Length);
      processed = outBuf.Length;
    }
    return processed;
  }

  /// <summary>
  /// Builds one counter block per ivLength bytes, advancing iv after each, passes them all through
  /// NEW.d with no IV, then XORs the result into the output. Example: length 20 with ivLength 16
  /// makes 2 blocks, 32 keystream bytes and a counter advanced by 2; count is clipped to 20.
  /// </summary>
  private int ProcessCtr(byte[] input, int inputOffset, int length, byte[] output, int outputOffset) {
    int count = 0;
    int remaining = length;
    long blocks = ((long)length + this.ivLength - 1) / this.ivLength;
    int bufferLength = (int)(blocks * this.ivLength);
    if (ctrBuffer.Length < bufferLength) {
      ctrBuffer = new byte[bufferLength];
    }
    for (int i = 0; i < blocks; i++) {
      Array.Copy(iv, 0, ctrBuffer, i * this.ivLength, this.ivLength);
      this.IncrementCounter(iv, 1);
    }
    int result = NEW.d(keyHandle, ctrBuffer, bufferLength, IntPtr.Zero, null, 0, ctrBuffer, bufferLength, out count, 0);
    if (result != 0) {
      throw new NbE(1005, "ProcessCTR Error: " + result);
    }
    if (count > remaining) {
      count = remaining;
    }
    for (int i = 0; i < count; i++) {
      output[i + outputOffset] = (byte)(input[i + inputOffset] ^ ctrBuffer[i]);
    }
    
    return count;
  }

  // subroutine to increment the counter
  private void IncrementCounter(byte[] counter, int amount) {
    // Treats the array as a big-endian number. With amount 1, trailing 0xFF bytes roll over to 0
    // and the next byte increments, so ..00 FF becomes ..01 00; an all-0xFF array wraps to all
    // zeros.
    if (amount == 1) {
      for(int i = counter.Length - 1; i >= 0; i--) {
        if ((counter[i] & 0xFF) == 0xFF) {
          counter[i] = 0x00;
        }
        else {
          counter[i] += 1;
          break;
        }
      }
      return;
    }
    // For other amounts, the low byte of amount is added at each position from the end and amount
    // is shifted right by 8. An overflowing byte carries by incrementing amount.
    for (int i = counter.Length - 1; i >= 0; i--) {
      int addend = amount & 0xFF;
      amount >>= 8;
      int current = counter[i];
      if (current + addend > 0xFF) {
        counter[i] = (byte)((current + addend) & 0xFF);
        amount++;
      }
      else {
        counter[i] = (byte)(counter[i] + addend);
        if (amount == 0) {
          break;
        }
      }
    }
  }

  /// <summary>
  /// Sets the unit number that XTS calls through q and T start from; k advances it as whole data
  /// units are processed.
  /// </summary>
  public void V(long unitNumber) {
    dataUnit = unitNumber;
  }

  /// <summary>
  /// On the native path the new length is also written to keyHandle, so E must have run first.
  /// </summary>
  public void u(int unitLength) {
    this.dataUnitLength = unitLength;
    if (xtsSupported) {
      byte[] lengthBytes = BitConverter.GetBytes(unitLength);
      int result = NEW.o(this.keyHandle, NEW.T, lengthBytes, lengthBytes.Length, 0);
      if (result != 0) {
        throw new NbE(1005, "Failed to set MessageBlockLength property.");
      }
    }
  }

  /// <summary>
  /// Rejects inputs under 16 bytes and returns 0 for empty input. The native path passes unitNumber
  /// as an 8-byte tweak. The software path derives a tweak per data unit, advances it per block
  /// with Mul2, and applies XOR, then the key call, then XOR to each whole block. A trailing
  /// partial block uses ciphertext stealing and is allowed only on a final call.
  /// </summary>
  public int k(byte[] input, int inputOffset, int length, byte[] output, int outputOffset, long unitNumber, bool encrypt, bool isFinal) {
    int count = 0;
    if (length == 0) {
      return 0;
    }
    else if (length < 16) {
      throw new NbE(1005, "Invalid Input.");
    }
    byte[] source = input;
    byte[] target = output;
    if (inputOffset > 0) {
      source = new byte[length];
      Array.Copy(input, inputOffset, source, 0, source.Length);
    }
    if (outputOffset > 0) {
      target = new byte[length];
    }
    if (xtsSupported) {
      byte[] tweakBytes = BitConverter.GetBytes(unitNumber);
      int nativeStatus;
      if (encrypt) {
        nativeStatus = NEW.d(keyHandle, source, length, IntPtr.Zero, tweakBytes, tweakBytes.Length, target, length, out count, 0);
      }
      else {
        nativeStatus = NEW.J(keyHandle, source, length, IntPtr.Zero, tweakBytes, tweakBytes.Length, target, length, out count, 0);
      }
      if (nativeStatus != 0) {
        throw new NbE(1005, "Encrypt Error: " + nativeStatus);
      }
      if (outputOffset > 0) {
        Array.Copy(target, 0, output, outputOffset, length);
      }
      // dataUnit advances by whole units: 1024 bytes with a 512-byte unit adds 2.
      dataUnit += count / dataUnitLength;
      return count;
    }
    long unit = unitNumber;
    int status = 0;
    int processed = 0;
    // Example: length 40 gives fullBlocks 2, tail 8 and blocks 1, so block 0 takes the bulk path
    // and bytes 16..39 go through stealing.
    int fullBlocks = length / 16;
    int tail = length % 16;
    if (tail > 0 && !isFinal) {
      throw new NbE(1005, "Length is not a multiple of InputBlockSize.");
    }
    int blocks = (tail == 0 ? fullBlocks : fullBlocks - 1);
    byte[] tweak = new byte[16];
    // Length is rounded up to 16 so the tweak for the partial block fits: 40 becomes 48.
    byte[] tweaks = new byte[(length + 16 - 1) / 16 * 16];
    int i;
    for (i = 0; i < fullBlocks || i == 0; i++) {
      // A new tweak starts every dataUnitLength / 16 blocks (32 blocks for a 512-byte unit). unit
      // is placed in the cleared tweak and then incremented, and the tweak passes through NEW.d
      // under tweakKeyHandle.
      if (i % (dataUnitLength / 16) == 0) {
        Array.Clear(tweak, 0, 16);
        YNL.J(unit++, tweak, 0, 8);
        status = NEW.d(tweakKeyHandle, tweak, tweak.Length, IntPtr.Zero, null, 0, tweak, tweak.Length, out count, 0);
        if (status != 0) {
          throw new NbE(1005, "Encrypt Error: " + status);
        }
      }
      Array.Copy(tweak, 0, tweaks, i * 16, 16);
      this.MultiplyTweak(tweak);
    }
    // After the loop i equals fullBlocks, so the tweak after the last full block is stored for the
    // stealing step.
    if (tail > 0) {
      Array.Copy(tweak, 0, tweaks, i * 16, 16);
    }
    for (i = 0; i < blocks; i++) {
      int j = i * 16;
      target[j + 0] = (byte)(source[j + 0] ^ tweaks[j + 0]);
      target[j + 1] = (byte)(source[j + 1] ^ tweaks[j + 1]);
      target[j + 2] = (byte)(source[j + 2] ^ tweaks[j + 2]);
      target[j + 3] = (byte)(source[j + 3] ^ tweaks[j + 3]);
      target[j + 4] = (byte)(source[j + 4] ^ tweaks[j + 4]);
      target[j + 5] = (byte)(source[j + 5] ^ tweaks[j + 5]);
      target[j + 6] = (byte)(source[j + 6] ^ tweaks[j + 6]);
      target[j + 7] = (byte)(source[j + 7] ^ tweaks[j + 7]);
      target[j + 8] = (byte)(source[j + 8] ^ tweaks[j + 8]);
      target[j + 9] = (byte)(source[j + 9] ^ tweaks[j + 9]);
      target[j + 10] = (byte)(source[j + 10] ^ tweaks[j + 10]);
      target[j + 11] = (byte)(source[j + 11] ^ tweaks[j + 11]);
      target[j + 12] = (byte)(source[j + 12] ^ tweaks[j + 12]);
      target[j + 13] = (byte)(source[j + 13] ^ tweaks[j + 13]);
      target[j + 14] = (byte)(source[j + 14] ^ tweaks[j + 14]);
      target[j + 15] = (byte)(source[j + 15] ^ tweaks[j + 15]);
    }
    // All whole blocks before the stealing region are processed in one native call, in place on
    // target.
    if (encrypt) {
      status = NEW.d(keyHandle, target, blocks * 16, IntPtr.Zero, null, 0, target, blocks * 16, out count, 0);
    }
    else {
      status = NEW.J(keyHandle, target, blocks * 16, IntPtr.Zero, null, 0, target, blocks * 16, out count, 0);
    }
    if (status != 0) {
      throw new NbE(1005, "Encrypt Error: " + status);
    }
    processed += count;
    for (i = 0; i < blocks; i++) {
      int j = i * 16;
      target[j + 0] ^= tweaks[j + 0];
      target[j + 1] ^= tweaks[j + 1];
      target[j + 2] ^= tweaks[j + 2];
      target[j + 3] ^= tweaks[j + 3];
      target[j + 4] ^= tweaks[j + 4];
      target[j + 5] ^= tweaks[j + 5];
      target[j + 6] ^= tweaks[j + 6];
      target[j + 7] ^= tweaks[j + 7];
      target[j + 8] ^= tweaks[j + 8];
      target[j + 9] ^= tweaks[j + 9];
      target[j + 10] ^= tweaks[j + 10];
      target[j + 11] ^= tweaks[j + 11];
      target[j + 12] ^= tweaks[j + 12];
      target[j + 13] ^= tweaks[j + 13];
      target[j + 14] ^= tweaks[j + 14];
      target[j + 15] ^= tweaks[j + 15];
    }

    // Encryption uses the earlier tweak for the last full block and the later one for the stolen
    // block; decryption swaps them.
    if (tail != 0) {
      byte[] lastBlock = new byte[16];
      int firstTweakPos;
      int secondTweakPos;
      if (encrypt) {
        firstTweakPos = blocks * 16;
        secondTweakPos = (blocks + 1) * 16;
      }
      else {
        secondTweakPos = blocks * 16;
        firstTweakPos = (blocks + 1) * 16;
      }
      for (int j = 0; j < 16; j++) {
        target[j + blocks * 16] = (byte)(source[j + blocks * 16] ^ tweaks[j + firstTweakPos]);
      }
      Array.Copy(target, blocks * 16, lastBlock, 0, 16);
      if (encrypt) {
        status = NEW.d(keyHandle, lastBlock, 16, IntPtr.Zero, null, 0, lastBlock, lastBlock.Length, out count, 0);
      }
      else {
        status = NEW.J(keyHandle, lastBlock, 16, IntPtr.Zero, null, 0, lastBlock, lastBlock.Length, out count, 0);
      }
      if (status != 0) {
        throw new NbE(1005, "Encrypt Error: " + status);
      }
      processed += count;
      for (int j = 0; j < 16; j++) {
        target[j + blocks * 16] = (byte)(lastBlock[j] ^ tweaks[j + firstTweakPos]);
      }

      // The stolen block takes the tail bytes of source plus the remaining bytes of the processed
      // last full block. That block's leading tail bytes become the final partial output, and the
      // stolen block's result overwrites the full-block position. For length 40, bytes 16..23 move
      // to 32..39.
      byte[] stolen = lastBlock;
      for (i = 0; i < tail; i++) {
        stolen[i] = source[i + (blocks + 1) * 16];
        target[i + (blocks + 1) * 16] = target[i + blocks * 16];
      }
      for (i = tail; i < 16; i++) {
        stolen[i] = target[i + blocks * 16];
      }
      for (int j = 0; j < 16; j++) {
        stolen[j] ^= tweaks[j + secondTweakPos];
      }
      if (encrypt) {
        status = NEW.d(keyHandle, stolen, 16, IntPtr.Zero, null, 0, stolen, 16, out count, 0);
      }
      else {
        status = NEW.J(keyHandle, stolen, 16, IntPtr.Zero, null, 0, stolen, 16, out count, 0);
      }
      if (status != 0) {
        throw new NbE(1005, "Encrypt Error: " + status);
      }
      // Only tail bytes are added here, so processed equals length: 16 + 16 + 8 = 40.
      processed += tail;
      for (int j = 0; j < 16; j++) {
        target[j + blocks * 16] = (byte)(stolen[j] ^ tweaks[j + secondTweakPos]);
      }
    }
    dataUnit += processed / dataUnitLength;
    if (outputOffset > 0) {
      Array.Copy(target, 0, output, outputOffset, length);
    }
    return processed;
  }

  private void MultiplyTweak(byte[] tweak) {
    SystemCrypto.Mul2(tweak); // multiplies by x
  }

  /// <summary>
  /// Releases keys and the algorithm handle now, and suppresses the finalizer so it does not
  /// release them again.
  /// </summary>
  public void u() {
    Release(true);
    System.GC.SuppressFinalize(this);
  }

  private void Release(bool disposing) {
    FreeKeys();
    if (algHandle != IntPtr.Zero) {
      NEW.B(algHandle, 0);
      algHandle = IntPtr.Zero;
    }
  }

  /// <summary>
  /// Passes each key handle to NEW.Q and frees its unmanaged object buffer, zeroing every field so
  /// a repeated call skips them.
  /// </summary>
  private void FreeKeys() {
    if (keyHandle != IntPtr.Zero) 
    {
      NEW.Q( keyHandle);
      keyHandle = IntPtr.Zero;
    }
    if (keyObject != IntPtr.Zero) 
    {
      Marshal.FreeHGlobal(keyObject);
      keyObject = IntPtr.Zero;
    }
    if (tweakKeyHandle != IntPtr.Zero) 
    {
      NEW.Q( tweakKeyHandle);
      tweakKeyHandle = IntPtr.Zero;
    }
    if (tweakKeyObject != IntPtr.Zero) 
    {
      Marshal.FreeHGlobal(tweakKeyObject);
      tweakKeyObject = IntPtr.Zero;
    }
  }

  /// <summary>
  /// ISO10126 fills count - 1 bytes via NSU.o and ANSIX923 zeros them; both end with the count
  /// byte. PKCS7 writes count into every byte, so count 11 gives eleven 0x0B bytes, and Zeros
  /// writes zeros. A count of zero or less writes nothing.
  /// </summary>
  private static void AddPadding(byte[] buffer, int offset, int count, PaddingMode padding) {
    if (count <= 0) {
      return;
    }
    switch (padding) {
    case PaddingMode.ISO10126:
      NSU.o(buffer, offset, count - 1);
      buffer[offset + count - 1] = (byte)(count & 0xFF);
      break;
    case PaddingMode.ANSIX923:
      int j = 0;
      for (; j < count - 1; j++) {
        buffer[offset+j] = 0;
      }
      buffer[offset+j] = (byte)(count & 0xFF);
      break;
    case PaddingMode.Zeros:
      for (j = 0; j < count; j++) {
        buffer[offset+j] = 0;
      }
      break;
    case PaddingMode.PKCS7:
      for (j = 0; j < count; j++) {
        buffer[offset+j] = (byte)(count & 0xFF);
      }
      break;
    default:
      break;
    }
  }

  /// <summary>
  /// Takes the pad length from the last byte for ISO10126, ANSIX923 and PKCS7, or counts trailing
  /// zeros for Zeros, then returns a copy of the bytes before it. The pad bytes are not checked;
  /// only a pad length larger than length throws.
  /// </summary>
  private static byte[] RemovePadding(byte[] buffer, int offset, int length, PaddingMode padding) {
    int padLength = 0;
    if (length > 0) {
      switch (padding) {
      case PaddingMode.ISO10126:
        padLength = buffer[offset + length - 1];
        break;
      case PaddingMode.ANSIX923:
        padLength = buffer[offset + length - 1];
        break;
      case PaddingMode.Zeros:
        while (length > padLength && buffer[offset + length - padLength - 1] == 0) {
          padLength++;
        }
        break;
      case PaddingMode.PKCS7:
        padLength = buffer[offset + length - 1];
        break;
      default:
        break;
      }
      if (padLength > length) {
        throw new NbE(1002, "Invalid padding. This may be an indication that the key is incorrect.");
      }
    }
    byte[] unpadded = new byte[length - padLength];
    Array.Copy(buffer, offset, unpadded, 0, unpadded.Length);
    return unpadded;
  }

#endregion

}
}
