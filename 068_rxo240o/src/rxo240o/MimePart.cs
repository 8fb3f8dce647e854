using System.IO;

namespace rxo240o
{

	//*
	// MIME part within a MIME message
	//*

	/// <summary>
	/// This class implements a MIME part.
	/// </summary>
	internal sealed class MimePart : NxT
	{

		/// <summary>
		/// The Content-Description header for this part.
		/// </summary>
		private TextBuffer contentDescription = new TextBuffer();

		/// <summary>
		/// The Content-Disposition header for the part.
		/// </summary>
		private TextBuffer contentDisposition = new TextBuffer();

		/// <summary>
		/// The Content-ID of the part. </summary>
		private TextBuffer contentId = new TextBuffer();

		/// <summary>
		/// The Content-Location header for this part.
		/// </summary>
		private TextBuffer contentLocation = new TextBuffer();

		/// <summary>
		/// The Content-Type header for this part.
		/// </summary>
		private TextBuffer contentType = new TextBuffer();

		/// <summary>
		/// The attachment name, if any.
		/// </summary>
		private TextBuffer attachmentName = new TextBuffer();

		/// <summary>
		/// The attachment filename, if any.
		/// </summary>
		private TextBuffer attachmentFilename = new TextBuffer();

		/// <summary>
		/// A Content-Transfer-Encoding header for this part.
		/// </summary>
		private TextBuffer contentTransferEncoding = new TextBuffer();

		/// <summary>
		/// The encoding type as defined by eMIMEType.
		/// </summary>
		private int encodingType = -1;

		/// <summary>
		/// The hash algorithm for this part. This is part of the S/MIME 4.0 specification.
		/// </summary>
		private TextBuffer hashAlgorithm = new TextBuffer();

		/// <summary>
		/// The SwA content transform.
		/// </summary>
		private TextBuffer swaContentTransform = new TextBuffer();

		/// <summary>
		/// The SwA complete transform.
		/// </summary>
		private TextBuffer swaCompleteTransform = new TextBuffer();

		/// <summary>
		/// Flags if the part is a certificate.
		/// </summary>
		private bool isCertificate = false;

		/// <summary>
		/// A temporary storage location.
		/// </summary>
		private TextBuffer tempStorage = new TextBuffer();

		/// <summary>
		/// The content stored in a IO stream
		/// </summary>
		private hNe valueStream = null;

		/// <summary>
		/// The decrypted content stream.
		/// </summary>
		private hNe decryptedStream = null;

		/// <summary>
		/// A stream used for holding the post content transfer encoding MIME content.
		/// </summary>
		private hNe encodedStream = null;

		/// <summary>
		/// The stream holding attachment encoding information.
		/// </summary>
		private SfZ attachmentStream = null;

		/// <summary>
		/// Flags if we should use a temporary file on disk to store attachments for SMIME attachment decrypts.
		/// </summary>
		private bool useTempFile = true;

		/// <summary>
		/// The attached stream.
		/// </summary>
		private SfZ attachedStream = null;

		/// <summary>
		/// Flags if the assoicated clean up routines should be run.
		/// </summary>
		private bool runCleanup = false;

		/// <summary>
		/// Flags if the part's header information has yet to be produced and if the stream information is NOT SMIME/MIME encoded.
		/// </summary>
		private bool headerPending = true;

		/// <summary>
		/// Use MIME_MIME_MIME type content transfer encoding if true.
		/// </summary>
		private bool useMimeEncoding = false;

		/// <summary>
		/// The header that is produced for the part.
		/// </summary>
		private TextBuffer partHeader = new TextBuffer();

		/// <summary>
		/// The header storage when constructing a part.
		/// </summary>
		private TextBuffer headerBuffer = new TextBuffer();

		/// <summary>
		/// The size of attachment encoding.
		/// </summary>
		private long attachmentEncodingSize = 0L;

		/// <summary>
		/// The bounded stream.
		/// </summary>
		private SfZ boundedStream = null;

		/// <summary>
		/// A temporary buffer.
		/// </summary>
		private TextBuffer tempBuffer = new TextBuffer();

		/// <summary>
		/// Flags if the AddOpenPGPUserID method has been called.
		/// </summary>
		private bool openPgpInitialized = false;

		/// <summary>
		/// Flags if the attachment name and filename use quotes by default.
		/// </summary>
		private bool quoteNames = true;

