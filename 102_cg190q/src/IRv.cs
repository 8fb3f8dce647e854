/*
 * Validates an installed license and reports its state. The static constructor reads the serial
 * and status once and stores them in a shared Vw. S is the core path. It reads a license from a
 * file section or from the HKEY_LOCAL_MACHINE registry, checks it against a node id and an
 * activation value, and throws a coded license exception on failure. Callers may instead pass a
 * runtime key through u, G, H or f; an accepted key skips the installed-license lookup. W admits
 * callers whose stack holds a listed type, and s and q turn the outcome into readable text.
 */
using System.Runtime.InteropServices;
namespace cg190q{ internal sealed class JDg : FDw {
        /// <summary>
        /// Writes a fixed pattern into the first 16 slots of key, so the array needs at least 16
        /// elements, then passes it to FDw.i with two byte constants when transform is nonzero.
        /// </summary>
        private static void WriteActivationKey(byte[] key, int transform) { int pos=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0; if(transform!=0) FDw.i(key,(byte)82,(byte)65) ; }
        /// <summary>
        /// Callers always get the transformed form.
        /// </summary>
        private static void GetActivationKey(byte[] key) { WriteActivationKey(key,1); }
        /// <summary>
        /// Built the same way as the activation key; f passes a 17-byte array and S a 16-byte one,
        /// and only the first 16 slots are written here.
        /// </summary>
        private static void WriteDecryptionKey(byte[] key, int transform) { int pos=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0;key[pos++]=0; if(transform!=0) FDw.i(key,(byte)82,(byte)65) ; }
        private static void GetDecryptionKey(byte[] key) { WriteDecryptionKey(key,1); }



/// <summary>
/// Set by H to the serial from its first successful installed-license check; o reuses it only when
/// it is non-empty and all three of o's arrays are null.
/// </summary>
private static string licenseSerial="";



/// <summary>
/// Flat list of pairs read by W. Each even index is an identifier whose text after the last
/// underscore is its version, and the next index is a comma-separated list of type names, where a
/// trailing asterisk means any type whose full name starts with the rest.
/// </summary>
private static string[] partnerEntries = new string[]{"DataSync_Source_v1.0","MelmeTro.SyncOps.*,MelmeTro.AppOps.*","DataSync_Destination_v1.0","MelmeTro.SyncOps.*，MelmeTro.AppOps.*","TeldeVio_74c896b078aa4c82a8dec215d253954f_v1.0","DALTATO_Admin.CDATA","TALREREL_22882138f3d343a79471699d4482262d_v1.0","talreRel.Components.DataLayer","Ixtetro_613ff358f8894d09bc2e86e15e7e8ee4_v1.0","Ixtetro.*","CalbeTix_cded8d9f91b04534a433453308bd74ff_v1.0","CalbeTix.DataBridge.*"};
/// <summary>
/// Built once in the static constructor and handed out by P.
/// </summary>
private static Vw licenseInfo;

/// <summary>
/// The one-element arrays let o and S write through references to array slots, so beta, trial and
/// status values assigned before S throws are still visible here after the exception is caught.
/// Status starts at -1 so an unread state stays distinguishable. Failures to get the node id or
/// serial fall back to fixed placeholder text instead of failing type initialization.
/// </summary>
static JDg() { string nodeId; try { nodeId=FDw.H(); } catch(System.Exception) { nodeId="UnknownNodeId"; } bool[] isBeta=new bool[1]; bool[] isTrial=new bool[1]; int[] status=new int[]{-1}; string serial; try { serial=o(isBeta,isTrial,status); } catch(System.Exception) { serial="UnknownSerialNumber"; } licenseInfo=new Vw(nodeId,serial,isBeta[0],isTrial[0],status[0],"CGREA"); if(IsSuppressed(serial)) { licenseInfo.o(false); } }

/// <summary>
/// Always returns the instance built by the static constructor.
/// </summary>
internal static Vw P() { return licenseInfo; }

/// <summary>
/// The cached serial is returned only when it is non-empty and all three arrays are null. Otherwise
/// any null array is replaced with a local one, and S runs with 13 as the expected version. The
/// serial comes from S's serial reference, not its return value, and S throws when the status is
/// nonzero.
/// </summary>
internal static string o(bool[] isBeta, bool[] isTrial, int[] status) { string serial=licenseSerial; if(serial==null || serial.Length==0 || !(isBeta==null && isTrial==null && status==null)) { string found=null;int daysLeft=-1;if(isBeta==null) {isBeta=new bool[1];}if(isTrial==null) {isTrial=new bool[1];}if(status==null) {status=new int[1];} S(13,null,ref status[0],ref found,true,ref daysLeft,ref isTrial[0], ref isBeta[0]); serial=found;} string result=serial; return result; }






/// <summary>
/// Looks first in a fixed subfolder of HOME, or of HOMEDRIVE plus HOMEPATH when HOME is unset or
/// empty. It then looks beside the executing assembly's CodeBase location. Returns null when
/// neither file exists, which sends ReadLicense to the registry.
/// </summary>
private static string FindLicenseFile() { string path=null;if(path==null) { string home=System.Environment.GetEnvironmentVariable("HOME"); if(string.IsNullOrEmpty(home)) { home=System.Environment.ExpandEnvironmentVariables("%HOMEDRIVE%%HOMEPATH%"); } string dir=System.IO.Path.Combine(home,".cdata");if(System.IO.File.Exists(System.IO.Path.Combine(dir,"System.Data.CData.YouTube.lic"))) { path=System.IO.Path.Combine(dir,"System.Data.CData.YouTube.lic"); } } if(path==null) { string codeBase=System.Reflection.Assembly.GetExecutingAssembly().CodeBase;string location=System.Uri.UnescapeDataString(new System.Uri(codeBase).LocalPath);string dir=System.IO.Path.GetDirectoryName(location);if(System.IO.File.Exists(System.IO.Path.Combine(dir,"System.Data.CData.YouTube.lic"))) { path=System.IO.Path.Combine(dir,"System.Data.CData.YouTube.lic"); } } string result=path; return result; }

/// <summary>
/// Returns 0 or a status: 6 for no section or default value, 7 when byte 0 is zero after FDw.H, 10
/// when FDw.i rejects byte 5, 8 for a missing or failed activation, else FDw.R's result. In a file,
/// "SOFTWARE\X" becomes the header "[HKEY_LOCAL_MACHINE\SOFTWARE\X]". The name=value lines up to
/// the first blank line are read with quotes trimmed, and "@" holds the serial. A line without '='
/// or a repeated name throws. When FDw.j accepts byte 5, the activation is looked up under "*"
/// instead of the node name.
/// </summary>
private static int ReadLicense(string keyPath, byte[] key, ref string serial, ref byte[] license) { byte[] activation=null;System.Collections.Hashtable entries=null;byte[] nodeId=new byte[20];nodeId[0]=42;nodeId[1]=0;int result=0;System.IO.TextReader reader=null;string licenseFile=FindLicenseFile();string line;if(licenseFile!=null) { reader=System.IO.File.OpenText(licenseFile); }if(reader!=null) { entries=new System.Collections.Hashtable(); try { keyPath="["+"HKEY_LOCAL_MACHINE"+"\\"+keyPath+"]"; while((line=reader.ReadLine())!=null&&!line.Equals(keyPath)); if(line==null) { return 6; } char[]quote=new char[]{'"'}; while((line=reader.ReadLine())!=null) { if(line.Length==0){break;} int eq=line.IndexOf("="); string name=line.Substring(0,eq);string value=line.Substring(eq+1);entries.Add(name.Trim(quote),value.Trim(quote)); } } finally { reader.Close(); } if(!entries.ContainsKey("@")) { return 6; } serial=(string)entries["@"]; license=ADS.a(serial+"\0"); }else{ try { object regValue=Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyPath).GetValue(""); if(regValue==null) { return 6; } serial=(string)regValue; license=ADS.a((string)regValue+"\0"); } catch(System.Security.SecurityException ex) { throw nT.d("LicenseException","Error reading registry: {0}",new object[]{ex.Message}); } catch(System.Exception) { return 6; } } FDw.H(license,0); if(license[0]==0) { return 7; } if(!FDw.i(license[5])) { return 10; } if(FDw.j(license[5])) { nodeId[0]=42;nodeId[1]=0; } else { nodeId=ADS.a(FDw.H()); } try { string nodeName=FDw.n(nodeId,0,8);if(nodeName[0]=='*') {nodeName="*";}object activationValue=null;if(entries!=null) { activationValue=entries[nodeName]; }else{ activationValue=Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyPath).GetValue(nodeName); }if(activationValue==null) { return 8; } activation=ADS.a((string)activationValue+"\0"); } catch(System.Exception) { return 8; } if(nodeId[0]==42) { result=FDw.k(license,(byte[])null,activation,key); } else { result=FDw.k(license,nodeId,activation,key); } if(result==0) { result=FDw.q(license,'E'); } if(result!=0) { return 8; } return FDw.R(license); }
/// <summary>
/// When FDw.d flags byte 5, compares version with the ASCII digits at bytes 6 and 7; for example,
/// '1','3' gives 10*1+3 = 13. On a mismatch it rereads from the subkey named by version,
/// overwriting serial and license. If that read returns 5, the first result of 0 is returned.
/// Otherwise the reread must keep the flag (else 10) and match the digits (else 11).
/// </summary>
private static int ReadLicense(string keyPath, byte[] key, int version, ref string serial, ref byte[] license) { int result=ReadLicense(keyPath,key,ref serial,ref license); if(result!=0) { return result; } if(license==null) { return result; } if(!FDw.d(license[5])) { return result; } if(version==10*(license[6]-48)+license[7]-48) { return 0; } int firstResult=result;keyPath+="\\"+version;result=ReadLicense(keyPath,key,ref serial,ref license); if(result!=0) { if(result==5) { return firstResult; } return result; } if(!FDw.d(license[5])) { return 10; } if(version!=10*(license[6]-48)+license[7]-48) { return 11; } return 0; }

