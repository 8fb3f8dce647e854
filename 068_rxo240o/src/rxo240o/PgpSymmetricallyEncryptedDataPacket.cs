using System;
using System.Security.Cryptography;

namespace rxo240o
{
    /// <summary>
    /// Symmetrically encrypted data packet without an integrity check. The same instance encrypts
    /// or decrypts depending on which setup method ran last; the streaming overrides branch on that
    /// mode.
    /// </summary>
    internal sealed class PgpSymmetricallyEncryptedDataPacket : hDW
    {
        private int blockSize;

        private bool decrypting;

        private SQS cipher;

        private TextBuffer prefix = new TextBuffer();

        private TextBuffer pending = new TextBuffer();

        private TextBuffer encryptedData = new TextBuffer();

        public PgpSymmetricallyEncryptedDataPacket()
        {
            // Packet tag 9, the plain symmetrically encrypted data packet.
            this.F(9);
        }

        public override int MNv()
        {
            int result = 0;
            return result;
        }

        /// <summary>
        /// Prepares decryption: reads the first two blocks, checks the quick-check bytes of the
        /// random prefix, then rebuilds the cipher so the body is decrypted after the OpenPGP CFB
        /// resync.
        /// </summary>
        public void F(byte[] key, int keyLength, int algorithm)
        {
            try
            {
                this.decrypting = true;
                this.blockSize = hvx.n(algorithm) / 8;
                this.cipher = hvx.H(algorithm, key, new byte[this.blockSize], true, CipherMode.CFB, PaddingMode.None);
                // The encrypted prefix is one block of random data plus two repeated bytes; for a
                // 16-byte block that is 18 bytes.
                int prefixLength = this.blockSize + 2;
                // Two blocks are read so the 18-byte prefix and the resync IV (bytes 2 to
                // 2+blockSize) are both covered.
                int readLength = this.blockSize * 2;
                byte[] header = new byte[readLength];
                if (this.j())
                {
                    int read = 0;
                    read = this.UC(header, readLength);
                    readLength = hvx.lX(readLength, read);
                }
                else
                {
                    readLength = hvx.lX(readLength, this.E());
                    hvx.j(this.y(), 0, header, 0, readLength);
                }
                // Fewer bytes than the prefix means the quick check cannot be done at all.
                if (readLength < prefixLength)
                {
                    throw new ComponentException(130, "Not enough data.");
                }
                TextBuffer decryptedHeader = new TextBuffer();
                decryptedHeader.X(this.cipher.u(header, 0, readLength, false));
                // The last two prefix bytes must repeat the two before them; a mismatch means a
                // wrong key, so no body is decrypted. For a 16-byte block, bytes 14 and 15 are
                // compared with 16 and 17.
                if (decryptedHeader.qT(prefixLength - 3) != decryptedHeader.qT(prefixLength - 1) || decryptedHeader.qT(prefixLength - 4) != decryptedHeader.qT(prefixLength - 2))
                {
                    throw new ComponentException(130, "The key is invalid.");
                }
                // Resync: the new IV is ciphertext bytes 2 through blockSize+1, so decryption of
                // the body restarts on a block boundary right after the prefix.
                this.cipher = hvx.H(algorithm, key, hBA.j(header, 2, this.blockSize), true, CipherMode.CFB, PaddingMode.None);
                // Keeps only the bytes read past the prefix; they are already body ciphertext.
                this.prefix.H(header, readLength);
                this.prefix.qH(prefixLength);
                // In streaming mode those leftover bytes were consumed from the stream, so they
                // are queued ahead of the next read instead of kept as prefix.
                if (this.j())
                {
                    this.pending.Rz(this.prefix);
                    this.prefix.G();
                }
            }
            catch (Exception inner)
            {
                throw new ComponentException(inner, 130, hvx.jS(130));
            }
        }

        /// <summary>
        /// Decrypts a whole in-memory packet; the body starts right after the blockSize+2 prefix
        /// bytes.
        /// </summary>
        public void F(byte[] key, int keyLength, int algorithm, TextBuffer output)
        {
            try
            {
                this.F(key, keyLength, algorithm);
                output.X(this.cipher.u(this.y(), this.blockSize + 2, this.E() - this.blockSize - 2, true));
            }
            catch (Exception inner)
            {
                throw new ComponentException(inner, 130, hvx.jS(130));
            }
        }

        /// <summary>
        /// Prepares encryption: builds a random prefix whose last two bytes repeat the two before
        /// them, so a reader can run the quick key check.
        /// </summary>
        public void L(byte[] key, int keyLength, int algorithm)
        {
            try
            {
                this.decrypting = false;
                this.blockSize = hvx.n(algorithm) / 8;
                TextBuffer randomPrefix = new TextBuffer();
                hvx.V(randomPrefix, this.blockSize + 2);
                randomPrefix.s(randomPrefix.d() - 1, randomPrefix.qT(randomPrefix.d() - 3));
                randomPrefix.s(randomPrefix.d() - 2, randomPrefix.qT(randomPrefix.d() - 4));
                this.prefix.Rz(randomPrefix);
                this.cipher = hvx.H(algorithm, key, new byte[this.blockSize], false, CipherMode.CFB, PaddingMode.None);
                // The prefix is encrypted with a zero IV and becomes the start of the packet body.
                this.encryptedData.X(this.cipher.E(this.prefix.u(), 0, this.prefix.d(), true));
                // Resync for the body, mirroring decryption: IV is the encrypted prefix from
                // offset 2, one block long.
                this.cipher = hvx.H(algorithm, key, hBA.j(this.encryptedData.u(), 2, this.blockSize), false, CipherMode.CFB, PaddingMode.None);
            }
            catch (Exception inner)
            {
                throw new ComponentException(inner, 130, hvx.jS(130));
            }
        }

