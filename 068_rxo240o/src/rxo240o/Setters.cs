/*
 * Client for a WebHDFS-style REST interface, where each operation builds a URL from baseUrl and
 * the path, adds an "op" parameter such as LISTSTATUS, MKDIRS, RENAME, OPEN or CREATE, sends it
 * through base request calls and reads the JSON reply. NxJ keeps the authentication settings,
 * create permission and delete mode, and pushes them to the base through ApplyAuthMechanism
 * whenever one changes. Listings are parsed into fileList and each entry is passed on to the
 * owner's listener; GetFileStatus reuses a listed entry before asking the server. Uploads first
 * ask for a data-node location with noredirect and then send the data there, with usingRedirectUrl
 * keeping BuildRequestUrl from rewriting that location. Nxi adds date formatting and short entry
 * points and rejects copying.
 */
using System;
using System.Data.Common;
using System.IO;
using evdefen.util;

namespace rxo240o {
    internal class NxJ : NRC, NAf, iPg, i {
	    /// <summary>
	    /// Kept in the range 0 to 5 by j; ApplyAuthMechanism maps each value to a base setting.
	    /// </summary>
	    private int authMechanism;
	    /// <summary>
	    /// -1 means no length parameter is sent on download.
	    /// </summary>
	    private long downloadLength;
	    private bool recursiveDelete;
	    /// <summary>
	    /// True from the point an upload targets its data-node location until xl runs; while set,
	    /// BuildRequestUrl adds no parameters and leaves the URL as given.
	    /// </summary>
	    private bool usingRedirectUrl;
        private NxA requestState = new NxA();
        private SfU customParameters = new SfU();
        private SfU fileList = new SfU();
        private TextBuffer createPermission = new TextBuffer();
        private TextBuffer authToken = new TextBuffer();
        private TextBuffer servicePrincipal = new TextBuffer();
        private TextBuffer baseUrl = new TextBuffer();
        private TextBuffer userName = new TextBuffer();
        private hZQ transferBuffer = new hZQ();
	    private NAf listener = null;

        public NxJ(object owner, object context): base(owner, context) {
		    // Only an owner that implements NAf becomes the listener; otherwise listed entries are
		    // not reported.
		    bool skip = !(owner is NAf);
		    if(!skip){
			    listener = (NAf)owner;
		    }
		    this.Reset();
	    }

        private void Reset() {
		    usingRedirectUrl = false;
		    authMechanism = 0;
		    downloadLength = -1L;
		    recursiveDelete = true;
		    // Ft(3) is the same setting ApplyAuthMechanism uses for mechanism 0, which Reset
		    // selects.
		    Ft(3);
		    createPermission.G();
		    this.requestState.d();
		    authToken.G();
		    servicePrincipal.G();
		    baseUrl.G();
		    this.userName.G();
		    transferBuffer.k();
		    customParameters.Clear();
		    fileList.Clear();
	    }

	    public void H(string token) {
            bool same = authToken.Rq(token);
            // Reapplying only on a change avoids resetting base settings for the same token; the
            // same holds for the user and principal setters.
            if (!same) {
                authToken.p(token);
                ApplyAuthMechanism();
            }
        }

        public override int AZ() {
            int mechanism = authMechanism;
            return mechanism;
        }

        public void j(int mechanism) {
            bool valid = mechanism >= 0 && !(mechanism > 5);
            if (!valid) {
                throw new ComponentException(202, "AuthMechanism must be set to 0, 1, 2, 3, 4, or 5.");
            }
            // Setting the current value again does nothing; for example, j(2) after j(0) switches
            // the base to Ft(0) and pushes user and principal, while j(6) throws 202.
            valid = authMechanism == mechanism;
            if (!valid) {
                authMechanism = mechanism;
                ApplyAuthMechanism();
            }
        }

        public void X(string principal) {
            bool same = servicePrincipal.Rq(principal);
            if (!same) {
                servicePrincipal.p(principal);
                ApplyAuthMechanism();
            }
        }

        public SfU p() {
            SfU files = fileList;
            return files;
        }

