/*
 * Decrypts data with a block cipher in a chosen chaining mode, and holds a Twofish implementation.
 * BlockCipherBase does the ICryptoTransform bookkeeping. TransformBlock turns whole blocks into
 * plaintext through DecryptBlock and keeps back the newest block while padding is on.
 * TransformFinalBlock releases that block, strips the padding and rewinds the chaining register to
 * the IV, so the next message starts fresh. TwofishCipher keeps no state: ExpandKey fills the
 * caller's subkey and S-box arrays once, and EncryptBlock and DecryptBlock then read them for
 * every block.
 */
using System;
using System.Security.Cryptography;

namespace EvdeFen.Security
{
    /// <summary>
    /// Shared by the provider parts that hold a Twofish transform (074, 087). The base of a block cipher's decrypting transform: it runs the chaining mode (ECB, CBC, CFB and OFB with a
    /// full-block feedback) around the subclass's ProcessBlock, which transforms blockBuffer in place (the inverse
    /// cipher for ECB/CBC; for CFB/OFB, the forward cipher on the feedback register that the base puts there), and
    /// removes the padding of the last block.
    /// </summary>
    public abstract class BlockCipherBase : ICryptoTransform
    {
        /// <summary>
        /// Scratch block shared with the subclass. The base writes the cipher input here before
        /// each ProcessBlock call and reads the result back from the same array.
        /// </summary>
        protected byte[] blockBuffer;
        protected CipherMode cipherMode;
        /// <summary>
        /// Both flags are only reported through the ICryptoTransform properties, and the base never
        /// sets them.
        /// </summary>
        protected bool canReuseTransform;
        protected bool canTransformMultipleBlocks;
        private readonly int blockSize;
        private readonly PaddingMode padding;
        private readonly byte[] iv;
        /// <summary>
        /// Chaining state: the previous ciphertext for CBC and CFB, or the last keystream block for
        /// OFB. It starts as the IV and is reset to the IV after each final block.
        /// </summary>
        private byte[] register;
        /// <summary>
        /// Decrypted block kept back while padding is on, because only the block that ends the
        /// message carries padding.
        /// </summary>
        private byte[] heldBlock;

        protected BlockCipherBase(byte[] iv, int inputBlockSize, int outputBlockSize, CipherMode mode, PaddingMode padding, int feedbackSize)
        {
            // Only full-block feedback is accepted for CFB and OFB, for example 128 bits with a
            // 16-byte block. CTS is refused.
            if (mode == CipherMode.CTS || ((mode == CipherMode.CFB || mode == CipherMode.OFB) && feedbackSize != inputBlockSize * 8))
            {
                throw new CryptographicException("The cipher mode " + mode + " with a feedback of " + feedbackSize + " bits is not supported.");
            }
            blockSize = inputBlockSize;
            cipherMode = mode;
            this.padding = padding;
            blockBuffer = new byte[blockSize];
            // Every mode except ECB needs an IV at least one block long. ECB may pass null and
            // gets a zero-filled register that it never mixes into its output.
            if (mode != CipherMode.ECB && (iv == null || iv.Length < blockSize))
            {
                throw new CryptographicException("The IV must be " + blockSize + " bytes long.");
            }
            // Cloned, so later changes to the caller's array cannot alter the IV that
            // TransformFinalBlock rewinds to.
            this.iv = iv == null ? new byte[blockSize] : (byte[])iv.Clone();
            register = (byte[])this.iv.Clone();
        }

        protected abstract void ProcessBlock();

        public int InputBlockSize
        {
            get { return blockSize; }
        }

        public int OutputBlockSize
        {
            get { return blockSize; }
        }

        public bool CanTransformMultipleBlocks
        {
            get { return canTransformMultipleBlocks; }
        }

        public bool CanReuseTransform
        {
            get { return canReuseTransform; }
        }