        public void F(byte[] key, int keyLength, int algorithm, byte[] data, int length)
        {
            try
            {
                this.L(key, keyLength, algorithm);
                this.encryptedData.q(this.cipher.E(data, 0, length, true));
            }
            catch (Exception inner)
            {
                throw new ComponentException(inner, 130, hvx.jS(130));
            }
        }

        /// <summary>
        /// Reads up to 128 KiB, then processes only whole blocks unless this is the final chunk, so
        /// CFB state never splits a block between calls.
        /// </summary>
        protected internal override void MNW()
        {
            this.C = 0;
            this.P = 0;
            byte[] buffer = new byte[131072];
            bool isLast = !this.t();
            int read = 0;
            read = this.UC(buffer, 131072);
            // A stream with no bytes left counts as the last chunk even if more was announced.
            if (!isLast && this.c() == 0)
            {
                isLast = true;
            }
            if (read > 0)
            {
                this.pending.E(buffer, read);
            }
            if (this.pending.d() > 0)
            {
                try
                {
                    int length = this.pending.d() / this.blockSize * this.blockSize;
                    TextBuffer output = new TextBuffer();
                    // The final chunk is flushed with its partial tail only when it still fits in
                    // the 131072-byte output area.
                    if (isLast && length + this.P < 131072)
                    {
                        if (this.decrypting)
                        {
                            output.X(this.cipher.u(this.pending.u(), 0, this.pending.d(), true));
                        }
                        else
                        {
                            output.X(this.cipher.E(this.pending.u(), 0, this.pending.d(), true));
                        }
                        this.pending.G();
                        hvx.j(output.u(), 0, this.D, this.P, output.d());
                        this.P += output.d();
                    }
                    else
                    {
                        if (this.decrypting)
                        {
                            output.X(this.cipher.u(this.pending.u(), 0, length, false));
                        }
                        else
                        {
                            output.X(this.cipher.E(this.pending.u(), 0, length, false));
                        }
                        // Bytes past the last whole block stay pending for the next call.
                        this.pending.qH(length);
                        hvx.j(output.u(), 0, this.D, this.P, output.d());
                        this.P += length;
                    }
                }
                catch (Exception innerException)
                {
                    throw new ComponentException(innerException, 130, hvx.jS(130));
                }
            }
        }

        /// <summary>
        /// Passes whole blocks of the buffered data through the cipher and keeps the remainder at
        /// the start of the buffer for the next call.
        /// </summary>
        protected internal override void MNK()
        {
            if (this.prefix.d() > 0)
            {
                this.prefix.G();
            }
            int length = this.P / this.blockSize * this.blockSize;
            if (length > 0)
            {
                byte[] output;
                try
                {
                    if (this.decrypting)
                    {
                        output = this.cipher.u(this.D, 0, length, false);
                    }
                    else
                    {
                        output = this.cipher.E(this.D, 0, length, false);
                    }
                }
                catch (Exception inner)
                {
                    throw new ComponentException(inner, 123, hvx.jS(123));
                }
                this.Uf(output, length);
            }
            this.P -= length;
            hvx.j(this.D, length, this.D, 0, this.P);
        }

        /// <summary>
        /// Final step: the leftover partial block, possibly empty, is processed with the final
        /// flag.
        /// </summary>
        protected internal override void MNg()
        {
            TextBuffer output = new TextBuffer();
            try
            {
                TextBuffer remaining = new TextBuffer();
                if (this.P > 0)
                {
                    remaining.E(this.D, this.P);
                }
                if (this.decrypting)
                {
                    output.X(this.cipher.u(remaining.u(), 0, remaining.d(), true));
                }
                else
                {
                    output.X(this.cipher.E(remaining.u(), 0, remaining.d(), true));
                }
            }
            catch (Exception inner)
            {
                throw new ComponentException(inner, 123, hvx.jS(123));
            }
            this.Uf(output.u(), output.d());
        }

        protected internal override void MhA(TextBuffer output)
        {
            // Writing needs either dynamic data or encrypted bytes prepared earlier; an empty body
            // is rejected.
            if (!this.m() && this.encryptedData.d() <= 0)
            {
                throw new ComponentException(113, hvx.jS(113));
            }
            output.E(this.encryptedData.u(), this.encryptedData.d());
        }

        protected internal override void MNl()
        {
            this.encryptedData.G();
            this.UD(this.encryptedData, -1);
        }

        public override string ToString()
        {
            base.ToString();
            this.U.y("\r\n\tEncrypted Data: ");
            // Streamed packets have no body in memory to dump, so only a marker and, if known, the
            // length are printed.
            if (this.j() || this.m())
            {
                this.U.y("[Dynamic Data]");
                if (this.j())
                {
                    this.U.y(", len = ");
                    this.U.o(this.c());
                }
            }
            else
            {
                hvx.o(this.y(), this.E(), this.U);
            }
            return this.U.m();
        }
    }
}