        public void E(string url) {
            baseUrl.p(url);
            bool skip = baseUrl.d() <= 0;
            if (!skip) {
                skip = !baseUrl.Rd("/");
                if (!skip) {
                    baseUrl.a(0, baseUrl.d() - 1);
                }
                skip = baseUrl.qy("");
                if (!skip) {
                    baseUrl.y("");
                }
            }
        }

        public void I(string user) {
            bool same = this.userName.Rq(user);
            if (!same) {
                this.userName.p(user);
                ApplyAuthMechanism();
            }
        }

        public override void AJ() {
            base.AJ();
            this.Reset();
        }

        protected internal override string Ax(hBR property) {
            bool skip = !property.E("CreatePermission");
            if (!skip) {
                // For CreatePermission, p() selects reading the stored value; otherwise the value
                // from H() is stored and "" is returned.
                skip = !property.p();
                if (!skip) {
                    return createPermission.m();
                }
                createPermission.p(property.H());
            }
            else {
                // Only reading HomeDir is handled here, by asking the server; a HomeDir write
                // falls through to base.Ax.
                skip = !property.E("HomeDir") || !property.p();
                if (!skip) {
                    GetHomeDirectory(B);
                    return B.m();
                }
                skip = !property.E("RecursiveDelete");
                if (!skip) {
                    skip = !property.p();
                    if (!skip) {
                        return recursiveDelete ? "True" : "False";
                    }
                    recursiveDelete = property.I();
                }
                else {
                    return base.Ax(property);
                }
            }
            return "";
        }

        public void s(string path) {
            y(path, "Path must be specified when calling this method.", true);
            TextBuffer url = new TextBuffer();
            BuildOperationUrl("DELETE", path, url);
            // The delete mode follows the RecursiveDelete property, true after Reset.
            this.vP("recursive", recursiveDelete ? "true" : "false");
            G(url.m(), 6, "");
        }

        public void k(string path) {
            y(path, "FilePath must be specified when calling this method.", true);
            Nxx status = new Nxx();
            GetFileStatus(path, status);
            // A Jc() value of 1, the value ReadFileStatus gives a DIRECTORY, is rejected before
            // any download request.
            bool skip = !(status.Jc() == 1);
            if (!skip) {
                throw new ComponentException(607, "The specified resource is a folder and cannot be downloaded");
            }
            DownloadFile(path);
        }

        public void p(string path) {
            TextBuffer url = new TextBuffer();
            BuildOperationUrl("LISTSTATUS", path, url);
            G(url.m(), 1, "");
            // The list is cleared only after the request returns, so a failed request keeps the
            // previous listing.
            fileList.Clear();
            this.ParseFileList(path);
        }

        public string n(string path) {
            y(path, "NewDirPath must be specified when calling this method.", true);
            // B holds the normalized path both for the request and as the return value.
            NormalizePath(path, B);
            TextBuffer url = new TextBuffer();
            BuildOperationUrl("MKDIRS", B.m(), url);
            this.vK("permission", createPermission.m());
            G(url.m(), 5, "");
            this.CheckBooleanResult();
            string created = B.m();
            return created;
        }

        public void I(string fromPath, string toPath) {
            y(fromPath, "FromPath must be specified when calling this method.", true);
            y(toPath, "ToPath must be specified when calling this method.", true);
            TextBuffer url = new TextBuffer();
            BuildOperationUrl("RENAME", fromPath, url);
            this.vP("destination", toPath);
            G(url.m(), 5, "");
            // A JSON boolean of false raises 600 even though the request itself succeeded.
            this.CheckBooleanResult();
        }

        public string y(string path) {
            y(path, "NewFilePath must be specified when calling this method.", true);
            NormalizePath(path, B);
            UploadFile(B.m(), false, true);
            string created = B.m();
            return created;
        }

        private void BuildOperationUrl(string operation, string path, TextBuffer url) {
            TextBuffer encodedPath = new TextBuffer();
            encodedPath.p(path);
            url.p(baseUrl.m());
            // A "/" is inserted between base URL and path unless L("/", path, 1) is zero.
            bool skip = L("/", path, 1) == 0;
            if (!skip) {
                url.V('/');
            }
            url.qk(encodedPath.m());
            // Turning "%2F" back into "/" keeps path separators literal in the URL.
            url.k("%2F", "/");
            // The op name goes through vP and is not written into url here.
            this.vP("op", operation);
        }