		public MimePart()
		{
			// The constructor applies transform 0, the content-signature transform, and sets
			// sha256 as the default hash.
			w(0);
			swaCompleteTransform.p("http://docs.oasis-open.org/wss/oasis-wss-SwAProfile-1.1#Attachment-Content-Only");
			this.hashAlgorithm.p("sha256");
		}

		/// <summary>
		/// This method is called internally to perform internal initialization with OpenPGP.
		/// </summary>
		/// <param name="str"> </param>
		public void y(string str)
		{

			// This runs only on the first call; later calls do nothing. When a part header already
			// exists, it is placed in front of the value stream.
			bool flag = !openPgpInitialized;
			if (flag)
			{
				openPgpInitialized = true;
				tempStorage.p(str);
				flag = partHeader.d() <= 0;
				if (!flag)
				{
					valueStream = new hNe(partHeader.ToString());
					valueStream.j(tempStorage.m());
				}
				else
				{
					valueStream = new hNe(tempStorage.m(), "");
				}
			}
		}

		/// <summary>
		/// Return the Content-Description header for the part in the passed in stream.
		/// </summary>
		/// <param name="sas"> </param>
		public void E(TextBuffer sas)
		{

			sas.Rz(contentDescription);
		}

		/// <summary>
		/// Return the Content-Disposition for the part in the passed in stream.
		/// </summary>
		/// <param name="sas"> </param>
		public void G(TextBuffer sas)
		{

			sas.Rz(contentDisposition);
		}

		/// <summary>
		/// Return the Content-Location header information for the part in the passed in stream.
		/// </summary>
		/// <param name="sas"> </param>
		public void I(TextBuffer sas)
		{

			sas.Rz(contentLocation);
		}

		/// <summary>
		/// Return the Content-ID header information for the part in the passed in stream.
		/// </summary>
		/// <param name="sas"> </param>
		public void H(TextBuffer sas)
		{

			sas.Rz(contentId);
		}

		/// <summary>
		/// Return the Content-Type header information for the part in the passed in stream. </summary>
		/// <param name="sas"> </param>
		public void F(TextBuffer sas)
		{

			sas.Rz(contentType);
		}

		/// <summary>
		/// Set the Content-Type header information for the part with the passed in value </summary>
		/// <param name="str"> </param>
		public void s(string str)
		{
			contentType.p(str);
			this.headerBuffer.G();
		}

		/// <summary>
		/// Write bytes into the part.
		/// </summary>
		public void w(byte[] bytes, int i, int i1)
		{

			hNe aa = GetEncodedStream(false);
			aa.s().SU(bytes, i, i1);
		}

		/// <summary>
		/// Case-insensitive comparison of the passed in CID and the part's CID.
		/// </summary>
		/// <param name="cidOther"> </param>
		public bool b(string cidOther)
		{
			bool flag;
			// When hBA.RX accepts cidOther, the method returns true without looking at the part's
			// own ID.
			if (hBA.RX(cidOther))
			{
				flag = true;
			}
			else
			{
				// Both IDs are wrapped in angle brackets when missing, so "abc" and "<abc>"
				// compare equal. The comparison itself is done by hBA.dH.
				string s1 = contentId.m();
				flag = s1.StartsWith("<", System.StringComparison.Ordinal);
				if (!flag)
				{
					s1 = "<" + s1 + ">";
				}

				flag = cidOther.StartsWith("<", System.StringComparison.Ordinal);
				if (!flag)
				{
					cidOther = "<" + cidOther + ">";
				}

				flag = hBA.dH(s1, cidOther);
			}
			return flag;
		}

		/// <summary>
		/// Return the various MIME headers information for the part in the passed in stream.
		/// </summary>
		/// <param name="sas"> </param>
		public void a(TextBuffer sas)
		{

			//if a Content-Description was supplied use it for the header
			TextBuffer CD = new TextBuffer();
			E(CD);
			CD.p(Sgf.q(CD.m()));
			bool flag = CD.d() <= 0;
			if (!flag)
			{
				sas.y("Content-Description: ");
				sas.q(CD.u());
				sas.q(NxO.R);
			}


			TextBuffer CDis = new TextBuffer();
			G(CDis);
			//if a disposition was supplied use it for the header
			flag = CDis.d() <= 0;
			if (!flag)
			{
				sas.y("Content-Disposition: ");
				sas.q(CDis.u());
				sas.q(NxO.R);
			}
			TextBuffer CIDSAS = new TextBuffer();
			H(CIDSAS);
			//return the MIME Content-ID if one was supplied
			flag = CIDSAS.d() <= 0;
			if (!flag)
			{
				// A Content-ID without the brackets checked here is wrapped in angle brackets
				// before it is written.
				flag = CIDSAS.RH("<") || CIDSAS.Rd(">");
				if (!flag)
				{
					TextBuffer local = new TextBuffer();
					local.y("<");
					local.y(CIDSAS.m());
					local.y(">");
					CIDSAS.Rz(local);
				}
				sas.y("Content-ID: ");
				sas.q(CIDSAS.u());
				sas.q(NxO.R);
			}
			TextBuffer CL = new TextBuffer();
			I(CL);
			flag = CL.d() <= 0;
			if (!flag)
			{
				CL.p(Sgf.q(CL.m()));
				sas.y("Content-Location: ");
				sas.q(CL.u());
				sas.q(NxO.R);
			}


			TextBuffer CT = new TextBuffer();
			F(CT);
			flag = CT.d() <= 0;
			if (!flag)
			{
				sas.y("Content-Type: ");
				sas.q(CT.u());
				sas.q(NxO.R);
			}
		}

