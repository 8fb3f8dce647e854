/*
 * Carries out block-cipher modes over a raw AES block function, and AES key wrapping. ImT keeps
 * the chaining register cqp, the mode cqq and the padding cqr in its base class Imr. It runs one
 * per-mode method for each span of data, and the flag set at construction picks encryption or
 * decryption. TransformFinalBlock pads or unpads ECB and CBC, then sends the data through EX to
 * the base dispatcher Q. IIm builds its own ECB, no-padding ImT and ImF and calls them one 16-byte
 * block at a time to wrap or unwrap keys.
 */
using System;
using System.Security.Cryptography;

namespace bp220M
{
    /// <summary>
    /// Imp's encryptor: the cipher modes of Imr (ECB, CBC, CFB and OFB with 8-bit or full-block feedback, mode 6 as a
    /// counter) over the AES block function of the framework; ECB and CBC pad the final block. CTS is refused.
    /// </summary>
    internal class ImT : Imr
    {
        private readonly bool decrypt;
        private readonly ICryptoTransform encryptBlock;
        private readonly ICryptoTransform decryptBlock;

        public ImT(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize)
            : this(key, iv, mode, padding, feedbackSize, false)
        {
        }

        /// <summary>
        /// The base gets a zero IV when none is given, and 16-byte input and output blocks. The
        /// decrypt flag decides which direction every mode method runs.
        /// </summary>
        protected ImT(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize, bool decrypt)
            : base(iv ?? new byte[16], 16, 16, mode, padding, feedbackSize)
        {
            this.decrypt = decrypt;
            this.cqk = true;
            this.cql = true;
            using (Aes aes = Aes.Create())
            {
                // ECB with no padding makes both transforms the bare AES block function, so all
                // chaining and padding happen in this class. That is also why no IV is passed to
                // them.
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                encryptBlock = aes.CreateEncryptor(key, null);
                decryptBlock = aes.CreateDecryptor(key, null);
            }
        }

        /// <summary>
        /// Encrypts one 16-byte block into a new array, leaving the argument untouched. Callers
        /// rely on this when they change cqp afterwards.
        /// </summary>
        private byte[] Encrypt(byte[] block)
        {
            byte[] output = new byte[16];
            encryptBlock.TransformBlock(block, 0, 16, output, 0);
            return output;
        }

