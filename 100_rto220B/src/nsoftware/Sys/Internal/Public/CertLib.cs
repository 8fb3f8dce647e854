/*
 * Gives the rest of the library static entry points that each pass their arguments to a single
 * static member of a rto220B type and return that member's result. Behaviour, errors and ownership
 * of returned IntPtr handles therefore all come from the callee. The few additions made here are
 * default values chosen by shorter overloads, an array length, and a local that one NTLM overload
 * discards. None of the static classes holds state. CAPIBlob keeps one rto220B.JSd instance per
 * object, and CSystemException builds its message from the same rto220B.JnS members that NSSystem
 * uses for error text.
 */
using System;
using Microsoft.Win32;
using System.Drawing.Design;
using System.Collections;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Marshal = System.Runtime.InteropServices.Marshal;

namespace nsoftware.Sys.Internal.Public {
    /// <summary>
    /// EditorBrowsable(Never) only hides the type from IntelliSense in referencing projects; it has
    /// no effect on access, which the internal modifier already limits to this assembly.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal sealed class CertLib {
		/// <summary>
		/// The incoming credentials handle is passed by value, so a new SecHandle can only reach
		/// the caller through the return value.
		/// </summary>
		public static SecHandle AcquireCredentials( int enabledProtocols, bool clientMode, bool authenticateClients, bool useDefaultCredentials, int cipherStrength, string enabledCipherSuites, string provider, IntPtr certificate, SecHandle credentials ) { return rto220B.JaO.M( enabledProtocols, clientMode, authenticateClients, useDefaultCredentials, cipherStrength, enabledCipherSuites, provider, certificate, credentials ); }
		public static void AddCertificateToStore( IntPtr hCertStore, IntPtr cert, int flags ) { rto220B.JaO.R( hCertStore, cert, flags ); }
		/// <summary>
		/// The cert argument is passed by reference, so the callee can write the pointer of the
		/// added certificate into the caller's variable.
		/// </summary>
		public static void AddEncodedCertToStore( IntPtr hCertStore, byte [] certBuff, int flags, ref IntPtr cert ) { rto220B.JaO.m( hCertStore, certBuff, flags, ref cert ); }
		public static void DeleteCertificatesFromStore( IntPtr hCertStore ) { rto220B.JaO.BI( hCertStore ); }
		/// <summary>
		/// Same as the four-argument overload with preferPrivateKey set to false.
		/// </summary>
		public static IntPtr FindCert( IntPtr hCertStore, string subject, byte [] encoded ) { return rto220B.JaO.g( hCertStore, subject, encoded, false ); }
		public static IntPtr FindCert( IntPtr hCertStore, string subject, byte [] encoded, bool preferPrivateKey ) { return rto220B.JaO.g( hCertStore, subject, encoded, preferPrivateKey ); }
		/// <summary>
		/// Forwards to JaO.a, the same member name GetEffectiveDate uses; C# picks the target by
		/// parameter list, here (IntPtr, byte[]) against (IntPtr).
		/// </summary>
		public static IntPtr FindCertThumbprint( IntPtr hCertStore, byte [] thumbprint ) { return rto220B.JaO.a( hCertStore, thumbprint ); }
		public static IntPtr FindCertIssuer( IntPtr hCertStore, string issuer, string serialNumber ) { return rto220B.JaO.b( hCertStore, issuer, serialNumber ); }
		public static System.Collections.ArrayList GetChainSubjects( IntPtr storeCertificate ) { return rto220B.JaO.IK( storeCertificate ); }
		public static byte [] GetDEREncoded( IntPtr cert ) { return rto220B.JaO.Ie( cert ); }
		public static string GetEffectiveDate( IntPtr cert ) { return rto220B.JaO.a( cert ); }
		public static string GetExpirationDate( IntPtr cert ) { return rto220B.JaO.z( cert ); }
		/// <summary>
		/// GetExtensionCount takes the certificate, while the OID, value and critical getters below
		/// take an extension pointer as produced by GetNextExtension.
		/// </summary>
		public static int GetExtensionCount( IntPtr cert ) { return rto220B.JaO.IR( cert ); }
		public static string GetExtensionOid( IntPtr extension ) { return rto220B.JaO.IV( extension ); }
		public static byte [] GetExtensionValue( IntPtr extension ) { return rto220B.JaO.Ia( extension ); }
		public static bool GetExtensionCritical( IntPtr extension ) { return rto220B.JaO.Iz( extension ); }
		public static string GetIssuer( IntPtr cert ) { return rto220B.JaO.R( cert ); }
		public static byte [] GetIssuerAsn( IntPtr cert ) { return rto220B.JaO.V( cert ); }
		/// <summary>
		/// Takes both the certificate and the current extension pointer and returns another IntPtr,
		/// so a caller can step through extensions by feeding each result back in.
		/// </summary>
		public static IntPtr GetNextExtension( IntPtr cert, IntPtr extension ) { return rto220B.JaO.d( cert, extension ); }
		/// <summary>
		/// GetParamBuff and GetPublicKeyBlob take the CERT_PUBLIC_KEY_INFO value that
		/// GetSubjectPublicKeyInfo returns, not a certificate pointer.
		/// </summary>
		public static byte [] GetParamBuff( CERT_PUBLIC_KEY_INFO spki ) { return rto220B.JaO.Ij( spki ); }
		public static string GetPrivateKeyContainer( IntPtr storeCertificate ) { return rto220B.JaO.Be( storeCertificate ); }
		public static int GetPublicKeyLength( IntPtr cert ) { return rto220B.JaO.C( cert ); }
		public static string GetPublicKeyAlgorithm( IntPtr cert ) { return rto220B.JaO.Q( cert ); }
		public static byte [] GetPublicKeyBlob( CERT_PUBLIC_KEY_INFO spki ) { return rto220B.JaO.Id( spki ); }
		public static string GetSignatureAlgorithm( IntPtr cert ) { return rto220B.JaO.e( cert ); }
		public static string GetSerialNumber( IntPtr cert ) { return rto220B.JaO.K( cert ); }
		public static string GetSubject( IntPtr cert ) { return rto220B.JaO.d( cert ); }
		public static byte [] GetSubjectAsn( IntPtr cert ) { return rto220B.JaO.j( cert ); }
		public static CERT_PUBLIC_KEY_INFO GetSubjectPublicKeyInfo( IntPtr cert ) { return rto220B.JaO.IQ( cert ); }
		public static string GetVersion( IntPtr cert ) { return rto220B.JaO.S( cert ); }
		/// <summary>
		/// Four OpenPFXStore overloads map to three different JaO members: bool persistPFXKey goes
		/// to f, uint import flags go to C, and a CRYPT_BLOB goes to j.
		/// </summary>
		public static IntPtr OpenPFXStore( byte [] pfxStore, string password, bool persistPFXKey ) { return rto220B.JaO.f( pfxStore, password, persistPFXKey ); }
		public static IntPtr OpenPFXStore( byte [] pfxStore, string password, uint pfxImportFlags) { return rto220B.JaO.C( pfxStore, password, pfxImportFlags ); }
		public static IntPtr OpenPFXStore( CRYPT_BLOB pfxBlob, string password ) { return rto220B.JaO.j( pfxBlob, password ); }
		/// <summary>
		/// Equivalent to calling the bool overload with persistPFXKey set to true.
		/// </summary>
		public static IntPtr OpenPFXStore( byte [] pfxBlob, string password ) { return rto220B.JaO.f( pfxBlob, password, true ); }
		public static IntPtr OpenP7BCertStore( byte [] store ) { return rto220B.JaO.Bp( store ); }
		public static string TransAlg( string lpszAlgOid ) { return rto220B.JaO.BK( lpszAlgOid ); }
		public static string GetFriendlyName( IntPtr cert ) { return rto220B.JaO.BB( cert ); }
		/// <summary>
		/// Returns a bool, and the numeric id comes back only through the ref cipherID argument.
		/// </summary>
		public static bool TransCipherName( string cipherSuiteName, ref uint cipherID ) { return rto220B.JaO.S( cipherSuiteName, ref cipherID ); }