		/// <summary>
		/// Return true if encryption is enabled, false otherwise.
		/// </summary>
		public bool m()
		{
			bool flag = isCertificate;
			return flag;
		}

		/// <summary>
		/// If the passed in value is true enable encryption for the part, otherwise disable encryption for the part. </summary>
		/// <param name="flag"> </param>
		public void r(bool flag)
		{

			isCertificate = flag;
		}

		/// <summary>
		/// Set the part's hash algorithm to the passed in value. </summary>
		/// <param name="hashAlgorithm"> </param>
		public void L(string hashAlgorithm)
		{

			this.hashAlgorithm.p(hashAlgorithm);
		}

		/// <summary>
		/// Set the part's SwA content transform. </summary>
		/// <param name="s"> </param>
		public void k(string s)
		{
			swaContentTransform.p(s);
		}

		/// <summary>
		/// Return the part's SwA content transform. </summary>
		/// <returns> </returns>
		public string u()
		{
			string s = swaContentTransform.m();
			return s;
		}

		/// <summary>
		/// Set the Swa transform </summary>
		/// <param name="transformType"> </param>
		public void w(int transformType)
		{
			int i = transformType;
			// Any value other than 0 or 1 falls back to the content-signature transform.
			switch (i)
			{
				case 0:
					swaContentTransform.p("http://docs.oasis-open.org/wss/oasis-wss-SwAProfile-1.1#Attachment-Content-Signature-Transform");
					break;
				case 1:
					swaContentTransform.p("http://docs.oasis-open.org/wss/oasis-wss-SwAProfile-1.1#Attachment-Complete-Signature-Transform");
					break;
				default:
					swaContentTransform.p("http://docs.oasis-open.org/wss/oasis-wss-SwAProfile-1.1#Attachment-Content-Signature-Transform");
					break;
			}
		}

		/// <summary>
		/// Set the SwA complete tranform </summary>
		/// <param name="s"> </param>
		public void m(string s)
		{
			swaCompleteTransform.p(s);
		}

		/// <summary>
		/// Return the part's content stream, canonicalized if the Content-Type is text/xml or application/xml.
		/// </summary>
		public SfZ w(bool b, hNe hne, hBZ hbz, bool b0)
		{

			SfZ sfz = null;
			hNe oldHne = G();
			bool flag;
			if (b)
			{
				flag = a() == null || !valueStream.w();
				if (!flag)
				{
					DecodeAttachment();
				}
			}

			sfz = oldHne.o();
			oldHne.F();
			// Only text/xml and application/xml content is canonicalized, using exclusive C14N.
			// Any other type is returned as stored, after rewinding.
			flag = EO(contentType.m());
			if (flag)
			{
				hNY.E(sfz, hbz);
				string c14NAlg = hNY.F(hbz.n(), "", "http://www.w3.org/2001/10/xml-exc-c14n#", "");
				// When b0 is false the canonical bytes go into the caller's stream and the part
				// keeps its content. When it is true the canonical bytes are written back into the
				// part's own value stream.
				flag = !b0;
				if (flag)
				{
					oldHne.F();
					hne.t(hBA.dI(c14NAlg));
					hne.F();

					sfz = hne.o();
				}
				else
				{

					oldHne.t(hBA.dI(c14NAlg));
					oldHne.F();
					sfz = oldHne.o();

				}
			}

			SfZ sfz1 = sfz;
			return sfz1;

		}