        private void NormalizePath(string path, TextBuffer result) {
            result.G();
            bool skip = L("/", path, 1) == 0;
            if (!skip) {
                result.V('/');
            }
            result.y(path);
            // The length check keeps a lone "/" from being stripped to empty.
            skip = result.d() <= 1 || !result.Rd("/");
            if (!skip) {
                result.a(0, result.d() - 1);
            }
        }

        private void DownloadFile(string path) {
            try {
                TextBuffer url = new TextBuffer();
                BuildOperationUrl("OPEN", path, url);
                Jo(true);
                // offset is sent only when eom is positive, and length only when downloadLength is
                // not -1.
                bool skip = eom <= 0L;
                if (!skip) {
                    this.vv("offset", eom);
                }
                skip = downloadLength <= -1L;
                if (!skip) {
                    this.vv("length", downloadLength);
                }
                Jd(true);
                FQ(1);
                s(url.m(), 1, "", false);
            }
            finally {
                // Yb runs even when the request fails; the buffer is handed on to w only after a
                // successful request.
                Yb();
            }
            w(transferBuffer, true);
        }

        private Nxx FindCachedEntry(string path) {
            for (int index = 0; index < fileList.Count; index++) {
                Nxx entry = (Nxx)fileList[index];
                // The first entry whose L() matches path by y(...) == 0 is returned; null when
                // nothing matches or the list is empty.
                bool skip = !(y(path, entry.L()) == 0);
                if (!skip) {
                    return entry;
                }
            }
            return null;
        }

        private void GetFileStatus(string path, Nxx status) {
            Nxx cached = FindCachedEntry(path);
            bool skip = cached == null;
            if (!skip) {
                status.BM(cached);
            }
            else {
                // Without a listed entry, a GETFILESTATUS request is made.
                q(path, status);
            }
        }

        private void GetHomeDirectory(TextBuffer result) {
            TextBuffer url = new TextBuffer();
            BuildOperationUrl("GETHOMEDIRECTORY", "", url);
            G(url.m(), 1, "");
            base.I("/json/Path");
            result.p(base.d());
        }

        protected internal void q(string path, Nxx status) {
            TextBuffer normalized = new TextBuffer();
            TextBuffer url = new TextBuffer();
            NormalizePath(path, normalized);
            BuildOperationUrl("GETFILESTATUS", normalized.m(), url);
            G(url.m(), 1, "");
            ReadFileStatus("/json/FileStatus", status);
            status.n(normalized.m());
            int slash = default;
            // For paths longer than one character that contain "/", V is set again from the buffer
            // after Ry(slash + 1), replacing the pathSuffix value read earlier.
            bool skip = normalized.d() <= 1 || !((slash = normalized.RG('/')) > -1);
            if (!skip) {
                normalized.Ry(slash + 1);
                status.V(normalized.m());
            }
        }

        private void ParseFileList(string path) {
            TextBuffer folder = new TextBuffer();
            TextBuffer entryPath;
            int count;
            Nxx entry;
            bool skip = L("/", path, 1) == 0;
            if (!skip) {
                folder.V('/');
            }
            folder.y(path);
            // The folder prefix always ends in "/", so entries get their folder path via y.
            skip = folder.Rd("/");
            if (!skip) {
                folder.V('/');
            }
            entryPath = new TextBuffer();
            base.I("/json/FileStatuses/FileStatus");
            count = base.j();
            // The JSON array is addressed 1-based, from [1] to [count].
            for (int index = 1; index <= count; index++) {
                entry = new Nxx();
                entryPath.F("/json/FileStatuses/FileStatus/[%d]", new object[] { index });
                ReadFileStatus(entryPath.m(), entry);
                entry.y(folder.m());
                fileList.Add(entry);
                this.N(entry.d(), entry.L(), entry.Jc(), entry.w(), entry.k(), entry.JF(), entry.r(), entry.u(), entry.I(), entry.z());
            }
        }