        public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            // With 16-byte blocks, a 20-byte input is rejected here before any state changes.
            if (inputCount % blockSize != 0)
            {
                throw new CryptographicException("The input is not a whole number of blocks.");
            }
            int written = 0;
            for (int i = 0; i < inputCount; i += blockSize)
            {
                byte[] plain = DecryptBlock(inputBuffer, inputOffset + i);
                // With padding, the last block decrypted so far may be the final one: it is held until the next
                // block or the final call shows which.
                if (padding != PaddingMode.None)
                {
                    // Example with 16-byte blocks and PKCS7: a first call with 48 bytes writes 32
                    // and holds the third block. A second call with 16 bytes writes the held block
                    // and holds the new one.
                    if (heldBlock != null)
                    {
                        Buffer.BlockCopy(heldBlock, 0, outputBuffer, outputOffset + written, blockSize);
                        written += blockSize;
                    }
                    heldBlock = plain;
                }
                else
                {
                    Buffer.BlockCopy(plain, 0, outputBuffer, outputOffset + written, blockSize);
                    written += blockSize;
                }
            }
            return written;
        }

        public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
        {
            // One extra block of room for a block held from an earlier call. inputCount must
            // itself be whole blocks, zero included, because TransformBlock checks it.
            byte[] output = new byte[inputCount + blockSize];
            int written = TransformBlock(inputBuffer, inputOffset, inputCount, output, 0);
            if (heldBlock != null)
            {
                Buffer.BlockCopy(heldBlock, 0, output, written, blockSize);
                written += blockSize;
                heldBlock = null;
            }
            // Padding is removed only here, from the end of the joined output.
            written -= PaddingLength(output, written);
            // Rewinding lets the same instance decrypt the next message from the IV.
            register = (byte[])iv.Clone();
            byte[] result = new byte[written];
            Buffer.BlockCopy(output, 0, result, 0, written);
            return result;
        }

        private byte[] DecryptBlock(byte[] input, int offset)
        {
            byte[] cipher = new byte[blockSize];
            Buffer.BlockCopy(input, offset, cipher, 0, blockSize);
            byte[] plain = new byte[blockSize];
            // CFB and OFB run the forward cipher on the register to get a keystream block and XOR
            // it with the ciphertext. CFB then feeds back the ciphertext, and OFB feeds back the
            // keystream itself.
            if (cipherMode == CipherMode.CFB || cipherMode == CipherMode.OFB)
            {
                Buffer.BlockCopy(register, 0, blockBuffer, 0, blockSize);
                ProcessBlock();
                for (int i = 0; i < blockSize; i++)
                {
                    plain[i] = (byte)(cipher[i] ^ blockBuffer[i]);
                }
                // blockBuffer is cloned for OFB because the next call overwrites it; cipher is
                // already a fresh copy.
                register = cipherMode == CipherMode.CFB ? cipher : (byte[])blockBuffer.Clone();
                return plain;
            }
            // ECB and CBC apply the inverse cipher to the ciphertext. CBC then XORs the result
            // with the previous ciphertext, or with the IV for the first block.
            Buffer.BlockCopy(cipher, 0, blockBuffer, 0, blockSize);
            ProcessBlock();
            for (int i = 0; i < blockSize; i++)
            {
                plain[i] = cipherMode == CipherMode.CBC ? (byte)(blockBuffer[i] ^ register[i]) : blockBuffer[i];
            }
            // ECB never reads the register, so this update has no effect on ECB output.
            register = cipher;
            return plain;
        }

        private int PaddingLength(byte[] data, int length)
        {
            if (padding == PaddingMode.None || length == 0)
            {
                return 0;
            }
            // Zeros padding removes every trailing zero byte, up to the whole output, whether it
            // came from padding or from the data.
            if (padding == PaddingMode.Zeros)
            {
                int zeros = 0;
                while (zeros < length && data[length - 1 - zeros] == 0)
                {
                    zeros++;
                }
                return zeros;
            }
            // In the other modes the last byte gives the padding length, so a block ending in 04
            // 04 04 04 loses 4 bytes. The length must lie between 1 and one block and must fit in
            // the data.
            int count = data[length - 1];
            if (count < 1 || count > blockSize || count > length)
            {
                throw new CryptographicException("Padding is invalid and cannot be removed.");
            }
            // PKCS7 requires each padding byte to equal the count, and ANSIX923 requires zeros
            // before the count byte. ISO10126 bytes are not checked.
            for (int i = length - count; i < length - 1; i++)
            {
                if ((padding == PaddingMode.PKCS7 && data[i] != count) || (padding == PaddingMode.ANSIX923 && data[i] != 0))
                {
                    throw new CryptographicException("Padding is invalid and cannot be removed.");
                }
            }
            return count;
        }

