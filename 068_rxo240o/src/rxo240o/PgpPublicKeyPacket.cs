using System.Security.Cryptography;
using sxD267i;

namespace rxo240o
{
	/// <summary>
	/// The Public-Key Packet (Tag 6)
	/// 
	/// Reference: RFC 4880, section 5.5.2.
	/// </summary>
	internal class PgpPublicKeyPacket : hDv
	{
		#region Data
		/// <summary>
		/// Only 2, 3 and 4 are accepted on read and write; version 4 omits expireDays.
		/// </summary>
		private int version;
		/*
		A four-octet number denoting the time that the key was
		created. 
		*/
		private long createdTime;
		/*
		A two-octet number denoting the time in days that this key is
		valid.  If this number is zero, then it does not expire.
		*/
		private int expireDays;
		/// <summary>
		/// Public-key algorithm id; the constructor default is 1.
		/// </summary>
		protected internal byte C;
		private hZQ fingerprint = new hZQ();
		//RSA-- n        * Multi-precision integer (MPI) of RSA public modulus n
		protected internal TextBuffer H = new TextBuffer();
		//RSA-- e        * MPI of RSA public encryption exponent e.
		protected internal TextBuffer jrv = new TextBuffer();
		//DSA-- p        * MPI of DSA prime modulus p.
		//ElGamal-- p    * MPI of ElGamal prime modulus p.
		protected internal TextBuffer jrw = new TextBuffer();
		//DSA-- q        * MPI of DSA prime group order q.
		protected internal TextBuffer jrx = new TextBuffer();
		//DSA-- g        * MPI of DSA group generator g.
		//ElGamal-- g    * MPI of ElGamal group generator g.
		protected internal TextBuffer jry = new TextBuffer();
		//DSA-- y        * MPI of DSA public key value y (= g**x mod p where x
		//ElGamal-- y    * MPI of ElGamal public key value y (= g**x mod p where x
		protected internal TextBuffer W = new TextBuffer();
		//ECC-- MPI of an EC point representing a public key
		protected internal TextBuffer jsa = new TextBuffer();
		/// <summary>
		/// Curve identifier for EC keys; -1 while unset.
		/// </summary>
		protected internal int jrz;
		/// <summary>
		/// ECDH KDF parameters including their length byte; exactly 4 bytes are required when read.
		/// </summary>
		protected internal TextBuffer B = new TextBuffer();
		#endregion

		#region Constructor
		public PgpPublicKeyPacket()
		{
			base.F(6);

			this.version = 4;
			this.createdTime = hvx.V();
			this.C = 0x01;
			this.expireDays = 0;
			this.jrz = -1;
		}
		#endregion

