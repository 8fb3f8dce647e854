/*
 * Wraps a CertificateEngine behind a component API. The constructor creates the engine and pushes
 * in starting values, and every later member forwards to the engine or to the certificate object
 * returned by its GetCertificate. Setters and actions catch AuthMechanismException and rethrow it
 * wrapped in RecordWrapException, while plain getters let engine errors pass through unchanged.
 * Integer codes for the authentication version and the store type are translated to and from
 * upper-case names by paired switch tables. Events raised through NotifyEvent reach the optional
 * listener given at construction, and Dispose releases the engine.
 */
using System;

namespace HubSpotConnector
{
	
	internal class CertificateWrapper : CertificateComponent, IDisposable
	{
		/// <summary>
		/// Chains to the three-argument constructor with no listener and no owner, so the engine's
		/// owner becomes the wrapper itself.
		/// </summary>
		public CertificateWrapper(): this((CertificateListener)null)
		{
		}
		
		/// <summary>
		/// Passes a null owner on, which the main constructor replaces with this wrapper.
		/// </summary>
		public CertificateWrapper(CertificateListener listener): this(listener, (object)null)
		{
		}
		
		/// <summary>
		/// Created once in the constructor and set back to null by Dispose; the forwarding members
		/// below read it without a null check.
		/// </summary>
		private CertificateEngine engine = null;
		
		/// <summary>
		/// May be null, in which case NotifyEvent drops events instead of raising them.
		/// </summary>
		private CertificateListener listener = null;
		
		public CertificateWrapper(CertificateListener listener, object owner)
		{
			this.listener = listener;
			try
			{
				// A null owner is replaced by the wrapper itself, so the engine is always handed a
				// non-null owner object.
				engine = new CertificateEngine(this, owner == null? this : owner);
				// Starting values go in only after the engine exists. An AuthMechanismException
				// from the engine constructor or any of these setters is absorbed by the empty
				// catch below, so the wrapper is still constructed, keeping whatever settings were
				// applied before the failure.
				engine.SetKeyData(new byte[0]);
				engine.SetAuthVersion(1);
				engine.SetPassword("");
				engine.SetLogFile("");
			}
			catch (AuthMechanismException)
			{
			}
		}
		
		public void Dispose()
		{
			// Clearing engine after disposing it makes a second Dispose call a no-op instead of
			// disposing the engine twice.
			bool isDisposed = engine == null;
			if (!isDisposed)
			{
				engine.Dispose();
				engine = null;
			}
		}
		
		/// <summary>
		/// Plain getters like this one have no try block, so an engine error reaches the caller as
		/// its own exception type rather than as RecordWrapException.
		/// </summary>
		public virtual byte[] GetPublicData()
		{
			byte[] result = engine.GetPublicData();
			return result;
		}
		
		public virtual byte[] GetPrivateData()
		{
			byte[] result = engine.GetPrivateData();
			return result;
		}
		