		///Sets secVal to the hash of the part's content streem
		public bool o(TextBuffer secVal, bool b, TextBuffer magicVal, bool useExclusiveC14N)
		{
			// The part header must exist before w runs, because the stream it reads may be built
			// from it.
			if (b)
			{
				BuildPartHeader();
			}

			hNe data = new hNe(tempStorage.m(), "");
			hBZ bzipOutput = new hBZ();
			SfZ sfz = w(b, data, bzipOutput, useExclusiveC14N);
			System.Security.Cryptography.HashAlgorithm hash1 = null, hash2 = null;
			// A CryptographicException while creating the digests or hashing the header ends the
			// call with false, leaving secVal untouched; any exception while hashing the content
			// does the same below.
			try
			{
				hash1 = NTW.d(hashAlgorithm.m());
				// The second digest is made only when canonicalization produced output. It covers
				// that output and is written to magicVal, while the first covers the stream
				// returned by w.
				if (bzipOutput.E() > 0)
				{
					hash2 = NTW.d(hashAlgorithm.m());
				}

				// Under the complete-signature transform the part's MIME headers are hashed before
				// the content, so changing a header changes the hash. Under the content-only
				// transform they are left out.
				if (swaContentTransform.Rq("http://docs.oasis-open.org/wss/oasis-wss-SwAProfile-1.1#Attachment-Complete-Signature-Transform"))
				{
					TextBuffer fullHeader = new TextBuffer();
					a(fullHeader);
					byte[] headerBytes = fullHeader.u();
					hash1.TransformBlock(headerBytes, 0, headerBytes.Length, null, 0);
					hash1.TransformBlock(ComponentBase.I, 0, ComponentBase.I.Length, null, 0);
					if (hash2 != null)
					{
						hash2.TransformBlock(headerBytes, 0, headerBytes.Length, null, 0);
						hash2.TransformBlock(ComponentBase.I, 0, ComponentBase.I.Length, null, 0);
					}
				}
			}
			catch (System.Security.Cryptography.CryptographicException)
			{
				return false;
			}
			try
			{
				hash1.ComputeHash(sfz);
				if (hash2 != null)
				{
					hash2.ComputeHash(bzipOutput.s());
				}
			}
			catch (System.Exception)
			{
				return false;
			}
			secVal.X(NTW.s(hash1));

			if (hash2 != null && magicVal != null)
			{
				magicVal.X(NTW.s(hash2));
			}

			return true;
		}

		public void t(SYA smime)
		{
			this.contentType.p(smime.c());
			contentId.p(smime.k());
			this.contentDisposition.p(smime.H());
			// Only Content-Location and Description are taken from the attribute list, matched
			// case-sensitively. When a name repeats, the last one wins.
			int i = 0;
			while (i < smime.o().Count)
			{
				SeY attr = (SeY)smime.o()[i];
				bool flag = !attr.I().Equals("Content-Location");
				if (!flag)
				{
					contentLocation.p(attr.V());
				}
				else
				{
					flag = !attr.I().Equals("Content-Description");
					if (!flag)
					{
						this.contentDescription.p(attr.V());
					}
				}
				i++;
			}
			this.contentTransferEncoding.p(smime.L());
			this.encodingType = smime.I();
			this.attachmentName.p(smime.F());
			this.attachmentFilename.p(smime.BD());
		}

		public void Ey(TextBuffer s)
		{
			s.Rz(contentTransferEncoding);
		}

		/// <summary>
		/// Return the part's value stream
		/// @since 5.27.8 
		/// </summary>
		/// <returns> </returns>
		public hNe G()
		{
			hNe hne;
			// The value stream is created on first access, so this never returns null.
			bool flag = !(valueStream == null);
			if (!flag)
			{
				this.valueStream = new hNe(this.tempStorage.m(), "");
			}

			hne = valueStream;
			return hne;
		}

		private void DecodeAttachment()
		{
			hBZ l = new hBZ();
			hNY.E(a(), l);
			valueStream.t(l.s());
		}

		/// <summary>
		/// Return the part's decrypted stream
		/// @since 5.27.8 
		/// </summary>
		/// <returns> </returns>
		private hNe GetDecryptedStream()
		{
			hNe hne;
			bool f = !(this.decryptedStream == null);
			if (!f)
			{
				this.decryptedStream = new hNe(this.tempStorage.m(), "");
			}

			hne = this.decryptedStream;
			return hne;
		}

