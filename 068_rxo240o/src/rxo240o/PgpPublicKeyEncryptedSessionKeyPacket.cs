using System;
using sxD267i;

namespace rxo240o
{
	/// <summary>
	/// The Public-Key Encrypted Session Key Packet (Tag 1)
	/// 
	/// Reference: RFC 4880, section 5.1.
	/// </summary>
	internal sealed class PgpPublicKeyEncryptedSessionKeyPacket : hDv
	{
		#region Data
		private int version;
		private int publicKeyAlgorithm;
		private byte symmetricAlgorithm;
		private TextBuffer keyId = new TextBuffer();
		private TextBuffer field1 = new TextBuffer();
		private TextBuffer field2 = new TextBuffer();
		private hZQ sessionKey = new hZQ();
		#endregion

		#region Constructor
		public PgpPublicKeyEncryptedSessionKeyPacket()
		{
			F(1);
			this.version = 3;
			this.publicKeyAlgorithm = 1;
			this.symmetricAlgorithm = 3;
		}
		#endregion

		#region Properties
        public int F()
        {
            base.b();
            int num = this.version;
            return num;
        }
        public byte[] L()
        {
			base.b();
			byte[] result = this.keyId.u();
			return result;
		}
        public void F(byte[] value, int length)
        {
			if (!this.keyId.r(value, length))
			{
				this.keyId.H(value, length);
				base.a();
			}
		}
        public int a()
        {
            base.b();
            int result = this.publicKeyAlgorithm;
            return result;
        }
        public void d(int algorithm)
        {
			if (this.publicKeyAlgorithm != algorithm)
			{
				this.publicKeyAlgorithm = algorithm;
				base.a();
			}
		}
		public byte[] w()
        {
			base.b();
			byte[] result = this.field1.u();
			return result;
		}
        public int V()
        {
			base.b();
			int result = this.field1.d();
			return result;
		}
        public void L(byte[] value, int length)
        {
			this.field1.H(value, length);
			base.a();
		}
        public byte[] b()
        {
			base.b();
			byte[] result = this.field2.u();
			return result;
		}
        public int t()
        {
			base.b();
			int result = this.field2.d();
			return result;
		}
        public void a(byte[] value, int length)
        {
			this.field2.H(value, length);
			base.a();
		}
        public byte s()
        {
            byte value = this.symmetricAlgorithm;
            return value;
        }
        public void p(byte algorithm)
        {
			if (this.symmetricAlgorithm != algorithm)
			{
				this.symmetricAlgorithm = algorithm;
				base.a();
			}
		}
        public byte[] o()
        {
			byte[] result = this.sessionKey.u();
			return result;
		}
        public int d()
        {
			int result = this.sessionKey.c();
			return result;
		}
        public void w(byte[] value, int length)
        {
			if (!this.sessionKey.X(value, length))
			{
				this.sessionKey.H(value, length);
				base.a();
			}
		}
        /// <summary>
        /// Decrypts field1/field2 with the recipient's key and fills the session key; the key
        /// object's type must match the packet's public-key algorithm or error 508 is thrown.
        /// </summary>
        public void F(object key, TextBuffer fingerprint, TextBuffer kdfParameters)
        {
			TextBuffer sessionData = new TextBuffer();
			// Algorithm 16 is ElGamal, which is refused whenever either FIPS flag is set.
			if (this.a() == 16)
			{
				if (hvx.y() || ComponentBase.eha)
				{
					throw new ComponentException(109, "ElGamal is not a FIPS compliant algorithm.");
				}
				if (!(key is NBB))
				{
					throw new ComponentException(508, "Mismatch key and algorithm.");
				}
				NBO elGamal = (NBO)NTW.p("ElGamal");
				elGamal.Tf(key as NBB);
				sessionData.X(elGamal.TS(new byte[][]
				{
					this.w(),
					this.b()
				}));
			}
			else if (hvx.jU(this.a()))
			{
				if (!(key is System.Security.Cryptography.RSAParameters))
				{
					throw new ComponentException(508, "Mismatch key and algorithm.");
				}
				SQS rsa = new SQS();
				rsa.y((System.Security.Cryptography.RSAParameters)key);
				sessionData.X(rsa.n(this.w()));
			}
			else if (this.a() == 18)
			{
				if (!(key is NBJ))
				{
					throw new ComponentException(508, "Mismatch key and algorithm.");
				}
				// For ECDH, field1 holds the sender's ephemeral point and field2 the wrapped key;
				// the ephemeral key takes the curve from the recipient's own key.
				NBJ ownKey = (NBJ)key;
				NBJ ephemeralKey = new NBJ();
				ephemeralKey.x = ownKey.x;
				if (ephemeralKey.E())
				{
					ephemeralKey.fin = hvx.lj(this.w());
				}
				else
				{
					ephemeralKey.X(this.w());
				}
				// field2 starts with its one-byte length, which is not part of the wrapped key.
				TextBuffer wrappedKey = new TextBuffer();
				wrappedKey.H(this.field2.qd(1), this.field2.d() - 1);
				PgpPublicKeyEncryptedSessionKeyPacket.F(sessionData, false, wrappedKey.u(), ownKey, ephemeralKey, fingerprint, kdfParameters);
			}
			else
			{
				throw new ComponentException(508, "Unsupported asymmetric algorithm.");
			}
			if (sessionData.d() < 3)
			{
				throw new ComponentException(508, "Invalid session key data.");
			}
			// The first decrypted byte names the symmetric algorithm; it overwrites whatever value
			// was set before decryption.
			this.symmetricAlgorithm = sessionData.u()[0];
			hZQ checksum = new hZQ();
			hZQ keyData = new hZQ();
			TextBuffer computedChecksum = new TextBuffer();
			// Layout is [algorithm byte][key bytes][2-byte checksum], so a 3-byte minimum leaves
			// an empty key; e.g. 35 bytes give a 32-byte key.
			checksum.H(sessionData.qd(sessionData.d() - 2), 2);
			keyData.H(sessionData.qd(1), sessionData.d() - 3);
			// The checksum is recomputed over the key bytes only, not the leading algorithm byte,
			// and must match the trailing two bytes.
			hvx.I(keyData.u(), keyData.c(), computedChecksum);
			if (!computedChecksum.r(checksum.u(), checksum.c()))
			{
				throw new ComponentException(130, "Invalid public key session key.");
			}
			// The session key is replaced only after the checksum matches, so a failed decryption
			// leaves the previous key in place.
			this.sessionKey.d(keyData);
		}
        /// <summary>
        /// Builds [algorithm][session key][checksum] and encrypts it into field1/field2 for the
        /// recipient key given.
        /// </summary>
        public void L(object key, TextBuffer fingerprint, TextBuffer kdfParameters)
        {
			TextBuffer sessionData = new TextBuffer();
			// Order matters: the algorithm byte, the key, then the checksum appended to the same
			// buffer, which decryption parses in that order.
			sessionData.z(this.s());
			sessionData.E(this.sessionKey.u(), this.sessionKey.c());
			hvx.I(this.sessionKey.u(), this.sessionKey.c(), sessionData);
			if (this.a() == 16)
			{
				if (hvx.y() || ComponentBase.eha)
				{
					throw new ComponentException(109, "ElGamal is not a FIPS compliant algorithm.");
				}
				if (!(key is NBB))
				{
					throw new ComponentException(508, "Mismatch key and algorithm.");
				}
				NBO elGamal = (NBO)NTW.p("ElGamal");
				elGamal.Tf(key as NBB);
				byte[][] encrypted = elGamal.Th(sessionData.u());
				this.L(encrypted[0], encrypted[0].Length);
				this.a(encrypted[1], encrypted[1].Length);
			}
			else if (hvx.jU(this.a()))
			{
				if (!(key is System.Security.Cryptography.RSAParameters))
				{
					throw new ComponentException(508, "Mismatch key and algorithm.");
				}
				SQS rsa = new SQS();
				rsa.y((System.Security.Cryptography.RSAParameters)key);
				TextBuffer encryptedKey = new TextBuffer();
				encryptedKey.X(rsa.G(sessionData.u()));
				this.L(encryptedKey.u(), encryptedKey.d());
				// RSA uses a single value, so field2 is emptied to keep an older second field from
				// being written.
				this.a(NxO.N, 0);
			}
			else
			{
				if (this.a() != 18)
				{
					throw new ComponentException(508, "Unsupported asymmetric algorithm.");
				}
				if (!(key is NBJ))
				{
					throw new ComponentException(508, "Mismatch key and algorithm.");
				}
				NBJ recipientKey = (NBJ)key;
				TextBuffer wrappedKey = new TextBuffer();
				// A fresh ephemeral key on the recipient's curve is generated for each encryption.
				NBJ ephemeralKey = SQS.Ek(recipientKey.x);
				PgpPublicKeyEncryptedSessionKeyPacket.F(wrappedKey, true, sessionData.u(), ephemeralKey, recipientKey, fingerprint, kdfParameters);
				byte[] ephemeralPoint;
				if (ephemeralKey.E())
				{
					ephemeralPoint = hvx.ly(ephemeralKey.fin);
				}
				else
				{
					ephemeralPoint = ephemeralKey.y(false);
				}
				this.L(ephemeralPoint, ephemeralPoint.Length);
				// sessionData is reused here: cleared, then filled with a one-byte length prefix
				// followed by the wrapped key to form field2.
				sessionData.G();
				hDv.a(sessionData, wrappedKey.d(), 1);
				sessionData.E(wrappedKey.u(), wrappedKey.d());
				this.a(sessionData.u(), sessionData.d());
			}
		}
        protected internal override void MhA(TextBuffer output)
        {
            hDv.a(output, this.version, 1);
            hDv.G(output, this.keyId.u(), this.keyId.d());
            hDv.a(output, this.publicKeyAlgorithm, 1);
            // An empty field1 cannot be written for any algorithm.
            if (this.field1.d() <= 0)
            {
                throw new ComponentException(113, hvx.jS(113));
            }
            if (hvx.jU(this.publicKeyAlgorithm))
            {
                hDv.k(output, this.field1.u(), this.field1.d());
            }
            else if (this.publicKeyAlgorithm == 16)
            {
                hDv.k(output, this.field1.u(), this.field1.d());
                hDv.k(output, this.field2.u(), this.field2.d());
            }
            else if (this.publicKeyAlgorithm == 18)
            {
                hDv.k(output, this.field1.u(), this.field1.d());
                // For ECDH, field2 already carries its own length byte, so it is written raw
                // rather than as an MPI.
                output.E(this.field2.u(), this.field2.d());
            }
            else
            {
                TextBuffer message = new TextBuffer();
                message.p("Unsupport public-key algorithms: ");
                message.y(hvx.jA(this.publicKeyAlgorithm));
                throw new ComponentException(109, message.m());
            }
        }
        protected internal override void MNl()
        {
            this.version = base.a(1);
            if (this.version != 3)
            {
                throw new ComponentException(108, "Unsupport version of Public-Key Encrypted Session Key Packet.");
            }
            this.keyId.G();
            b(this.keyId);
            this.publicKeyAlgorithm = base.a(1);
            this.field1.G();
            this.field2.G();
            // Unknown algorithms leave both fields empty instead of failing during reading.
            if (hvx.jU(this.publicKeyAlgorithm))
            {
                V(this.field1);
                return;
            }
            if (this.publicKeyAlgorithm == 16)
            {
                V(this.field1);
                V(this.field2);
                return;
            }
            if (this.publicKeyAlgorithm == 18)
            {
                V(this.field1);
                // The ECDH wrapped key is read using the one-byte length that precedes it, and the
                // length byte is kept at the start of field2.
                int wrappedLength = a(1);
                hDv.a(this.field2, wrappedLength, 1);
                UD(this.field2, wrappedLength);
            }
        }
        public override string ToString()
        {
			base.ToString();
			this.U.y("\r\n\tVersion: ");
			this.U.o(this.F());
			this.U.y("\r\n\tKeyId: ");
			hvx.o(this.L(), 8, this.U);
			this.U.y("\r\n\tPublic-key algorithm: ");
			this.U.y(hvx.jA(this.a()));
			this.U.y("\r\n\tSymmetric algorithm: ");
			this.U.y(hvx.jz(this.s()));
			if (hvx.jU(this.a()))
			{
				this.U.y("\r\n\tField1: ");
				hvx.o(this.w(), this.V(), this.U);
			}
			else if (this.a() == 16 || this.a() == 18)
			{
				this.U.y("\r\n\tField1: ");
				hvx.o(this.w(), this.V(), this.U);
				this.U.y("\r\n\tField2: ");
				hvx.o(this.b(), this.t(), this.U);
			}
			else
			{
				this.U.y("\r\nUnsupported public-key algorithm");
			}
			return this.U.m();
		}
		/// <summary>
		/// Derives a key-encryption key by elliptic-curve agreement and a KDF, then wraps or
		/// unwraps the data with it. kdfParameters bytes 2 and 3 choose the hash and the symmetric
		/// algorithm; only the listed ids are accepted. The error code is 123 when wrapping and 130
		/// when unwrapping.
		/// </summary>
		public static void F(TextBuffer result, bool wrap, byte[] data, NBJ ownKey, NBJ peerKey, TextBuffer fingerprint, TextBuffer kdfParameters)
		{
			TextBuffer buffer = new TextBuffer();
			int length = data.Length;
			int errorCode = (!wrap) ? 130 : 123;
			int hashAlgorithm = kdfParameters.qT(2);
			int symmetricAlgorithm = kdfParameters.qT(3);
			if (symmetricAlgorithm != 7 && symmetricAlgorithm != 8 && symmetricAlgorithm != 9)
			{
				throw new ComponentException(errorCode, "Unsupported KDF symmetric algorithm.");
			}
			if (hashAlgorithm != 8 && hashAlgorithm != 9 && hashAlgorithm != 10)
			{
				throw new ComponentException(errorCode, "Unsupported KDF Hash algorithm.");
			}
			byte[] curveOid = hvx.jB(peerKey.x);
			hDv.UY(buffer, curveOid);
			byte[] algorithmId = new byte[]
			{
				18
			};
			// The fixed 20-byte sender identity takes part in the KDF input, so both sides must
			// use exactly this text.
			byte[] senderId = hBA.da("Anonymous Sender    ");
			string hashName = hvx.jn(hashAlgorithm);
			TextBuffer kek = new TextBuffer();
			SQS agreement = new SQS();
			agreement.EU(ownKey);
			kek.X(agreement.k(peerKey, hashName, buffer.u(), algorithmId, kdfParameters.u(), senderId, fingerprint.u()));
			// The derived key is cut to the cipher's key size in bytes, e.g. 256 bits gives 32.
			kek.qJ(hvx.jQ(symmetricAlgorithm) / 8);
			if (wrap)
			{
				// Padding is always 1 to 8 bytes, each holding the pad count; a 35-byte input gets
				// 5 bytes of value 5, reaching 40.
				int padding = 8 - length % 8;
				buffer.H(data, length);
				for (int i = 0; i < padding; i++)
				{
					buffer.V((char)padding);
				}
				data = buffer.u();
				length = buffer.d();
			}
			NOA keyWrap = new NOA();
			TextBuffer output = new TextBuffer();
			try
			{
				if (wrap)
				{
					output.X(keyWrap.t(kek.u(), data, 0, length));
				}
				else
				{
					output.X(keyWrap.a(kek.u(), data, 0, length));
				}
			}
			catch (Exception)
			{
				buffer.G();
				buffer.G("Failed to %s AES cipher", new object[] { wrap ? "wrap" : "unwrap" });
				throw new ComponentException(errorCode, buffer.m());
			}
			int outputLength = output.d();
			if (!wrap)
			{
				// Unwrapped output must be over 8 bytes and end in a pad count of at most 16 that
				// fits inside it; the padding is then removed.
				if (outputLength <= 8 || output.qT(outputLength - 1) > 16 || output.qT(outputLength - 1) > outputLength)
				{
					throw new ComponentException(508, "Invalid padded session key.");
				}
				outputLength -= output.qT(outputLength - 1);
			}
			result.H(output.u(), outputLength);
		}
		#endregion
	}
}
