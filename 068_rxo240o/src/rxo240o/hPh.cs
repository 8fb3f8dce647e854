/*
 * Runs RSA operations for a component: X loads the private key and passes the whole input through
 * rsa.j with the OAEP settings, k hashes the input and signs the hash, and m hashes it and checks
 * HashSignature with the signer's public key. Input comes from the stream g, a file, a byte array,
 * or, when none is set, an already supplied hash value. OpenStreams and CloseStreams share g,
 * output and the closeInput/closeOutput flags, so streams created here are closed and an in-memory
 * result is copied to outputData. Named options pass through Ax, and progress reaches the listener
 * through OE.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using rxo240o;
namespace rxo240o
{
	internal sealed class hPh : ComponentBase
	{
		private int keySize;
		/// <summary>
		/// Replaced by a new SQS only when UseFIPSCompliantAPI changes value in Ax.
		/// </summary>
		private SQS rsa = null;
		private int hashAlgorithm;
		private RsaKeyParts key = new RsaKeyParts();
		private RsaKeyParts recipientKey = new RsaKeyParts();
		private RsaKeyParts signerKey = new RsaKeyParts();
		protected internal hZQ jgh = new hZQ();
		private TextBuffer hashSignature = new TextBuffer();
		private TextBuffer hashValue = new TextBuffer();
		private SPi certificate = null;
		private SPi signerCertificate = null;
		private SPi recipientCertificate = null;
		private int saltLength;
		private bool usePss;
		private hYf listener = null;
		/// <summary>
		/// Input stream; when it is already set before OpenStreams, it is closed afterwards only if
		/// CloseInputStreamAfterProcessing holds.
		/// </summary>
		protected internal SfZ g = null;
		private SfZ output = null;
		/// <summary>
		/// Stays -1 when the stream length cannot be read, which makes OE report -1 as the
		/// percentage.
		/// </summary>
		private long totalBytes;
		private long processedBytes;
		private TextBuffer inputFile = new TextBuffer();
		private TextBuffer outputFile = new TextBuffer();
		private hZQ inputData = new hZQ();
		private bool useOaep = false;
		private bool overwrite;
		private bool useEncoding;
		private TextBuffer outputData = new TextBuffer();
		private bool checkDigestInfo = true;
		private TextBuffer oaepParams = new TextBuffer();
		private TextBuffer mgf1HashAlgorithm = new TextBuffer();
		/// <summary>
		/// Set on each run by OpenStreams to say whether CloseStreams may close g and output.
		/// </summary>
		private bool closeInput = false;
		private bool closeOutput = false;
		private bool closeInputStreamAfterProcessing = true;
		private bool closeOutputStreamAfterProcessing = true;
		public hPh(object source, object owner)
			: base(owner)
		{
			if (source is hYf)
			{
				listener = (hYf)source;
			}
			// keySize starts at 1024 but is recomputed from the modulus whenever a key is loaded.
			keySize = 1024;
			rsa = new SQS();
			saltLength = -1;
			checkDigestInfo = true;
			closeInputStreamAfterProcessing = true;
			closeOutputStreamAfterProcessing = true;
			// w() does not touch mgf1HashAlgorithm, so SHA256 set afterwards remains the default.
			w();
			mgf1HashAlgorithm.p("SHA256");
		}
		/// <summary>
		/// g is nulled and inputData and inputFile reset, so ComputeHash, which hashes only when
		/// one of them is set, uses this value instead.
		/// </summary>
		public void a(byte[] value)
		{
			g = null;
			inputData.k();
			inputFile.G();
			hashValue.X(value);
		}
		public byte[] r()
		{
			byte[] value = hashSignature.u();
			return value;
		}
		public void X(byte[] value)
		{
			hashSignature.X(value);
		}
		public void E(int value)
		{
			hashAlgorithm = value;
		}
		public void n(bool value)
		{
			useOaep = value;
		}
		public void u(bool value)
		{
			usePss = value;
		}
		public void V(byte[] value)
		{
			hashValue.G();
			inputData.V(value);
		}
		public byte[] y()
		{
			byte[] value = outputData.u();
			return value;
		}
		public void r(string value)
		{
			hashValue.G();
			inputFile.p(value);
		}
		public void m(string value)
		{
			outputFile.p(value);
		}
		public void c(bool value)
		{
			overwrite = value;
		}
		public void q(bool value)
		{
			useEncoding = value;
		}
		public string c()
		{
			string value = mgf1HashAlgorithm.m();
			return value;
		}
		public void k(string value)
		{
			mgf1HashAlgorithm.p(value);
		}
		public string q()
		{
			string value = oaepParams.m();
			return value;
		}
		public void I(string value)
		{
			oaepParams.p(value);
		}
		public void s(SPi value)
		{
			certificate = value;
		}
		public SPi V()
		{
			SPi value = certificate;
			return value;
		}
		public void G(SPi value)
		{
			signerCertificate = value;
		}
		/// <summary>
		/// When setting.p() holds, the current value is returned as text; otherwise it is taken
		/// from setting. ExchangeAlgorithm and SignatureAlgorithm only return constants, and a
		/// write to them, like any unknown name, falls through to base.Ax.
		/// </summary>
		protected internal override string Ax(hBR setting)
		{
			string result = "";
			if (setting.E("UseOAEP"))
			{
				if (setting.p())
				{
					result = ((object)useOaep) + "";
				}
				else
				{
					useOaep = setting.I();
				}
			}
			else
			{
				if (setting.E("UsePSS"))
				{
					if (setting.p())
					{
						result = ((object)usePss) + "";
					}
					else
					{
						usePss = setting.I();
					}
				}
				else
				{
					if (setting.E("SaltLength"))
					{
						if (setting.p())
						{
							result = (saltLength) + "";
						}
						else
						{
							saltLength = setting.n();
						}
					}
					else
					{
						if (setting.E("KeySize"))
						{
							if (setting.p())
							{
								result = (keySize) + "";
							}
							else
							{
								keySize = setting.n();
							}
						}
						else
						{
							if ((setting.E("ExchangeAlgorithm")) && (setting.p()))
							{
								result = "RSA-PKCS1-KeyEx";
							}
							else
							{
								if ((setting.E("SignatureAlgorithm")) && (setting.p()))
								{
									result = "http://www.w3.org/2000/09/xmldsig#rsa-sha1";
								}
								else
								{
									if (setting.E("CloseInputStreamAfterProcessing"))
									{
										if (setting.p())
										{
											result = ((object)closeInputStreamAfterProcessing) + "";
										}
										else
										{
											closeInputStreamAfterProcessing = setting.I();
										}
									}
									else
									{
										if (setting.E("CloseOutputStreamAfterProcessing"))
										{
											if (setting.p())
											{
												result = ((object)closeOutputStreamAfterProcessing) + "";
											}
											else
											{
												closeOutputStreamAfterProcessing = setting.I();
											}
										}
										else
										{
											if (setting.E("KeyFormat"))
											{
												if (setting.p())
												{
													result = (key.F()) + "";
												}
												else
												{
													// One KeyFormat value is applied to the own, signer
													// and recipient keys alike, while reading reports
													// only the own key's.
													key.c(setting.n());
													signerKey.c(setting.n());
													recipientKey.c(setting.n());
												}
											}
											else
											{
												if (setting.E("UseFIPSCompliantAPI"))
												{
													if (setting.p())
													{
														result = base.Ax(setting);
													}
													else
													{
														// The engine is rebuilt only when the requested
														// value differs from ComponentBase.eha, after the
														// base class has taken the setting.
														if (ComponentBase.eha != setting.I())
														{
															base.Ax(setting);
															rsa = new SQS();
														}
													}
												}
												else
												{
													if (setting.E("MGF1HashAlgorithm"))
													{
														if (setting.p())
														{
															result = c() + "";
														}
														else
														{
															k(setting.H());
														}
													}
													else
													{
														if (setting.E("OAEPparams"))
														{
															if (setting.p())
															{
																result = q() + "";
															}
															else
															{
																I(setting.H());
															}
														}
														else
														{
															if (setting.E("CheckDigestInfo"))
															{
																if (setting.p())
																{
																	result = ((object)checkDigestInfo) + "";
																}
																else
																{
																	checkDigestInfo = setting.I();
																}
															}
															else
															{
																result = base.Ax(setting);
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return result;
		}
		/// <summary>
		/// The input is read fully into memory, optionally decoded through hPO.r, passed to rsa.j
		/// with the OAEP flag, parameters, hash name and MGF1 hash, and written to output.
		/// CloseStreams in finally runs even on failure.
		/// </summary>
		public void X()
		{
			TextBuffer data = new TextBuffer();
			TextBuffer result = new TextBuffer();
			string hashName = hPO.c(hashAlgorithm);
			TextBuffer parameters = new TextBuffer();
			// OAEP parameters are decoded only with useOaep and a non-empty OAEPparams value;
			// otherwise the fresh parameters buffer is passed untouched.
			if ((useOaep) && (oaepParams.d() > 0))
			{
				hPO.r(oaepParams.m(), parameters);
			}
			// The key is loaded before any stream is opened, so a key error ends the call without
			// touching input or output.
			LoadPrivateKey();
			OpenStreams();
			try
			{
				ReadInput(data);
				if (useEncoding)
				{
					hPO.r(data.m(), result);
					data.H(result.u(), result.d());
					result.G();
				}
				result.q(rsa.j(data.u(), useOaep, parameters.u(), hashName, mgf1HashAlgorithm.m()));
				output.BQ(result.u());
			}
			catch (IOException ioError)
			{
				throw new ComponentException(104, "An I/O exception has occurred: " + ComponentException.F(ioError));
			}
			catch (CryptographicException cryptoError)
			{
				throw new ComponentException(cryptoError);
			}
			finally
			{
				CloseStreams();
			}
		}
		/// <summary>
		/// ComputeHash must run first because SignHash and VerifyHash only read hashValue.
		/// </summary>
		public void k()
		{
			ComputeHash();
			SignHash();
		}
		public bool m()
		{
			ComputeHash();
			bool valid = VerifyHash();
			return valid;
		}
		/// <summary>
		/// Resets keys, buffers and flags and calls CloseStreams with the current ownership flags;
		/// hashAlgorithm 2 is the default handed to hPO.c.
		/// </summary>
		protected internal void w()
		{
			rsa.Ot();
			jgh.k();
			key.m();
			recipientKey.m();
			signerKey.m();
			hashValue.G();
			hashSignature.G();
			inputData.k();
			outputData.G();
			inputFile.G();
			outputFile.G();
			CloseStreams();
			hashAlgorithm = 2;
			useOaep = false;
			overwrite = false;
			useEncoding = false;
			usePss = false;
			totalBytes = 0L;
			processedBytes = 0L;
		}
		private void LoadPrivateKey()
		{
			bool hasCertificate = !(certificate == null);
			RSAParameters parameters;
			// key.rL() together with no certificate raises error 102.
			if ((key.rL()) && (!hasCertificate))
			{
				throw new ComponentException(102, "No Key specified.");
			}
			parameters = new RSAParameters();
			// The certificate is used only while key.rL() holds, so an explicitly set key takes
			// precedence. The private read is tried first; on any exception the public-only read
			// is used, which the checks below may reject or route to the handle.
			if ((hasCertificate) && (key.rL()))
			{
				try
				{
					parameters = GetCertificateKey(certificate, false);
				}
				catch (Exception)
				{
					parameters = GetCertificateKey(certificate, true);
				}
			}
			else
			{
				key.d(ref parameters);
			}
			try
			{
				if (((parameters.D == null) && ((parameters.P == null) || (parameters.Q == null) || (parameters.DP == null) || (parameters.DQ == null))) && ((hasCertificate) && (key.rL()) && (ComponentBase.p()) && (certificate.yl() != System.IntPtr.Zero)))
				{
					rsa.V(certificate.yl());
				}
				else
				{
					if (((parameters.D == null) && ((parameters.P == null) || (parameters.Q == null) || (parameters.DP == null) || (parameters.DQ == null))))
					{
						throw new ComponentException(102, "The specified key doesn't contain a private key.");
					}
					else
					{
						rsa.y(parameters);
					}
				}
			}
			catch (CryptographicException cryptoError)
			{
				throw new ComponentException(cryptoError);
			}
			// The private-key test is: no D and not a full CRT set (P, Q, DP, DQ). With such a
			// key, a certificate handle is used directly only when a certificate is set, no
			// explicit key was given and ComponentBase.p() holds.
			keySize = (((parameters.Modulus.Length + 4) / 8) * 8) * 8;
		}
		/// <summary>
		/// forRecipient picks the recipient or signer pair; a certificate is used only while rL()
		/// holds for the matching key, and always in public-only form. VerifyHash passes false, so
		/// it uses the signer key.
		/// </summary>
		private void LoadPublicKey(bool forRecipient)
		{
			bool hasSignerCertificate = !(signerCertificate == null);
			bool hasRecipientCertificate = !(recipientCertificate == null);
			if ((forRecipient) && (recipientKey.rL()) && (!hasRecipientCertificate))
			{
				throw new ComponentException(102, "No RecipientKey specified.");
			}
			if ((!forRecipient) && (signerKey.rL()) && (!hasSignerCertificate))
			{
				throw new ComponentException(102, "No SignerKey specified.");
			}
			RSAParameters parameters = new RSAParameters();
			if (forRecipient)
			{
				if ((hasRecipientCertificate) && (recipientKey.rL()))
				{
					parameters = GetCertificateKey(recipientCertificate, true);
				}
				else
				{
					recipientKey.d(ref parameters);
				}
			}
			else
			{
				if ((hasSignerCertificate) && (signerKey.rL()))
				{
					parameters = GetCertificateKey(signerCertificate, true);
				}
				else
				{
					signerKey.d(ref parameters);
				}
			}
			try
			{
				rsa.y(parameters);
			}
			catch (CryptographicException cryptoError)
			{
				throw new ComponentException(cryptoError);
			}
			// Rounds the modulus byte length to a multiple of 8 bytes: 256 bytes gives
			// ((256+4)/8)*8 = 256, so 2048 bits, and 257 or 255 bytes give the same 2048 through
			// integer division.
			keySize = (((parameters.Modulus.Length + 4) / 8) * 8) * 8;
		}
		/// <summary>
		/// A preset hashValue is used only when no input source is set, and its absence raises
		/// error 113. With useEncoding a freshly computed hash is passed through hPO.m, because
		/// SignHash and VerifyHash feed hashValue through hPO.r in that mode.
		/// </summary>
		private void ComputeHash()
		{
			TextBuffer encoded;
			if ((inputFile.d() > 0) || (inputData.c() > 0) || (g != null))
			{
				HashInput(hashValue);
				if (useEncoding)
				{
					encoded = new TextBuffer();
					hPO.m(hashValue.u(), hashValue.d(), encoded);
					hashValue.H(encoded.u(), encoded.d());
				}
			}
			else
			{
				if (hashValue.d() <= 0)
				{
					throw new ComponentException(113, "Input data or HashValue must be specified.");
				}
			}
		}
		/// <summary>
		/// Any failure, in the extraction or in NTW.Jb, becomes error 121; LoadPrivateKey catches
		/// it to retry as public-only.
		/// </summary>
		private RSAParameters GetCertificateKey(SPi cert, bool publicOnly)
		{
			try
			{
				RSAParameters parameters = (RSAParameters)SPN.c(cert, publicOnly);
				NTW.Jb(ref parameters);
				return parameters;
			}
			catch (Exception)
			{
				throw new ComponentException(121, "The specified certificate is not suitable for this operation.");
			}
		}
		/// <summary>
		/// The overwrite check runs only when output is not already set. Streams created here are
		/// marked for closing; supplied ones follow the CloseInput/CloseOutputStreamAfterProcessing
		/// options. Without an input file the byte array feeds an hZT, and without an output file
		/// the result collects in an hZO.
		/// </summary>
		private void OpenStreams()
		{
			totalBytes = processedBytes = 0L;
			{
				if ((output == null) && (outputFile.d() > 0) && (!overwrite) && (hPO.m(outputFile.m())))
				{
					throw new ComponentException(111, "OutputFile already exists and Overwrite is False.");
				}
				closeInput = (closeOutput = false);
				if (g == null)
				{
					closeInput = true;
					if (inputFile.d() > 0)
					{
						try
						{
							g = new hZZ(inputFile.m());
						}
						catch (FileNotFoundException notFound)
						{
							throw new ComponentException(305, "An I/O exception has occurred: " + ComponentException.F(notFound));
						}
					}
					else
					{
						g = new hZT(inputData.u());
					}
				}
				else
				{
					closeInput = closeInputStreamAfterProcessing;
				}
				try
				{
					totalBytes = g.TR();
				}
				catch (Exception)
				{
					totalBytes = -1;
				}
				if (output == null)
				{
					closeOutput = true;
					if (outputFile.d() > 0)
					{
						try
						{
							output = new CQQ(outputFile.m());
						}
						catch (FileNotFoundException notFound)
						{
							throw new ComponentException(306, "An I/O exception has occurred: " + ComponentException.F(notFound));
						}
					}
					else
					{
						output = new hZO();
					}
				}
				else
				{
					closeOutput = closeOutputStreamAfterProcessing;
				}
			}
		}
		/// <summary>
		/// The in-memory output's bytes are handed to outputData before it is closed, which y()
		/// then returns. Nulling the fields makes the next OpenStreams create fresh streams; an
		/// IOException while closing becomes error 304.
		/// </summary>
		private void CloseStreams()
		{
			try
			{
				if ((closeInput) && (g != null))
				{
					g.Tx();
					g = null;
				}
				if ((closeOutput) && (output != null))
				{
					if (output is hZO)
					{
						outputData.X(((hZO)output).E());
					}
					output.Tx();
					output = null;
				}
			}
			catch (IOException)
			{
				throw new ComponentException(304, "Error writing data.");
			}
		}
		/// <summary>
		/// Reads g in 262144-byte chunks, feeding each non-empty chunk to the hasher and counting
		/// it in OE, until a read returns 0 or less. A final zero-length call with true as its last
		/// argument comes before OB() reads the result.
		/// </summary>
		private void HashInput(TextBuffer target)
		{
			string hashName = hPO.c(hashAlgorithm);
			byte[] buffer = new byte[262144];
			int count = 0;
			SQS hasher = new SQS();
			OpenStreams();
			try
			{
				hasher.E(hashName);
				do
				{
					count = g.TZ(buffer);
					if (count > 0)
					{
						hasher.k(buffer, 0, count, false);
					}
					OE(count);
				}
				while (count > 0);
				hasher.k(ComponentBase.egu, 0, 0, true);
				target.X(hasher.OB());
			}
			catch (IOException ioError)
			{
				throw new ComponentException(104, "An I/O exception has occurred: " + ComponentException.F(ioError));
			}
			catch (CryptographicException cryptoError)
			{
				throw new ComponentException(106, ComponentException.F(cryptoError));
			}
			finally
			{
				CloseStreams();
			}
		}
		/// <summary>
		/// With useEncoding, hashValue is decoded by hPO.r before signing and the signature encoded
		/// by hPO.m into hashSignature; otherwise raw bytes go in and out.
		/// </summary>
		private void SignHash()
		{
			string hashName = hPO.c(hashAlgorithm);
			LoadPrivateKey();
			hashSignature.G();
			try
			{
				if (useEncoding)
				{
					TextBuffer signature = new TextBuffer();
					TextBuffer decoded = new TextBuffer();
					hPO.r(hashValue.m(), decoded);
					signature.X(rsa.X(decoded.u(), hashName, usePss, hashName, saltLength));
					hPO.m(signature.u(), signature.d(), hashSignature);
				}
				else
				{
					hashSignature.X(rsa.X(hashValue.u(), hashName, usePss, hashName, saltLength));
				}
			}
			catch (CryptographicException cryptoError)
			{
				throw new ComponentException(cryptoError);
			}
		}
		/// <summary>
		/// The signer key is loaded before the HashSignature check, so a key problem is reported
		/// first; checkDigestInfo goes to rsa.L with the PSS settings.
		/// </summary>
		private bool VerifyHash()
		{
			string hashName = hPO.c(hashAlgorithm);
			TextBuffer hash = new TextBuffer();
			TextBuffer signature = new TextBuffer();
			LoadPublicKey(false);
			if (hashSignature.d() <= 0)
			{
				throw new ComponentException(124, "HashSignature must be specified.");
			}
			bool valid;
			if (useEncoding)
			{
				hPO.r(hashSignature.m(), signature);
				hPO.r(hashValue.m(), hash);
			}
			else
			{
				hash.H(hashValue.u(), hashValue.d());
				signature.H(hashSignature.u(), hashSignature.d());
			}
			try
			{
				valid = rsa.L(signature.u(), hash.u(), hashName, usePss, hashName, saltLength, checkDigestInfo);
			}
			catch (CryptographicException cryptoError)
			{
				throw new ComponentException(cryptoError);
			}
			return valid;
		}
		/// <summary>
		/// Collects every chunk of g into target; unlike HashInput it reports no progress through
		/// OE.
		/// </summary>
		private void ReadInput(TextBuffer target)
		{
			byte[] buffer = new byte[262144];
			int count = 0;
			do
			{
				count = g.TZ(buffer);
				if (count > 0)
				{
					target.E(buffer, count);
				}
			}
			while (count > 0);
		}
		/// <summary>
		/// Percentage is processedBytes*100/totalBytes capped at 100, or -1 with an unknown total:
		/// 131072 of 262144 bytes gives 50.
		/// </summary>
		public void OE(long count)
		{
			if (count <= 0)
			{
				return;
			}
			processedBytes += count;
			int percent = -1;
			if (totalBytes > 0)
			{
				percent = (int)(((processedBytes) * 100) / totalBytes);
				if (percent > 100)
				{
					percent = 100;
				}
			}
			gh(processedBytes, percent);
		}
		/// <summary>
		/// Messages reach the listener only when the constructor's source was an hYf; otherwise
		/// they are dropped.
		/// </summary>
		public override void N(int code, string message)
		{
			if (listener != null)
			{
				listener.gK(code, message);
			}
		}
		public void gh(long bytesProcessed, int percent)
		{
			if (listener != null)
			{
				listener.gg(bytesProcessed, percent);
			}
		}
	}
}
