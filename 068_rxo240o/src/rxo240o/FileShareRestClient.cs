using System.Data.CData.Excel;

namespace rxo240o
{ 
/// <summary>
/// File-share client: builds request URLs, signs them through NRM, sends them, turns error
/// responses into ComponentException exceptions and passes listing events on to an iRg owner when one is present.
/// </summary>
internal class FileShareRestClient : NUD, iRg, iPg, i
{
private int shareQuota = 0;
private SfU metadata = new SfU();
private bool deleteSnapshots = false;
private int maxResults = -1;
private bool sendMetadata = false;
private bool sendMetadataOnCopy = false;
private bool useHttps = true;
private NRM signer;
private SfU queryParams = new SfU();
private SfU otherItems = new SfU();
private SfU files = new SfU();
private SfU shares = new SfU();
private TextBuffer accessKey = new TextBuffer();
private TextBuffer account = new TextBuffer();
private TextBuffer copyId = new TextBuffer();
private TextBuffer copyProgress = new TextBuffer();
private TextBuffer copyStatus = new TextBuffer();
private TextBuffer copyStatusDesc = new TextBuffer();
private TextBuffer endpoint = new TextBuffer();
private TextBuffer prefix = new TextBuffer();
private hZQ transferData = new hZQ();
private TextBuffer fileMarker = new TextBuffer();
private TextBuffer share = new TextBuffer();
private TextBuffer sharedAccessSignature = new TextBuffer();
private TextBuffer shareMarker = new TextBuffer();
private TextBuffer otherHeaders = new TextBuffer();
private iRg listener = null;
private TextBuffer uploadUrl = new TextBuffer();
/// <summary>
/// A listener is captured only when owner implements iRg; otherwise the S/Jg/NC callbacks do
/// nothing.
/// </summary>
public FileShareRestClient(object owner, object settings) : base(owner, settings)
{
if ( owner is iRg )
{
listener = (iRg)owner;
}
signer = new NRM(settings);
Reset();
}


/// <summary>
/// base.P is set to 4 MiB (4194304 bytes), so uploads go out in ranges of at most that size.
/// </summary>
private void Reset()
{
shareQuota = 0;
deleteSnapshots = false;
base.P = 4194304;

maxResults = -1;
sendMetadata = false;
sendMetadataOnCopy = false;
useHttps = true;


accessKey.G();
account.G();
signer.t();
copyId.G();
copyProgress.G();
copyStatus.G();
copyStatusDesc.G();
// Default endpoint suffix; BuildUrl places it after "<account>.file".
endpoint.p(".core.windows.net");
metadata.Clear();
prefix.G();
queryParams.Clear();
otherItems.Clear();
files.Clear();
transferData.k();
fileMarker.G();
share.G();
sharedAccessSignature.G();
shares.Clear();
shareMarker.G();
uploadUrl.G();
otherHeaders.G();


}


public void w(string value)
{
accessKey.p(value);
}
public void m(string value)
{
account.p(value);
}
public string p()
{
string result;
result = endpoint.m();
return result;
}
/// <summary>
/// After trimming, an empty value falls back to the default suffix, and one trailing '/' is removed
/// so BuildUrl does not emit "//".
/// </summary>
public void c(string value)
{
endpoint.p(value);
endpoint.n();
if ( endpoint.d() == 0 )
{
endpoint.p(".core.windows.net");
}
else
{
if ( endpoint.Rd("/") )
{
endpoint.a(0, endpoint.d() - 1);
}
}
}
private int GetMaxResults()
{
int result;
result = maxResults;
return result;
}
/// <summary>
/// Accepts -1 (no limit sent) or 1..5000; 0 and values above 5000 throw error 202.
/// </summary>
private void SetMaxResults(int value)
{
if ( ! (( value == -1 || value >= 1 ) && ! ( value > 5000 )) )
{
throw new ComponentException(202, "Valid values for MaxResults are -1 or 1-5000 (inclusive).");
}
maxResults = value;
}
public override string xi()
{
string result;
result = eok.m();
return result;
}
public override void xZ(string value)
{
eok.p(value);
}
public string d()
{
string result;
result = fileMarker.m();
return result;
}
public SfU k()
{
SfU result;
result = files;
return result;
}
/// <summary>
/// Every '/' is removed from the share name, so "a/b" becomes "ab".
/// </summary>
public void G(string value)
{
share.p(value);
share.k("/", "");
share.q();
}
public string q()
{
string result;
result = sharedAccessSignature.m();
return result;
}
public string E()
{
string result;
result = shareMarker.m();
return result;
}
public override void AJ()
{
base.AJ();
Reset();
}
/// <summary>
/// Each named setting is read when setting.p() is true and written otherwise; reads give
/// "True"/"False" for flags, and writes return "". Names not handled here go to the base class.
/// </summary>
protected internal override string Ax(hBR setting)
{
string result;
if ( setting.E("APIVersion") && setting.p() )
{
result = "2018-03-28";
}
else
if ( setting.E("CopyId") && setting.p() )
{
result = copyId.m();
}
else
if ( setting.E("CopyProgress") && setting.p() )
{
result = copyProgress.m();
}
else
if ( setting.E("CopyStatus") && setting.p() )
{
result = copyStatus.m();
}
else
if ( setting.E("CopyStatusDesc") && setting.p() )
{
result = copyStatusDesc.m();
}
else
if ( setting.E("CreateShareQuota") )
{
if ( setting.p() )
{
result = shareQuota.ToString();
}
else
{
shareQuota = setting.n();
result = "";
}
}
else
if ( setting.E("DeleteShareSnapshots") )
{
if ( setting.p() )
{
result = ( deleteSnapshots )?( ("True") ):( ("False") );
}
else
{
deleteSnapshots = setting.I();
result = "";
}
}
else
if ( setting.E("Endpoint") )
{
if ( setting.p() )
{
result = (p());
}
else
{
c(setting.H());
result = "";
}
}
else
if ( setting.E("FragmentSize") && ! ( setting.p() ) )
{
result = "";
}
else
if ( setting.E("LastStringToSign") && setting.p() )
{
result = signer.E();
}
else
if ( setting.E("MaxResults") )
{
if ( setting.p() )
{
result = GetMaxResults().ToString();
}
else
{
SetMaxResults(setting.n());
result = "";
}
}
else
if ( setting.E("SendMetadata") )
{
if ( setting.p() )
{
result = ( sendMetadata )?( ("True") ):( ("False") );
}
else
{
sendMetadata = setting.I();
result = "";
}
}
else
if ( setting.E("SendMetadataOnCopy") )
{
if ( setting.p() )
{
result = ( sendMetadataOnCopy )?( ("True") ):( ("False") );
}
else
{
sendMetadataOnCopy = setting.I();
result = "";
}
}
else
if ( setting.E("SharedAccessSignature") )
{
if ( setting.p() )
{
result = (sharedAccessSignature.m());
}
else
{
sharedAccessSignature.p(setting.H());
result = "";
}
}
else
{
result = base.Ax(setting);
}
return result;
}
public void w(string name, string value)
{
NUZ item;
item = new NUZ();
item.I(name);
item.F(value);
metadata.Add(item);
}
/// <summary>
/// Server-side copy. The source URL goes in x-ms-copy-source and the PUT targets the destination
/// URL; toShare falls back to the current share when empty. Returns the copy id only while the
/// status is "pending", otherwise "".
/// </summary>
public string a(string fromPath, string toPath, string toShare)
{
string result;
TextBuffer targetUrl;
TextBuffer targetShare;
CheckShare();
y(fromPath, "FromFilePath must be specified when calling this method.", true);
y(toPath, "ToFilePath must be specified when calling this method.", true);
targetShare = new TextBuffer();
targetShare.p( ( ((ComponentBase)this).X(toShare) > 0 )?( (toShare) ):( (share.m()) ));
targetShare.q();
targetUrl = new TextBuffer();
BuildUrl(targetShare.m(), toPath, targetUrl);
// The source URL is built into base.B, so base.B no longer holds a path after this call.
BuildUrl(share.m(), fromPath, base.B);
j("x-ms-copy-source", base.B.m());
if ( sendMetadataOnCopy )
{
AddMetadataHeaders();
}
G(targetUrl.m(), 5, "");
ReadCopyStatus();
result = ( copyStatus.Rq("pending") == true )?( (copyId.m()) ):( ("") );
return result;
}
/// <summary>
/// Creates an empty file of the given length (x-ms-type=file); content is written later through
/// ranges. Negative lengths throw 202. Returns the normalized path.
/// </summary>
public string o(string path, long length)
{
string result;
TextBuffer url;

CheckShare();
y(path, "NewFilePath must be specified when calling this method.", true);
if ( ! ( length >= 0 ) )
{
throw new ComponentException(202, "FileLength must be greater than or equal to 0.");
}
NormalizePath(path, base.B);
url = new TextBuffer();
BuildUrl(share.m(), base.B.m(), url);
j("x-ms-type", "file");
y("x-ms-content-length", length);
if ( sendMetadata )
{
AddMetadataHeaders();
}
G(url.m(), 5, "");
result = ( base.B.m() );
return result;
}
public string X(string path)
{
string result;
TextBuffer url;
CheckShare();
y(path, "NewFolderPath must be specified when calling this method.", true);
NormalizePath(path, base.B);
url = new TextBuffer();
BuildUrl(share.m(), base.B.m(), url);
vP("restype", "directory");
if ( sendMetadata )
{
AddMetadataHeaders();
}
G(url.m(), 5, "");
result = ( base.B.m() );
return result;
}
public void u()
{
TextBuffer url;
CheckShare();
url = new TextBuffer();
BuildUrl(share.m(), "", url);
vP("restype", "share");
if
(
shareQuota > 0
)
{
((NUe)this).s("x-ms-share-quota", shareQuota);
}
if ( sendMetadata )
{
AddMetadataHeaders();
}
G(url.m(), 5, "");
}
public void d(string path)
{
TextBuffer url;
CheckShare();
y(path, "FilePath must be specified when calling this method.", true);
url = new TextBuffer();
BuildUrl(share.m(), path, url);
G(url.m(), 6, "");
}
public void I(string path)
{
TextBuffer url;
CheckShare();
y(path, "FilePath must be specified when calling this method.", true);
url = new TextBuffer();
BuildUrl(share.m(), path, url);
vP("restype", "directory");
G(url.m(), 6, "");
}
public void y()
{
TextBuffer url;
CheckShare();
url = new TextBuffer();
BuildUrl(share.m(), "", url);
vP("restype", "share");
if
(
deleteSnapshots
)
{
j("x-ms-delete-snapshots", "include");
}
G(url.m(), 6, "");
}
public void H(string path)
{
TextBuffer url;
CheckShare();
y(path, "FilePath must be specified when calling this method.", true);
url = new TextBuffer();
BuildUrl(share.m(), path, url);
try
{
Jo(true);
// Adds a range header only when eok is empty and eom > 0, so the download resumes at byte eom,
// e.g. "bytes=1024-".
if
(
( eok.d() == 0 && eom > 0 )
)
{
TextBuffer range;
range = new TextBuffer();
range.p("bytes=");
range.w(eom);
range.V('-');
j("x-ms-range", range.m());
}
Jd(true);
s(url.m(), 1, "", false);
}
finally
{
Yb();
}
w(transferData, true);
}
public void E(string path)
{
CheckShare();
y(path, "FilePath must be specified when calling this method.", true);
GetProperties(path, 0);
}
public void j(string path)
{
TextBuffer folder;
TextBuffer url;
CheckShare();
folder = new TextBuffer();
url = new TextBuffer();
NormalizePath(path, folder);
BuildUrl(share.m(), folder.m(), url);
vP("restype", "directory");
vP("comp", "list");
vK("marker", fileMarker.m());
vK("prefix", prefix.m());
if ( maxResults > 0 )
{
vd("maxresults", maxResults);
}
G(url.m(), 1, "");
// Files are cleared unless base.D is set and a continuation marker is present, so paging can add
// to the earlier results.
if
(
! ( base.D && fileMarker.d() != 0 )
)
{
files.Clear();
}
ParseEntries(share.m(), folder.m());
// When there is no NextMarker the marker is emptied, which means listing is complete.
if
(
! ( j("/EnumerationResults/NextMarker", fileMarker) )
)
{
fileMarker.G();
}
}
/// <summary>
/// Lists shares at account level; the URL has no share part, so CheckShare is not needed.
/// </summary>
public void X()
{
TextBuffer url;
url = new TextBuffer();
BuildUrl("", "", url);
vP("comp", "list");
vK("marker", shareMarker.m());
vK("prefix", prefix.m());
if ( maxResults > 0 )
{
vd("maxresults", maxResults);
}
G(url.m(), 1, "");
if
(
! ( base.D && shareMarker.d() != 0 )
)
{
shares.Clear();
}
ParseShares();
if
(
! ( j("/EnumerationResults/NextMarker", shareMarker) )
)
{
shareMarker.G();
}
}
public string k(string path)
{
string result;
TextBuffer normalized;
CheckShare();
y(path, "NewFilePath must be specified when calling this method.", true);
normalized = new TextBuffer();
NormalizePath(path, normalized);
UploadFile(normalized.m());
base.B.Rz(normalized);
result = ( base.B.m() );
return result;
}
private void AddMetadataHeaders()
{
int index;
TextBuffer name;
NUZ item;
name = new TextBuffer();
for(index = 0; index < metadata.Count; index++)
{
item = (NUZ)metadata[index];
name.p(item.r());
// Names without the "x-ms-meta-" prefix get it added; names that already have it are sent as is.
if ( ! ( name.RH("x-ms-meta-") ) )
{
name.p("x-ms-meta-");
name.y(item.r());
}
j(name.m(), item.y());
}
}
private void BuildUrl(string shareName, string path, TextBuffer url)
{
url.p( ( useHttps )?( ("https://") ):( ("http://") ));
url.y(account.m());
url.y(".file");
url.y(endpoint.m());
url.V('/');
if ( ((ComponentBase)this).X(shareName) > 0 )
{
url.y(shareName);
if ( ((ComponentBase)this).X(path) > 0 )
{
if
(
L("/", path, 1) != 0
)
{
url.V('/');
}
NRM.s(path, url);
if
(
url.Rd("/")
)
{
url.a(0, url.d() - 1);
}
}
}
AppendSharedAccessSignature(url);
}
/// <summary>
/// Makes sure there is one leading '/' and removes a trailing '/' unless the result is just "/":
/// "a/b/" becomes "/a/b".
/// </summary>
private void NormalizePath(string path, TextBuffer result)
{
result.G();
if
(
L("/", path, 1) != 0
)
{
result.V('/');
}
result.y(path);
if
(
result.d() > 1 && result.Rd("/")
)
{
result.a(0, result.d() - 1);
}
}
/// <summary>
/// kind 0 is a file and 1 a directory; only files read the copy headers. The result replaces files
/// with a single entry.
/// </summary>
private void GetProperties(string path, int kind)
{
TextBuffer url;
NUT info;
url = new TextBuffer();
NormalizePath(path, base.B);
BuildUrl(share.m(), base.B.m(), url);
if
(
kind == 1
)
{
vP("restype", "directory");
}
info = new NUT();
G(url.m(), 3, "");
FillFileInfo(share.m(), base.B.m(), kind, info);
ReadMetadata();
if
(
kind == 0
)
{
ReadCopyStatus();
}
files.Clear();
files.Add(info);
this.S(info.w(), info.V(), info.b(), info.s(), info.a(), info.t(), info.L());
}
private void ReadCopyStatus()
{
copyId.p(Fg("x-ms-copy-id"));
copyProgress.p(Fg("x-ms-copy-progress"));
copyStatus.p(Fg("x-ms-copy-status"));
copyStatusDesc.p(Fg("x-ms-copy-status-description"));
}
private void ReadMetadata()
{
int index;
SeY header;
TextBuffer name;
SfU headers;
metadata.Clear();
name = new TextBuffer();
headers = Dy();
for(index = 0; index < headers.Count; index++)
{
header = (SeY)headers[index];
name.p(header.I());
if
(
name.RH("x-ms-meta-")
)
{
// Removes the 10-character "x-ms-meta-" prefix, so only the bare name is stored.
name.Ry(10);
w(name.m(), header.V());
}
}
}
private void FillFileInfo(string shareName, string path, int kind, NUT info)
{
TextBuffer text;
text = new TextBuffer();
info.F(Fg("Content-MD5"));
info.L(Fg("Content-Type"));
info.a(Fg("ETag"));
info.w(Fg("Last-Modified"));
text.p(path);
// Keeps the text after the last '/'; when there is no '/', RG is presumably -1 and the whole path
// is kept.
text.Ry(text.RG('/') + 1);
info.V(text.m());
info.b(path);
info.t(shareName);
text.p(Fg("Content-Length"));
info.s(( text.d() > 0 )?( (text.a()) ):( (0) ));
info.o(kind);
}
private void ParseEntries(string shareName, string folder)
{
int index;
int count;
int kind;
TextBuffer fullPath;
base.c("/EnumerationResults/Entries");
count = base.p();
fullPath = new TextBuffer();
for(index = 1; index <= count; index++)
{
s("/EnumerationResults/Entries", index);
// Any entry that is not "File" counts as a directory (kind 1).
kind = ( y("File", n()) == 0 )?( (0) ):( (1) );
fullPath.p(folder);
if ( ! ( fullPath.Rd("/") ) )
{
fullPath.V('/');
}
F("/EnumerationResults/Entries", index, "/Name");
fullPath.y(G());
NUT info = new NUT();
info.V(G());
info.b(fullPath.m());
info.t(shareName);
info.o(kind);
if
(
kind == 0
)
{
F("/EnumerationResults/Entries", index, "/Properties/Content-Length");
info.s(base.u());
}
files.Add(info);
this.S(info.w(), info.V(), info.b(), info.s(), info.a(), info.t(), info.L());
}
}
private void ParseShares()
{
int index;
int count;
NUB item;
base.c("/EnumerationResults/Shares");
count = base.p();
for(index = 1; index <= count; index++)
{
item = new NUB();
F("/EnumerationResults/Shares", index, "/Properties/Etag");
item.y(G());
F("/EnumerationResults/Shares", index, "/Properties/Last-Modified");
item.E(G());
F("/EnumerationResults/Shares", index, "/Name");
item.G(G());
F("/EnumerationResults/Shares", index, "/Properties/Quota");
item.I(w());
shares.Add(item);
this.Jg(item.E(), item.F(), item.H(), item.t());
}
}
/// <summary>
/// The range end is inclusive: 100 bytes at offset 0 gives "bytes=0-99". Zero length gives
/// "bytes=offset-offset".
/// </summary>
private void PutRange(string url, long offset, hZQ chunk)
{
long length;
long end;
TextBuffer range;
length = ( ( chunk != null )?( (chunk.c()) ):( (Jt(transferData)) ) );
end = length;
if
(
end > 0
)
{
end = end - 1;
}
end = end + offset;
vP("comp", "range");
j("x-ms-write", "update");
range = new TextBuffer();
range.p("bytes=");
range.w(offset);
range.V('-');
range.w(end);
j("x-ms-range", range.m());
try
{
Jp(length);
if
(
! ( chunk == null )
)
{
MK(url, 5, chunk.u(), chunk.c(), false);
}
else
if
(
JX("")
)
{
MK(url, 5, transferData.u(), transferData.c(), false);
}
else
{
signer.j(length);
G(url, 5, "");
}
}
finally
{
Yn();
}
}
private void UploadFile(string path)
{
YX();
TextBuffer tempFile;
bool tempCreated;
long size;
tempFile = new TextBuffer();
tempCreated = false;
size = Jt(transferData);
// Spools the data to a temporary file first unless there is nothing to send and no stream, or Yw()
// is false; the size is then read back from that file.
if
(
! ( size <= 0 && eos == null || ! ( Yw() ) )
)
{
JV(tempFile);
E(tempFile.m(), true, transferData, eos);
tempCreated = true;
size = Jb(tempFile.m());
}
try
{
eov = true;
YG();
// Only a fresh upload (eom == 0) creates the file; a resumed one writes into the existing file.
if
(
eom == 0
)
{
o(path, size);
}
BuildUrl(share.m(), path, uploadUrl);
u(size, transferData, tempFile.m());
}
finally
{
// The temporary file is deleted even when the upload fails.
eov = false;
if
(
tempCreated
)
{
Jw(tempFile.m());
}
xl();
}
}
private void CheckShare()
{
if
(
share.d() == 0
)
{
throw new ComponentException(604, "Share must be set before calling this method.");
}
}
/// <summary>
/// Each chunk is written at eom, which then grows by the chunk length; this order keeps the ranges
/// next to each other.
/// </summary>
protected internal override void eU(hZQ chunk, long position)
{
PutRange(uploadUrl.m(), eom, chunk);
eom += chunk.c();
}
/// <summary>
/// Anything up to and including the first '?' in the TextBuffer is dropped; the rest is joined with '?' or
/// '&amp;' depending on whether the URL already has a query.
/// </summary>
private void AppendSharedAccessSignature(TextBuffer url)
{
int index;
TextBuffer signature;
if
(
((ComponentBase)this).X(q()) > 0
)
{
signature = new TextBuffer();
signature.p(q());
index = signature.Rp('?');
if
(
index > -1
)
{
signature.Ry(index + 1);
}
index = url.Rp('?');
if
(
index == -1
)
{
url.y("?");
}
else
{
url.y("&");
}
url.y(signature.m());
}
}
private void AddHeaders()
{
TextBuffer line;
line = new TextBuffer();
j("x-ms-version", "2018-03-28");
hZh reader;
NOJ header;
reader = new hZh();
header = null;
// Parses extra headers as "Name: value" lines; a line without a colon is added, after a space, to
// the previous header, and is dropped if there is none yet.
reader.F(otherHeaders.m(), "\r\n");
reader.F(true);
while
(
reader.q()
)
{
line.p(reader.t());
int colon;
colon = line.Rp(':');
if
(
colon >= 0
)
{
header = new NOJ();
header.F(line.m(), colon);
line.qH(colon + 1);
line.n();
header.L(line.m());
eot.Add(header);
}
else
if
(
header != null
)
{
line.n();
header.V(" ");
header.V(line.m());
}
}
}
private void SignRequest(int method, string url)
{
TextBuffer verb;
TextBuffer authorization;
verb = new TextBuffer();
authorization = new TextBuffer();
d(method, verb);
signer.y(account.m(), accessKey.m());
signer.r(verb.m(), url, eou, eot, authorization);
this.OP(authorization.m());
}
private void ReportHeaders()
{
NOM header;
TextBuffer text;
text = new TextBuffer();
header = null;
for(int index = 0; index < eot.Count; index++)
{
header = (NOM)eot[index];
text.y(header.y());
text.y(": ");
text.y(header.V());
text.y("\r\n");
}
base.OY(text.m());
}
private void AddQueryParams(bool skipExisting)
{
NOM param;
for(int index = 0; index < queryParams.Count; index++)
{
param = (NOM)queryParams[index];
if
(
skipExisting && vg(eou, param.y())
)
{
continue;
}
vP(param.y(), param.V());
}
}
/// <summary>
/// Query parameters found in the URL are moved into eou and the URL is rebuilt from eou, so each
/// value is encoded once, in order. Parts with no name ("=x") are skipped; parts with no '=' or an
/// empty value get an empty value.
/// </summary>
private void BuildRequestUrl(string url, TextBuffer result)
{
result.p(url);
result.E();
for(int index = 0; index < queryParams.Count; index++)
{
NOM param = (NOM)queryParams[index];
vP(param.y(), param.V());
}
int question;
question = result.Rp('?');
if
(
question > -1
)
{
TextList parts;
parts = new TextList();
q(result.qf(question + 1), "&", parts);
result.a(0, question);
TextBuffer name;
TextBuffer value;
name = new TextBuffer();
value = new TextBuffer();
for(int part = 0; part < parts.w(); part++)
{
name.p(parts.w(part));
int equals;
equals = name.Rp('=');
if
(
equals < 0 || equals >= name.d() - 1
)
{
value.G();
}
else
if
(
equals > 0
)
{
value.p(name.qf(equals + 1));
value.Ku();
name.a(0, equals);
}
else
{
continue;
}
vP(name.m(), value.m());
}
}
for(int index = 0; index < eou.Count; index++)
{
NOM param = (NOM)eou[index];
result.V(( index > 0 )?( ('&') ):( ('?') ));
result.qk(param.y());
result.V('=');
result.qk(param.V());
}
}
/// <summary>
/// A negative length means the whole array. The signature is made from the final URL and headers,
/// so both must be complete before SignRequest.
/// </summary>
protected internal override void MK(string url, int method, byte[] data, int length, bool flag)
{
TextBuffer requestUrl;

if
(
length < 0
)
{
length = data.Length;
}
try
{
requestUrl = new TextBuffer();
AddQueryParams(false);
BuildRequestUrl(url, requestUrl);
AddHeaders();
if
(
length > 0
)
{
signer.j(length);
}
SignRequest(method, requestUrl.m());
ReportHeaders();
base.Jp(requestUrl.m());
o(data, 0, length);
I(method, flag);
}
finally
{
// YG() is skipped during an upload, where eov is set.
if
(
! ( eov )
)
{
YG();
}
YE();
xl();
}
}
protected internal override void xl()
{
base.xl();
base.OP("");
base.Oh("");
base.OY("");
base.xZ("");
}
/// <summary>
/// Acts only when x-ms-error-code is present; AuthenticationFailed maps to code 603 and everything
/// else to 600.
/// </summary>
protected internal override void xv()
{
string errorCode;
TextBuffer message;
errorCode = Fg("x-ms-error-code");
if
(
! ( ((ComponentBase)this).X(errorCode) > 0 )
)
{
return;
}
message = new TextBuffer();
try
{
message.F("Server Error [%s]: ", new object[] { errorCode });
message.y(Jt(yt()));
}
catch
(
System.Exception 
)
{
}
if
(
message.d() == 0
)
{
return;
}
if
(
message.qy("AuthenticationFailed")
)
{
throw new ComponentException(603, message.m());
}
else
{
throw new ComponentException(600, message.m());
}
}
/// <summary>
/// Builds the message from the XML error body; if parsing fails a generic message is used, but an
/// exception is still thrown.
/// </summary>
protected internal override void Ol(TextBuffer response)
{
TextBuffer message;
message = new TextBuffer();
t();
try
{
eph.L(response.m());
eph.z();
base.c("/Error/Code");
message.F("Server Error [%s]", new object[] { G() });
if
(
base.H("/Error/Message")
)
{
message.y(": ");
message.y(G());
}
if
(
base.H("/Error/Reason")
)
{
message.y(" (Reason: ");
message.y(G());
message.V(')');
}
if
(
base.H("/Error/HeaderName")
)
{
message.y(" (HeaderName: ");
message.y(G());
message.V(')');
}
}
catch
(
System.Exception 
)
{
message.p("Unable to parse the response error from the received data.");
}
if
(
message.qy("AuthenticationFailed")
)
{
throw new ComponentException(603, message.m());
}
else
{
throw new ComponentException(600, message.m());
}
}
public override void NC(int code, int value, bool[] cancel)
{
if ( ! ( listener == null ) )
{
listener.NC(code, value, cancel);
}
}
public void S(string lastModified, string name, string path, int size, string etag, long length, string contentType)
{
if ( ! ( listener == null ) )
{
listener.S(lastModified, name, path, size, etag, length, contentType);
}
}
public void Jg(string etag, string lastModified, string name, int quota)
{
if ( ! ( listener == null ) )
{
listener.Jg(etag, lastModified, name, quota);
}
}
} 
}
