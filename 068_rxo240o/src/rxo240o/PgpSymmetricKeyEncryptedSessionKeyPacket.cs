using System;
using System.Security.Cryptography;

namespace rxo240o
{
    /// <summary>
    /// Symmetric key encrypted session key packet, version 4: algorithm, S2K specifier, and an
    /// optional encrypted session key.
    /// </summary>
    internal sealed class PgpSymmetricKeyEncryptedSessionKeyPacket : hDv
    {
        private int version;

        private byte algorithm;

        private hWQ s2k = new hWQ();

        private TextBuffer encryptedSessionKey = new TextBuffer();

        public PgpSymmetricKeyEncryptedSessionKeyPacket()
        {
            // Packet tag 3; the default algorithm is 3.
            this.F(3);
            this.version = 4;
            this.algorithm = 3;
        }

        public int F()
        {
            this.b();
            int result = this.version;
            return result;
        }

        public byte L()
        {
            this.b();
            byte result = this.algorithm;
            return result;
        }

        /// <summary>
        /// Only marks the packet changed when the value really differs.
        /// </summary>
        public void o(byte value)
        {
            if (this.algorithm != value)
            {
                this.algorithm = value;
                base.a();
            }
        }

        public hWQ a()
        {
            this.b();
            hWQ result = this.s2k;
            return result;
        }

        public byte[] w()
        {
            this.b();
            byte[] result = this.encryptedSessionKey.u();
            return result;
        }

        public int V()
        {
            this.b();
            int result = this.encryptedSessionKey.d();
            return result;
        }

        /// <summary>
        /// Derives the key from the password through S2K. With no encrypted key in the packet, that
        /// derived key is the session key; otherwise it decrypts the stored key with a zero IV.
        /// </summary>
        public void I(string password, hZQ sessionKey)
        {
            try
            {
                this.a().I(sessionKey, password, hvx.jQ((int)this.algorithm));
                if (this.w() != null && this.V() > 0)
                {
                    SQS keyCipher = hvx.H((int)this.algorithm, sessionKey.u(), new byte[hvx.n((int)this.algorithm) / 8], true, CipherMode.CFB, PaddingMode.None);
                    sessionKey.V(keyCipher.u(this.w(), 0, this.V(), true));
                }
            }
            catch (Exception inner)
            {
                throw new ComponentException(inner, 130, hvx.jS(130));
            }
        }

        protected internal override void MhA(TextBuffer output)
        {
            hDv.a(output, this.version, 1);
            hDv.a(output, (int)(this.algorithm & 255), 1);
            hDv.UW(output, this.s2k);
            // Always true, so the key bytes are written even when empty; empty adds nothing.
            if (this.encryptedSessionKey.d() >= 0)
            {
                output.E(this.encryptedSessionKey.u(), this.encryptedSessionKey.d());
            }
        }

        protected internal override void MNl()
        {
            this.version = this.a(1);
            this.algorithm = (byte)this.a(1);
            this.t(this.s2k);
            this.encryptedSessionKey.G();
            // Everything after the S2K specifier is the encrypted session key, possibly empty.
            this.UD(this.encryptedSessionKey, -1);
            // The version is checked only after the whole body is read, so the stream is
            // positioned past the packet when this throws.
            if (this.version != 4)
            {
                TextBuffer message = new TextBuffer();
                message.p("Do not support version ");
                message.o(this.version);
                message.y(" symmetric key encrypted session key packet.");
                throw new ComponentException(108, message.m());
            }
        }

        public override string ToString()
        {
            base.ToString();
            base.U.y("\r\n\tVersion: ");
            base.U.o(this.F());
            base.U.y("\r\n\tSymmetric Algorithm: ");
            base.U.y(hvx.jz((int)this.L()));
            base.U.y("\r\n\tS2K: ");
            base.U.y(this.s2k.ToString());
            base.U.y("\r\n\tEncrypted Session Key: ");
            hvx.o(this.w(), this.V(), base.U);
            return base.U.m();
        }
    }
}