        private void ReadFileStatus(string jsonPath, Nxx status) {
            TextBuffer name;
            // Each field is copied only when present in the reply, so absent fields keep the
            // entry's previous values.
            bool skip = !s(jsonPath, "/accessTime");
            if (!skip) {
                status.k(base.p());
            }
            skip = !s(jsonPath, "/blockSize");
            if (!skip) {
                status.L(base.p());
            }
            skip = !s(jsonPath, "/childrenNum");
            if (!skip) {
                status.X(base.p());
            }
            skip = !s(jsonPath, "/group");
            if (!skip) {
                status.E(base.d());
            }
            skip = !s(jsonPath, "/modificationTime");
            if (!skip) {
                status.u(base.p());
            }
            skip = !s(jsonPath, "/pathSuffix");
            if (!skip) {
                name = new TextBuffer();
                name.p(base.d());
                status.V(name.m());
            }
            skip = !s(jsonPath, "/owner");
            if (!skip) {
                status.w(base.d());
            }
            skip = !s(jsonPath, "/permission");
            if (!skip) {
                status.j(base.d());
            }
            skip = !s(jsonPath, "/replication");
            if (!skip) {
                status.H(V());
            }
            skip = !s(jsonPath, "/length");
            if (!skip) {
                status.z(base.p());
            }
            skip = !s(jsonPath, "/symlink");
            if (!skip) {
                status.Bf(base.d());
            }
            skip = !s(jsonPath, "/type");
            if (!skip) {
                // DIRECTORY gives 1, SYMLINK gives 2 and any other type gives 0.
                skip = !(((ComponentBase)this).X("DIRECTORY", base.d()) == 0);
                if (!skip) {
                    status.BB(1);
                }
                else {
                    skip = !(((ComponentBase)this).X("SYMLINK", base.d()) == 0);
                    if (!skip) {
                        status.BB(2);
                    }
                    else {
                        status.BB(0);
                    }
                }
            }
        }

        protected internal void u(string path, string operation, TextBuffer location) {
            // The code passed to G depends on the operation: 5 for CREATE, 1 for OPEN and 2 for
            // all others.
            int expectedStatus = 2;
            bool skip = !(y(operation, "CREATE") == 0);
            if (!skip) {
                expectedStatus = 5;
            }
            else {
                skip = !(y(operation, "OPEN") == 0);
                if (!skip) {
                    expectedStatus = 1;
                }
            }
            BuildOperationUrl(operation, path, location);
            skip = !(y(operation, "CREATE") == 0);
            if (!skip) {
                this.vP("overwrite", this.C ? "true" : "false");
                this.vK("permission", createPermission.m());
            }
            // With noredirect the server returns the data-node URL in the JSON body, which is read
            // below into location and replaces the URL built above.
            this.vP("noredirect", "true");
            G(location.m(), expectedStatus, "");
            // A missing or empty /json/Location raises 600.
            skip = t("/json/Location", location) && location.d() != 0;
            if (!skip) {
                throw new ComponentException(600, "Server didn't redirect to a data node.");
            }
        }

        private void UploadFile(string path, bool append, bool spoolToFile) {
            YX();
            TextBuffer tempFile = new TextBuffer();
            bool tempCreated = false;
            long length = Jt(transferBuffer);
            TextBuffer location;
            bool sendBuffer;
            int expectedStatus;
            // Spooling to a temporary file happens only when requested, Yw() holds, and either the
            // buffer has data or eos is set; the file length then replaces the buffer length.
            bool skip = !spoolToFile || length <= 0L && eos == null || !Yw();
            if (!skip) {
                JV(tempFile);
                E(tempFile.m(), true, transferBuffer, eos);
                tempCreated = true;
                length = Jb(tempFile.m());
            }
            try {
                // While eov is set, MK skips its YG call in finally.
                eov = true;
                location = new TextBuffer();
                YG();
                u(path, append ? "APPEND" : "CREATE", location);
                sendBuffer = JX(tempFile.m());
                expectedStatus = append ? 2 : 5;
                // Set before sending, so BuildRequestUrl leaves the data-node URL unchanged.
                usingRedirectUrl = true;
                Jp(length);
                skip = !sendBuffer;
                if (!skip) {
                    // JX decides whether transferBuffer's bytes go in the body through MK or the
                    // request goes through G.
                    this.MK(location.m(), expectedStatus, transferBuffer.u(), transferBuffer.c(), true);
                }
                else {
                    G(location.m(), expectedStatus, "");
                }
            }
            finally {
                eov = false;
                Yn();
                skip = !tempCreated;
                if (!skip) {
                    // The temporary file is removed even when the upload fails, and xl then clears
                    // usingRedirectUrl.
                    Jw(tempFile.m());
                }
                this.xl();
            }
        }