		private void EncodeContent()
		{
			SfZ inputStream1 = null;
			hNe hne = GetDecryptedStream();
			bool flag1 = hne.w();
			if (!flag1)
			{
				hne.F();
				inputStream1 = hne.o();
			}

			// When there is no decrypted content, the value stream is used, after any attachment
			// data has been decoded into it.
			flag1 = !(inputStream1 == null);
			if (!flag1)
			{
				flag1 = a() == null || !G().w();
				if (!flag1)
				{
					DecodeAttachment();
				}

				valueStream.F();
				inputStream1 = valueStream.o();
			}

			// The encoded stream is taken for writing before the copy. Its previous content is
			// replaced by the output of this pass.
			SfZ inputStream2 = encodedStream.s();
			encodedStream.L();
			SvP i = new SvP(null, new object());
			i.s(inputStream1);
			i.o(inputStream2);

			// Type 2 goes through the SvP coder; every other type is copied unchanged in 4096-byte
			// chunks until the read returns 0.
			switch (this.encodingType)
			{
				case 2:
					i.X(1);
					i.I();
					break;
				default:

					byte[] abyte0 = new byte[4096];
					int j;
					while ((j = inputStream1.TZ(abyte0)) > 0)
					{
						inputStream2.SU(abyte0, 0, j);
					}

					break;
			}
		}

		/// <summary>
		/// Reencode after decrypting.
		/// </summary>
		public void H()
		{
			encodedStream.F();
			SfZ inputStream1 = encodedStream.o();
			SfZ inputStream2 = G().s();
			// Re-encoding overwrites the value stream with the output decoded from encodedStream.
			// The encoding type must therefore match the one used when encoding.
			valueStream.L();
			SvP j = new SvP(null, new object());
			j.s(inputStream1);
			j.o(inputStream2);

			switch (this.encodingType)
			{
				case 2:
					j.X(1);
					j.s();
					break;
				default:

					byte[] abyte0 = new byte[4096];
					int i;
					while ((i = inputStream1.TZ(abyte0)) > 0)
					{
						inputStream2.SU(abyte0, 0, i);
					}

					break;
			}
		}

		private void BuildContentDisposition()
		{

			// The disposition is rewritten only when a name or filename is set, and then it
			// replaces any stored value. For example, name a.txt gives: attachment; name="a.txt".
			if (attachmentName.d() > 0 || this.attachmentFilename.d() > 0)
			{
				contentDisposition.p("attachment");
				if (attachmentName.d() > 0)
				{
					// quoteNames selects between quoted and unquoted values. Unquoted values are
					// written exactly as stored.
					if (quoteNames)
					{
						contentDisposition.y("; name=\"" + attachmentName.m() + "\"");
					}
					else
					{
						contentDisposition.y("; name=" + attachmentName.m());
					}
				}
				if (this.attachmentFilename.d() > 0)
				{
					if (quoteNames)
					{
						contentDisposition.y("; filename=\"" + this.attachmentFilename.m() + "\"");
					}
					else
					{
						contentDisposition.y("; filename=" + this.attachmentFilename.m());
					}
				}
			}
		}

		private void BuildPartHeader()
		{
			// The header is built only once, while headerBuffer is still empty. Later calls reuse
			// the buffer until it is cleared.
			bool flag = !(this.headerBuffer.d() == 0);
			if (!flag)
			{
				BuildContentDisposition();
				a(this.headerBuffer);
				headerBuffer.q(hBA.dI("Content-Transfer-Encoding: "));
				int i = this.encodingType;
				// Encoding type 2 is declared as base64; every other value, including the default
				// -1, is declared as binary.
				switch (i)
				{
					case 2:
						this.headerBuffer.q(hBA.dI("base64"));
						break;
					default:
						this.headerBuffer.q(hBA.dI("binary"));
						break;
				}
				// The second terminator ends the header block, so the body starts after an empty
				// line.
				this.headerBuffer.q(NxO.R);
				this.headerBuffer.q(NxO.R);
			}
		}

		/// <summary>
		/// Return the part's post transfer encoding stream.  If the optional boolean arg is true we perform the post transfer encoding. </summary>
		/// <param name="shouldTransferEncode"> </param>
		private hNe GetEncodedStream(bool shouldTransferEncode)
		{
			hNe hne;
			bool flag = !(encodedStream == null);
			if (!flag)
			{
				this.encodedStream = new hNe(this.tempStorage.m(), "");
			}

			flag = !shouldTransferEncode || !encodedStream.w();
			if (!flag)
			{
				EncodeContent();
			}

			hne = encodedStream;
			return hne;
		}

