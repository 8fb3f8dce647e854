using System;
using System.Data.Common;
namespace rxo240o {
internal sealed partial class PlatformConnectionSettings:ConnectionSettings{
/// <summary>
/// Stores one connection setting and returns true when the name is recognised. It returns false and
/// changes nothing when no key matches. Each recognised key sets exactly one field and touches no
/// other. A conversion that throws leaves that field as it was, and any settings stored by earlier
/// calls stay in place.
/// </summary>
public override bool TrySetSetting(string name,object value){
bool result;
// Keys are tried one after another in alphabetical order, and the first match ends the search. A
// key written twice in this chain would only ever reach its first branch. A new key should get its
// own branch in the right alphabetical place, written in the same lowercase form as the others.
bool notMatched= !(ldz.Compare(name,"accesskey")==0);
if(!notMatched){
// Convert.ToString formats non-string values with the current culture. A number or date passed in
// may therefore give different text on different machines. Every string key below uses this same
// conversion.
this.U=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"aggregatefiles")==0);
if(!notMatched){
// Convert.ToBoolean turns null into false. A string must read "true" or "false", in any case and
// with surrounding spaces allowed. Any other text, such as "yes" or "1", throws a FormatException.
// Numbers are accepted too, and any nonzero number gives true. Every boolean key below follows
// this same rule.
this.f=System.Convert.ToBoolean(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"allowformula")==0);
if(!notMatched){
B=System.Convert.ToBoolean(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"authkey")==0);
if(!notMatched){
J=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"authscheme")==0);
if(!notMatched){
F=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"authtoken")==0);
if(!notMatched){
L=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"awsaccesskey")==0);
if(!notMatched){
this.g=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"awsexternalid")==0);
if(!notMatched){
a=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"awsprincipalarn")==0);
if(!notMatched){
w=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"awsregion")==0);
if(!notMatched){
R=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"awsrolearn")==0);
if(!notMatched){
V=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"awssecretkey")==0);
if(!notMatched){
b=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"awssessiontoken")==0);
if(!notMatched){
t=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"awswebidentitytoken")==0);
if(!notMatched){
s=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"azureaccesskey")==0);
if(!notMatched){
o=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"azureenvironment")==0);
if(!notMatched){
lcz=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"azuresharedaccesssignature")==0);
if(!notMatched){
d=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"azurestorageaccount")==0);
if(!notMatched){
h=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"azuretenant")==0);
if(!notMatched){
X=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"browsableschemas")==0);
if(!notMatched){
this.i=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"bufferchanges")==0);
if(!notMatched){
ldb=System.Convert.ToBoolean(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"charset")==0);
if(!notMatched){
K=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"clientculture")==0);
if(!notMatched){
y=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"connectiontype")==0);
if(!notMatched){
this.N=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"culture")==0);
if(!notMatched){
this.JU=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"customheaders")==0);
if(!notMatched){
JJ=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"customurlparams")==0);
if(!notMatched){
JF=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"definetables")==0);
if(!notMatched){
JL=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"directoryretrievaldepth")==0);
if(!notMatched){
// This depth is kept as a string, unlike the integer keys. Any numeric check on it happens
// wherever Jg is parsed.
this.Jg=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"emptyvaluemode")==0);
if(!notMatched){
Ja=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"enableoledbcompatibility")==0);
if(!notMatched){
this.T=System.Convert.ToBoolean(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"excelfile")==0);
if(!notMatched){
Jw=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"firewallpassword")==0);
if(!notMatched){
JR=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"firewallport")==0);
if(!notMatched){
// Convert.ToInt32 turns null into 0. Strings are parsed with the current culture. Text that is not
// a number throws a FormatException, and a value outside the Int32 range throws an
// OverflowException. Fractional numbers are rounded to the nearest even integer, so 2.5 becomes 2
// and 3.5 becomes 4. The port is stored as given, with no check against the usual 0 to 65535
// range.
ldf=System.Convert.ToInt32(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"firewallserver")==0);
if(!notMatched){
JV=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"firewalltype")==0);
if(!notMatched){
Jb=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"firewalluser")==0);
if(!notMatched){
Jt=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"folderid")==0);
if(!notMatched){
Js=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"generateschemafiles")==0);
if(!notMatched){
Jo=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"hascrosssheetreferences")==0);
if(!notMatched){
ldg=System.Convert.ToBoolean(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"header")==0);
if(!notMatched){
JM=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"ignorecalcerror")==0);
if(!notMatched){
ldh=System.Convert.ToBoolean(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"includecustomnames")==0);
if(!notMatched){
P=System.Convert.ToBoolean(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"includedropboxteamresources")==0);
if(!notMatched){
u=System.Convert.ToBoolean(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"includeitemsfromalldrives")==0);
if(!notMatched){
this.D=System.Convert.ToBoolean(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"includesubdirectories")==0);
if(!notMatched){
ldi=System.Convert.ToBoolean(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"kerberoskdc")==0);
if(!notMatched){
Jh=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"kerberoskeytabfile")==0);
if(!notMatched){
JX=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"kerberosrealm")==0);
if(!notMatched){
this.Ji=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"kerberosservicekdc")==0);
if(!notMatched){
this.JC=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"kerberosservicerealm")==0);
if(!notMatched){
JE=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"kerberosspn")==0);
if(!notMatched){
this.JQ=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"kerberosticketcache")==0);
if(!notMatched){
Jp=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"kerberosuser")==0);
if(!notMatched){
JK=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"location")==0);
if(!notMatched){
Jy=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"logmodules")==0);
if(!notMatched){
Jz=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"maxrows")==0);
if(!notMatched){
// This uses the same Int32 conversion as firewallport. Zero and negative numbers are stored
// unchanged, so any meaning they carry is decided wherever ldk is read.
ldk=System.Convert.ToInt32(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"metadatadiscoveryuri")==0);
if(!notMatched){
FJ=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"mfaserialnumber")==0);
if(!notMatched){
FF=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"mfatoken")==0);
if(!notMatched){
FL=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"nullvaluemode")==0);
if(!notMatched){
Fg=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"nullvalues")==0);
if(!notMatched){
Fa=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"oauthaccesstokenurl")==0);
if(!notMatched){
FV=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"oauthauthorizationurl")==0);
if(!notMatched){
Fb=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"oauthclientid")==0);
if(!notMatched){
Ft=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"oauthclientsecret")==0);
if(!notMatched){
Fs=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"oauthgranttype")==0);
if(!notMatched){
FM=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"oauthincludecallbackurl")==0);
if(!notMatched){
ldl=System.Convert.ToBoolean(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"oauthjwtcert")==0);
if(!notMatched){
Fd=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"oauthjwtcertpassword")==0);
if(!notMatched){
Fh=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"oauthjwtcertsubject")==0);
if(!notMatched){
FX=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"oauthjwtcerttype")==0);
if(!notMatched){
Fi=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"oauthjwtissuer")==0);
if(!notMatched){
FC=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"oauthjwtsubject")==0);
if(!notMatched){
FE=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"oauthparams")==0);
if(!notMatched){
FQ=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"oauthpasswordgrantmode")==0);
if(!notMatched){
Fp=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"oauthrefreshtokenurl")==0);
if(!notMatched){
Fy=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"oauthrequesttokenurl")==0);
if(!notMatched){
FN=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"oauthversion")==0);
if(!notMatched){
LF=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"oraclenamespace")==0);
if(!notMatched){
LL=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"orientation")==0);
if(!notMatched){
Lg=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"other")==0);
if(!notMatched){
La=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"password")==0);
if(!notMatched){
Lw=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"pathseparator")==0);
if(!notMatched){
LR=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"projectid")==0);
if(!notMatched){
LV=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"proxyauthscheme")==0);
if(!notMatched){
Lb=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"proxyautodetect")==0);
if(!notMatched){
ldq=System.Convert.ToBoolean(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"proxyexceptions")==0);
if(!notMatched){
Lt=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"proxypassword")==0);
if(!notMatched){
Ls=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"proxyport")==0);
if(!notMatched){
// The proxy port follows the same rules as firewallport. It is stored without a range check.
ldr=System.Convert.ToInt32(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"proxyserver")==0);
if(!notMatched){
Lo=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"proxyssltype")==0);
if(!notMatched){
LM=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"proxyuser")==0);
if(!notMatched){
Ld=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"pseudocolumns")==0);
if(!notMatched){
Lh=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"recalculate")==0);
if(!notMatched){
lds=System.Convert.ToBoolean(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"region")==0);
if(!notMatched){
LX=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"rowscandepth")==0);
if(!notMatched){
// The row scan depth is stored as a plain Int32, so a string like "100" becomes 100. A fractional
// value is rounded to the nearest even integer rather than truncated.
ldt=System.Convert.ToInt32(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"scope")==0);
if(!notMatched){
LC=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"secretkey")==0);
if(!notMatched){
LE=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"sharepointedition")==0);
if(!notMatched){
LQ=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"showemptyrows")==0);
if(!notMatched){
ldu=System.Convert.ToBoolean(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"skiptop")==0);
if(!notMatched){
// The skiptop value is stored exactly as converted. Negative numbers are not rejected here.
ldv=System.Convert.ToInt32(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"sshauthmode")==0);
if(!notMatched){
Lp=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"sshclientcert")==0);
if(!notMatched){
LK=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"sshclientcertpassword")==0);
if(!notMatched){
Ly=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"sshclientcertsubject")==0);
if(!notMatched){
LN=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"sshclientcerttype")==0);
if(!notMatched){
Lz=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"sshpassword")==0);
if(!notMatched){
this.gU=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"sshuser")==0);
if(!notMatched){
this.gJ=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"sslclientcert")==0);
if(!notMatched){
gF=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"sslclientcertpassword")==0);
if(!notMatched){
gL=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"sslclientcertsubject")==0);
if(!notMatched){
this.gg=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"sslclientcerttype")==0);
if(!notMatched){
ga=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"sslmode")==0);
if(!notMatched){
gw=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"sslservercert")==0);
if(!notMatched){
this.gR=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"ssoexchangeurl")==0);
if(!notMatched){
gV=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"ssologinurl")==0);
if(!notMatched){
gb=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"ssoproperties")==0);
if(!notMatched){
gt=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"storagebaseurl")==0);
if(!notMatched){
gs=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"stringdecode")==0);
if(!notMatched){
this.S=System.Convert.ToBoolean(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"tables")==0);
if(!notMatched){
go=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"temporarytokenduration")==0);
if(!notMatched){
// The token duration is also kept as a string, not an integer. Text that is not a number is
// accepted here without error.
this.gM=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"timeout")==0);
if(!notMatched){
// The timeout is converted the same way as the other integer keys. Its unit and the meaning of
// zero depend on the code that reads ldw.
ldw=System.Convert.ToInt32(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"typedetectionscheme")==0);
if(!notMatched){
gd=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"uri")==0);
if(!notMatched){
this.gh=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"usefastinsert")==0);
if(!notMatched){
ldy=System.Convert.ToBoolean(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"uselakeformation")==0);
if(!notMatched){
j=System.Convert.ToBoolean(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"user")==0);
if(!notMatched){
gX=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"userdefinedviews")==0);
if(!notMatched){
this.gi=System.Convert.ToString(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"usevirtualhosting")==0);
if(!notMatched){
H=System.Convert.ToBoolean(value);
result=true;
}
else{
notMatched= !(ldz.Compare(name,"views")==0);
if(!notMatched){
gE=System.Convert.ToString(value);
result=true;
}
else{
// An unknown name reaches this point only after every key above has failed to match. No field is
// changed, and the false result lets the caller decide what to do with the name.
result=false;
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
}
// The result is true for every matched key, even when the converted value is empty or zero.
return result;
}
}
}