        protected override void a(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
        {
            ICryptoTransform block = decrypt ? decryptBlock : encryptBlock;
            // Works in whole 16-byte steps, so count must be a multiple of 16; TransformFinalBlock
            // pads or checks the length before this is reached.
            for (int done = 0; done < count; done += 16)
                block.TransformBlock(input, inputOffset + done, 16, output, outputOffset + done);
        }

        protected override void V(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
        {
            for (int done = 0; done < count; done += 16)
            {
                // The ciphertext block is copied first so that cqp can still take it as the next
                // chain value, even when input and output share one buffer.
                byte[] block = new byte[16];
                Array.Copy(input, inputOffset + done, block, 0, 16);
                if (decrypt)
                {
                    decryptBlock.TransformBlock(block, 0, 16, output, outputOffset + done);
                    // Decrypting: plaintext is the decrypted block XOR the previous ciphertext
                    // (the IV for the first block).
                    for (int index = 0; index < 16; index++) output[outputOffset + done + index] ^= cqp[index];
                    cqp = block;
                }
                else
                {
                    // Encrypting: the plaintext is XORed with the chain, encrypted, and the result
                    // is both the output and the next chain value.
                    for (int index = 0; index < 16; index++) block[index] ^= cqp[index];
                    cqp = Encrypt(block);
                    Array.Copy(cqp, 0, output, outputOffset + done, 16);
                }
            }
        }

        /// <summary>OFB, full-block feedback.</summary>
        protected override void F(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
        {
            for (int done = 0; done < count; done += 16)
            {
                // The register is encrypted again for every block, whatever the data. The XOR
                // stops at count, so a partial last block needs no padding, and the same code
                // serves both directions.
                cqp = Encrypt(cqp);
                for (int index = 0; index < 16 && done + index < count; index++)
                    output[outputOffset + done + index] = (byte)(input[inputOffset + done + index] ^ cqp[index]);
            }
        }

        /// <summary>OFB, 8-bit feedback.</summary>
        protected override void X(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
        {
            for (int index = 0; index < count; index++)
            {
                // Only the first byte of the encrypted register is used. That byte is shifted back
                // into the register, so the keystream never depends on the data.
                byte stream = Encrypt(cqp)[0];
                output[outputOffset + index] = (byte)(input[inputOffset + index] ^ stream);
                Shift(stream);
            }
        }

        /// <summary>CFB, full-block feedback.</summary>
        protected override void C(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
        {
            for (int done = 0; done < count; done += 16)
            {
                byte[] stream = Encrypt(cqp);
                // Only the final call can have length below 16; the rest of feedback then stays
                // zero.
                int length = Math.Min(16, count - done);
                byte[] feedback = new byte[16];
                for (int index = 0; index < length; index++)
                {
                    byte value = input[inputOffset + done + index];
                    output[outputOffset + done + index] = (byte)(value ^ stream[index]);
                    // The feedback is always the ciphertext: the input when decrypting, the
                    // produced output when encrypting.
                    feedback[index] = decrypt ? value : output[outputOffset + done + index];
                }
                cqp = feedback;
            }
        }

        /// <summary>CFB, 8-bit feedback.</summary>
        protected override void B(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
        {
            for (int index = 0; index < count; index++)
            {
                byte value = input[inputOffset + index];
                output[outputOffset + index] = (byte)(value ^ Encrypt(cqp)[0]);
                // Shifts the ciphertext byte into the register, so each output byte depends on all
                // earlier ones.
                Shift(decrypt ? value : output[outputOffset + index]);
            }
        }

        /// <summary>
        /// Takes the same ECB path as a.
        /// </summary>
        protected override void W(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
        {
            a(input, inputOffset, count, output, outputOffset);
        }

        protected override byte[] EX(byte[] input, int inputOffset, int count)
        {
            byte[] output = new byte[count];
            Q(input, inputOffset, count, output, 0);
            return output;
        }

        /// <summary>Mode 6: the IV is a counter, incremented after each block.</summary>
        protected override void Z(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
        {
            for (int done = 0; done < count; done += 16)
            {
                byte[] stream = Encrypt(cqp);
                // The keystream is taken from the counter before d advances it; Encrypt returned a
                // copy, so stream is unaffected.
                d(cqp);
                for (int index = 0; index < 16 && done + index < count; index++)
                    output[outputOffset + done + index] = (byte)(input[inputOffset + done + index] ^ stream[index]);
            }
        }

        public override byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
        {
            if (cqq == CipherMode.CTS) throw new CryptographicException("The CTS mode is not supported.");
            bool blockMode = cqq == CipherMode.ECB || cqq == CipherMode.CBC;
            // Stream-like modes, and ECB or CBC without padding, go through unchanged, but
            // unpadded ECB or CBC must be whole blocks.
            if (!blockMode || cqr == PaddingMode.None)
            {
                if (blockMode && inputCount % 16 != 0) throw new CryptographicException("The data is not a whole number of blocks.");
                return EX(inputBuffer, inputOffset, inputCount);
            }
            if (decrypt)
            {
                byte[] plain = EX(inputBuffer, inputOffset, inputCount);
                // The last plaintext byte gives the number of bytes to drop; with Zeros nothing is
                // removed. For example, a final byte of 4 cuts four bytes off the result.
                int pad = plain.Length == 0 || cqr == PaddingMode.Zeros ? 0 : plain[plain.Length - 1];
                // Only the range of the pad count is checked, not the values of the padding bytes.
                if (pad > 16 || pad > plain.Length) throw new CryptographicException("The padding is invalid.");
                byte[] result = new byte[plain.Length - pad];
                Array.Copy(plain, result, result.Length);
                return result;
            }
            // Example: 20 input bytes give 12 padding bytes and 32 in all. With 32 input bytes a
            // whole extra block of 16 is added, unless the padding is Zeros.
            int padding = 16 - inputCount % 16;
            if (cqr == PaddingMode.Zeros && padding == 16) padding = 0;
            byte[] padded = new byte[inputCount + padding];
            Array.Copy(inputBuffer, inputOffset, padded, 0, inputCount);
            // PKCS7 fills every added byte with the count. ANSIX923 and ISO10126 set only the last
            // byte, and the bytes before it stay zero.
            if (cqr == PaddingMode.PKCS7) for (int index = inputCount; index < padded.Length; index++) padded[index] = (byte)padding;
            else if (cqr == PaddingMode.ANSIX923 || cqr == PaddingMode.ISO10126) padded[padded.Length - 1] = (byte)padding;
            return EX(padded, 0, padded.Length);
        }

        /// <summary>
        /// Drops the oldest register byte and appends value at the end, as the 8-bit feedback modes
        /// need.
        /// </summary>
        private void Shift(byte value)
        {
            Array.Copy(cqp, 1, cqp, 0, cqp.Length - 1);
            cqp[cqp.Length - 1] = value;
        }
    }

    /// <summary>Imp's decryptor (ImT's modes, decrypting).</summary>
    internal sealed class ImF : ImT
    {
        public ImF(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize)
            : base(key, iv, mode, padding, feedbackSize, true)
        {
        }
    }

    /// <summary>Imp's mode 7: wraps (encrypt) or unwraps a key with the AES key wrap of RFC 3394; all at the final block.</summary>
    internal sealed class IIm : ICryptoTransform
    {
        /// <summary>
        /// The RFC 3394 initial value: wrapping starts from it, and unwrapping must end at it.
        /// </summary>
        private static readonly byte[] Check = { 0xA6, 0xA6, 0xA6, 0xA6, 0xA6, 0xA6, 0xA6, 0xA6 };
        private readonly ImT block;
        private readonly ImF unblock;
        private readonly bool wrap;

        public IIm(byte[] key, bool wrap)
        {
            this.wrap = wrap;
            // ECB without padding gives the one-block AES function; a 16-byte final block passes
            // the whole-block check.
            block = new ImT(key, null, CipherMode.ECB, PaddingMode.None, 128);
            unblock = new ImF(key, null, CipherMode.ECB, PaddingMode.None, 128);
        }

        public bool CanReuseTransform { get { return true; } }
        public bool CanTransformMultipleBlocks { get { return true; } }
        public int InputBlockSize { get { return 8; } }
        public int OutputBlockSize { get { return 8; } }

        public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            throw new CryptographicException("A key is wrapped whole, at the final block.");
        }

        public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
        {
            // Wrapping needs at least two 8-byte blocks. Unwrapping needs the 8-byte check plus
            // two blocks, so at least 24 bytes.
            if (inputCount % 8 != 0 || inputCount < (wrap ? 16 : 24)) throw new CryptographicException("The key data has an invalid length.");
            int blocks = wrap ? inputCount / 8 : inputCount / 8 - 1;
            byte[] check = new byte[8];
            byte[][] r = new byte[blocks][];
            // check starts as the fixed value when wrapping, and as the first 8 input bytes when
            // unwrapping; r then holds the remaining 8-byte blocks.
            Array.Copy(wrap ? Check : inputBuffer, wrap ? 0 : inputOffset, check, 0, 8);
            for (int index = 0; index < blocks; index++)
            {
                r[index] = new byte[8];
                Array.Copy(inputBuffer, inputOffset + (wrap ? 0 : 8) + 8 * index, r[index], 0, 8);
            }
            byte[] b = new byte[16];
            for (int step = 0; step < 6; step++)
            {
                for (int k = 0; k < blocks; k++)
                {
                    // Unwrapping runs the six rounds and the blocks in reverse, so t counts down.
                    // For two blocks it runs from 12 down to 1, while wrapping counts 1 up to 12.
                    int j = wrap ? step : 5 - step;
                    int index = wrap ? k : blocks - 1 - k;
                    long t = (long)blocks * j + index + 1;
                    if (wrap)
                    {
                        // Wrap step: encrypt check|r[index], keep the high half XOR t as the new
                        // check, and the low half as the new block.
                        Array.Copy(check, 0, b, 0, 8);
                        Array.Copy(r[index], 0, b, 8, 8);
                        b = block.TransformFinalBlock(b, 0, 16);
                        Array.Copy(b, 0, check, 0, 8);
                        Xor(check, t);
                        Array.Copy(b, 8, r[index], 0, 8);
                    }
                    else
                    {
                        // Unwrap step: XOR t out of check first, then decrypt check|r[index] and
                        // split the result the same way.
                        Xor(check, t);
                        Array.Copy(check, 0, b, 0, 8);
                        Array.Copy(r[index], 0, b, 8, 8);
                        b = unblock.TransformFinalBlock(b, 0, 16);
                        Array.Copy(b, 0, check, 0, 8);
                        Array.Copy(b, 8, r[index], 0, 8);
                    }
                }
            }
            // A check that does not return to the fixed value means a wrong key or damaged data.
            if (!wrap)
            {
                for (int index = 0; index < 8; index++)
                    if (check[index] != Check[index]) throw new CryptographicException("The wrapped key failed its check.");
            }
            // Wrapping outputs 8 + 8n bytes with the check first; unwrapping outputs only the n
            // key blocks.
            byte[] result = new byte[(wrap ? 8 : 0) + 8 * blocks];
            if (wrap) Array.Copy(check, result, 8);
            for (int index = 0; index < blocks; index++) Array.Copy(r[index], 0, result, (wrap ? 8 : 0) + 8 * index, 8);
            return result;
        }

        private static void Xor(byte[] value, long t)
        {
            // XORs t into the 8 bytes big-endian: its lowest byte meets index 7.
            for (int index = 7; index >= 0; index--, t >>= 8) value[index] ^= (byte)t;
        }

        public void Dispose()
        {
        }
    }
}
