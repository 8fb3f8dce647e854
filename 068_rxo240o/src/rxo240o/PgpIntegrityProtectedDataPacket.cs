using System;
using System.Security.Cryptography;

namespace rxo240o
{
    /// <summary>
    /// Symmetrically encrypted integrity protected data packet, version 1. Besides encrypting, it
    /// keeps a hash over prefix and plaintext and checks the trailing 22-byte modification
    /// detection code.
    /// </summary>
    internal sealed class PgpIntegrityProtectedDataPacket : hDW
    {
        private int version;

        private int blockSize;

        private bool decrypting;

        private SQS cipher;

        private int bufferedCount;

        private TextBuffer encryptedData = new TextBuffer();

        private TextBuffer prefix = new TextBuffer();

        internal SQS M;

        private TextBuffer plainBuffer = new TextBuffer();

        /// <summary>
        /// Ciphertext still waiting for a whole block; sized to hold two 128 KiB reads.
        /// </summary>
        private byte[] buffer = new byte[262144];

        public PgpIntegrityProtectedDataPacket()
        {
            // Packet tag 18.
            this.F(18);
            this.version = 1;
            this.decrypting = false;
            this.blockSize = 0;
            this.bufferedCount = 0;
        }

        public int L()
        {
            this.b();
            int result = this.version;
            return result;
        }

        public byte[] r()
        {
            this.b();
            byte[] result = this.encryptedData.u();
            return result;
        }

        public int q()
        {
            this.b();
            int result = this.encryptedData.d();
            return result;
        }

        public override int MNv()
        {
            int result = 1;
            return result;
        }

        /// <summary>
        /// Same quick check and resync-free setup as the plain packet, but the decrypted prefix
        /// also starts the integrity hash.
        /// </summary>
        public void E(byte[] key, int keyLength, int algorithm)
        {
            try
            {
                this.decrypting = true;
                this.blockSize = hvx.n(algorithm) / 8;
                this.cipher = hvx.H(algorithm, key, new byte[this.blockSize], true, CipherMode.CFB, PaddingMode.None);
                TextBuffer decryptedHeader = new TextBuffer();
                int prefixLength = this.blockSize + 2;
                int readLength = this.blockSize * 2;
                byte[] header = new byte[readLength];
                if (base.j())
                {
                    int read = 0;
                    read = this.UC(header, readLength);
                    // Streams may return short reads, so reading continues until two blocks are
                    // gathered or input ends.
                    if (read < readLength && this.t())
                    {
                        int total = read;
                        byte[] chunk = new byte[readLength];
                        while (total < readLength && this.t() && read > 0)
                        {
                            read = this.UC(chunk, readLength - total);
                            if (read <= 0)
                            {
                                break;
                            }
                            hvx.j(chunk, 0, header, total, read);
                            total += read;
                        }
                        read = total;
                    }
                    readLength = hvx.lX(readLength, read);
                }
                else
                {
                    readLength = hvx.lX(readLength, this.q());
                    hvx.j(this.r(), 0, header, 0, readLength);
                }
                if (readLength < prefixLength)
                {
                    throw new ComponentException(130, "Not enough data.");
                }
                byte[] decrypted = this.cipher.u(header, 0, readLength, false);
                decryptedHeader.X(decrypted);
                if (decryptedHeader.qT(prefixLength - 3) != decryptedHeader.qT(prefixLength - 1) || decryptedHeader.qT(prefixLength - 4) != decryptedHeader.qT(prefixLength - 2))
                {
                    throw new ComponentException(130, "The key is invalid.");
                }
                // The hash covers the decrypted prefix before any body bytes, as the check at the
                // end expects.
                this.M = hvx.X(2);
                hvx.m(this.M, decryptedHeader.u(), prefixLength);
                this.prefix.Rz(decryptedHeader);
                this.prefix.qH(prefixLength);
                if (base.j())
                {
                    this.plainBuffer.Rz(this.prefix);
                    this.prefix.G();
                }
            }
            catch (Exception inner)
            {
                throw new ComponentException(inner, 130, hvx.jS(130));
            }
        }

        /// <summary>
        /// Whole-packet decryption: the last 22 decrypted bytes are the code packet, kept aside for
        /// j() and cut from the output, and everything before them is hashed.
        /// </summary>
        public void E(byte[] key, int keyLength, int algorithm, TextBuffer output)
        {
            try
            {
                this.E(key, keyLength, algorithm);
                // Offset skips the prefix plus the bytes already decrypted during setup.
                int offset = this.prefix.d() + this.blockSize + 2;
                output.Rz(this.prefix);
                output.q(this.cipher.u(this.r(), offset, this.q() - offset, true));
                hvx.m(this.M, output.u(), output.d() - 22);
                this.plainBuffer.H(output.qd(output.d() - 22), 22);
                output.qJ(output.d() - 22);
            }
            catch (Exception inner)
            {
                throw new ComponentException(inner, 130, hvx.jS(130));
            }
        }