		#region Properties
		/// <summary>
		/// 获取公钥包的版本号，值必须是2,3或4
		/// </summary>
        public int m()
        {
            base.b();
            int num = this.version;
            return num;
        }
		/// <summary>
		/// 获取公钥包的创建时间
		/// </summary>
        public long s()
        {
            base.b();
            long num = this.createdTime;
            return num;
        }
        public int y()
        {
			base.b();
			int result = this.expireDays;
			return result;
		}
		/// <summary>
		/// 获取公钥包的公钥算法
		/// </summary>
        public byte w()
        {
			base.b();
			byte result = this.C;
			return result;
		}
        public void F(byte algorithm)
        {
			if (this.C != algorithm)
			{
				this.C = algorithm;
				this.a();
			}
		}
		public byte[] b()
        {
			base.b();
			byte[] result = this.H.u();
			return result;
		}
        public int q()
        {
			base.b();
			int result = this.H.d();
			return result;
		}
        public void E(byte[] value, int length)
        {
			this.H.H(value, length);
			this.a();
		}
        public byte[] t()
        {
			base.b();
			byte[] result = this.jrv.u();
			return result;
		}
        public int r()
        {
			base.b();
			int result = this.jrv.d();
			return result;
		}
        public void s(byte[] value, int length)
        {
			this.jrv.H(value, length);
			this.a();
		}
        public byte[] X()
        {
			base.b();
			byte[] result = this.jrw.u();
			return result;
		}
        public int V()
        {
			base.b();
			int result = this.jrw.d();
			return result;
		}
        public void q(byte[] value, int length)
        {
			this.jrw.H(value, length);
			this.a();
		}
        public byte[] Cm()
        {
			base.b();
			byte[] result = this.jrx.u();
			return result;
		}
        public int Cs()
        {
			base.b();
			int result = this.jrx.d();
			return result;
		}
        public void j(byte[] value, int length)
        {
			this.jrx.H(value, length);
			this.a();
		}
        public byte[] Cy()
        {
			base.b();
			byte[] result = this.jry.u();
			return result;
		}
        public int Cw()
        {
			base.b();
			int result = this.jry.d();
			return result;
		}
        public void V(byte[] value, int length)
        {
			this.jry.H(value, length);
			this.a();
		}
        public byte[] Cb()
        {
			base.b();
			byte[] result = this.W.u();
			return result;
		}
        public int Cq()
        {
			base.b();
			int result = this.W.d();
			return result;
		}
        public void o(byte[] value, int length)
        {
			this.W.H(value, length);
			this.a();
		}
        public int Ct()
        {
            base.b();
            int num = this.jrz;
            return num;
        }
        public void L(int curveName)
        {
			this.jrz = curveName;
			this.a();
		}
        public byte[] Cr()
        {
			base.b();
			byte[] result = this.jsa.u();
			return result;
		}
        public int CX()
        {
			base.b();
			int result = this.jsa.d();
			return result;
		}
        public void m(byte[] value, int length)
        {
			this.jsa.H(value, length);
			this.a();
		}
        public byte[] CV()
        {
			base.b();
			byte[] result = this.B.u();
			return result;
		}
        public int Pm()
        {
			base.b();
			int result = this.B.d();
			return result;
		}
        public virtual int MNU()
        {
            int num = base.E();
            return num;
        }
        public object Ps()
        {
			this.b(this.m());
			switch (this.w())
			{
            case 1:   // RSA (Encrypt or Sign) 	
            case 2:   //RSA Encrypt-Only 	
            case 3:   //RSA Sign-Only 	
            {
				return new System.Security.Cryptography.RSAParameters
				{
					Modulus = this.b(),
					Exponent = this.t()
				};
			}
            case 17:  //DSA (Digital Signature Algorithm) 	
            {
				return new System.Security.Cryptography.DSAParameters
				{
					Y = this.Cb(),
					P = this.X(),
					G = this.Cy(),
					Q = this.Cm()
				};
			}
            case 16:  //Elgamal (Encrypt-Only) 	
			{
				if (ComponentBase.eha)
				{
					throw new ComponentException(109, "ElGamal is not a FIPS compliant algorithm.");
				}
				return new NBB
				{
					K = this.X(),
					w = this.Cy(),
					o = this.Cb()
				};
			}
            case 18: //ECDH algorithm
			case 19: //ECDSA algorithm
            case 22: //EdDSA
			{
				NBJ ecKey = new NBJ();
				ecKey.x = this.Ct();
				if (ecKey.xH())
				{
					ecKey.fin = hvx.lj(this.Cr());
				}
				else
				{
					ecKey.X(this.Cr());
				}
				return ecKey;
			}
            default:
			{
				TextBuffer message = new TextBuffer();
				message.p("Unsupport public-key algorithms: ");
				message.y(hvx.jA(this.w()));
				throw new ComponentException(109, message.m());
                }
            }
		}
        public virtual void Mhx(object key)
        {
			if (key is System.Security.Cryptography.RSAParameters)
			{
				System.Security.Cryptography.RSAParameters rSAParameters = (System.Security.Cryptography.RSAParameters)key;
                // Leading zero bytes are removed from the modulus before storing, so its length
                // matches the key's real size. An all-zero modulus runs out of bytes and fails.
                while (rSAParameters.Modulus[0] == 0)
                {
                    byte[] trimmed = new byte[rSAParameters.Modulus.Length - 1];
                    hBO.t(rSAParameters.Modulus, 1, trimmed, 0, trimmed.Length);
                    rSAParameters.Modulus = trimmed;
                }

				this.E(rSAParameters.Modulus, rSAParameters.Modulus.Length);
				this.s(rSAParameters.Exponent, rSAParameters.Exponent.Length);
				this.F(1);
			}
			else if (key is System.Security.Cryptography.DSAParameters)
			{
				System.Security.Cryptography.DSAParameters dSAParameters = (System.Security.Cryptography.DSAParameters)key;
				this.o(dSAParameters.Y, dSAParameters.Y.Length);
				this.q(dSAParameters.P, dSAParameters.P.Length);
				this.V(dSAParameters.G, dSAParameters.G.Length);
				this.j(dSAParameters.Q, dSAParameters.Q.Length);
				this.F(17);
			}
			else if (key is NBB)
			{
				if (ComponentBase.eha)
				{
					throw new ComponentException(109, "ElGamal is not a FIPS compliant algorithm.");
				}
				NBB elGamalKey = (NBB)key;
				this.q(elGamalKey.K, elGamalKey.K.Length);
				this.V(elGamalKey.w, elGamalKey.w.Length);
				this.o(elGamalKey.o, elGamalKey.o.Length);
				this.F(16);
			}
			else if (key is NBJ)
			{
				NBJ ecKey = (NBJ)key;
				// Keys for which z() or E() is true are stored in the fin form and marked 18 if
				// E(), otherwise 22; other keys are stored as an uncompressed point under 19. Both
				// keep their curve.
				if (ecKey.z() || ecKey.E())
				{
					this.L(ecKey.x);
					byte[] point = hvx.ly(ecKey.fin);
					this.m(point, point.Length);					
					this.F((!ecKey.E()) ? ((byte)22) : ((byte)18));
				}
				else
				{
					this.L(ecKey.x);
					byte[] encodedPoint = ecKey.y(false);
					this.m(encodedPoint, encodedPoint.Length);
					this.F(19);
				}
			}
			else
			{
				TextBuffer message = new TextBuffer();
				message.p("Unsupport public-key algorithms: ");
				message.y(hvx.jA(this.w()));
				throw new ComponentException(109, message.m());
			}
		}
		/// <summary>
		/// 计算公钥的8字节的key ID
		/// </summary>
		public void a(TextBuffer keyId)
		{
			this.b(this.m());
			// A v4 key ID is the last 8 bytes of the fingerprint; older versions use the last 8
			// bytes of the RSA modulus.
			if (this.m() == 4)
			{
				TextBuffer digest = new TextBuffer();
				this.V(digest);
				digest.qH(digest.d() - 8);
				keyId.E(digest.u(), 8);
			}
			else
			{
				base.b();
				keyId.E(this.H.qd(this.H.d() - 8), 8);
			}
		}
        public void k(string folder, TextBuffer output)
        {
			TextBuffer name = new TextBuffer();
			this.w(name);
			name.y(".key");
			hvx.V(folder, name.m(), output);
		}
		public void w(TextBuffer output)
		{
			object key = this.Ps();
			hlM.L(key, output);
		}
		/// <summary>
		/// 计算公钥的指纹
		/// </summary>
		public void V(TextBuffer output)
		{
			this.b(this.m());
			// The cached fingerprint is recomputed when empty or when k() reports a change.
			if (this.fingerprint.c() <= 0 || this.k())
			{
				TextBuffer data = new TextBuffer();
				if (this.m() == 4)
				{
					// v4 hashes 0x99, a two-byte body length, then the packet body, using hash 2;
					// v2/v3 hash the modulus and exponent with hash 1.
					data.z(153);
					hDv.a(data, this.MNU(), 2);
				}
				SQS hash = hvx.X((this.m() == 4) ? 2 : 1);
				try
				{
					if (this.m() == 4)
					{
						data.E(base.y(), this.MNU());
					}
					else if (this.m() == 2 || this.m() == 3)
					{
						data.E(this.b(), this.q());
						data.E(this.t(), this.r());
					}
					hvx.r(hash, data.u(), data.d());
					hvx.G(hash, this.fingerprint);
				}
				catch (System.Security.Cryptography.CryptographicException ex)
				{
					throw new ComponentException(ex);
				}
			}
			output.E(this.fingerprint.u(), this.fingerprint.c());
		}
        private void b(int packetVersion)
        {
			if (packetVersion != 2 && packetVersion != 3 && packetVersion != 4)
			{
				TextBuffer message = new TextBuffer();
				message.p("Do not support version ");
				message.o(packetVersion);
				message.y(" public key or public-subkey packet");
				throw new ComponentException(108, message.m());
			}
		}
        protected internal override void MhA(TextBuffer output)
        {
			b(this.version);
			hDv.a(output, this.version, 1);
			hDv.UP(output, this.createdTime);
			if (this.version == 2 || this.version == 3)
			{
				hDv.a(output, this.expireDays, 2);
			}
			hDv.a(output, this.C, 1);
			switch (this.C)
			{
            case 1:  // RSA (Encrypt or Sign) 
            case 2:  // RSA Encrypt-Only 
            case 3:  // RSA Sign-Only 
            {
					hDv.k(output, this.H.u(), this.H.d());
					hDv.k(output, this.jrv.u(), this.jrv.d());
					break;
                }
            case 17:  //DSA (Digital Signature Algorithm)
            {
					hDv.k(output, this.jrw.u(), this.jrw.d());
					hDv.k(output, this.jrx.u(), this.jrx.d());
					hDv.k(output, this.jry.u(), this.jry.d());
					hDv.k(output, this.W.u(), this.W.d());
					break;
                }
            case 16:  //Elgamal (Encrypt-Only)
            {
					hDv.k(output, this.jrw.u(), this.jrw.d());
					hDv.k(output, this.jry.u(), this.jry.d());
					hDv.k(output, this.W.u(), this.W.d());
					break;
				}
            case 18:  //ECDH algorithm
			case 19: //ECDSA algorithm
            case 22: //EdDSA
			{
					byte[] curveOid = hvx.jB(this.Ct());
					hDv.UY(output, curveOid);
					hDv.k(output, this.jsa.u(), this.jsa.d());
					// ECDH always writes 4 KDF bytes: the stored ones if exactly 4, otherwise a
					// built-in default set.
					if (this.C == 18)
					{
						if (this.B.d() == 4)
						{
							output.E(this.B.u(), 4);
						}
						else
						{
                            byte[] kdfParameters = new byte[]
							{
								3,
								1,
								8,
								9
							};
							output.E(kdfParameters, 4);
						}
					}
                    break;
				}
            default:
			{
					TextBuffer message = new TextBuffer();
					message.y("Unsupport public-key algorithms: ");
					message.y(hvx.jA(this.C));
					throw new ComponentException(109, message.m());
                }
            }
		}
        protected internal override void MNl()
        {
			this.version = base.a(1);
			this.b(this.version);
			this.createdTime = base.EE();
			if (this.version == 2 || this.version == 3)
			{
				this.expireDays = base.a(2);
			}
			this.C = (byte)base.a(1);
			switch (this.C)
			{
            case 1:  // RSA (Encrypt or Sign) 
            case 2:  // RSA Encrypt-Only 
            case 3:  // RSA Sign-Only 
            {
					this.H.G();
					this.jrv.G();
					base.V(this.H);
					base.V(this.jrv);
					break;
                }
            case 17:  //DSA (Digital Signature Algorithm)
            {
					this.jrw.G();
					this.jrx.G();
					this.jry.G();
					this.W.G();
					base.V(this.jrw);
					base.V(this.jrx);
					base.V(this.jry);
					base.V(this.W);
					break;
                }
            case 16:  //Elgamal (Encrypt-Only)
            {
					this.jrw.G();
					this.jry.G();
					this.W.G();
					base.V(this.jrw);
					base.V(this.jry);
					base.V(this.W);
					break;
                }
            case 18:  //ECDH algorithm
			case 19: //ECDSA algorithm 
			case 22: //EdDSA algorithm
			{
					TextBuffer oid = new TextBuffer();
					this.jsa.G();
					base.w(oid);
					base.V(this.jsa);
					this.jrz = hvx.jk(oid.u());
					if (this.C == 18)
					{
						int length = base.a(1);
						this.B.G();
						// The length byte is kept at the front of B, so a valid value is 3 and the
						// stored total is 4.
						this.B.V((char)length);
						this.UD(this.B, length);
						if (this.B.d() != 4)
						{
							throw new ComponentException(145, "Invalid KDF parameters.");
						}
					}
					break;
                    }
            default:
			{
					break;
				}
			}
		}
		public override string ToString()
		{
			base.ToString();
			this.U.y("\r\n\tKeyId: ");
			TextBuffer buffer = new TextBuffer();
			this.a(buffer);
			hvx.o(buffer.u(), buffer.d(), this.U);
			this.U.y("\r\n\tFingerPrint: ");
			buffer.G();
			this.V(buffer);
			hvx.o(buffer.u(), buffer.d(), this.U);
			this.U.y("\r\n\tVersion: ");
			this.U.o(this.m());
			this.U.y("\r\n\tCreated Time: ");
			hvx.s(this.s(), "dd-MMM-yyyy HH:mm:ss", this.U);
			if (this.m() == 2 || this.m() == 3)
			{
				this.U.y("\r\n\tExpire Days: ");
				this.U.o(this.y());
			}
			this.U.y("\r\n\tAlgorithm: ");
			this.U.y(hvx.jA(this.w()));
			switch (this.w())
			{
			case 1:
			case 2:
			case 3:
				this.U.y("\r\n\tn: ");
				hvx.o(this.b(), this.q(), this.U);
				this.U.y("\r\n\te: ");
				hvx.o(this.t(), this.r(), this.U);
				break;
			case 17:
				this.U.y("\r\n\tp: ");
				hvx.o(this.X(), this.V(), this.U);
				this.U.y("\r\n\tq: ");
				hvx.o(this.Cm(), this.Cs(), this.U);
				this.U.y("\r\n\tg: ");
				hvx.o(this.Cy(), this.Cw(), this.U);
				this.U.y("\r\n\ty: ");
				hvx.o(this.Cb(), this.Cq(), this.U);
				break;
			case 16:
				this.U.y("\r\n\tp: ");
				hvx.o(this.X(), this.V(), this.U);
				this.U.y("\r\n\tg: ");
				hvx.o(this.Cy(), this.Cw(), this.U);
				this.U.y("\r\n\ty: ");
				hvx.o(this.Cb(), this.Cq(), this.U);
				break;
            case 18:
            case 19:
            case 22:
                this.U.y("\r\n\tCurve name: ");
                this.U.y(hvx.jX(this.Ct()));
                this.U.y("\r\n\tEC point: ");
                hvx.o(this.Cr(), this.CX(), this.U);
                break;
			default:
				this.U.y("\r\n\tUnsupported public-key algorithm");
				break;
			}
			return this.U.m();
		}
        public void t(PgpPublicKeyPacket source)
        {
			// Packet types 7 and 5 pass their body length to UK; all others pass -1.
			if (source.I() == 7 || source.I() == 5)
			{
				this.UK(source, source.MNU());
			}
			else
			{
				this.UK(source, -1);
			}
			this.version = source.version;
			this.createdTime = source.createdTime;
			this.expireDays = source.expireDays;
			this.C = source.C;
			this.fingerprint.d(source.fingerprint);
			this.H.Rz(source.H);
			this.jrv.Rz(source.jrv);
			this.jrw.Rz(source.jrw);
			this.jrx.Rz(source.jrx);
			this.jry.Rz(source.jry);
			this.W.Rz(source.W);
			this.jrz = source.jrz;
			this.jsa.Rz(source.jsa);
			this.B.Rz(source.B);
		}
		/// <summary>
		/// 从另一个公钥包中复制数据
		/// </summary>
		public virtual void Og(PgpPublicKeyPacket source)
		{
			this.d(source);
			this.version = source.version;
			this.createdTime = source.createdTime;
			this.expireDays = source.expireDays;
			this.C = source.C;
			this.fingerprint.d(source.fingerprint);
			this.H.Rz(source.H);
			this.jrv.Rz(source.jrv);
			this.jrw.Rz(source.jrw);
			this.jrx.Rz(source.jrx);
			this.jry.Rz(source.jry);
			this.W.Rz(source.W);
			this.jrz = source.jrz;
			this.jsa.Rz(source.jsa);
			this.B.Rz(source.B);
		}
		#endregion
    }
}