        public void Dispose()
        {
            // Zeroes the scratch block and the chaining register; heldBlock and the stored IV keep
            // their contents.
            Array.Clear(blockBuffer, 0, blockBuffer.Length);
            Array.Clear(register, 0, register.Length);
        }
    }

    /// <summary>
    /// The Twofish block cipher (128-bit blocks; keys of up to 256 bits): ExpandKey fills the 40 round subkeys and the
    /// four key-dependent S-boxes (already multiplied by the MDS matrix, 256 words each); EncryptBlock and
    /// DecryptBlock transform a 16-byte block in place.
    /// </summary>
    public static class TwofishCipher
    {
        /// <summary>
        /// Four rows of 16 nibbles each. Permutation turns the rows of T0 into Q0 and the rows of
        /// T1 into Q1.
        /// </summary>
        private static readonly byte[][] T0 =
        {
            new byte[] { 8, 1, 7, 13, 6, 15, 3, 2, 0, 11, 5, 9, 14, 12, 10, 4 },
            new byte[] { 14, 12, 11, 8, 1, 2, 3, 5, 15, 4, 10, 6, 7, 0, 9, 13 },
            new byte[] { 11, 10, 5, 14, 6, 13, 9, 0, 12, 8, 15, 3, 2, 4, 7, 1 },
            new byte[] { 13, 7, 15, 4, 1, 2, 6, 14, 9, 11, 3, 0, 8, 5, 12, 10 }
        };
        private static readonly byte[][] T1 =
        {
            new byte[] { 2, 8, 11, 13, 15, 7, 6, 14, 3, 1, 9, 4, 0, 10, 12, 5 },
            new byte[] { 1, 14, 2, 11, 4, 12, 3, 7, 6, 13, 10, 5, 15, 9, 0, 8 },
            new byte[] { 4, 12, 7, 5, 1, 6, 9, 10, 0, 14, 13, 8, 2, 11, 3, 15 },
            new byte[] { 11, 9, 5, 1, 12, 3, 13, 14, 6, 4, 7, 15, 2, 0, 8, 10 }
        };
        /// <summary>
        /// Column multiplies a byte by one column of this 4x4 matrix, reducing by 0x169.
        /// </summary>
        private static readonly byte[,] Mds = { { 0x01, 0xEF, 0x5B, 0x5B }, { 0x5B, 0xEF, 0xEF, 0x01 }, { 0xEF, 0x5B, 0x01, 0xEF }, { 0xEF, 0x01, 0xEF, 0x5B } };
        /// <summary>
        /// ExpandKey multiplies each 8-byte group of the key by this 4x8 matrix, reducing by 0x14D,
        /// to get the S-box key words.
        /// </summary>
        private static readonly byte[,] Rs =
        {
            { 0x01, 0xA4, 0x55, 0x87, 0x5A, 0x58, 0xDB, 0x9E },
            { 0xA4, 0x56, 0x82, 0xF3, 0x1E, 0xC6, 0x68, 0xE5 },
            { 0x02, 0xA1, 0xFC, 0xC1, 0x47, 0xAE, 0x3D, 0x19 },
            { 0xA4, 0x55, 0x87, 0x5A, 0x58, 0xDB, 0x9E, 0x03 }
        };
        /// <summary>
        /// Built once when the type is first used; every later lookup reads these two 256-byte
        /// tables.
        /// </summary>
        private static readonly byte[] Q0 = Permutation(T0);
        private static readonly byte[] Q1 = Permutation(T1);

        /// <summary>
        /// Splits x into its high nibble a and low nibble b and runs two rounds of mixing and table
        /// lookups on them. Example: x = 0x3A gives a = 3, b = 10, a1 = 9 and b1 = 14, so the first
        /// lookups are t[0][9] and t[1][14].
        /// </summary>
        private static byte[] Permutation(byte[][] t)
        {
            byte[] q = new byte[256];
            for (int x = 0; x < 256; x++)
            {
                int a = x >> 4, b = x & 15;
                int a1 = a ^ b, b1 = (a ^ ((b >> 1) | (b << 3)) ^ (8 * a)) & 15;
                int a2 = t[0][a1], b2 = t[1][b1];
                int a3 = a2 ^ b2, b3 = (a2 ^ ((b2 >> 1) | (b2 << 3)) ^ (8 * a2)) & 15;
                q[x] = (byte)((t[3][b3] << 4) | t[2][a3]);
            }
            return q;
        }

        /// <summary>
        /// Shift-and-XOR multiplication: a is XORed in for each set bit of b, and a is doubled and
        /// reduced by poly whenever it reaches bit 8. Example: Multiply(3, 3, p) gives 3 ^ 6 = 5,
        /// with no reduction.
        /// </summary>
        private static int Multiply(int a, int b, int poly)
        {
            int result = 0;
            for (; b != 0; b >>= 1)
            {
                if ((b & 1) != 0)
                {
                    result ^= a;
                }
                a <<= 1;
                if ((a & 0x100) != 0)
                {
                    a ^= poly;
                }
            }
            return result;
        }

        /// <summary>
        /// Row r's product goes into byte r, least significant first, so the word is the matrix
        /// column times value.
        /// </summary>
        private static uint Column(int column, int value)
        {
            uint word = 0;
            for (int row = 0; row < 4; row++)
            {
                word |= (uint)Multiply(Mds[row, column], value, 0x169) << (8 * row);
            }
            return word;
        }

        /// <summary>
        /// Index 0 is the least significant byte.
        /// </summary>
        private static byte B(uint word, int index)
        {
            return (byte)(word >> (8 * index));
        }

        /// <summary>The byte at position j after the q permutations and key words of h (before the MDS matrix).</summary>
        private static int Chain(int j, int y, uint[] l, int k)
        {
            // Longer keys add stages in front: k = 4 starts with l[3], k = 3 starts with l[2], and
            // every key ends with l[1] and l[0].
            if (k == 4)
            {
                y = (j == 0 || j == 3 ? Q1[y] : Q0[y]) ^ B(l[3], j);
            }
            if (k >= 3)
            {
                y = (j < 2 ? Q1[y] : Q0[y]) ^ B(l[2], j);
            }
            switch (j)
            {
                case 0: return Q1[Q0[Q0[y] ^ B(l[1], 0)] ^ B(l[0], 0)];
                case 1: return Q0[Q0[Q1[y] ^ B(l[1], 1)] ^ B(l[0], 1)];
                case 2: return Q1[Q1[Q0[y] ^ B(l[1], 2)] ^ B(l[0], 2)];
                default: return Q0[Q1[Q1[y] ^ B(l[1], 3)] ^ B(l[0], 3)];
            }
        }

        /// <summary>
        /// XORing the four columns amounts to multiplying the vector of chained bytes by the
        /// matrix.
        /// </summary>
        private static uint H(uint x, uint[] l, int k)
        {
            uint z = 0;
            for (int j = 0; j < 4; j++)
            {
                z ^= Column(j, Chain(j, B(x, j), l, k));
            }
            return z;
        }

        private static uint Rol(uint x, int n)
        {
            // Called only with 1, 8 and 9 here.
            return (x << n) | (x >> (32 - n));
        }

        public static void ExpandKey(byte[] key, uint[] subKeys, uint[] sBoxes)
        {
            if (key == null || key.Length == 0 || key.Length > 32)
            {
                throw new CryptographicException("A Twofish key is 1 to 32 bytes long.");
            }
            // Example: a 20-byte key gives k = 3, so m holds 24 bytes and the last 4 of them are
            // zero.
            int k = key.Length <= 16 ? 2 : key.Length <= 24 ? 3 : 4;
            byte[] m = new byte[8 * k];
            Buffer.BlockCopy(key, 0, m, 0, key.Length);
            uint[] even = new uint[k], odd = new uint[k], s = new uint[k];
            for (int i = 0; i < k; i++)
            {
                // The first four bytes of group i form even[i], and the next four form odd[i].
                even[i] = BitConverter.ToUInt32(m, 8 * i);
                odd[i] = BitConverter.ToUInt32(m, 8 * i + 4);
                uint word = 0;
                for (int row = 0; row < 4; row++)
                {
                    int v = 0;
                    for (int c = 0; c < 8; c++)
                    {
                        v ^= Multiply(Rs[row, c], m[8 * i + c], 0x14D);
                    }
                    word |= (uint)v << (8 * row);
                }
                // The S-box key words are stored in reverse order, so the first 8 key bytes end up
                // in s[k - 1].
                s[k - 1 - i] = word;
            }
            for (int i = 0; i < 20; i++)
            {
                // The input repeats 2i in all four bytes, for example 0x04040404 for i = 2. The
                // sums and doublings below wrap modulo 2^32.
                uint a = H((uint)(2 * i) * 0x01010101u, even, k);
                uint b = Rol(H((uint)(2 * i + 1) * 0x01010101u, odd, k), 8);
                subKeys[2 * i] = a + b;
                subKeys[2 * i + 1] = Rol(a + 2 * b, 9);
            }
            // Each entry holds the full column result for byte x at position j, so G needs only
            // four lookups per word. subKeys needs at least 40 entries and sBoxes at least 1024.
            for (int j = 0; j < 4; j++)
            {
                for (int x = 0; x < 256; x++)
                {
                    sBoxes[256 * j + x] = Column(j, Chain(j, x, s, k));
                }
            }
        }

        /// <summary>
        /// Each byte of x picks from its own 256-entry quarter of sBoxes.
        /// </summary>
        private static uint G(uint x, uint[] sBoxes)
        {
            return sBoxes[B(x, 0)] ^ sBoxes[256 + B(x, 1)] ^ sBoxes[512 + B(x, 2)] ^ sBoxes[768 + B(x, 3)];
        }

        public static void EncryptBlock(byte[] block, uint[] subKeys, uint[] sBoxes)
        {
            uint[] r = new uint[4];
            for (int i = 0; i < 4; i++)
            {
                // Input whitening uses subkeys 0 to 3.
                r[i] = BitConverter.ToUInt32(block, 4 * i) ^ subKeys[i];
            }
            for (int round = 0; round < 16; round++)
            {
                // Round r uses subkeys 2r + 8 and 2r + 9, so the 16 rounds use subkeys 8 to 39.
                uint t0 = G(r[0], sBoxes), t1 = G(Rol(r[1], 8), sBoxes);
                uint r2 = r[2] ^ (t0 + t1 + subKeys[2 * round + 8]);
                // r2 is rotated right by one bit after mixing, while r3 is rotated left before
                // mixing.
                r2 = (r2 >> 1) | (r2 << 31);
                uint r3 = Rol(r[3], 1) ^ (t0 + 2 * t1 + subKeys[2 * round + 9]);
                // The new words move into the first half and the old first half moves into the
                // second.
                r[2] = r[0];
                r[3] = r[1];
                r[0] = r2;
                r[1] = r3;
            }
            for (int i = 0; i < 4; i++)
            {
                // (i + 2) % 4 undoes the last round's swap while applying output whitening with
                // subkeys 4 to 7.
                Buffer.BlockCopy(BitConverter.GetBytes(r[(i + 2) % 4] ^ subKeys[i + 4]), 0, block, 4 * i, 4);
            }
        }

        public static void DecryptBlock(byte[] block, uint[] subKeys, uint[] sBoxes)
        {
            uint[] r = new uint[4];
            for (int i = 0; i < 4; i++)
            {
                // Reverses the output step: it removes whitening with subkeys 4 to 7 and puts the
                // halves back where the last round left them.
                r[(i + 2) % 4] = BitConverter.ToUInt32(block, 4 * i) ^ subKeys[i + 4];
            }
            for (int round = 15; round >= 0; round--)
            {
                // The rotations run opposite to EncryptBlock: r2 is rotated left before the XOR,
                // and r3 is rotated right after it.
                uint r0 = r[2], r1 = r[3];
                uint t0 = G(r0, sBoxes), t1 = G(Rol(r1, 8), sBoxes);
                uint r2 = Rol(r[0], 1) ^ (t0 + t1 + subKeys[2 * round + 8]);
                uint r3 = r[1] ^ (t0 + 2 * t1 + subKeys[2 * round + 9]);
                r3 = (r3 >> 1) | (r3 << 31);
                r[0] = r0;
                r[1] = r1;
                r[2] = r2;
                r[3] = r3;
            }
            for (int i = 0; i < 4; i++)
            {
                // Removing the input whitening with subkeys 0 to 3 leaves the plaintext block in
                // place.
                Buffer.BlockCopy(BitConverter.GetBytes(r[i] ^ subKeys[i]), 0, block, 4 * i, 4);
            }
        }
    }
}