        /// <summary>
        /// Unlike the plain packet there is no resync here; prefix and body share one CFB stream.
        /// </summary>
        public void s(byte[] key, int keyLength, int algorithm)
        {
            this.decrypting = false;
            this.blockSize = hvx.n(algorithm) / 8;
            TextBuffer randomPrefix = new TextBuffer();
            hvx.V(randomPrefix, this.blockSize + 2);
            randomPrefix.s(randomPrefix.d() - 1, randomPrefix.qT(randomPrefix.d() - 3));
            randomPrefix.s(randomPrefix.d() - 2, randomPrefix.qT(randomPrefix.d() - 4));
            this.prefix.Rz(randomPrefix);
            this.cipher = hvx.H(algorithm, key, new byte[this.blockSize], false, CipherMode.CFB, PaddingMode.None);
            this.M = hvx.X(2);
        }

        public void y(byte[] key, int keyLength, int algorithm, byte[] data, int length)
        {
            try
            {
                this.s(key, keyLength, algorithm);
                hvx.m(this.M, this.prefix.u(), this.prefix.d());
                hvx.m(this.M, data, length);
                // The two bytes that open the code packet are hashed too, then the 20-byte digest
                // follows them in the plaintext.
                byte[] mdcHeader = new byte[]
				{
					211,
					20
				};
                hvx.r(this.M, mdcHeader, 2);
                hZQ plain = new hZQ();
                plain.a(this.prefix.u(), this.prefix.d());
                plain.a(data, length);
                plain.a(mdcHeader, 2);
                hvx.G(this.M, plain);
                this.encryptedData.X(this.cipher.E(plain.u(), 0, plain.c(), true));
            }
            catch (Exception inner)
            {
                throw new ComponentException(inner, 130, hvx.jS(130));
            }
        }

        /// <summary>
        /// Checks the integrity code after all data is decrypted. It must be exactly 22 bytes
        /// starting with 211, 20; any other shape or a digest mismatch throws.
        /// </summary>
        public void j()
        {
            bool modified = true;
            if (this.plainBuffer.d() == 22 && this.plainBuffer.qT(0) == 211 && this.plainBuffer.qT(1) == 20)
            {
                try
                {
                    // Hashes the two header bytes before comparing the remaining 20 against the
                    // digest.
                    hvx.r(this.M, this.plainBuffer.u(), this.plainBuffer.d() - 20);
                }
                catch (Exception inner)
                {
                    throw new ComponentException(inner, 130, hvx.jS(130));
                }
                this.plainBuffer.qH(2);
                hZQ digest = new hZQ();
                hvx.G(this.M, digest);
                modified = !digest.X(this.plainBuffer.u(), this.plainBuffer.d());
            }
            if (modified)
            {
                throw new ComponentException(123, "The decrypted data was modified.");
            }
            this.plainBuffer.G();
        }

        protected internal override void MhA(TextBuffer output)
        {
            hDv.a(output, this.version, 1);
            if (!this.m() && this.encryptedData.d() <= 0)
            {
                throw new ComponentException(113, hvx.jS(113));
            }
            output.E(this.encryptedData.u(), this.encryptedData.d());
        }

        protected internal override void MNl()
        {
            // Only version 1 is read; any other version throws after the version byte is consumed.
            this.version = this.a(1);
            if (this.version == 1)
            {
                this.encryptedData.G();
                this.UD(this.encryptedData, -1);
                return;
            }
            TextBuffer message = new TextBuffer();
            message.p("Do not support version ");
            message.o(this.version);
            message.y(" symmetrically encrypted integrity protected data packet.");
            throw new ComponentException(108, message.m());
        }