		/// <summary>
		/// pbData.Length is read here before forwarding, so a null pbData throws
		/// NullReferenceException in this method, and the whole array is always passed as the key
		/// data.
		/// </summary>
		public static void CngImportKey(string keyName, byte[] pbData, uint dwFlags, int keyType) { rto220B.JaO.y(keyName, pbData, pbData.Length, dwFlags, keyType); }
		public static byte[] CngExportKey(string keyName) { return rto220B.JaO.BS(keyName); }
		public static void CngDeleteKey(string keyName, uint dwFlags) { rto220B.JaO.i(keyName, dwFlags); }
		/// <summary>
		/// The IntPtr returned here has the type that CngEnumKeys takes as provider and
		/// CngCloseStorageProvider takes as prov.
		/// </summary>
		public static IntPtr CngOpenStorageProvider() { return rto220B.JaO.g(); }
		/// <summary>
		/// enumState and all key details are ref parameters, so the value left by one call can be
		/// handed to the next, and each result arrives through the ref strings and ints while the
		/// bool is returned.
		/// </summary>
		public static bool CngEnumKeys(IntPtr provider, ref IntPtr enumState, uint dwFlags, ref string keyName, ref string keyAlg, ref int keyLen, ref int keySpec) { return rto220B.JaO.v(provider, ref enumState, dwFlags, ref keyName, ref keyAlg, ref keyLen, ref keySpec); }
		public static void CngCloseStorageProvider(IntPtr prov) { rto220B.JaO.BM(prov); }
		public static bool CngKeyExists(string keyName) { return rto220B.JaO.BF(keyName); }
	}

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class NSSystem {
		/// <summary>
		/// AllocHLocal returns an IntPtr of the kind FreeHLocal accepts; FreeHLocal takes it by ref
		/// so the callee can change the caller's variable.
		/// </summary>
		public static IntPtr AllocHLocal( int size ) { return rto220B.JnS.S( size ); }
		/// <summary>
		/// ClearLastError, FormatLastError and GetLastError all forward to rto220B.JnS, the same
		/// type CSystemException uses for its messages.
		/// </summary>
		public static void ClearLastError() { rto220B.JnS.d(); }
		public static string FormatLastError() { return rto220B.JnS.X(); }
		public static string FormatMessage( int messageId ) { return rto220B.JnS.CC( messageId ); }
		public static void FreeHLocal( ref IntPtr hMem ) { rto220B.JnS.f( ref hMem ); }
		public static int GetLastError() { return rto220B.JnS.e(); }
		public static byte [] PtrToByteArray( IntPtr ptr, int size ) { return rto220B.JnS.m( ptr, size ); }
		/// <summary>
		/// Both performance calls return a bool and deliver the value through the ref long.
		/// </summary>
		public static bool QueryPerformanceCounter( ref long lpPerformanceCount) { return rto220B.JnS.g( ref lpPerformanceCount ); }
		public static bool QueryPerformanceFrequency( ref long lpFrequency ) { return rto220B.JnS.w( ref lpFrequency ); }
		/// <summary>
		/// Closes a handle of the kind that the UpdateQOS overloads keep in their ref hQOSHandle
		/// argument.
		/// </summary>
		public static bool QOSCloseHandle( IntPtr hQOSHandle ) { return rto220B.JnS.Cn( hQOSHandle ); }
		/// <summary>
		/// The three UpdateQOS overloads forward to three different JnS members (y, d, K) rather
		/// than chaining with defaults. hQOSHandle and QOSLastFlowId are passed by ref, so the
		/// caller's fields carry their values from one call to the next.
		/// </summary>
		public static void UpdateQOS( System.Net.Sockets.Socket oldSocket, System.Net.Sockets.Socket newSocket, ref IntPtr hQOSHandle, short QOSTrafficType, ref int QOSLastFlowId ) { rto220B.JnS.y( oldSocket, newSocket, ref hQOSHandle, QOSTrafficType, ref QOSLastFlowId ); }
		public static void UpdateQOS( System.Net.Sockets.Socket oldSocket, System.Net.Sockets.Socket newSocket, System.Net.EndPoint ep, ref IntPtr hQOSHandle, short QOSTrafficType, ref int QOSLastFlowId ) { rto220B.JnS.d( oldSocket, newSocket, ep, ref hQOSHandle, QOSTrafficType, ref QOSLastFlowId ); }
		public static void UpdateQOS( System.Net.Sockets.Socket oldSocket, System.Net.Sockets.Socket newSocket, System.Net.EndPoint ep, ref IntPtr hQOSHandle, short QOSTrafficType, ref int QOSLastFlowId, int QOSDSCPValue ) { rto220B.JnS.K( oldSocket, newSocket, ep, ref hQOSHandle, QOSTrafficType, ref QOSLastFlowId, QOSDSCPValue ); }
	}

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class RtlLib {
		/// <summary>
		/// These forward to rto220B.Jnn, not rto220B.JnS, so they are separate from the NSSystem
		/// methods of the same names.
		/// </summary>
		public static string FormatLastError() { return rto220B.Jnn.K(); }
		public static int GetLastError() { return rto220B.Jnn.m(); }
		public static bool GetSystemTime( ref SYSTEMTIME lpSystemTime ) { return rto220B.Jnn.Q( ref lpSystemTime ); }
		/// <summary>
		/// Takes a SYSTEMTIME such as GetSystemTime fills and writes into the ref MYFILETIME; both
		/// structs are passed by ref.
		/// </summary>
		public static bool SystemTimeToFileTime( ref SYSTEMTIME lpSystemTime, ref MYFILETIME lpFileTime ) { return rto220B.Jnn.z( ref lpSystemTime, ref lpFileTime ); }
		public static int GetWin32NTVersion() { return rto220B.Jnn.e(); }
		public static bool IsServerOS() { return rto220B.Jnn.S(); }
	}

    /// <summary>
    /// Each CAPIBlob owns exactly one rto220B.JSd, and every method works on that same instance.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class CAPIBlob {
		/// <summary>
		/// Assigned in the constructor and never replaced, so it is non-null for the object's whole
		/// life.
		/// </summary>
		private rto220B.JSd blob = null;

		public CAPIBlob() {
			blob = new rto220B.JSd();
		}

		/// <summary>
		/// Allocate, GetBlob and EncodeName all act on the same blob field, so GetBlob returns a
		/// CRYPT_BLOB built from that one instance.
		/// </summary>
		public void Allocate( int size ) { blob.m( size ); }
		public CRYPT_BLOB GetBlob() { return blob.P(); }
		public void EncodeName( string name ) { blob.X( name ); }
	}

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class CSystemException : Exception {
		/// <summary>
		/// Stays 0 when the parameterless constructor is used, so GetCode then returns 0 just as it
		/// would for an exception built with code 0.
		/// </summary>
		private int errorCode = 0;
		
		/// <summary>
		/// The message comes from JnS.CC, the same member NSSystem.FormatMessage uses, and it is
		/// computed in the base constructor call before errorCode is stored.
		/// </summary>
		public CSystemException( int errorCode) : base( rto220B.JnS.CC( errorCode ) ) { this.errorCode = errorCode; }
		/// <summary>
		/// The message comes from JnS.X, the same member NSSystem.FormatLastError uses, and no code
		/// is recorded.
		/// </summary>
		public CSystemException() : base( rto220B.JnS.X() ) {}
		
		public int GetCode() { return errorCode; }
	}

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class CertMgrLib {
		/// <summary>
		/// certInfo is passed by ref, so the callee's changes to it are visible to the caller.
		/// </summary>
		public static void SetCertInfoSignatureAlg( byte [] szOID, ref CERT_INFO certInfo ) { rto220B.Jam.f( szOID, ref certInfo ); }
		public static void CryptExportPublicKeyInfo( int cbPKInfo, IntPtr hCryptProv, int dwKeyType, ref CERT_PUBLIC_KEY_INFO certPubKeyInfo ) { rto220B.Jam.b( cbPKInfo, hCryptProv, dwKeyType, ref certPubKeyInfo ); }
		public static void CertSetCertificateContextProperty(string container, string CSP, uint flags, int keyType, IntPtr pcc) { rto220B.Jam.S(container, CSP, flags, keyType, pcc); }
		public static void CertSetCertificateContextProperty(string container, string CSP, uint flags, int keyType, uint provType, IntPtr pcc) { rto220B.Jam.d(container, CSP, flags, keyType, provType, pcc); }
		/// <summary>
		/// Writes into the caller's certBuf, and dwCertLen is passed by ref so the callee can
		/// report a length back.
		/// </summary>
		public static void CryptSignAndEncodeCertificate( IntPtr provider, int keyType, CERT_INFO certInfo, CRYPT_ALGORITHM_IDENTIFIER sigAlg, byte [] certBuf, ref int dwCertLen ) { rto220B.Jam.n( provider, keyType, certInfo, sigAlg, certBuf, ref dwCertLen ); }		
		public static CRYPT_ALGORITHM_IDENTIFIER GetSignatureAlgorithm( IntPtr pcc ) { return rto220B.Jam.V( pcc ); }
		public static CRYPT_BLOB GetIssuerBlob( IntPtr pcc ) { return rto220B.Jam.P( pcc ); }
		/// <summary>
		/// Same as the overload below with altNames and objID both passed as null.
		/// </summary>
		public static void CryptSignAndEncodeCertificate( IntPtr provider, int keyType, byte [] szOID, CERT_REQUEST_INFO CertReqInfo, byte [] certBuf, ref int cbCSR ) { rto220B.Jam.P( provider, keyType, szOID, CertReqInfo, certBuf, null, null, ref cbCSR ); }
		public static void CryptSignAndEncodeCertificate( IntPtr provider, int keyType, byte [] szOID, CERT_REQUEST_INFO CertReqInfo, byte [] certBuf, byte [] altNames, byte [] objID, ref int cbCSR ) { rto220B.Jam.P( provider, keyType, szOID, CertReqInfo, certBuf, altNames, objID, ref cbCSR ); }
		public static byte [] GetPFXExportCertStore( int pubKeyLen, IntPtr hCertStore, CRYPT_BLOB blob, string password, uint flags ) { return rto220B.Jam.f( pubKeyLen, hCertStore, blob, password, flags ); }

		public static CERT_REQUEST_INFO SetCSR( byte [] toBeSigned ) { return rto220B.Jam.n( toBeSigned ); }

		/// <summary>
		/// Same as the two-argument overload with flags set to 0.
		/// </summary>
		public static IntPtr GetChainContext( IntPtr pcc ) { return rto220B.Jam.b( pcc, 0 ); }
		public static IntPtr GetChainContext( IntPtr pcc, int flags ) { return rto220B.Jam.b( pcc, flags ); }
		/// <summary>
		/// Chain walking uses IntPtrs throughout: the chain context gives the first chain and a
		/// count, GetNextChain steps along, each chain gives its first element and element count,
		/// GetNextChainElem steps along, and GetCertContext turns an element into a certificate
		/// pointer.
		/// </summary>
		public static IntPtr GetChain( IntPtr pChainContext ) { return rto220B.Jam.y( pChainContext ); }
		public static int GetChainCount( IntPtr pChainContext ) { return rto220B.Jam.e( pChainContext ); }
		public static IntPtr GetNextChain( IntPtr chain ) { return rto220B.Jam.T( chain ); }
		public static IntPtr GetChainElem(IntPtr pChain) { return rto220B.Jam.a(pChain); }
		public static int GetChainElemCount( IntPtr pChain ) { return rto220B.Jam.b( pChain ); }
		public static IntPtr GetCertContext(IntPtr pElem) { return rto220B.Jam.C(pElem); }
		public static IntPtr GetNextChainElem( IntPtr elem ) { return rto220B.Jam.K( elem ); }
		/// <summary>
		/// Reads the trust status from the chain context pointer, not from a single chain or
		/// element.
		/// </summary>
		public static CERT_TRUST_STATUS GetTrustStatus( IntPtr pChainContext ) { return rto220B.Jam.S( pChainContext ); }

		public static IntPtr GetCertInfo( IntPtr cert ) { return rto220B.Jam.z( cert ); }
	}

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class SSLSockFilter {
		public static int ApplyControlToken( ref SecBuffer OutBuffers, ref SecHandle SecurityContext ) { return rto220B.Jna.d( ref OutBuffers, ref SecurityContext ); }
		public static int BuildAlertMessage( ref SecBuffer OutBuffers, SecHandle credentials, SecHandle SecurityContext, uint dwSSPIFlags, bool serverSide, bool isFatal, uint alertNumber ) { return rto220B.Jna.j( ref OutBuffers, credentials, SecurityContext, dwSSPIFlags, serverSide, isFatal, alertNumber ); }
		public static int Encrypt( byte [] OutBuffer, int HeaderSize, int TrailerSize, int toSend, SecHandle SecurityContext ) { return rto220B.Jna.d( OutBuffer, HeaderSize, TrailerSize, toSend, SecurityContext ); }
		/// <summary>
		/// Keeps the method name as spelled. SecurityContext, the out flags, the expiry and
		/// OutBuffers are all ref, so the caller's copies are updated in place.
		/// </summary>
		public static int InitalizeSecurityContext( SecHandle credentials, string hostName, uint dwSSPIFlags, ref uint dwSSPIOutFlags, ref ulong tsExpiry, ref SecHandle SecurityContext, byte [] inBuffer, uint inBufferType, ref SecBuffer OutBuffers ) { return rto220B.Jna.u( credentials, hostName, dwSSPIFlags, ref dwSSPIOutFlags, ref tsExpiry, ref SecurityContext, inBuffer, inBufferType, ref OutBuffers ); }
		/// <summary>
		/// GetPVBuffer, FreeContextBuffer and GetBuffer take the SecBuffer by value; only the data
		/// the struct points to is shared with the callee.
		/// </summary>
		public static IntPtr GetPVBuffer(SecBuffer buff) { return rto220B.Jna.u(buff); }
		public static void FreeContextBuffer(SecBuffer buff) { rto220B.Jna.O(buff); }
		public static byte [] GetBuffer( SecBuffer outBuffers ) { return rto220B.Jna.i( outBuffers ); }
		/// <summary>
		/// InBufferFreeIndex and InBufferEncryptedIndex are passed by value here, so this call
		/// cannot change the caller's indexes; only SaveExtra and LocateData take them by ref.
		/// </summary>
		public static int GetSecurityContext( byte [] InBuffer, SecBuffer [] Buffers, uint dwSSPIFlags, SecHandle credentials, bool serverSide, int InBufferFreeIndex, int InBufferEncryptedIndex, ref SecBuffer OutBuffers, ref SecHandle SecurityContext, ref uint dwSSPIOutFlags, ref ulong tsExpiry ) { return rto220B.Jna.D( InBuffer, Buffers, dwSSPIFlags, credentials, serverSide, InBufferFreeIndex, InBufferEncryptedIndex, ref OutBuffers, ref SecurityContext, ref dwSSPIOutFlags, ref tsExpiry ); }
		public static void SaveExtra( byte [] InBuffer, SecBuffer [] Buffers, ref int InBufferFreeIndex ) { rto220B.Jna.j( InBuffer, Buffers, ref InBufferFreeIndex ); }
		public static int QueryContextAttributes( SecHandle SecurityContext, ref SecPkgContext_ConnectionInfo conInfo ) { return rto220B.Jna.V( SecurityContext, ref conInfo ); }
		public static int QueryContextAttributes( SecHandle SecurityContext, ref SecPkgContext_StreamSizes streamSizes ) { return rto220B.Jna.S( SecurityContext, ref streamSizes ); }
		public static int QueryContextAttributes( SecHandle SecurityContext, ref IntPtr cert ) { return rto220B.Jna.X( SecurityContext, ref cert ); }
		/// <summary>
		/// Returns a bool, with details arriving through the ref PolicyStatus.
		/// </summary>
		public static bool VerifyCertificateChainPolicy( string principal, IntPtr pChainContext, uint dwAuthType, int sslSecurityFlags, ref CERT_CHAIN_POLICY_STATUS PolicyStatus ) { return rto220B.Jna.T( principal, pChainContext, dwAuthType, sslSecurityFlags, ref PolicyStatus ); }
		/// <summary>
		/// The indexes are again passed by value, so any new positions must come from a later
		/// LocateData call, which takes both by ref.
		/// </summary>
		public static int DecryptData( SecBuffer [] Buffers, SecHandle SecurityContext, byte [] InBuffer, int InBufferEncryptedIndex, int InBufferFreeIndex ) { return rto220B.Jna.H( Buffers, SecurityContext, InBuffer, InBufferEncryptedIndex, InBufferFreeIndex ); }
		public static void LocateData( byte [] InBuffer, SecBuffer [] Buffers, ref int InBufferEncryptedIndex, ref int InBufferFreeIndex ) { rto220B.Jna.j( InBuffer, Buffers, ref InBufferEncryptedIndex, ref InBufferFreeIndex ); }
	}

    internal sealed class SystemNTLM {
		/// <summary>
		/// Both handles are passed by ref, so the callee can reset the caller's variables.
		/// </summary>
		public static void FreeHandles( ref SecHandle credentials, ref SecHandle securityContext ) { rto220B.JnJ.n( ref credentials, ref securityContext ); }
		/// <summary>
		/// A null local is passed by ref as the schannel context with extendedProtection false, and
		/// whatever the callee writes into that local is discarded when this overload returns.
		/// </summary>
		public static byte [] GetAuthenticationToken( string auth, string remoteHost, string userName, string domainName, string password, byte [] inputAuthenticationToken, bool serverSide, ref SecHandle credentials, ref SecHandle securityContext ) { SecHandle schannelContext = null; return GetAuthenticationToken( auth, remoteHost, userName, domainName, password, inputAuthenticationToken, serverSide, ref credentials, ref securityContext, ref schannelContext, false ); }
		/// <summary>
		/// Same as the flags overload below with flags set to 0.
		/// </summary>
		public static byte [] GetAuthenticationToken( string auth, string remoteHost, string userName, string domainName, string password, byte [] inputAuthenticationToken, bool serverSide, ref SecHandle credentials, ref SecHandle securityContext, ref SecHandle schannelContext, bool extendedProtection ) { return rto220B.JnJ.V( auth, remoteHost, userName, domainName, password, inputAuthenticationToken, serverSide, ref credentials, ref securityContext, ref schannelContext, extendedProtection, 0 ); }
		public static byte [] GetAuthenticationToken( string auth, string remoteHost, string userName, string domainName, string password, byte [] inputAuthenticationToken, bool serverSide, ref SecHandle credentials, ref SecHandle securityContext, ref SecHandle schannelContext, bool extendedProtection, int flags ) { return rto220B.JnJ.V( auth, remoteHost, userName, domainName, password, inputAuthenticationToken, serverSide, ref credentials, ref securityContext, ref schannelContext, extendedProtection, flags ); }
		/// <summary>
		/// signedOnly is a ref flag filled by the callee alongside the returned bytes; seqNum is
		/// passed straight through.
		/// </summary>
		public static byte [] DecryptMessage(SecHandle securityContext, byte [] toDecrypt, int seqNum, ref bool signedOnly ) { return rto220B.JnJ.K(securityContext, toDecrypt, seqNum, ref signedOnly ); }
		public static byte [] EncryptMessage(SecHandle securityContext, bool signOnly, byte [] toEncrypt, int seqNum ) { return rto220B.JnJ.e(securityContext, signOnly, toEncrypt, seqNum ); }
		public static string QueryContextAttrNames( SecHandle securityContext ) { return rto220B.JnJ.y( securityContext ); }
		public static string QueryCredentialsAttrNames( SecHandle phCredential ) { return rto220B.JnJ.O( phCredential ); }
	}

    internal sealed class SystemIPHlpAPI {
		public static void DHCPReleaseRenew( string adapterName, bool release ) { rto220B.JFY.m( adapterName, release ); }
		/// <summary>
		/// Returns void, so any adapter data from this call must come back through the IList the
		/// caller supplies.
		/// </summary>
		public static void GetAdapterInfo( System.Collections.IList adapters, bool useOldApi ) { rto220B.JFY.S( adapters, useOldApi ); }
		public static string GetDnsServer() { return rto220B.JFY.m(); }
		public static string GetMacAddress( string ipAddress, string sourceAddress ) { return rto220B.JFY.n( ipAddress, sourceAddress ); }
		public static NetworkParameters GetNetworkParams() { return rto220B.JFY.w(); }
	}

    internal sealed class Ws2_32 {
		public static string GetAliases( servent sv ) { return rto220B.JST.cU( sv ); }
		/// <summary>
		/// GetServiceByName and GetServiceByPort return a servent value of the type GetAliases
		/// takes.
		/// </summary>
		public static servent GetServiceByName( string name, string protocol ) { return rto220B.JST.P( name, protocol ); }
		public static servent GetServiceByPort( int port, string protocol ) { return rto220B.JST.T( port, protocol ); }
	}
}