        private void CheckBooleanResult() {
            base.I("/json/boolean");
            bool succeeded = E();
            if (!succeeded) {
                throw new ComponentException(600, "The operation failed for an unspecified reason (the server returned 'false')");
            }
        }

        private void ApplyAuthMechanism() {
            // Mechanisms 0 and 1 share Ft(3), and 5 uses Ft(6) with the token; only 2, 3 and 4
            // push the user name and principal.
            bool skip = authMechanism != 0 && !(authMechanism == 1);
            if (!skip) {
                Ft(3);
            }
            else {
                skip = !(authMechanism == 5);
                if (!skip) {
                    Ft(6);
                    base.OP(authToken.m());
                }
                else {
                    skip = !(authMechanism == 2);
                    if (!skip) {
                        Ft(0);
                    }
                    else {
                        skip = !(authMechanism == 3);
                        if (!skip) {
                            Ft(4);
                        }
                        else {
                            skip = !(authMechanism == 4);
                            if (!skip) {
                                Ft(5);
                            }
                            else {
                                throw new ComponentException(202, "Unknown AuthMechanism.");
                            }
                        }
                    }
                    base.OC(this.userName.m());
                    base.Of(servicePrincipal.m());
                }
            }
        }

        private void AddCustomParameters(bool skipExisting) {
            for (int index = 0; index < customParameters.Count; index++) {
                NOM parameter = (NOM)customParameters[index];
                // With skipExisting, names that vg finds already in eou are not added again.
                bool skip = skipExisting && this.vg(eou, parameter.y());
                if (!skip) {
                    this.vP(parameter.y(), parameter.V());
                }
            }
        }

        private void BuildRequestUrl(string url, TextBuffer result) {
            result.p(url);
            result.E();
            int queryStart;
            TextList pairs;
            TextBuffer name , value;
            int index , separator;
            NOM parameter;
            bool skip = usingRedirectUrl;
            if (!skip) {
                // user.name is added only for mechanism 1 with a non-empty user name.
                skip = authMechanism != 1 || !(this.userName.d() > 0);
                if (!skip) {
                    this.vP("user.name", this.userName.m());
                }
                AddCustomParameters(false);
                queryStart = result.Rp('?');
                skip = queryStart <= -1;
                if (!skip) {
                    pairs = new TextList();
                    // An existing query string is moved into the parameter set and cut off, so
                    // every parameter is re-encoded in one pass below.
                    q(result.qf(queryStart + 1), "&", pairs);
                    result.a(0, queryStart);
                    name = new TextBuffer();
                    value = new TextBuffer();
                    for (index = 0; index < pairs.w(); index++) {
                        name.p(pairs.w(index));
                        separator = name.Rp('=');
                        // A pair with "=" in the middle is split into name and value, a pair
                        // starting with "=" is dropped, and any other pair is added whole with an
                        // empty value.
                        skip = separator >= 0 && separator < name.d() - 1;
                        if (!skip) {
                            value.G();
                        }
                        else {
                            skip = separator <= 0;
                            if (skip) {
                                continue;
                            }
                            value.p(name.qf(separator + 1));
                            name.a(0, separator);
                        }
                        this.vP(name.m(), value.m());
                    }
                }
                for (index = 0; index < eou.Count; index++) {
                    parameter = (NOM)eou[index];
                    // For example, op=OPEN and a parameter a with an empty value give
                    // "?op=OPEN&a=".
                    result.V(index > 0 ? '&' : '?');
                    result.qk(parameter.y());
                    result.V('=');
                    result.qk(parameter.V());
                }
            }
        }