		/// <summary>
		/// The array goes to the engine as is; unlike the certificate loaders below, this method
		/// makes no copy of its own.
		/// </summary>
		public virtual void SetKeyData(byte[] data)
		{
			try
			{
				engine.SetKeyData(data);
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		/// <summary>
		/// Only the part of data selected by offset and length, as produced by
		/// BinaryConverter.CopyRange, reaches the engine.
		/// </summary>
		public virtual void SetKeyDataRange(byte[] data, int offset, int length)
		{
			try
			{
				engine.SetKeyData(BinaryConverter.CopyRange(data, offset, length));
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual void SetKeyDataString(string text)
		{
			try
			{
				// The text is turned into bytes with the engine's text encoding, read at call
				// time, so the same string can give different key bytes if that encoding changes
				// between calls.
				engine.SetKeyData(TextCipher.ToBytes(text, engine.GetTextEncoding()));
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual byte[] GetCertificateBytes()
		{
			byte[] result = engine.GetCertificateBytes();
			return result;
		}
		
		public virtual int GetAuthVersion()
		{
			int result = engine.GetAuthVersion();
			return result;
		}
		
		/// <summary>
		/// Maps the engine's numeric version to a name: 1 gives NTLMV_1 and 2 gives NTLMV_2. Any
		/// other value raises AuthMechanismException inside the try, and the catch turns it into
		/// RecordWrapException; if the engine reported 3, the caller would get RecordWrapException
		/// around "The Enum value '3' is invalid."
		/// </summary>
		public virtual string GetAuthVersionName()
		{
			try
			{
				int authVersion = this.GetAuthVersion();
				switch (authVersion)
				{
					case 1: 
						return "NTLMV_1";

					case 2: 
						return "NTLMV_2";

					default: 
						throw new AuthMechanismException("The Enum value '" + authVersion + "' is invalid.");
				}
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual void SetAuthVersion(int value)
		{
			try
			{
				engine.SetAuthVersion(value);
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		/// <summary>
		/// Inverse of GetAuthVersionName. Matching is case-insensitive through ToUpper, so
		/// "ntlmv_2" selects version 2. A null name and an unknown name both end as
		/// RecordWrapException.
		/// </summary>
		public virtual void SetAuthVersionName(string value)
		{
			try
			{
				bool isNotNull = !(value == null);
				if (!isNotNull)
				{
					throw new AuthMechanismException("The Enum string value can't be null.");
				}
				string upperValue = value.ToUpper();
				if (upperValue != null)
				{
					switch (upperValue)
					{
						case "NTLMV_1": 
						{
							this.SetAuthVersion(1);
							return;
						}

						case "NTLMV_2": 
						{
							this.SetAuthVersion(2);
							return;
						}
					}
				}
				// Reached only when neither case returned, meaning the upper-cased name matched
				// neither entry.
				throw new AuthMechanismException("The Enum string value '" + value + "' is invalid.");
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual string GetPassword()
		{
			string result = engine.GetPassword();
			return result;
		}
		
		public virtual void SetPassword(string value)
		{
			try
			{
				engine.SetPassword(value);
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		/// <summary>
		/// Replaces the engine's certificate with a default-constructed CertificateData rather than
		/// with null.
		/// </summary>
		public virtual void ResetCertificate()
		{
			try
			{
				engine.SetCertificate(new CertificateData());
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual void LoadCertificate(string encoded)
		{
			try
			{
				engine.SetCertificate(new CertificateData(encoded));
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		/// <summary>
		/// The array is cloned first, so later edits to the caller's buffer cannot change the
		/// certificate data; a null array is passed on as null.
		/// </summary>
		public virtual void LoadCertificateBytes(byte[] encoded)
		{
			try
			{
				engine.SetCertificate(new CertificateData((encoded != null)? (byte[])encoded.Clone() : null));
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		/// <summary>
		/// The Create variants differ only in whether the store and the certificate arrive as
		/// strings or as byte arrays. Each byte array is cloned as in LoadCertificateBytes, and the
		/// new CertificateData replaces the engine's current certificate.
		/// </summary>
		public virtual void CreateCertificate(int storeType, string store, string storePassword, string subject)
		{
			try
			{
				engine.SetCertificate(new CertificateData(storeType, store, storePassword, subject));
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual void CreateCertificateWithKey(int storeType, string store, string storePassword, string subject, string key)
		{
			try
			{
				engine.SetCertificate(new CertificateData(storeType, store, storePassword, subject, key));
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual void CreateCertificateFromBytes(int storeType, string store, string storePassword, byte[] encoded)
		{
			try
			{
				engine.SetCertificate(new CertificateData(storeType, store, storePassword, (encoded != null)? (byte[])encoded.Clone() : null));
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual void CreateCertificateFromKeyBytes(int storeType, byte[] store, string storePassword, string subject)
		{
			try
			{
				engine.SetCertificate(new CertificateData(storeType, (store != null)? (byte[])store.Clone() : null, storePassword, subject));
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual void CreateCertificateWithKeyBytes(int storeType, byte[] store, string storePassword, string subject, string key)
		{
			try
			{
				engine.SetCertificate(new CertificateData(storeType, (store != null)? (byte[])store.Clone() : null, storePassword, subject, key));
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual void CreateCertificateFromAllBytes(int storeType, byte[] store, string storePassword, byte[] encoded)
		{
			try
			{
				engine.SetCertificate(new CertificateData(storeType, (store != null)? (byte[])store.Clone() : null, storePassword, (encoded != null)? (byte[])encoded.Clone() : null));
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		/// <summary>
		/// True when the engine holds no certificate object. The accessors below call
		/// engine.GetCertificate() without a null check, so callers should confirm that a
		/// certificate is present first.
		/// </summary>
		public virtual bool IsCertificateEmpty()
		{
			try
			{
				return engine.GetCertificate() == null;
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		/// <summary>
		/// Each accessor re-reads the current certificate from the engine on every call, so its
		/// values follow whichever certificate was set most recently. Exceptions from these
		/// accessors are not wrapped.
		/// </summary>
		public virtual string GetSubjectCommonName()
		{
			string result = engine.GetCertificate().GetSubjectCommonName();
			return result;
		}
		
		public virtual string GetSubjectOrganization()
		{
			string result = engine.GetCertificate().GetSubjectOrganization();
			return result;
		}
		
		public virtual string GetSubjectOrgUnit()
		{
			string result = engine.GetCertificate().GetSubjectOrgUnit();
			return result;
		}
		
		public virtual string GetSubjectLocality()
		{
			string result = engine.GetCertificate().GetSubjectLocality();
			return result;
		}
		
		public virtual string GetSubjectState()
		{
			string result = engine.GetCertificate().GetSubjectState();
			return result;
		}
		
		public virtual string GetSubjectCountry()
		{
			string result = engine.GetCertificate().GetSubjectCountry();
			return result;
		}
		
		public virtual string GetIssuerCommonName()
		{
			string result = engine.GetCertificate().GetIssuerCommonName();
			return result;
		}
		
		public virtual string GetIssuerOrganization()
		{
			string result = engine.GetCertificate().GetIssuerOrganization();
			return result;
		}
		
		public virtual bool HasPrivateKey()
		{
			bool result = engine.GetCertificate().HasPrivateKey();
			return result;
		}
		
		public virtual string GetSerialNumber()
		{
			string result = engine.GetCertificate().GetSerialNumber();
			return result;
		}
		
		public virtual string GetThumbprint()
		{
			string result = engine.GetCertificate().GetThumbprint();
			return result;
		}
		
		public virtual string GetKeyAlgorithm()
		{
			string result = engine.GetCertificate().GetKeyAlgorithm();
			return result;
		}
		
		public virtual int GetKeyLength()
		{
			int result = engine.GetCertificate().GetKeyLength();
			return result;
		}
		
		public virtual string GetSignatureAlgorithm()
		{
			string result = engine.GetCertificate().GetSignatureAlgorithm();
			return result;
		}
		
		public virtual string GetIssuerCountry()
		{
			string result = engine.GetCertificate().GetIssuerCountry();
			return result;
		}
		
		public virtual byte[] GetRawCertificate()
		{
			byte[] result = engine.GetCertificate().GetRawCertificate();
			return result;
		}
		
		/// <summary>
		/// Changes the raw bytes of the current certificate object in place instead of replacing
		/// the certificate, and clones the input first.
		/// </summary>
		public virtual void SetRawCertificate(byte[] data)
		{
			try
			{
				engine.GetCertificate().SetRawCertificate((data != null)? (byte[])data.Clone() : null);
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual void SetRawCertificateRange(byte[] data, int offset, int length)
		{
			try
			{
				engine.GetCertificate().SetRawCertificate(BinaryConverter.CopyRange(data, offset, length));
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		/// <summary>
		/// The bytes come from BinaryConverter.FromString, unlike SetKeyDataString, which encodes
		/// text with the engine's text encoding.
		/// </summary>
		public virtual void SetRawCertificateString(string text)
		{
			try
			{
				engine.GetCertificate().SetRawCertificate(BinaryConverter.FromString(text));
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual string GetAlias()
		{
			string result = engine.GetCertificate().GetAlias();
			return result;
		}
		
		public virtual void SetAlias(string value)
		{
			try
			{
				engine.GetCertificate().SetAlias(value);
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual int GetStoreType()
		{
			int result = engine.GetCertificate().GetStoreType();
			return result;
		}
		
		/// <summary>
		/// Store codes run from 0 through 23, then jump to 99 for AUTO; any other code, such as 24,
		/// becomes RecordWrapException. This table and the one in SetStoreTypeName must list the
		/// same pairs, or names will not round-trip.
		/// </summary>
		public virtual string GetStoreTypeName()
		{
			try
			{
				int storeType = GetStoreType();
				switch (storeType)
				{
					case 0: 
						return "USER";

					case 1: 
						return "MACHINE";

					case 2: 
						return "PFXFILE";

					case 3: 
						return "PFXBLOB";

					case 4: 
						return "JKSFILE";

					case 5: 
						return "JKSBLOB";

					case 6: 
						return "PEMKEY_FILE";

					case 7: 
						return "PEMKEY_BLOB";

					case 8: 
						return "PUBLIC_KEY_FILE";

					case 9: 
						return "PUBLIC_KEY_BLOB";

					case 10: 
						return "SSHPUBLIC_KEY_BLOB";

					case 11: 
						return "P7BFILE";

					case 12: 
						return "P7BBLOB";

					case 13: 
						return "SSHPUBLIC_KEY_FILE";

					case 14: 
						return "PPKFILE";

					case 15: 
						return "PPKBLOB";

					case 16: 
						return "XMLFILE";

					case 17: 
						return "XMLBLOB";

					case 18: 
						return "JWKFILE";

					case 19: 
						return "JWKBLOB";

					case 20: 
						return "SECURITY_KEY";

					case 21: 
						return "BCFKSFILE";

					case 22: 
						return "BCFKSBLOB";

					case 23: 
						return "PKCS11";

					case 99: 
						return "AUTO";

					default: 
						throw new AuthMechanismException("The Enum value '" + storeType + "' is invalid.");
				}
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual void SetStoreType(int value)
		{
			try
			{
				engine.GetCertificate().SetStoreType(value);
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		/// <summary>
		/// Case-insensitive reverse of GetStoreTypeName: "pfxfile" upper-cases to PFXFILE and
		/// stores code 2. Null and unmatched names throw AuthMechanismException, which the catch
		/// wraps.
		/// </summary>
		public virtual void SetStoreTypeName(string value)
		{
			try
			{
				bool isNotNull = !(value == null);
				if (!isNotNull)
				{
					throw new AuthMechanismException("The Enum string value can't be null.");
				}
				switch (value.ToUpper())
				{
					case "USER": 
						SetStoreType(0);
						break;

					case "MACHINE": 
						SetStoreType(1);
						break;

					case "PFXFILE": 
						SetStoreType(2);
						break;

					case "PFXBLOB": 
						SetStoreType(3);
						break;

					case "JKSFILE": 
						SetStoreType(4);
						break;

					case "JKSBLOB": 
						SetStoreType(5);
						break;

					case "PEMKEY_FILE": 
						SetStoreType(6);
						break;

					case "PEMKEY_BLOB": 
						SetStoreType(7);
						break;

					case "PUBLIC_KEY_FILE": 
						SetStoreType(8);
						break;

					case "PUBLIC_KEY_BLOB": 
						SetStoreType(9);
						break;

					case "SSHPUBLIC_KEY_BLOB": 
						SetStoreType(10);
						break;

					case "P7BFILE": 
						SetStoreType(11);
						break;

					case "P7BBLOB": 
						SetStoreType(12);
						break;

					case "SSHPUBLIC_KEY_FILE": 
						SetStoreType(13);
						break;

					case "PPKFILE": 
						SetStoreType(14);
						break;

					case "PPKBLOB": 
						SetStoreType(15);
						break;

					case "XMLFILE": 
						SetStoreType(16);
						break;

					case "XMLBLOB": 
						SetStoreType(17);
						break;

					case "JWKFILE": 
						SetStoreType(18);
						break;

					case "JWKBLOB": 
						SetStoreType(19);
						break;

					case "SECURITY_KEY": 
						SetStoreType(20);
						break;

					case "BCFKSFILE": 
						SetStoreType(21);
						break;

					case "BCFKSBLOB": 
						SetStoreType(22);
						break;

					case "PKCS11": 
						SetStoreType(23);
						break;

					case "AUTO": 
						SetStoreType(99);
						break;

					default: 
						throw new AuthMechanismException("The Enum string value '" + value + "' is invalid.");
				}
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual string GetStoreLocation()
		{
			string result = engine.GetCertificate().GetStoreLocation();
			return result;
		}
		
		public virtual string GetStorePassword()
		{
			string result = engine.GetCertificate().GetStorePassword();
			return result;
		}
		
		public virtual string GetStoreAlias()
		{
			string result = engine.GetCertificate().GetStoreAlias();
			return result;
		}
		
		public virtual string GetStoreKeyPassword()
		{
			string result = engine.GetCertificate().GetStoreKeyPassword();
			return result;
		}
		
		public virtual string GetStoreSubject()
		{
			string result = engine.GetCertificate().GetStoreSubject();
			return result;
		}
		
		public virtual int GetStoreCount()
		{
			int result = engine.GetCertificate().GetStoreCount();
			return result;
		}
		
		public virtual string GetStoreFingerprint()
		{
			string result = engine.GetCertificate().GetStoreFingerprint();
			return result;
		}
		
		public virtual string GetStoreCertificateName()
		{
			string result = engine.GetCertificate().GetStoreCertificateName();
			return result;
		}
		
		/// <summary>
		/// Acts on the current certificate, so a certificate must already be set in the engine.
		/// </summary>
		public virtual void SetStoreFile(string path)
		{
			try
			{
				engine.GetCertificate().SetStoreFile(path);
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual byte[] GetStoreBytes()
		{
			byte[] result = engine.GetCertificate().GetStoreBytes();
			return result;
		}
		
		public virtual void SetStoreBytes(byte[] data)
		{
			try
			{
				// Cloned like the other array inputs. The Range and String variants below build
				// their arrays through BinaryConverter instead.
				engine.GetCertificate().SetStoreBytes((data != null)? (byte[])data.Clone() : null);
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual void SetStoreBytesRange(byte[] data, int offset, int length)
		{
			try
			{
				engine.GetCertificate().SetStoreBytes(BinaryConverter.CopyRange(data, offset, length));
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual void SetStoreBytesString(string text)
		{
			try
			{
				engine.GetCertificate().SetStoreBytes(BinaryConverter.FromString(text));
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual string GetErrorMessage()
		{
			string result = engine.GetErrorMessage();
			return result;
		}
		
		public virtual void SetLogFile(string path)
		{
			try
			{
				engine.SetLogFile(path);
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual string TransformString(string text)
		{
			try
			{
				return engine.TransformString(text);
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual void ResetEngine()
		{
			try
			{
				engine.ResetEngine();
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual void ClearStore()
		{
			try
			{
				engine.ClearStore();
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		public virtual void FlushStore()
		{
			try
			{
				engine.FlushStore();
			}
			catch (AuthMechanismException ex)
			{
				throw new RecordWrapException(ex);
			}
		}
		
		/// <summary>
		/// Forwards engine events to the listener when one was supplied. With no listener the event
		/// is dropped and no exception is raised.
		/// </summary>
		public virtual void NotifyEvent(int code, string message)
		{
			bool hasNoListener = listener == null;
			if (!hasNoListener)
			{
				listener.OnEvent(code, message);
			}
		}
	}
}