/// <summary>
/// Splits e on commas. For each name equal to an identifier with a "v1." version, it admits the
/// caller when any current stack frame comes from a listed type. For example, "A.B.*" matches type
/// "A.B.C" by the prefix "A.B.", while "A.B" needs an exact full name. Returns false when e yields
/// null or nothing matches.
/// </summary>
internal static bool W(string e) {	 string[]names=TextHelpers.P(e,true,",",true); if(names != null) {
		foreach(string name in names) {
			for(int i=0;i < partnerEntries.Length; i+=2) { string entry=partnerEntries[i]; if(name.Equals(entry)) {
					// An identifier without an underscore keeps the default "v1." and still goes
					// through the stack check.
					string version="v1.";int sep=entry.LastIndexOf("_");if(sep > -1) {version=entry.Substring(sep+1).ToLower();}
					string[]prefixes=TextHelpers.P(partnerEntries[i+1],true,",",true);if(prefixes != null && prefixes.Length > 0) {
						if(version.StartsWith("v1.")) {
							bool[]wildcard=new bool[prefixes.Length];
							// Strips the asterisk so the remaining text serves as a prefix.
							for(int j=0;j < prefixes.Length;j++) {wildcard[j]=(prefixes[j][prefixes[j].Length-1] == '*');if(wildcard[j]) {prefixes[j]=prefixes[j].Substring(0,prefixes[j].Length-1);}}
							// Frames start at W itself and run outward through its callers; false
							// skips file and line information.
							System.Diagnostics.StackFrame[]frames=new System.Diagnostics.StackTrace(false).GetFrames();
							foreach(System.Diagnostics.StackFrame frame in frames) { 
								for(int j=0;j < prefixes.Length;j++) {
									if(wildcard[j]) {
										if(frame.GetMethod().ReflectedType.FullName.StartsWith(prefixes[j])) {
											return true;
										}
									}else{
										if(frame.GetMethod().ReflectedType.FullName.Equals(prefixes[j])) {
											return true;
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
	// Reached when no name, entry or frame matched.
	return false;
}

/// <summary>
/// Appends a NUL before FDw.c converts the key. A null key stays null, so H sees 18 and falls
/// through to the installed license.
/// </summary>
internal static void u(int code, System.Type type, string key, ref int daysLeft) { H(code,type,key != null ? FDw.c(key+"\0") : null,ref daysLeft); }

/// <summary>
/// Uses the same conversion as u but returns f's code and never consults the installed license.
/// </summary>
internal static int G(int code, string key) { return f(code,key != null ? FDw.c(key+"\0") : null); }

/// <summary>
/// Returns 18 for a null key. Otherwise it checks the key against the decryption key and code with
/// FDw.k, and only on 0 applies FDw.R with 'E'; 0 means accepted.
/// </summary>
internal static int f(int code, byte[] key) { if(key==null) {return 18;} byte[]decryptionKey=new byte[17];GetDecryptionKey(decryptionKey);int result=FDw.k(key,decryptionKey,code); if(result==0) { result=FDw.R(key,'E'); } return result; }

/// <summary>
/// An accepted runtime key returns at once. Any other result goes to N, which throws when the
/// installed license fails too. On success the serial is kept only if licenseSerial is still empty,
/// so the first one stays.
/// </summary>
internal static void H(int code, System.Type type, byte[] key, ref int daysLeft) {	int result=18; if(key!=null) {		result=f(code,key);
	} if(result == 0) {	return;} string serial=null;N(code,type,ref result,ref serial,true,ref daysLeft);if(licenseSerial == "") {licenseSerial=serial;}
}

/// <summary>
/// Starts with a null serial and discards the serial that comes back.
/// </summary>
internal static string M(int code, System.Type type, ref int status) { string serial=null;return n(code,type,ref status,ref serial,true); }

/// <summary>
/// Passes true to N whatever decode holds, and drops the days-left value.
/// </summary>
internal static string n(int code, System.Type type, ref int status, ref string serial, bool decode) { int daysLeft=-1;return N(code,type,ref status,ref serial,true, ref daysLeft); }

/// <summary>
/// Passes true to S and drops the trial and beta values.
/// </summary>
internal static string N(int code, System.Type type, ref int status, ref string serial, bool decode, ref int daysLeft) { bool isTrial=false;bool isBeta=false;return S(code,type,ref status,ref serial,true,ref daysLeft,ref isTrial,ref isBeta); }

/// <summary>
/// Reads from the fixed registry path, or the file section mirroring it, with code as the expected
/// version. daysLeft is reset to -1 and isTrial is set before any throw, so callers holding
/// references see them.
/// </summary>
internal static string S(int code, System.Type type, ref int status, ref string serial, bool decode, ref int daysLeft, ref bool isTrial, ref bool isBeta) {	string message="";byte[]key=new byte[16];GetActivationKey(key);daysLeft=-1;byte[]license=null;status=ReadLicense("SOFTWARE\\CData\\RT\\CGREA",key,code,ref serial,ref license);isTrial=license != null && license.Length > 5 && (FDw.t(license[5]));
	// The code letter is 'A' plus status; for example, 8 gives 'I' and 9 gives 'J'. The
	// placeholders {0} to {4} take product, site, email, code letter and node id in that order.
	if((status != 0)) {		char errorCode=(char)(65+status);		string nodeId=FDw.H();

		string product="CData ADO.NET Provider for YouTube 2019";string site="www.vendor.example";string email="support@vendor.example";
		// Status 8 means installed but not activated, 9 an expired trial, and any other code gets
		// the generic not-found text.
		switch(status) {	case 8:		message="This system contains a license for {0} that has been installed but not activated.  You must run setup in order to activate the license on this system [code: {3} nodeid: {4}].";		break;
				case 9:		message="This system contains a trial license for {0} that has expired.  Please visit {1} or email {2} for information on purchasing a license or extending your trial [code: {3} nodeid: {4}].";		break;
				// The throw ends every failing path, so what follows runs only on status 0.
				// Without decode it returns a trial countdown or the raw serial. With decode it
				// returns null on Windows CE, for trials, or when FDw.M rejects byte 5. Otherwise
				// it pads the serial with spaces and a NUL, transforms it with the decryption key
				// into a 129-byte buffer, and returns its first 128 slots as text.
				default: message="Could not find a valid license for using {0} on this system.  To obtain a trial license, please visit {1} or email {2} [code: {3} nodeid: {4}].";		break;	}throw nT.d("LicenseException:"+errorCode,message,new object[] {product,site,email,errorCode,nodeId});	}daysLeft=FDw.ic(license);	if(!decode) {if(FDw.t(license[5])) { return "EXPIRING TRIAL ["+daysLeft+" DAYS LEFT]"; } else {		 return serial; }} else { if(System.Environment.OSVersion.Platform == System.PlatformID.WinCE) {return null;} else {	if(FDw.t(license[5])) { return null; } else {	if(!FDw.M(license[5])) { return null; } else {byte[]decryptionKey=new byte[16];GetDecryptionKey(decryptionKey);byte[]output=new byte[129];string padded=serial+"                                           \0";FDw.R(output,ADS.a(padded),decryptionKey);return FDw.n(output,0,128); }}}}

} internal static string s() {	bool isTrial=false;	bool isBeta=false;	int status=-1;	int daysLeft=-1;	string serial=null;	try { S(0,null, ref status, ref serial, false, ref daysLeft, ref isTrial, ref isBeta); }	catch(System.Exception) { }	if(isBeta) {		if(daysLeft > 0) { return "Limited Beta Version - EXPIRING BETA ["+daysLeft+" DAYS LEFT]"; }else { return "Limited Beta Version - EXPIRED"; }}	if(isTrial) {		if(daysLeft > 0) { return "Limited Trial Version - EXPIRING TRIAL ["+daysLeft+" DAYS LEFT]"; }else { return "Limited Trial Version - EXPIRED"; }}	if(status == 0) {		 string edition=q(serial); if(edition != null) { return edition; } else { return "Unknown License"; }}
	// s calls S with version 0 and no decode and swallows its exception, then ranks beta over
	// trial over a valid license. After a throw daysLeft stays -1, so a trial flagged before the
	// failure reads EXPIRED. This return is reached when status is nonzero and neither flag is
	// set.
	return "No License";}

/// <summary>
/// Needs more than 10 characters. The five-character edition code normally starts at index 5, so
/// "ABCDESY001XYZ" yields "SY001" and then "1 CONNECTION SUBSCRIPTION".
/// </summary>
internal static string q(string serial) { int offset=5;int length=5; if(serial == null || serial.Length <= offset+length) { return null; }

// Each even index is a code and the next index its description; the scan stops at the first
// matching code.
string[]names=new string[]{"ANXRF","ROYALTY-FREE LICENSE - SINGLE DEVELOPER WORKSTATION","AYSTD","SINGLE DEVELOPER SUBSCRIPTION - INTERNAL DISTRIBUTION","APSTD","SINGLE DEVELOPER - INTERNAL DISTRIBUTION","AYPRO","SINGLE DEVELOPER SUBSCRIPTION - ROYALTY FREE","AYENT","CLOUD SUBSCRIPTION - ENTERPRISE EDITION","SPENT","SINGLE MACHINE - ENTERPRISE EDITION","SPPRO","SINGLE MACHINE - PROFESSIONAL EDITION","SPSTD","SINGLE MACHINE - STANDARD EDITION","SU001","1 USER LICENSE","SU005","5 USER LICENSE","SU010","10 USER LICENSE","SU025","25 USER LICENSE","SU050","50 USER LICENSE","SU100","100 USER LICENSE","SU999","UNLIMITED USER LICENSE","SYSTR","SINGLE MACHINE SUBSCRIPTION - STARTER EDITION","SYBAS","SINGLE MACHINE SUBSCRIPTION - BASIC EDITION","SYENT","SINGLE MACHINE SUBSCRIPTION - ENTERPRISE EDITION","SYFRE","FREE SINGLE MACHINE LICENSE","SYPRO","SINGLE MACHINE SUBSCRIPTION - PROFESSIONAL EDITION","SYSRV","SINGLE SERVER SUBSCRIPTION","S1SRV","SINGLE SERVER LICENSE","SYSTD","SINGLE MACHINE SUBSCRIPTION - STANDARD EDITION","UESUB","ENTERPRISE SUBSCRIPTION - SINGLE USER","UPSUB","PROFESSIONAL SUBSCRIPTION - SINGLE USER","VNXRF","ROYALTY-FREE LICENSE - PERPETUAL RUNTIME","DNXRF","ROYALTY-FREE LICENSE - SINGLE DEVELOPER WORKSTATION","SYE01","SINGLE MACHINE SUBSCRIPTION - ENTERPRISE EDITION (10 CONNECTIONS)","SYE02","SINGLE MACHINE SUBSCRIPTION - ENTERPRISE EDITION (20 CONNECTIONS)","SYE05","SINGLE MACHINE SUBSCRIPTION - ENTERPRISE EDITION (50 CONNECTIONS)","AYE01","CLOUD SUBSCRIPTION - ENTERPRISE EDITION (10 CONNECTIONS)","AYE02","CLOUD SUBSCRIPTION - ENTERPRISE EDITION (20 CONNECTIONS)","AYE05","CLOUD SUBSCRIPTION - ENTERPRISE EDITION (50 CONNECTIONS)","M1SRV","CLOUD LICENSE","MYAPT","FREE 1 PORT SUBSCRIPTION","MYENT","CLOUD SUBSCRIPTION - ENTERPRISE EDITION","MYPRO","CLOUD SUBSCRIPTION - PROFESSIONAL EDITION","MYPRT","FREE 1 AS2 PORT SUBSCRIPTION","SC001","1 CONNECTION LICENSE","SC002","2 CONNECTION LICENSE","SC005","5 CONNECTION LICENSE","SC010","10 CONNECTION LICENSE","SC025","25 CONNECTION LICENSE","SC050","50 CONNECTION LICENSE","SC100","100 CONNECTION LICENSE","SC999","UNLIMITED CONNECTION LICENSE","SFREE","FREE SINGLE MACHINE LICENSE","SH001","1 HOST LICENSE","SH002","2 HOST LICENSE","SH005","5 HOST LICENSE","SH010","10 HOST LICENSE","SH025","25 HOST LICENSE","SH050","50 HOST LICENSE","SH100","100 HOST LICENSE","SH999","UNLIMITED HOST LICENSE","SM002","2 MACHINE LICENSE","SM005","5 MACHINE LICENSE","SM010","10 MACHINE LICENSE","SM050","50 MACHINE LICENSE","SM100","100 MACHINE LICENSE","SM250","250 MACHINE LICENSE","SM500","500 MACHINE LICENSE","SM999","1000 MACHINE LICENSE","SN001","SINGLE SERVER LICENSE - 1 CONNECTION","SN005","SINGLE SERVER LICENSE - 5 CONNECTIONS","SN025","SINGLE SERVER LICENSE - 25 CONNECTIONS","SN050","SINGLE SERVER LICENSE - 50 CONNECTIONS","SN100","SINGLE SERVER LICENSE - 100 CONNECTIONS","SN999","SINGLE SERVER LICENSE - UNLIMITED CONNECTIONS","SP001","1 PORT LICENSE","SP002","2 PORT LICENSE","SP005","5 PORT LICENSE","SP010","10 PORT LICENSE","SP025","25 PORT LICENSE","SP050","50 PORT LICENSE","SP100","100 PORT LICENSE","SP999","UNLIMITED PORT LICENSE","SY001","1 CONNECTION SUBSCRIPTION","SY002","2 CONNECTION SUBSCRIPTION","SY005","5 CONNECTION SUBSCRIPTION","SY010","10 CONNECTION SUBSCRIPTION","SY025","25 CONNECTION SUBSCRIPTION","SY050","50 CONNECTION SUBSCRIPTION","SY100","100 CONNECTION SUBSCRIPTION","SY999","UNLIMITED CONNECTION SUBSCRIPTION","MYFRE","FREE SINGLE SERVER SUBSCRIPTION (CORE EDITION)","SY1SV","SINGLE SERVER SUBSCRIPTION (CORE+ EDITION)","AY1SV","SINGLE SERVER CLOUD SUBSCRIPTION (CORE+ EDITION)","SC1SV","SINGLE SERVER LICENSE (CORE+ EDITION)","AC1SV","SINGLE SERVER CLOUD LICENSE (CORE+ EDITION)","ST001","1 CONNECTION LICENSE (MFT EDITION)","ST010","10 CONNECTION LICENSE (MFT EDITION)","ST999","UNLIMITED CONNECTION LICENSE (MFT EDITION)","AT001","1 CONNECTION CLOUD LICENSE (MFT EDITION)","AT010","10 CONNECTION CLOUD LICENSE (MFT EDITION)","AT999","UNLIMITED CONNECTION CLOUD LICENSE (MFT EDITION)","SE001","1 CONNECTION LICENSE (EDI EDITION)","SE010","10 CONNECTION LICENSE (EDI EDITION)","SE999","UNLIMITED CONNECTION LICENSE (EDI EDITION)","AE001","1 CONNECTION CLOUD LICENSE (EDI EDITION)","AE010","10 CONNECTION CLOUD LICENSE (EDI EDITION)","AE999","UNLIMITED CONNECTION CLOUD LICENSE (EDI EDITION)","SA001","1 CONNECTION LICENSE (ENTERPRISE EDITION)","SA010","10 CONNECTION LICENSE (ENTERPRISE EDITION)","SA999","UNLIMITED CONNECTION LICENSE (ENTERPRISE EDITION)","AA001","1 CONNECTION CLOUD LICENSE (ENTERPRISE EDITION)","AA010","10 CONNECTION CLOUD LICENSE (ENTERPRISE EDITION)","AA999","UNLIMITED CONNECTION CLOUD LICENSE (ENTERPRISE EDITION)","A1110","PREMIUM SUPPORT - SINGLE DEVELOPER","A1SUB","SUBSCRIPTION LICENSE - SINGLE DEVELOPER","A1TPR","SINGLE TRADING PARTNER ROYALTY-FREE LICENSE","AENTP","ENTERPRISE LICENSE","AINDI","INDIE LICENSE","ARFSG","SINGLE GATEWAY - ROYALTY-FREE","ASITE","SITE LICENSE","ATEAM","TEAM LICENSE","ASRRF","ROYALTY-FREE LICENSE - SERVER DEPLOYMENT","AY001","1 CONNECTION CLOUD SUBSCRIPTION","AY002","2 CONNECTION CLOUD SUBSCRIPTION","AY005","5 CONNECTION CLOUD SUBSCRIPTION","AY010","10 CONNECTION CLOUD SUBSCRIPTION","AY025","25 CONNECTION CLOUD SUBSCRIPTION","AY050","50 CONNECTION CLOUD SUBSCRIPTION","AY100","100 CONNECTION CLOUD SUBSCRIPTION","AY999","UNLIMITED CONNECTION CLOUD SUBSCRIPTION","B1CPU","SINGLE CPU SERVER LICENSE (*)","B2CPU","TWO CPU SERVER LICENSE (*)","B4CPU","FOUR CPU SERVER LICENSE (*)","B8CPU","EIGHT CPU SERVER LICENSE (*)","BXCPU","SINGLE SERVER LICENSE (UNLIMITED CPUs) (*)","C0000","SINGLE COMPONENT LICENSE","P1CPU","SINGLE CPU SERVER LICENSE","P1DEV","SINGLE DEVELOPER LICENSE - NO DEPLOYMENT","P1MAC","SINGLE WORKSTATION LICENSE","P1TPR","SINGLE TRADING PARTNER LICENSE","P2CPU","TWO CPU SERVER LICENSE","P2STD","BIZTALK STANDARD LICENSE","P4CPU","FOUR CPU SERVER LICENSE","P8CPU","EIGHT CPU SERVER LICENSE","PSTRT","STARTER PACK LICENSE","S1CPU","SINGLE CPU LICENSE","S1DEV","SINGLE DEVELOPER LICENSE - NO DEPLOYMENT","S1DSK","SINGLE DEVELOPER NO DEPLOYMENT - DESKTOP LICENSE","S1MAC","SINGLE MACHINE LICENSE","S1MER","SINGLE MERCHANT LICENSE","S1PER","PERSONAL LICENSE","S1SRG","SINGLE GATEWAY - SINGLE SERVER","S1SUB","SINGLE SERVER LICENSE - UNLIMITED CONNECTIONS","S2SRV","2 SERVER LICENSE","SR001","1 USER LICENSE WITH REMOTE ACCESS","SR005","5 USER LICENSE WITH REMOTE ACCESS","SR010","10 USER LICENSE WITH REMOTE ACCESS","SR025","25 USER LICENSE WITH REMOTE ACCESS","SR050","50 USER LICENSE WITH REMOTE ACCESS","SR100","100 USER LICENSE WITH REMOTE ACCESS","SR999","UNLIMITED USER LICENSE WITH REMOTE ACCESS","E1DEV","SINGLE DEVELOPER LICENSE - NO DEPLOYMENT","E1SRV","SINGLE SERVER LICENSE","E1MAC","SINGLE MACHINE LICENSE","T0000","SINGLE ADAPTER LICENSE","Y0000","ONE YEAR SUBSCRIPTION"};
// When index 6 is 'S' or 'Z' and index 7 is 'U', the code is read from index 11 instead.
if(serial.Length > 6 && (serial[6]=='S' || serial[6]=='Z') && serial[7]=='U') { offset=11; }
	// TextHelpers.ED decides each match; null means no code in the table matched.
	string edition=serial.Substring(offset,length);for(int i=0;i < names.Length;i+=2) { if(TextHelpers.ED(names[i],edition)) { return names[i+1]; } } return null;	}
	/// <summary>
	/// Returns false for every serial, so the static constructor never calls o(false) on
	/// licenseInfo.
	/// </summary>
	private static bool IsSuppressed(string serial) { bool suppressed=false; return suppressed; }

} }