        protected internal override void MK(string url, int expectedStatus, byte[] data, int length, bool keepOpen) {
            TextBuffer requestUrl;
            bool skip = length >= 0;
            // A negative length means the whole data array is sent.
            if (!skip) {
                length = data.Length;
            }
            requestUrl = new TextBuffer();
            try {
                BuildRequestUrl(url, requestUrl);
                // EncodeURL is set from hBA.RL on the finished URL before it is passed to Jp.
                this.Ax(hBA.RL(requestUrl.m()) ? "EncodeURL=FALSE" : "EncodeURL=TRUE");
                base.Jp(requestUrl.m());
                o(data, 0, length);
                I(expectedStatus, keepOpen);
            }
            finally {
                skip = eov;
                if (!skip) {
                    YG();
                }
                // YE and xl run on every exit, so usingRedirectUrl never stays set after a
                // request.
                YE();
                this.xl();
            }
        }

        protected internal override void xl() {
            usingRedirectUrl = false;
            FQ(0);
            base.xl();
        }

        protected internal override void Ol(TextBuffer response) {
            TextBuffer message = new TextBuffer();
            // This method never returns normally: it always throws either 603 or 600.
            y();
            bool skip;
            try {
                evb.k(response.m());
                evb.z();
                evb.s("/json/RemoteException/exception");
                message.F("Server Error [%s]", new object[] { base.d() });
                skip = !base.V("/json/RemoteException/message");
                if (!skip) {
                    message.y(": ");
                    message.y(base.d());
                }
            }
            catch(Exception) {
                // When the error body cannot be parsed, this text replaces whatever message was
                // built.
                message.p("Unable to parse the response error from the received data.");
            }
            // Replies naming SecurityException or AccessControlException raise 603; all others
            // raise 600.
            skip = !message.qy("SecurityException") && !message.qy("AccessControlException");
            if (!skip) {
                throw new ComponentException(603, message.m());
            }
            throw new ComponentException(600, message.m());
        }

        public void N(string aa, string ab, int ac, long ad, long ae, long af, string ag, string ai, string ak, int al) {
            bool noListener = listener == null;
            if (!noListener) {
                listener.N(aa, ab, ac, ad, ae, af, ag, ai, ak, al);
            }
        }
    }

    internal sealed class Nxi : NxJ {
        private Nxe eventSink;
        private hBU dateFormatter = new hBU();
        private TextBuffer dateText = new TextBuffer();
        public Nxi(object owner, object context, Nxe sink) : base (owner, context) {
            eventSink = sink;
        }

        public string c(long time) {
            dateText.G();
            try {
                dateFormatter.w(time);
                // If formatting throws, the raw number is written instead.
                dateFormatter.F(dateText, "yyyy-MM-ddTHH:mm:ss.xxx'Z'");
            }
            catch (Exception) {
                dateText.k(time);
            }
            string formatted = dateText.m();
            return formatted;
        }

        public void t(string path) {
            base.s(path);
        }

        public void j(string path) {
            try {
                Nxx status = new Nxx();
                q(path, status);
                // Making the fetched status the only listed entry lets k take it from fileList
                // through FindCachedEntry.
                this.p().Clear();
                this.p().Add(status);
            }
            finally {
            }
            k(path);
        }

        public bool m(string path) {
            Nxx status = new Nxx();
            try {
                q(path, status);
                return true;
            }
            catch (ComponentException) {
                // Any ComponentException counts as not existing.
                return false;
            }
        }

        public void L(string path) {
            p(path);
        }

        public void b(string path) {
            n(path);
        }

        public void s(string path) {
            this.t(path);
        }

        public void m(string path, string newName) {
            TextBuffer target = new TextBuffer();
            target.p(path);
            // Keeps text up to and including the "/" found by RG and appends newName, so "/b.txt"
            // with "c.txt" becomes "/c.txt".
            target.a(0, target.RG('/') + 1);
            target.y(newName);
            I(path, target.m());
        }

        public void d(string path) {
            y(path);
        }

        public void r(string sourcePath, string targetPath) {
            // Copying is always rejected with 601.
            throw new ComponentException(601, "CopyFile is not supported for HadoopDFS.");
        }
    }
}
