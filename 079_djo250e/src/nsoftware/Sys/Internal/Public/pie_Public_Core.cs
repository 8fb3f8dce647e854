/*
 * Gives the rest of the assembly internal sealed classes for certificate stores, CNG keys,
 * security contexts, system calls, network settings and service lookups. Most methods pass their
 * arguments unchanged to a static member in the djo250e namespace and return its result. A few
 * overloads fill in fixed arguments, and CSystemException builds its message through GnK. ref
 * parameters carry handles, indices and counters back to the caller, which is how the
 * security-context and QOS methods keep state between calls. Where several wrappers share a target
 * name, C# overload resolution on the argument types decides which target runs.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;

namespace nsoftware.Sys.Internal.Public {
    /// <summary>
    /// Hides CertLib from editor completion lists. Access is already limited to this assembly by
    /// internal.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class CertLib {
    
        /// <summary>
        /// Passes all nine arguments to GOT.V in the same order and returns the SecHandle it
        /// produces. credentials is not passed by ref, so the caller must keep the returned handle.
        /// SecHandle accepts null (see SystemNTLM), so callers should check the result.
        /// </summary>
        public static SecHandle AcquireCredentials(int enabledProtocols, bool clientMode, bool authenticateClients, bool useDefaultCredentials, int cipherStrength, string enabledCipherSuites, string provider, IntPtr certificate, SecHandle credentials) {
            SecHandle result;
            result = djo250e.GOT.V(enabledProtocols, clientMode, authenticateClients, useDefaultCredentials, cipherStrength, enabledCipherSuites, provider, certificate, credentials);
            return result;
        }

        /// <summary>
        /// AddCertificateToStore calls the three-argument GOT.H, while GetExpirationDate calls a
        /// one-argument GOT.H. Only the argument list decides which one runs.
        /// </summary>
        public static void AddCertificateToStore(IntPtr hCertStore, IntPtr cert, int flags) {
            djo250e.GOT.H(hCertStore, cert, flags);
        }

        /// <summary>
        /// cert is passed by ref, so a pointer written by GOT.F reaches the caller's variable.
        /// </summary>
        public static void AddEncodedCertToStore(IntPtr hCertStore, byte[] certBuff, int flags, ref IntPtr cert) {
            djo250e.GOT.F(hCertStore, certBuff, flags, ref cert);
        }

        /// <summary>
        /// The wrapper returns nothing, so the caller gets no count or status from it.
        /// </summary>
        public static void DeleteCertificatesFromStore(IntPtr hCertStore) {
            djo250e.GOT.qL(hCertStore);
        }

        /// <summary>
        /// Same as the four-argument overload with preferPrivateKey fixed to false. Both go to
        /// GOT.y, so a change to the search belongs there rather than in either wrapper.
        /// </summary>
        public static IntPtr FindCert(IntPtr hCertStore, string subject, byte[] encoded) {
            IntPtr result;
            result = djo250e.GOT.y(hCertStore, subject, encoded, false);
            return result;
        }

        /// <summary>
        /// Exposes the preference flag that the three-argument overload always sets to false.
        /// </summary>
        public static IntPtr FindCert(IntPtr hCertStore, string subject, byte[] encoded, bool preferPrivateKey) {
            IntPtr result;
            result = djo250e.GOT.y(hCertStore, subject, encoded, preferPrivateKey);
            return result;
        }

        /// <summary>
        /// The thumbprint and issuer lookups both call GOT.c, and the compiler picks the target by
        /// parameter types: byte[] here, two strings in FindCertIssuer. Changing a parameter type
        /// here could bind the other target.
        /// </summary>
        public static IntPtr FindCertThumbprint(IntPtr hCertStore, byte[] thumbprint) {
            IntPtr result;
            result = djo250e.GOT.c(hCertStore, thumbprint);
            return result;
        }
        /// <summary>
        /// serialNumber is passed as a string next to issuer. Its expected text format is set by
        /// the target, not here.
        /// </summary>
        public static IntPtr FindCertIssuer(IntPtr hCertStore, string issuer, string serialNumber) {
            IntPtr result;
            result = djo250e.GOT.c(hCertStore, issuer, serialNumber);
            return result;
        }

        /// <summary>
        /// Returns GOT.g's ArrayList as is. A non-generic list does not enforce its element type,
        /// so callers cast each item themselves.
        /// </summary>
        public static ArrayList GetChainSubjects(IntPtr storeCertificate) {
            ArrayList result;
            result = djo250e.GOT.g(storeCertificate);
            return result;
        }

        /// <summary>
        /// Returns the array from GOT.e directly; this wrapper makes no copy of its own.
        /// </summary>
        public static byte[] GetDEREncoded(IntPtr cert) {
            byte[] result;
            result = djo250e.GOT.e(cert);
            return result;
        }

        /// <summary>
        /// Both dates come back as strings, this one from GOT.N and the expiration date from GOT.H.
        /// Any parsing into DateTime is left to the caller.
        /// </summary>
        public static string GetEffectiveDate(IntPtr cert) {
            string result;
            result = djo250e.GOT.N(cert);
            return result;
        }

        public static string GetExpirationDate(IntPtr cert) {
            string result;
            result = djo250e.GOT.H(cert);
            return result;
        }

        /// <summary>
        /// The count is read from the certificate pointer. The OID, value and critical getters
        /// below take an extension pointer instead.
        /// </summary>
        public static int GetExtensionCount(IntPtr cert) {
            int result;
            result = djo250e.GOT.qT(cert);
            return result;
        }

        public static string GetExtensionOid(IntPtr extension) {
            string result;
            result = djo250e.GOT.qp(extension);
            return result;
        }

        public static byte[] GetExtensionValue(IntPtr extension) {
            byte[] result;
            result = djo250e.GOT.qM(extension);
            return result;
        }

        /// <summary>
        /// Takes the extension pointer, not the certificate pointer; passing the wrong one is not
        /// caught here.
        /// </summary>
        public static bool GetExtensionCritical(IntPtr extension) {
            bool result;
            result = djo250e.GOT.qF(extension);
            return result;
        }

        /// <summary>
        /// The string and ASN forms of the issuer and subject come from separate targets (S and x
        /// for the issuer, L and d for the subject). Each form is fetched on its own.
        /// </summary>
        public static string GetIssuer(IntPtr cert) {
            string result;
            result = djo250e.GOT.S(cert);
            return result;
        }

        public static byte[] GetIssuerAsn(IntPtr cert) {
            byte[] result;
            result = djo250e.GOT.x(cert);
            return result;
        }

        /// <summary>
        /// Takes the certificate and the current extension pointer and returns the following one
        /// from the two-argument GOT.S. GetIssuer uses a one-argument GOT.S.
        /// </summary>
        public static IntPtr GetNextExtension(IntPtr cert, IntPtr extension) {
            IntPtr result;
            result = djo250e.GOT.S(cert, extension);
            return result;
        }

        /// <summary>
        /// GetParamBuff and GetPublicKeyBlob take a CERT_PUBLIC_KEY_INFO value rather than a
        /// pointer, such as the one GetSubjectPublicKeyInfo returns.
        /// </summary>
        public static byte[] GetParamBuff(CERT_PUBLIC_KEY_INFO spki) {
            byte[] result;
            result = djo250e.GOT.qR(spki);
            return result;
        }

        /// <summary>
        /// Like GetChainSubjects, takes a storeCertificate pointer, not a plain cert.
        /// </summary>
        public static string GetPrivateKeyContainer(IntPtr storeCertificate) {
            string result;
            result = djo250e.GOT.qI(storeCertificate);
            return result;
        }

        /// <summary>
        /// Returns GOT.M's int unchanged. Its unit is decided by the target.
        /// </summary>
        public static int GetPublicKeyLength(IntPtr cert) {
            int result;
            result = djo250e.GOT.M(cert);
            return result;
        }
        public static string GetPublicKeyAlgorithm(IntPtr cert) {
            string result;
            result = djo250e.GOT.F(cert);
            return result;
        }

        public static byte[] GetPublicKeyBlob(CERT_PUBLIC_KEY_INFO spki) {
            byte[] result;
            result = djo250e.GOT.qC(spki);
            return result;
        }

        public static string GetSignatureAlgorithm(IntPtr cert) {
            string result;
            result = djo250e.GOT.a(cert);
            return result;
        }

        public static string GetSerialNumber(IntPtr cert) {
            string result;
            result = djo250e.GOT.q(cert);
            return result;
        }

        public static string GetSubject(IntPtr cert) {
            string result;
            result = djo250e.GOT.L(cert);
            return result;
        }

        public static byte[] GetSubjectAsn(IntPtr cert) {
            byte[] result;
            result = djo250e.GOT.d(cert);
            return result;
        }

        /// <summary>
        /// Returns the CERT_PUBLIC_KEY_INFO that GetParamBuff and GetPublicKeyBlob accept.
        /// </summary>
        public static CERT_PUBLIC_KEY_INFO GetSubjectPublicKeyInfo(IntPtr cert) {
            CERT_PUBLIC_KEY_INFO result;
            result = djo250e.GOT.qU(cert);
            return result;
        }

        public static string GetVersion(IntPtr cert) {
            string result;
            result = djo250e.GOT.R(cert);
            return result;
        }

        /// <summary>
        /// The third argument's type picks the target: a bool goes to GOT.N and a uint to GOT.v.
        /// For example, OpenPFXStore(bytes, pw, 0) binds to the uint overload, because the constant
        /// 0 converts to uint but not to bool.
        /// </summary>
        public static IntPtr OpenPFXStore(byte[] pfxStore, string password, bool persistPFXKey) {
            IntPtr result;
            result = djo250e.GOT.N(pfxStore, password, persistPFXKey);
            return result;
        }

        public static IntPtr OpenPFXStore(byte[] pfxStore, string password, uint pfxImportFlags) {
            IntPtr result;
            result = djo250e.GOT.v(pfxStore, password, pfxImportFlags);
            return result;
        }

        /// <summary>
        /// Takes an already built CRYPT_BLOB, such as one from CAPIBlob.GetBlob, and no flag
        /// argument.
        /// </summary>
        public static IntPtr OpenPFXStore(CRYPT_BLOB pfxBlob, string password) {
            IntPtr result;
            result = djo250e.GOT.a(pfxBlob, password);
            return result;
        }

        /// <summary>
        /// Equivalent to the bool overload called with persistPFXKey set to true.
        /// </summary>
        public static IntPtr OpenPFXStore(byte[] pfxBlob, string password) {
            IntPtr result;
            result = djo250e.GOT.N(pfxBlob, password, true);
            return result;
        }

        /// <summary>
        /// Opens a store from raw bytes through GOT.qd. Unlike the PFX overloads, it takes no
        /// password.
        /// </summary>
        public static IntPtr OpenP7BCertStore(byte[] store) {
            IntPtr result;
            result = djo250e.GOT.qd(store);
            return result;
        }

        /// <summary>
        /// Passes the OID string to GOT.qo and returns its string result unchanged.
        /// </summary>
        public static string TransAlg(string lpszAlgOid) {
            string result;
            result = djo250e.GOT.qo(lpszAlgOid);
            return result;
        }

        public static string GetFriendlyName(IntPtr cert) {
            string result;
            result = djo250e.GOT.qY(cert);
            return result;
        }

        /// <summary>
        /// Returns the target's bool and passes cipherID by ref. The wrapper does not reset
        /// cipherID when the result is false, so callers should read the ID only after checking the
        /// result.
        /// </summary>
        public static bool TransCipherName(string cipherSuiteName, ref uint cipherID) {
            bool result;
            result = djo250e.GOT.g(cipherSuiteName, ref cipherID);
            return result;
        }

        /// <summary>
        /// Reads pbData.Length to pass as an extra argument. A null pbData therefore throws
        /// NullReferenceException here, before the target is reached, and an empty array passes a
        /// length of 0.
        /// </summary>
        public static void CngImportKey(String keyName, byte[] pbData, uint dwFlags, int keyType, String pszProviderName, String pszBlobType, String TPMMigrationPassword) {
            djo250e.GOT.j(keyName, pbData, pbData.Length, dwFlags, keyType, pszProviderName, pszBlobType, TPMMigrationPassword);
        }

        /// <summary>
        /// Forwards the name, provider, blob type and TPM password unchanged and returns GOT.L's
        /// bytes.
        /// </summary>
        public static byte[] CngExportKey(String keyName, String pszProviderName, String pszBlobType, String TPMMigrationPassword) {
            byte[] pbData;
            pbData = djo250e.GOT.L(keyName, pszProviderName, pszBlobType, TPMMigrationPassword);
            return pbData;
        }

        public static void CngDeleteKey(String keyName, uint dwFlags, String pszProviderName) {
            djo250e.GOT.k(keyName, dwFlags, pszProviderName);
        }

        /// <summary>
        /// The handle returned here is the provider argument that CngEnumKeys and
        /// CngCloseStorageProvider take. The caller owns it until passing it to
        /// CngCloseStorageProvider.
        /// </summary>
        public static IntPtr CngOpenStorageProvider(String pszProviderName) {
            IntPtr prov;
            prov = djo250e.GOT.qb(pszProviderName);
            return prov;
        }

        /// <summary>
        /// enumState is passed by ref, so whatever the target stores there carries over when the
        /// same variable is passed to the next call. The key's name, algorithm, length and spec
        /// come back through the other ref arguments, alongside the bool result.
        /// </summary>
        public static bool CngEnumKeys(IntPtr provider, ref IntPtr enumState, uint dwFlags, ref String keyName, ref String keyAlg, ref int keyLen, ref int keySpec) {
            bool result;
            result = djo250e.GOT.x(provider, ref enumState, dwFlags, ref keyName, ref keyAlg, ref keyLen, ref keySpec);
            return result;
        }

        public static void CngCloseStorageProvider(IntPtr prov) {
            djo250e.GOT.qj(prov);
        }

        /// <summary>
        /// Checks by key name and provider name only. Unlike CngDeleteKey, it passes no flags.
        /// </summary>
        public static bool CngKeyExists(String keyName, String pszProviderName) {
            bool result;
            result = djo250e.GOT.t(keyName, pszProviderName);
            return result;
        }
    }

    /// <summary>
    /// NSSystem passes local memory, last-error text, timing counters and QOS updates to GnK.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class NSSystem {
	    
        /// <summary>
        /// Returns GnK.F's handle. FreeHLocal takes that handle by ref, so the target can update
        /// the caller's variable.
        /// </summary>
        public static IntPtr AllocHLocal(int size) {
            IntPtr hMem;
            hMem = djo250e.GnK.F(size);
            return hMem;
        }

        public static void ClearLastError() {
            djo250e.GnK.O();
        }

        /// <summary>
        /// GnK.a is also what the parameterless CSystemException uses for its message, so both
        /// produce the same text for the same last error.
        /// </summary>
        public static string FormatLastError() {
            string msg;
            msg = djo250e.GnK.a();
            return msg;
        }

        /// <summary>
        /// GnK.y is also the message source for CSystemException(int).
        /// </summary>
        public static string FormatMessage(int messageId) {
            string msg;
            msg = djo250e.GnK.y(messageId);
            return msg;
        }
	 
        public static void FreeHLocal(ref IntPtr hMem) {
            djo250e.GnK.e(ref hMem);
        }

        public static int GetLastError() {
            int lastErr;
            lastErr = djo250e.GnK.B();
            return lastErr;
        }
	 
        /// <summary>
        /// Forwards ptr and size unchanged. size is not checked here against the memory ptr
        /// addresses.
        /// </summary>
        public static byte[] PtrToByteArray(IntPtr ptr, int size) {
            byte[] bt;
            bt = djo250e.GnK.t(ptr, size);
            return bt;
        }
	 
        /// <summary>
        /// Both performance methods report success through the bool and return the value through
        /// the ref long.
        /// </summary>
        public static bool QueryPerformanceCounter(ref long lpPerformanceCount) {
            bool result;
            result = djo250e.GnK.O(ref lpPerformanceCount);
            return result;
        }

        public static bool QueryPerformanceFrequency(ref long lpFrequency) {
            bool result;
            result = djo250e.GnK.J(ref lpFrequency);
            return result;
        }

        /// <summary>
        /// The handle is passed by value, so the caller's variable keeps its old value after this
        /// call.
        /// </summary>
        public static bool QOSCloseHandle(IntPtr hQOSHandle) {
            bool result;
            result = djo250e.GnK.d(hQOSHandle);
            return result;
        }

        /// <summary>
        /// The three UpdateQOS overloads go to different targets: F with no endpoint, w with an
        /// EndPoint, and S with an EndPoint and a DSCP value. All take hQOSHandle and QOSLastFlowId
        /// by ref, so both live in the caller's variables from one socket swap to the next.
        /// </summary>
        public static void UpdateQOS(System.Net.Sockets.Socket oldSocket, System.Net.Sockets.Socket newSocket, ref IntPtr hQOSHandle, short QOSTrafficType, ref int QOSLastFlowId) {
            djo250e.GnK.F(oldSocket, newSocket, ref hQOSHandle, QOSTrafficType, ref QOSLastFlowId);
        }
        
        public static void UpdateQOS(System.Net.Sockets.Socket oldSocket, System.Net.Sockets.Socket newSocket, System.Net.EndPoint ep, ref IntPtr hQOSHandle, short QOSTrafficType, ref int QOSLastFlowId) {
            djo250e.GnK.w(oldSocket, newSocket, ep, ref hQOSHandle, QOSTrafficType, ref QOSLastFlowId);
        }

        public static void UpdateQOS(System.Net.Sockets.Socket oldSocket, System.Net.Sockets.Socket newSocket, System.Net.EndPoint ep, ref IntPtr hQOSHandle, short QOSTrafficType, ref int QOSLastFlowId, int QOSDSCPValue) {
            djo250e.GnK.S(oldSocket, newSocket, ep, ref hQOSHandle, QOSTrafficType, ref QOSLastFlowId, QOSDSCPValue);
        }
    }

    /// <summary>
    /// RtlLib's FormatLastError and GetLastError go to GnG, not to GnK as NSSystem's methods of the
    /// same names do. Moving a caller between the two classes changes which target answers.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class RtlLib {

        public static string FormatLastError() {
            string msg;
            msg = djo250e.GnG.t();
            return msg;
        }
        
        public static int GetLastError() {
            int lastErr;
            lastErr = djo250e.GnG.M();
            return lastErr;
        }

        /// <summary>
        /// Fills lpSystemTime through ref. SystemTimeToFileTime takes the same SYSTEMTIME by ref
        /// together with a MYFILETIME to write into, so this method's output can feed it directly.
        /// </summary>
        public static bool GetSystemTime(ref SYSTEMTIME lpSystemTime) {
            bool result;
            result = djo250e.GnG.S(ref lpSystemTime);
            return result;
        }

        public static bool SystemTimeToFileTime(ref SYSTEMTIME lpSystemTime, ref MYFILETIME lpFileTime) {
            bool result;
            result = djo250e.GnG.a(ref lpSystemTime, ref lpFileTime);
            return result;
        }

        /// <summary>
        /// Returns one int. GetWin32NTVersionEx returns an int array whose length and layout are
        /// set by GnG.
        /// </summary>
        public static int GetWin32NTVersion() {
            int result;
            result = djo250e.GnG.w();
            return result;
        }

        public static int[] GetWin32NTVersionEx() {
            int[] result;
            result = djo250e.GnG.a();
            return result;
        }

        public static bool IsServerOS() {
            bool result;
            result = djo250e.GnG.F();
            return result;
        }
    }

    /// <summary>
    /// The only class here with instance state: each CAPIBlob owns one Gnz object.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class CAPIBlob {
        /// <summary>
        /// Replaced with a new Gnz in the constructor, so it is non-null on every constructed
        /// CAPIBlob before any method runs.
        /// </summary>
        private djo250e.Gnz blob = null;
    
        public CAPIBlob() {
            blob = new djo250e.Gnz();
        }

        /// <summary>
        /// Allocate, GetBlob and EncodeName all act on the same Gnz. Any state it keeps between
        /// these calls belongs to this CAPIBlob alone.
        /// </summary>
        public void Allocate(int size) {
            blob.P(size);
        }

        /// <summary>
        /// Returns Gnz.t's CRYPT_BLOB. This is the type that OpenPFXStore's blob overload and
        /// GetPFXExportCertStore take.
        /// </summary>
        public CRYPT_BLOB GetBlob() { 
            CRYPT_BLOB result;
            result = blob.t();
            return result;
        }

        public void EncodeName(string name) {
            blob.B(name);
        }
    }
    
    /// <summary>
    /// An exception whose message text comes from GnK rather than from the caller.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class CSystemException : Exception {
        /// <summary>
        /// Stays 0 when the parameterless constructor is used, so GetCode returns 0 in that case.
        /// </summary>
        private int errorCode = 0;
    
        /// <summary>
        /// The message is produced by GnK.y(errorCode) in the base call, before errorCode is
        /// stored.
        /// </summary>
        public CSystemException(int errorCode) : 
            base(djo250e.GnK.y(errorCode)) {
            this.errorCode = errorCode;
        }

        /// <summary>
        /// Takes the message from GnK.a and records no code.
        /// </summary>
        public CSystemException() : 
            base(djo250e.GnK.a()) {
        }

        /// <summary>
        /// The stored code is available only here; the code does not set Exception.HResult.
        /// </summary>
        public int GetCode() {
            int result;
            result = errorCode;
            return result;
        }
    }

    /// <summary>
    /// CertMgrLib passes certificate building, signing, PFX export and chain walking to GOw.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class CertMgrLib {

        /// <summary>
        /// certInfo is passed by ref, so changes GOw.k makes to it land in the caller's CERT_INFO.
        /// </summary>
        public static void SetCertInfoSignatureAlg(byte[] szOID, ref CERT_INFO certInfo) {
            djo250e.GOw.k(szOID, ref certInfo);
        }

        public static void CryptExportPublicKeyInfo(int cbPKInfo, IntPtr hCryptProv, int dwKeyType, ref CERT_PUBLIC_KEY_INFO certPubKeyInfo) {
            djo250e.GOw.x(cbPKInfo, hCryptProv, dwKeyType, ref certPubKeyInfo);
        }

        /// <summary>
        /// The two overloads go to GOw.q and GOw.c. The second adds provType just before pcc.
        /// </summary>
        public static void CertSetCertificateContextProperty(String container, String CSP, uint flags, int keyType, IntPtr pcc) {
            djo250e.GOw.q(container, CSP, flags, keyType, pcc);
        }

        public static void CertSetCertificateContextProperty(String container, String CSP, uint flags, int keyType, uint provType, IntPtr pcc) {
            djo250e.GOw.c(container, CSP, flags, keyType, provType, pcc);
        }

        /// <summary>
        /// This overload takes a CERT_INFO and sigAlg and goes to GOw.B. The two request overloads
        /// below go to GOw.L. In all three, the length is passed by ref so the target can write a
        /// size back into the caller's variable.
        /// </summary>
        public static void CryptSignAndEncodeCertificate(IntPtr provider, int keyType, CERT_INFO certInfo, CRYPT_ALGORITHM_IDENTIFIER sigAlg, byte[] certBuf, ref int dwCertLen) {
            djo250e.GOw.B(provider, keyType, certInfo, sigAlg, certBuf, ref dwCertLen);
        }

        public static CRYPT_ALGORITHM_IDENTIFIER GetSignatureAlgorithm(IntPtr pcc) {
            CRYPT_ALGORITHM_IDENTIFIER result;
            result = djo250e.GOw.e(pcc);            
            return result;
        }

        public static CRYPT_BLOB GetIssuerBlob(IntPtr pcc) {
            CRYPT_BLOB result;
            result = djo250e.GOw.N(pcc);
            return result;
        }

        /// <summary>
        /// Passes null for altNames and objID, exactly as calling the eight-argument overload with
        /// those two set to null.
        /// </summary>
        public static void CryptSignAndEncodeCertificate(IntPtr provider, int keyType, byte[] szOID, CERT_REQUEST_INFO CertReqInfo, byte[] certBuf, ref int cbCSR) {
            djo250e.GOw.L(provider, keyType, szOID, CertReqInfo, certBuf, null, null, ref cbCSR);
        }

        public static void CryptSignAndEncodeCertificate(IntPtr provider, int keyType, byte[] szOID, CERT_REQUEST_INFO CertReqInfo, byte[] certBuf, byte[] altNames, byte[] objID, ref int cbCSR) {
            djo250e.GOw.L(provider, keyType, szOID, CertReqInfo, certBuf, altNames, objID, ref cbCSR);
        }

        /// <summary>
        /// blob is passed by value, and the exported bytes are returned from GOw.S.
        /// </summary>
        public static byte[] GetPFXExportCertStore(IntPtr hCertStore, CRYPT_BLOB blob, String password, uint flags) {
            byte[] byteBlob;
            byteBlob = djo250e.GOw.S(hCertStore, blob, password, flags);
            return byteBlob;
        }

        /// <summary>
        /// Builds a CERT_REQUEST_INFO from the toBeSigned bytes. This is the type the two
        /// request-signing overloads take.
        /// </summary>
        public static CERT_REQUEST_INFO SetCSR(byte[] toBeSigned) {
            CERT_REQUEST_INFO result;
            result = djo250e.GOw.R(toBeSigned);
            return result;
        }

        /// <summary>
        /// Same as GetChainContext(pcc, 0).
        /// </summary>
        public static IntPtr GetChainContext(IntPtr pcc) {
            IntPtr addr;
            addr = djo250e.GOw.d(pcc, 0);
            return addr;
        }

        public static IntPtr GetChainContext(IntPtr pcc, int flags) {
            IntPtr addr;
            addr = djo250e.GOw.d(pcc, flags);
            return addr;
        }

        // Given a pointer to a Chain Context, get the first chain.
        public static IntPtr GetChain(IntPtr pChainContext) {
            IntPtr result;
            result = djo250e.GOw.v(pChainContext); 
            return result;
        }

        /// <summary>
        /// Counts the chains in a chain context. GetChainElemCount counts the elements in one
        /// chain. GetNextChain and GetNextChainElem step from one pointer to the next, and
        /// GetCertContext reads a certificate pointer from an element.
        /// </summary>
        public static int GetChainCount(IntPtr pChainContext) {
            int result;
            result = djo250e.GOw.i(pChainContext);
            return result;
        }

        public static IntPtr GetNextChain(IntPtr chain) {
            IntPtr result;
            result = djo250e.GOw.S(chain); 
            return result;
        }

        public static IntPtr GetChainElem(IntPtr pChain) { 
            IntPtr result;
            result = djo250e.GOw.w(pChain); 
            return result;
        }
        
        public static int GetChainElemCount(IntPtr pChain) {
            int result;
            result = djo250e.GOw.a(pChain);
            return result;
        }
        
        public static IntPtr GetCertContext(IntPtr pElem) {
            IntPtr result;
            result = djo250e.GOw.F(pElem); 
            return result;
        }

        public static IntPtr GetNextChainElem(IntPtr elem) {
            IntPtr result;
            result = djo250e.GOw.H(elem);
            return result;
        }
        
        /// <summary>
        /// Takes a chain context pointer, such as one from GetChainContext, and returns its trust
        /// status by value.
        /// </summary>
        public static CERT_TRUST_STATUS GetTrustStatus(IntPtr pChainContext) {
            CERT_TRUST_STATUS result;
            result = djo250e.GOw.u(pChainContext);
            return result;
        }

        public static IntPtr GetCertInfo(IntPtr cert) {
            IntPtr result;
            result = djo250e.GOw.t(cert);
            return result;
        }
    }

    /// <summary>
    /// SSLSockFilter passes security-context setup, alerts, encryption, decryption and buffer
    /// bookkeeping to GnQ. It tracks an InBuffer array through an encrypted index and a free index.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class SSLSockFilter {

        /// <summary>
        /// Returns GnQ.H's int status unchanged. Both OutBuffers and SecurityContext are passed by
        /// ref, so either may come back changed.
        /// </summary>
        public static int ApplyControlToken(ref SecBuffer OutBuffers, ref SecHandle SecurityContext) {
            int result;
            result = djo250e.GnQ.H(ref OutBuffers, ref SecurityContext);
            return result;
        }

        /// <summary>
        /// credentials and SecurityContext go by value. Output reaches the caller only through the
        /// ref OutBuffers and the returned status.
        /// </summary>
        public static int BuildAlertMessage(ref SecBuffer OutBuffers, SecHandle credentials, SecHandle SecurityContext, uint dwSSPIFlags, bool serverSide, bool isFatal, uint alertNumber) {
            int result;
            result = djo250e.GnQ.x(ref OutBuffers, credentials, SecurityContext, dwSSPIFlags, serverSide, isFatal, alertNumber);
            return result;
        }

        /// <summary>
        /// Shares the name GnQ.x with BuildAlertMessage, resolved by argument list. OutBuffer is an
        /// array reference, so the target can write into the caller's buffer.
        /// </summary>
        public static int Encrypt(byte[] OutBuffer, int HeaderSize, int TrailerSize, int toSend, SecHandle SecurityContext) {
            int result;
            result = djo250e.GnQ.x(OutBuffer, HeaderSize, TrailerSize, toSend, SecurityContext);
            return result;
        }

        /// <summary>
        /// This method and GetSecurityContext both call GnQ.j overloads. This one takes a hostName
        /// and a single input buffer with its type, while the other takes buffer arrays, indices
        /// and a serverSide flag. Context, out flags and expiry come back by ref.
        /// </summary>
        public static int InitalizeSecurityContext(SecHandle credentials, string hostName, uint dwSSPIFlags, ref uint dwSSPIOutFlags, ref ulong tsExpiry, ref SecHandle SecurityContext, byte[] inBuffer, uint inBufferType, ref SecBuffer OutBuffers) {
            int result;
            result = djo250e.GnQ.j(credentials, hostName, dwSSPIFlags, ref dwSSPIOutFlags, ref tsExpiry, ref SecurityContext, inBuffer, inBufferType, ref OutBuffers);
            return result;
        }

        /// <summary>
        /// GetPVBuffer, FreeContextBuffer and GetBuffer all take a SecBuffer by value.
        /// </summary>
        public static IntPtr GetPVBuffer(SecBuffer buff) {
            IntPtr result;
            result = djo250e.GnQ.L(buff);
            return result;
        }

        public static void FreeContextBuffer(SecBuffer buff) {
            djo250e.GnQ.g(buff);
        }

        public static byte[] GetBuffer(SecBuffer outBuffers) {
            byte[] newBuffer;
            newBuffer = djo250e.GnQ.d(outBuffers);
            return newBuffer;
        }

        /// <summary>
        /// Both InBuffer indices go in by value, so changes the target makes to them do not reach
        /// the caller. LocateData and SaveExtra are the methods that take them by ref.
        /// </summary>
        public static int GetSecurityContext(byte[] InBuffer, SecBuffer[] Buffers, uint dwSSPIFlags, SecHandle credentials, bool serverSide, int InBufferFreeIndex, int InBufferEncryptedIndex, ref SecBuffer OutBuffers, ref SecHandle SecurityContext, ref uint dwSSPIOutFlags, ref ulong tsExpiry) {
            int result;
            result = djo250e.GnQ.j(InBuffer, Buffers, dwSSPIFlags, credentials, serverSide, InBufferFreeIndex, InBufferEncryptedIndex, ref OutBuffers, ref SecurityContext, ref dwSSPIOutFlags, ref tsExpiry);
            return result;
        }

        /// <summary>
        /// The SaveExtra overload without the encrypted index goes to GnQ.i, and the one with it
        /// goes to GnQ.J. Both update InBufferFreeIndex through ref.
        /// </summary>
        public static void SaveExtra(byte[] InBuffer, SecBuffer[] Buffers, ref int InBufferFreeIndex) {
            djo250e.GnQ.i(InBuffer, Buffers, ref InBufferFreeIndex);
        }

        public static void SaveExtra(byte[] InBuffer, SecBuffer[] Buffers, int InBufferEncryptedIndex, ref int InBufferFreeIndex) {
            djo250e.GnQ.J(InBuffer, Buffers, InBufferEncryptedIndex, ref InBufferFreeIndex);
        }

        /// <summary>
        /// The four QueryContextAttributes overloads differ only in the type of the ref argument,
        /// and each has its own target: y, i, P and u. For example, passing a ref IntPtr reaches
        /// GnQ.u.
        /// </summary>
        public static int QueryContextAttributes(SecHandle SecurityContext, ref SecPkgContext_ConnectionInfo conInfo) {
            int result;
            result = djo250e.GnQ.y(SecurityContext, ref conInfo);
            return result;
        }

        public static int QueryContextAttributes(SecHandle SecurityContext, ref SecPkgContext_SessionInfo sessInfo) {
            int result;
            result = djo250e.GnQ.i(SecurityContext, ref sessInfo);
            return result;
        }

        public static int QueryContextAttributes(SecHandle SecurityContext, ref SecPkgContext_StreamSizes streamSizes) {
            int result;
            result = djo250e.GnQ.P(SecurityContext, ref streamSizes);
            return result;
        }

        public static int QueryContextAttributes(SecHandle SecurityContext, ref IntPtr cert) {
            int result;
            result = djo250e.GnQ.u(SecurityContext, ref cert);
            return result;
        }

        /// <summary>
        /// Returns GnQ.S's bool and fills PolicyStatus through ref.
        /// </summary>
        public static bool VerifyCertificateChainPolicy(String principal, IntPtr pChainContext, uint dwAuthType, int sslSecurityFlags, ref CERT_CHAIN_POLICY_STATUS PolicyStatus) {
            bool result;
            result = djo250e.GnQ.S(principal, pChainContext, dwAuthType, sslSecurityFlags, ref PolicyStatus);
            return result;
        }

        /// <summary>
        /// The indices are passed by value, so this call cannot move them. Only LocateData and
        /// SaveExtra write them back.
        /// </summary>
        public static int DecryptData(SecBuffer[] Buffers, SecHandle SecurityContext, byte[] InBuffer, int InBufferEncryptedIndex, int InBufferFreeIndex) {
            int result;
            result = djo250e.GnQ.e(Buffers, SecurityContext, InBuffer, InBufferEncryptedIndex, InBufferFreeIndex);
            return result;
        }

        /// <summary>
        /// Both indices come back through ref, ready to pass to DecryptData.
        /// </summary>
        public static void LocateData(byte[] InBuffer, SecBuffer[] Buffers, ref int InBufferEncryptedIndex, ref int InBufferFreeIndex) {
            djo250e.GnQ.L(InBuffer, Buffers, ref InBufferEncryptedIndex, ref InBufferFreeIndex);
        }
    }

    /// <summary>
    /// Unlike the classes above, SystemNTLM, SystemIPHlpAPI and Ws2_32 carry no EditorBrowsable
    /// attribute.
    /// </summary>
    internal sealed class SystemNTLM {
    
        /// <summary>
        /// Both handles are passed by ref, so GFE.y can change the caller's variables.
        /// </summary>
        public static void FreeHandles(ref SecHandle credentials, ref SecHandle securityContext) {
            djo250e.GFE.y(ref credentials, ref securityContext);
        }
	    
        /// <summary>
        /// Uses a local null schannelContext and extendedProtection false. Because schannelContext
        /// is local, anything the target stores in it is dropped when this method returns.
        /// </summary>
        public static byte[] GetAuthenticationToken(String auth, String remoteHost, String userName, String domainName, String password, byte[] inputAuthenticationToken, bool serverSide, ref SecHandle credentials, ref SecHandle securityContext) {
            SecHandle schannelContext = null;
            byte[] result;
            result = GetAuthenticationToken(auth, remoteHost, userName, domainName, password, inputAuthenticationToken, serverSide, ref credentials, ref securityContext, ref schannelContext, false);
            return result;
        }

        /// <summary>
        /// Calls GFE.w with flags 0 and a local status that is thrown away. Use the
        /// thirteen-argument overload to see the status.
        /// </summary>
        public static byte[] GetAuthenticationToken(String auth, String remoteHost, String userName, String domainName, String password, byte[] inputAuthenticationToken, bool serverSide, ref SecHandle credentials, ref SecHandle securityContext, ref SecHandle schannelContext, bool extendedProtection) {
            int status = 0;
            byte[] result;
            result = djo250e.GFE.w(auth, remoteHost, userName, domainName, password, inputAuthenticationToken, serverSide, ref credentials, ref securityContext, ref schannelContext, extendedProtection, 0, ref status);
            return result;
        }
        
		/// <summary>
		/// Passes the caller's flags, but the status still stays in a local and is lost.
		/// </summary>
		public static byte[] GetAuthenticationToken(String auth, String remoteHost, String userName, String domainName, String password, byte[] inputAuthenticationToken, bool serverSide, ref SecHandle credentials, ref SecHandle securityContext, ref SecHandle schannelContext, bool extendedProtection, int flags) {
            int status = 0;
            byte[] result;
            result = djo250e.GFE.w(auth, remoteHost, userName, domainName, password, inputAuthenticationToken, serverSide, ref credentials, ref securityContext, ref schannelContext, extendedProtection, flags, ref status);
            return result;
        }

        /// <summary>
        /// The only GetAuthenticationToken overload that returns GFE.w's status to the caller.
        /// </summary>
        public static byte[] GetAuthenticationToken(String auth, String remoteHost, String userName, String domainName, String password, byte[] inputAuthenticationToken, bool serverSide, ref SecHandle credentials, ref SecHandle securityContext, ref SecHandle schannelContext, bool extendedProtection, int flags, ref int status) {
            byte[] result;
            result = djo250e.GFE.w(auth, remoteHost, userName, domainName, password, inputAuthenticationToken, serverSide, ref credentials, ref securityContext, ref schannelContext, extendedProtection, flags, ref status);
            return result;
        }
	    
        /// <summary>
        /// seqNum is passed by value, so the caller keeps track of it. signedOnly is reported back
        /// through ref.
        /// </summary>
        public static byte[] DecryptMessage(SecHandle securityContext, byte[] toDecrypt, int seqNum, ref bool signedOnly) {
            byte[] result;
            result = djo250e.GFE.M(securityContext, toDecrypt, seqNum, ref signedOnly);
            return result;
        }

        /// <summary>
        /// The caller supplies seqNum here as well, as it does for DecryptMessage.
        /// </summary>
        public static byte[] EncryptMessage(SecHandle securityContext, bool signOnly, byte[] toEncrypt, int seqNum) {
            byte[] result;
            result = djo250e.GFE.i(securityContext, signOnly, toEncrypt, seqNum);
            return result;
        }

        public static String QueryContextAttrNames(SecHandle securityContext) {
            String result;
            result = djo250e.GFE.y(securityContext);
            return result;
        }

        public static String QueryCredentialsAttrNames(SecHandle phCredential) {
            String result;
            result = djo250e.GFE.L(phCredential);
            return result;
        }

        public static byte[] QuerySessionKey(SecHandle securityContext) {
            byte[] result;
            result = djo250e.GFE.x(securityContext);
            return result;
        }
		
		/// <summary>
		/// Calls the one-argument GFE.w; the GetAuthenticationToken overloads call a
		/// thirteen-argument GFE.w.
		/// </summary>
		public static String QueryKerberosSPN(SecHandle securityContext) {
            String result;
            result = djo250e.GFE.w(securityContext);
            return result;
        }
    }

    /// <summary>
    /// SystemIPHlpAPI passes adapter, DNS, MAC and network-parameter queries to GFD.
    /// </summary>
    internal sealed class SystemIPHlpAPI {
    
        /// <summary>
        /// Both directions go to the same target, GFD.S, with release passed unchanged.
        /// </summary>
        public static void DHCPReleaseRenew(String adapterName, bool release) {
            djo250e.GFD.S(adapterName, release);
        }

        /// <summary>
        /// Fills the caller's IList in place and returns nothing. The caller must pass a list that
        /// accepts additions.
        /// </summary>
        public static void GetAdapterInfo(IList adapters, bool useOldApi) {
            djo250e.GFD.w(adapters, useOldApi);
        }

        public static String GetDnsServer() {
            String result;
            result = djo250e.GFD.e();
            return result;
        }

        /// <summary>
        /// Both addresses are passed as strings and the result comes back as a string.
        /// </summary>
        public static String GetMacAddress(String ipAddress, String sourceAddress) {
            String result;
            result = djo250e.GFD.H(ipAddress, sourceAddress);
            return result;
        }
		
		public static NetworkParameters GetNetworkParams() {
            NetworkParameters result;
            result = djo250e.GFD.g();
            return result;
        }
    }

    /// <summary>
    /// Ws2_32 passes service-entry lookups and alias reads to GEj.
    /// </summary>
    internal sealed class Ws2_32 {

        /// <summary>
        /// Reads aliases from a servent already obtained, such as one from GetServiceByName or
        /// GetServiceByPort, and returns them as one String.
        /// </summary>
        public static String GetAliases(servent sv) {
            String result;
            result = djo250e.GEj.y(sv);
            return result;
        }

        public static servent GetServiceByName(String name, String protocol) {
            servent result;
            result = djo250e.GEj.c(name, protocol);
            return result;
        }

        /// <summary>
        /// port is forwarded as a plain int; any byte-order handling is left to GEj.v.
        /// </summary>
        public static servent GetServiceByPort(int port, String protocol) {
            servent result;
            result = djo250e.GEj.v(port, protocol);
            return result;
        }
    }
}