		public void o(hZQ hzq, string str, TextBuffer sas)
		{

			// Any earlier decrypted stream is released first. The current value stream then
			// becomes the decrypted source, so valueStream must be set before this call.
			if (decryptedStream != null)
			{
				decryptedStream.a();
			}

			decryptedStream = valueStream;
			decryptedStream.F();
			hNe hne = new hNe(tempStorage.m(), "");
			try
			{
				hNY.a(decryptedStream.o(), hne.s(), str, hzq);
			}
			catch (System.Exception e)
			{
				hne.a();
				throw new ComponentException(e);
			}
			// Under the Attachment-Complete transform the decrypted bytes hold their own MIME
			// headers, which are parsed into this part. If they are missing or cannot be parsed,
			// error 1224 is raised.
			bool flag = !swaCompleteTransform.Rq("http://docs.oasis-open.org/wss/oasis-wss-SwAProfile-1.1#Attachment-Complete");
			if (!flag)
			{
				hne.F();
				try
				{
					SvC svCSmimeUtils = new SvC(hne.o(), NxO.Y);
					svCSmimeUtils.o(false);
					svCSmimeUtils.w(NxO.Y);
					byte[] receivedPartHeader = svCSmimeUtils.a();
					hBx flags = new hBx(false);
					flag = receivedPartHeader == null || !hNY.L(this, receivedPartHeader, flags);
					if (flag)
					{
						throw new ComponentException(1224, "Cannot parse the decrypted attachment heaaders.");
					}
					try
					{
						// encodedStream is swapped out for a fresh stream while hNv.F runs, so
						// that its output becomes the new value stream. The previous encoded
						// stream is restored afterwards.
						hNe oldHne = encodedStream;
						encodedStream = new hNe(tempStorage.m(), "");
						hNv.F(this, svCSmimeUtils, sas);
						this.valueStream = encodedStream;
						encodedStream = oldHne;
					}
					catch (System.IO.IOException)
					{
						throw new ComponentException(1224, "Cannot parse the decrypted attachment content.");
					}
				}
				finally
				{
					hne.a();
				}
			}
			else
			{
				// Without the complete transform the decrypted bytes are used directly as the new
				// content.
				this.valueStream = hne;
			}
		}

		public void EJ(bool b)
		{
			runCleanup = b;
		}

		/// <summary>
		/// Return the part attachment stream.
		/// </summary>
		public SfZ a()
		{
			SfZ attachStream = this.attachmentStream;
			return attachStream;
		}

		/// <summary>
		/// Create a value stream for this MimePart from the passed in stream
		/// @since 5.27.8 </summary>
		/// <param name="stream"> </param>
		public void EG(hBZ stream)
		{

			G().q(stream);
		}

		/// <summary>
		/// Remove the part's stream file from disk.
		/// </summary>
		public void Km()
		{
			// Nothing is removed unless temp files are in use. IO errors during removal are
			// ignored, and the reference is always cleared so removal is not retried.
			bool flag = useTempFile;
			if (!flag)
			{
				return;
			}
			flag = this.attachmentStream == null;
			if (!flag)
			{
				try
				{
					this.attachmentStream.Tx();
				}
				catch (System.IO.IOException)
				{
				}
				this.attachmentStream = null;
			}
		}

		public override string ToString()
		{

			string s = contentId.m() + ":" + this.contentType.m();
			return s;
		}

		/// <summary>
		/// Do some clearn up with the part.
		/// </summary>
		public void Ku()
		{

			// The value, decrypted and encoded streams are released before the attachment file is
			// removed.
			bool flag = valueStream == null;
			if (!flag)
			{
				this.valueStream.a();
			}
			flag = decryptedStream == null;
			if (!flag)
			{
				this.decryptedStream.a();
			}
			flag = this.encodedStream == null;
			if (!flag)
			{
				this.encodedStream.a();
			}
			Km();
		}

		/// <summary>
		/// Return the part's name as read from the MIME header.
		/// @since 2014/12/21
		/// </summary>
		public void EI(TextBuffer name)
		{
			name.Rz(attachmentName);
		}

		/// <summary>
		/// Return the part's filename as read from the MIME header.
		/// @since 2014/12/21
		/// </summary>
		public void EH(TextBuffer name)
		{
			name.Rz(this.attachmentFilename);
		}

		public static bool EO(string s)
		{
			// The check is done by hBA.dH on the whole value, so a Content-Type carrying
			// parameters is compared as written.
			bool flag = hBA.dH(s, "text/xml") || hBA.dH(s, "application/xml");
			return flag;
		}
	}
}