        /// <summary>
        /// Decrypts in whole blocks and always holds back the last 22 plaintext bytes, since they
        /// may be the code packet that must not reach the output or the hash.
        /// </summary>
        protected internal override void MNW()
        {
            this.C = 0;
            this.P = 0;
            byte[] readBuffer = new byte[131072];
            bool isLast = !this.t();
            int read = 0;
            int length;
            do
            {
                read = this.UC(readBuffer, 131072);
                if (!isLast && this.c() == 0)
                {
                    isLast = true;
                }
                if (read > 0)
                {
                    hvx.j(readBuffer, 0, this.buffer, this.bufferedCount, read);
                    this.bufferedCount += read;
                }
                if (this.bufferedCount > 0)
                {
                    try
                    {
                        length = this.bufferedCount / this.blockSize * this.blockSize;
                        if (isLast && length + this.P < 131072)
                        {
                            if (this.decrypting)
                            {
                                this.plainBuffer.q(this.cipher.u(this.buffer, 0, this.bufferedCount, true));
                            }
                            else
                            {
                                this.plainBuffer.q(this.cipher.E(this.buffer, 0, this.bufferedCount, true));
                            }
                            this.bufferedCount = 0;
                        }
                        else
                        {
                            if (this.decrypting)
                            {
                                this.plainBuffer.q(this.cipher.u(this.buffer, 0, length, false));
                            }
                            else
                            {
                                this.plainBuffer.q(this.cipher.E(this.buffer, 0, length, false));
                            }
                            if (length < this.bufferedCount)
                            {
                                hvx.j(this.buffer, length, this.buffer, 0, this.bufferedCount - length);
                                this.bufferedCount -= length;
                            }
                            else
                            {
                                this.bufferedCount = 0;
                            }
                        }
                    }
                    catch (Exception innerException)
                    {
                        throw new ComponentException(innerException, 130, hvx.jS(130));
                    }
                }
            }
            while (!isLast && this.plainBuffer.d() <= 22 && read > 0);
            if (this.plainBuffer.d() > 22)
            {
                hvx.j(this.plainBuffer.u(), 0, this.D, this.P, this.plainBuffer.d() - 22);
                this.P += this.plainBuffer.d() - 22;
                try
                {
                    hvx.m(this.M, this.plainBuffer.u(), this.plainBuffer.d() - 22);
                }
                catch (CryptographicException innerException2)
                {
                    throw new ComponentException(innerException2, 130, hvx.jS(130));
                }
                this.plainBuffer.qH(this.plainBuffer.d() - 22);
            }
        }

        /// <summary>
        /// On encryption the pending prefix is sent in front of the first body bytes, so prefix and
        /// data pass through one cipher stream.
        /// </summary>
        protected internal override void MNK()
        {
            TextBuffer combined = new TextBuffer();
            byte[] data = this.D;
            int count = this.P;
            if (this.prefix.d() > 0)
            {
                combined.E(this.prefix.u(), this.prefix.d());
                this.prefix.G();
                combined.E(this.D, this.P);
                data = combined.u();
                count = combined.d();
            }
            int length = count / this.blockSize * this.blockSize;
            if (length > 0)
            {
                byte[] output;
                try
                {
                    // Hashes the plaintext before it is encrypted; only valid for the encrypting
                    // direction.
                    hvx.m(this.M, data, length);
                    if (this.decrypting)
                    {
                        output = this.cipher.u(data, 0, length, false);
                    }
                    else
                    {
                        output = this.cipher.E(data, 0, length, false);
                    }
                }
                catch (Exception inner)
                {
                    throw new ComponentException(inner, 123, hvx.jS(123));
                }
                this.Uf(output, length);
            }
            this.P = count - length;
            hvx.j(data, length, this.D, 0, this.P);
        }

        /// <summary>
        /// Appends the code packet: header bytes 211, 20 and the digest over everything so far,
        /// then ends the cipher stream with the final flag.
        /// </summary>
        protected internal override void MNg()
        {
            TextBuffer output = new TextBuffer();
            try
            {
                hZQ plain = new hZQ();
                if (this.P > 0)
                {
                    plain.a(this.D, this.P);
                    hvx.m(this.M, this.D, this.P);
                }
                byte[] mdcHeader = new byte[]
				{
					211,
					20
				};
                hvx.r(this.M, mdcHeader, 2);
                plain.a(mdcHeader, 2);
                hvx.G(this.M, plain);
                if (this.decrypting)
                {
                    output.X(this.cipher.u(plain.u(), 0, plain.c(), true));
                }
                else
                {
                    output.X(this.cipher.E(plain.u(), 0, plain.c(), true));
                }
            }
            catch (Exception inner)
            {
                throw new ComponentException(inner, 123, hvx.jS(123));
            }
            this.Uf(output.u(), output.d());
        }

        public override string ToString()
        {
            base.ToString();
            base.U.y("\r\n\tVersion: ");
            base.U.o(this.L());
            base.U.y("\r\n\tEncrypted Data: ");
            if (base.j() || this.m())
            {
                base.U.y("[Dynamic Data]");
                if (base.j())
                {
                    base.U.y(", len = ");
                    base.U.o(this.c());
                }
            }
            else
            {
                hvx.o(this.r(), this.q(), base.U);
            }
            return base.U.m();
        }
    }
}
