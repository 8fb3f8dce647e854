using System;

namespace rxo240o {
    /// <summary>
    /// Each listing, upload and download result is passed on to the owner through the NRf callbacks
    /// at the end of the class. A missing owner listener just drops them.
    /// </summary>
    internal class B2StorageClient : NRC, NRf, iPg, i {
        private bool listWithMetadata;

        private int maxAppKeyResults;

        private int maxPartResults;

        private int maxResults;

        private bool sendMetadataOnCopy;

        protected internal long evz;
        // Part number for large file uploads.
        private int partNumber;
        // Kind of the running request: -1 authorization, 0 regular, 1 download, 2 simple upload, 3 part upload.
        private int requestKind;
        // Set when the application key or its id changed after being set.
        private bool credentialsChanged;
        // Set while a part upload is retried with fresh endpoints.
        private bool retryingPart;
        // Kind of the last file listing.
        private int lastListKind;

        private NRJ accountInfo = new NRJ();

        private SfU appKeys = new SfU();

        private SfU buckets = new SfU();

        private SfU files = new SfU();

        private SfU fileInfo = new SfU();

        private SfU partList = new SfU();

        private SfU queryParams = new SfU();

        private TextBuffer apiUrl = new TextBuffer();

        private TextBuffer apiVersion = new TextBuffer();

        private TextBuffer applicationKey = new TextBuffer();

        private TextBuffer applicationKeyId = new TextBuffer();

        private TextBuffer clientModifiedTime = new TextBuffer();

        private TextBuffer contentType = new TextBuffer();

        private TextBuffer delimiter = new TextBuffer();

        private TextBuffer downloadAuthToken = new TextBuffer();

        private TextBuffer downloadUrl = new TextBuffer();

        private hZQ transferData = new hZQ();

        private TextBuffer nextMarker = new TextBuffer();

        private TextBuffer ifRevision = new TextBuffer();

        private TextBuffer fileVersion = new TextBuffer();

        private TextBuffer prefix = new TextBuffer();

        private TextBuffer otherHeaders = new TextBuffer();

        private TextBuffer nextVersionMarker = new TextBuffer();

        private TextBuffer partUploadToken = new TextBuffer();

        private TextBuffer largeFileId = new TextBuffer();

        private TextBuffer partUploadUrl = new TextBuffer();

        private NRf listener = null;

        private TextBuffer authToken = new TextBuffer();

        // Constructor.
        public B2StorageClient(object owner, object context) : base(owner, context) {
            // The listener is taken only when the owner implements NRf. Otherwise events are
            // dropped.
            bool flag = !(owner is NRf);
            if (!flag) {
                listener = (NRf)owner;
            }
            Reset();
        }

        // Initializes object.
        private void Reset() {
            // All values here are "not set" markers that other methods test. For example, -1
            // limits mean the parameter is left out of requests, and an empty auth token makes the
            // next call authorize first.
            credentialsChanged = false;
            requestKind = 0;
            // -1 fragment size means no size was chosen, so authorization fills in the server's
            // recommended part size.
            base.P = -1;
            lastListKind = -1;
            listWithMetadata = false;
            maxAppKeyResults = -1;
            maxPartResults = -1;
            maxResults = -1;
            partNumber = 0;
            eoy = true;
            sendMetadataOnCopy = false;
            // -1 turns off the size check, so every upload goes through the simple path.
            evz = -1L;
            retryingPart = false;
            accountInfo.m();
            apiUrl.G();
            apiVersion.G();
            appKeys.Clear();
            applicationKey.G();
            applicationKeyId.G();
            authToken.G();
            partUploadToken.G();
            largeFileId.G();
            partUploadUrl.G();
            buckets.Clear();
            clientModifiedTime.G();
            contentType.G();
            delimiter.G();
            downloadAuthToken.G();
            downloadUrl.G();
            transferData.k();
            nextMarker.G();
            files.Clear();
            ifRevision.G();
            fileInfo.Clear();
            fileVersion.G();
            partList.Clear();
            this.prefix.G();
            queryParams.Clear();
            this.otherHeaders.G();
            nextVersionMarker.G();
        }

        public void OW(string value) {
            // A change is flagged only when a non-empty key is replaced by a different one.
            // Setting it the first time does not count.
            bool unchanged = applicationKey.d() <= 0 || applicationKey.Rq(value);
            if (!unchanged) {
                credentialsChanged = true;
            }
            applicationKey.p(value);
        }

        public void OK(string value) {
            bool unchanged = applicationKeyId.d() <= 0 || applicationKeyId.Rq(value);
            if (!unchanged) {
                credentialsChanged = true;
            }
            applicationKeyId.p(value);
        }

        public SfU X() {
            SfU result = buckets;
            return result;
        }

        public void Og(string value) {
            delimiter.p(value);
        }

        public string a() {
            string result = nextMarker.m();
            return result;
        }

        public void OU(string value) {
            nextMarker.p(value);
        }

        public SfU k() {
            SfU result = files;
            return result;
        }

        public override int xD() {
            int result = base.P;
            return result;
        }

        public override void Oe(int value) {
            // The lower bound is 5 MiB (5242880 bytes). The upper check can never fail for an int.
            bool valid = value >= 5242880 && !(value > int.MaxValue);
            if (!valid) {
                throw new ComponentException(202, "Valid values for FragmentSize are 5242880 to 2147483647, inclusive.");
            }
            base.P = value;
        }

        private int GetMaxAppKeyResults() {
            int result = maxAppKeyResults;
            return result;
        }

        private void SetMaxAppKeyResults(int value) {
            // -1 means the limit is not sent to the server.
            bool valid = (value == -1 || value >= 1) && !(value > 10000);
            if (!valid) {
                throw new ComponentException(202, "Valid values for MaxAppKeyResults are -1 or 1-10000 (inclusive).");
            }
            maxAppKeyResults = value;
        }

        private int GetMaxPartResults() {
            int result = maxPartResults;
            return result;
        }

        private void SetMaxPartResults(int value) {
            bool valid = (value == -1 || value >= 1) && !(value > 1000);
            if (!valid) {
                throw new ComponentException(202, "Valid values for MaxPartResults are -1 or 1-1000 (inclusive).");
            }
            maxPartResults = value;
        }

        private int GetMaxResults() {
            int result = maxResults;
            return result;
        }

        private void SetMaxResults(int value) {
            bool valid = (value == -1 || value >= 1) && !(value > 10000);
            if (!valid) {
                throw new ComponentException(202, "Valid values for MaxResults are -1 or 1-10000 (inclusive).");
            }
            maxResults = value;
        }

        public string q() {
            string result = this.prefix.m();
            return result;
        }

        public void OO(string value) {
            this.prefix.p(value);
        }

        public string b() {
            string state;
            // The format is fileId, separator, part number, and then upload URL and token only
            // when both are present. That gives 2 or 4 fields, which is what OT() accepts.
            bool flag = partNumber > 0 && largeFileId.d() != 0;
            if (!flag) {
                state = "";
            } else {
                B.Rz(largeFileId);
                B.y("<#[|]#>");
                B.o(partNumber);
                flag = partUploadUrl.d() <= 0 || !(partUploadToken.d() > 0);
                if (!flag) {
                    B.y("<#[|]#>");
                    B.y(partUploadUrl.m());
                    B.y("<#[|]#>");
                    B.y(partUploadToken.m());
                }
                state = B.m();
            }
            return state;
        }

        public void OT(string value) {
            TextList parts = new TextList();
            q(value, "<#[|]#>", parts);
            // Only 2 or 4 fields are allowed. An empty or malformed value throws before anything
            // is stored.
            bool flag = parts.w() == 2 || parts.w() == 4;
            if (!flag) {
                throw new ComponentException(202, "Invalid ResumableUploadState value.");
            }
            largeFileId.p(parts.w(0));
            // The file id is stored before the part number is checked, so a part number that is
            // zero or not positive still leaves largeFileId set.
            partNumber = parts.H(1);
            flag = partNumber > 0;
            if (!flag) {
                throw new ComponentException(202, "Invalid ResumableUploadState value.");
            }
            // With only 2 fields, the stored upload URL and token are left as they are.
            // UploadLargeFile then fetches new ones if either is empty.
            flag = !(parts.w() == 4);
            if (!flag) {
                partUploadUrl.p(parts.w(2));
                partUploadToken.p(parts.w(3));
            }
        }

        public long V() {
            long result = evz;
            return result;
        }

        public void OB(long value) {
            // -1 turns the limit off. Zero is allowed and sends every non-empty upload through the
            // large-file path.
            bool valid = value >= -1L;
            if (!valid) {
                throw new ComponentException(202, "Invalid SimpleUploadLimit value.");
            }
            evz = value;
        }

        public string n() {
            string result = nextVersionMarker.m();
            return result;
        }

        public override void AJ() {
            base.AJ();
            // Reset runs after the base reset, so this class's own defaults win.
            Reset();
        }

        protected internal override string Ax(hBR setting) {
            // "APIURL" and "URL" are two names for the same setting.
            bool flag = !setting.E("APIURL") && !setting.E("URL");
            if (!flag) {
                flag = !setting.p();
                if (!flag) {
                    return apiUrl.m();
                }
                apiUrl.p(setting.H());
            } else {
                // The API version is read-only. Setting it is silently ignored and falls through
                // to return "".
                flag = !setting.E("APIVersion") || !setting.p();
                if (!flag) {
                    return "v2";
                }
                flag = !setting.E("ClientModifiedTime");
                if (!flag) {
                    flag = !setting.p();
                    if (!flag) {
                        return clientModifiedTime.m();
                    }
                    clientModifiedTime.p(setting.H());
                } else {
                    flag = !setting.E("DownloadAuthToken");
                    if (!flag) {
                        flag = !setting.p();
                        if (!flag) {
                            return downloadAuthToken.m();
                        }
                        downloadAuthToken.p(setting.H());
                    } else {
                        flag = !setting.E("DownloadURL");
                        if (!flag) {
                            flag = !setting.p();
                            if (!flag) {
                                return downloadUrl.m();
                            }
                            downloadUrl.p(setting.H());
                        } else {
                            flag = !setting.E("FragmentSize");
                            if (!flag) {
                                flag = !setting.p();
                                if (!flag) {
                                    return string.Concat(this.xD());
                                }
                                this.Oe(setting.n());
                            } else {
                                flag = !setting.E("IfRevision");
                                if (!flag) {
                                    flag = !setting.p();
                                    if (!flag) {
                                        return ifRevision.m();
                                    }
                                    ifRevision.p(setting.H());
                                } else {
                                    flag = !setting.E("ListWithMetadata");
                                    if (!flag) {
                                        flag = !setting.p();
                                        if (!flag) {
                                            return listWithMetadata ? "True" : "False";
                                        }
                                        listWithMetadata = setting.I();
                                    } else {
                                        flag = !setting.E("MaxAppKeyResults");
                                        if (!flag) {
                                            flag = !setting.p();
                                            if (!flag) {
                                                return string.Concat(this.GetMaxAppKeyResults());
                                            }
                                            this.SetMaxAppKeyResults(setting.n());
                                        } else {
                                            flag = !setting.E("MaxPartResults");
                                            if (!flag) {
                                                flag = !setting.p();
                                                if (!flag) {
                                                    return string.Concat(GetMaxPartResults());
                                                }
                                                this.SetMaxPartResults(setting.n());
                                            } else {
                                                flag = !setting.E("MaxResults");
                                                if (!flag) {
                                                    flag = !setting.p();
                                                    if (!flag) {
                                                        return string.Concat(GetMaxResults());
                                                    }
                                                    this.SetMaxResults(setting.n());
                                                } else {
                                                    flag = !setting.E("ResumableUploadState");
                                                    if (!flag) {
                                                        flag = !setting.p();
                                                        if (!flag) {
                                                            return b();
                                                        }
                                                        this.OT(setting.H());
                                                    } else {
                                                        flag = !setting.E("SendMetadataOnCopy");
                                                        if (!flag) {
                                                            flag = !setting.p();
                                                            if (!flag) {
                                                                return sendMetadataOnCopy ? "True" : "False";
                                                            }
                                                            sendMetadataOnCopy = setting.I();
                                                        } else {
                                                            flag = !setting.E("SimpleUploadLimit");
                                                            if (!flag) {
                                                                flag = !setting.p();
                                                                if (!flag) {
                                                                    return string.Concat(V());
                                                                }
                                                                // This uses E() instead of n(), so the value is read
                                                                // as a long and can go beyond the int range.
                                                                this.OB(setting.E());
                                                            } else {
                                                                return base.Ax(setting);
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
            return "";
        }

        public void OZ(string fileId) {
            EnsureAuthorized();
            // Check field.
            y(fileId, "MultipartFileId must be specified when calling this method.", true);
            // Set up request.
            TextBuffer url = new TextBuffer();
            // This cancels a large file. The parameters go in the query string of a GET-style
            // request, and no body is sent.
            BuildApiUrl("b2_cancel_large_file", url);
            this.vP("fileId", fileId);
            G(url.m(), 1, "");
        }

        public void I() {
            // Check parent necessities.
            vH(applicationKeyId.m(), "The ApplicationKeyId property must be set before calling this method.");
            vH(applicationKey.m(), "The ApplicationKey property must be set before calling this method.");
            Ft(0);
            // Copy values to the parent.
            base.OC(applicationKeyId.m());
            base.Of(applicationKey.m());
            // Set up the request.
            requestKind = -1;
            G("https://api.backblazeb2.com/b2api/v2/b2_authorize_account", 1, "");
            // The response must be parsed before any other request, because the API URL and token
            // it provides are used to build every later call.
            ParseAuthorization();
        }

        public void TQ(string fileId) {
            EnsureAuthorized();
            // Check field.
            y(fileId, "MultipartFileId must be specified when calling this method.", true);
            // Process.
            try {
                // eov stays true for the whole sequence of requests, so MK() does not reset the
                // shared state between them. The finally block always clears it.
                eov = true;
                YG();
                // Get all parts.
                SfU parts = new SfU();
                B.G();
                TextBuffer url;
                bool more;
                // Gets all parts in pages of 1000. B holds the next part number between calls, and
                // it was cleared above so the first page starts at the beginning.
                do {
                    ListParts(fileId, 1000, false, parts, B);
                    more = B.d() > 0;
                } while (more);
                // Set up request.
                url = new TextBuffer();
                BuildApiUrl("b2_finish_large_file", url);
                base.q();
                eva.JF();
                F("fileId", fileId);
                eva.kO("partSha1Array");
                eva.Ja();
                // The SHA-1 values are sent in the order the server lists the parts, which is by
                // part number.
                for (int index = 0; index < parts.Count; index++) {
                    NRh part = (NRh)parts[index];
                    eva.k(part.H(), 2);
                }
                eva.Jw();
                eva.JL();
                G(url.m(), 2, eva.L());
            } finally {
                eov = false;
                this.xl();
            }
        }

        public string G(string srcFileId, string dstBucketId, string dstFileName) {
            EnsureAuthorized();
            // Check fields.
            y(srcFileId, "SrcFileId must be specified when calling this method.", true);
            y(dstFileName, "DestFileName must be specified when calling this method.", true);
            // Prepare request.
            TextBuffer url = new TextBuffer();
            BuildApiUrl("b2_copy_file", url);
            base.q();
            eva.JF();
            F("sourceFileId", srcFileId);
            G("destinationBucketId", dstBucketId, 2);
            F("fileName", dstFileName);
            G("range", eok.m(), 2);
            string result;
            // Metadata is replaced only when SendMetadataOnCopy is on and there is a content type,
            // a modified time or file info to send. Otherwise the source's metadata is copied.
            bool flag = !sendMetadataOnCopy || contentType.d() <= 0 && clientModifiedTime.d() <= 0 && !(fileInfo.Count > 0);
            if (!flag) {
                F("metadataDirective", "REPLACE");
                // If no content type is set, "b2/x-auto" is sent. The same default is used in
                // every upload request.
                F("contentType", contentType.d() > 0 ? contentType.m() : "b2/x-auto");
                WriteFileInfo("fileInfo", false);
            } else {
                F("metadataDirective", "COPY");
            }
            eva.JL();
            G(url.m(), 2, eva.L());
            I("/json/fileId");
            result = d();
            return result;
        }

        public string w(string bucketName, string bucketType) {
            EnsureAuthorized();
            // Check fields.
            y(bucketName, "BucketName must be specified when calling this method.", true);
            TextBuffer url;
            string result;
            // An empty bucket type defaults to "allPrivate".
            bool flag = !(((ComponentBase)this).X(bucketType) == 0);
            if (!flag) {
                bucketType = "allPrivate";
            }
            // Prepare request.
            url = new TextBuffer();
            BuildApiUrl("b2_create_bucket", url);
            base.q();
            eva.JF();
            F("accountId", accountInfo.r());
            F("bucketName", bucketName);
            F("bucketType", bucketType);
            WriteFileInfo("bucketInfo", false);
            eva.JL();
            G(url.m(), 2, eva.L());
            I("/json/bucketId");
            result = d();
            return result;
        }

        public void TM(string bucketId) {
            EnsureAuthorized();
            // Check fields.
            y(bucketId, "BucketId must be specified when calling this method.", true);
            // Prepare request.
            TextBuffer url = new TextBuffer();
            BuildApiUrl("b2_delete_bucket", url);
            this.vP("accountId", accountInfo.r());
            this.vP("bucketId", bucketId);
            G(url.m(), 1, "");
        }

        public void o(string bucketId, string fileName) {
            // The file can have more than one version.
            EnsureAuthorized();
            y(bucketId, "BucketId must be specified when calling this method.", true);
            y(fileName, "FileName must be specified when calling this method.", true);
            try {
                eov = true;
                YG();
                TextList ids = new TextList();
                TextBuffer url = new TextBuffer();
                // Get all file versions and their IDs.
                CollectFileVersionIds(bucketId, fileName, ids);
                BuildApiUrl("b2_delete_file_version", url);
                // The ids are visited from the last one collected to the first.
                for (int index = ids.w() - 1; index >= 0; index--) {
                    this.vP("fileName", fileName);
                    // These need to be removed from last to first.
                    this.vP("fileId", ids.w(index));
                    G(url.m(), 1, "");
                }
            } finally {
                eov = false;
                this.xl();
            }
        }

        public void TJ(string fileId) {
            EnsureAuthorized();
            y(fileId, "FileId must be specified when calling this method.", true);
            // Process.
            try {
                eov = true;
                YG();
                NRN file = new NRN();
                TextBuffer url = new TextBuffer();
                // The delete call needs both the file name and the id, so the name is looked up
                // first.
                GetFileInfo(fileId, file);
                BuildApiUrl("b2_delete_file_version", url);
                this.vP("fileName", file.s());
                this.vP("fileId", fileId);
                G(url.m(), 1, "");
            } finally {
                eov = false;
                this.xl();
            }
        }

        public void p(string bucketName, string fileName) {
            TextBuffer url;
            // Without a session token, there are three cases. A download token and URL given
            // together are used as they are. A URL alone needs credentials so the client can
            // authorize. Neither given means the client authorizes.
            bool flag = !(authToken.d() == 0);
            if (!flag) {
                flag = downloadAuthToken.d() <= 0 || downloadUrl.d() != 0;
                if (!flag) {
                    throw new ComponentException(202, "The DownloadURL config must be set if the DownloadAuthToken config is set.");
                }
                flag = downloadAuthToken.d() != 0 || !(downloadUrl.d() > 0);
                if (!flag) {
                    // With credentials available, authorizing replaces downloadUrl with the
                    // account's own.
                    flag = applicationKeyId.d() != 0 || applicationKey.d() != 0;
                    if (!flag) {
                        throw new ComponentException(202, "The DownloadAuthToken config must be set if the DownloadURL config is set.");
                    }
                    I();
                }
                flag = downloadAuthToken.d() != 0 || downloadUrl.d() != 0;
                if (!flag) {
                    I();
                }
            } else {
                // An existing session that somehow lacks a download URL cannot build the link.
                flag = !(downloadUrl.d() == 0);
                if (!flag) {
                    throw new ComponentException(202, "The DownloadURL config cannot be empty; call Authorize() or set it manually.");
                }
            }
            // Check fields.
            y(bucketName, "BucketName must be specified when calling this method.", true);
            y(fileName, "FileName must be specified when calling this method.", true);
            // Prepare arguments.
            url = new TextBuffer();
            url.p(downloadUrl.m());
            url.y("/file/");
            url.qk(bucketName);
            url.V('/');
            url.qk(fileName);
            flag = downloadAuthToken.d() <= 0;
            if (!flag) {
                // requestKind 1 is used only with a separate download token, so an auth failure
                // reports 701 and the session token is kept.
                requestKind = 1;
            }
            // The separate download token takes priority over the session token.
            DownloadFromUrl(url.m(), downloadAuthToken.d() > 0 ? downloadAuthToken.m() : authToken.m());
        }

        public void u() {
            EnsureAuthorized();
            TextBuffer url = new TextBuffer();
            BuildApiUrl("b2_list_buckets", url);
            this.vP("accountId", accountInfo.r());
            // When the key is limited to one bucket, the listing is narrowed to that bucket.
            this.vK("bucketId", accountInfo.a());
            G(url.m(), 1, "");
            buckets.Clear();
            ParseBuckets(listWithMetadata, false);
        }

        public void Ti(string bucketId) {
            EnsureAuthorized();
            y(bucketId, "BucketId must be specified when calling this method.", true);
            ListFiles(0, bucketId);
        }

        public void TN(string bucketId) {
            EnsureAuthorized();
            y(bucketId, "BucketId must be specified when calling this method.", true);
            // Kind 2 lists versions. Kind 0, in Ti, lists names.
            ListFiles(2, bucketId);
        }

        public string X(string bucketId, string fileName) {
            EnsureAuthorized();
            // Check fields.
            y(bucketId, "BucketId must be specified when calling this method.", true);
            y(fileName, "FileName must be specified when calling this method.", true);
            // Set up required information for further processing.
            TextBuffer url;
            string result;
            url = new TextBuffer();
            BuildApiUrl("b2_start_large_file", url);
            base.q();
            eva.JF();
            F("bucketId", bucketId);
            F("fileName", fileName);
            F("contentType", contentType.d() > 0 ? contentType.m() : "b2/x-auto");
            WriteFileInfo("fileInfo", false);
            eva.JL();
            G(url.m(), 2, eva.L());
            // The returned fileId is the id of the new large file, which later part and finish
            // calls use.
            I("/json/fileId");
            result = d();
            return result;
        }

        public string H(string bucketId, string fileName) {
            EnsureAuthorized();
            // Check fields.
            y(bucketId, "BucketId must be specified when calling this method.", true);
            y(fileName, "FileName must be specified when calling this method.", true);
            // Process.
            long size;
            TextBuffer uploadUrl, uploadToken, encoded;
            // The file is only measured when a limit is set. Anything larger than the limit goes
            // to the resumable path.
            bool flag = evz == -1L;
            if (!flag) {
                YX();
                size = Jt(transferData);
                flag = size <= evz;
                if (!flag) {
                    return UploadLargeFile(bucketId, fileName, size);
                }
            }
            // Single upload.
            try {
                eov = true;
                YG();
                uploadUrl = new TextBuffer();
                uploadToken = new TextBuffer();
                encoded = new TextBuffer();
                GetUploadUrl(bucketId, false, uploadUrl, uploadToken);
                // The file name is URL-encoded in the header. Each metadata value below is encoded
                // the same way, but the key is not.
                encoded.qk(fileName);
                j("X-Bz-File-Name", encoded.m());
                base.Oh(contentType.d() > 0 ? contentType.m() : "b2/x-auto");
                // This header is set even when clientModifiedTime is empty.
                base.n("X-Bz-Info-src_last_modified_millis", clientModifiedTime.m());
                for (int index = 0; index < fileInfo.Count; index++) {
                    NRS entry = (NRS)fileInfo[index];
                    B.p("X-Bz-Info-");
                    B.y(entry.H());
                    encoded.G();
                    encoded.qk(entry.j());
                    j(B.m(), encoded.m());
                }
                // Set just before the upload, so an auth error reports 702 instead of clearing the
                // session token.
                requestKind = 2;
                UploadSimple(uploadUrl.m(), uploadToken.m(), true);
            } finally {
                eov = false;
                this.xl();
            }
            // The new file id is read only after the finally block, from the upload response.
            I("/json/fileId");
            return d();
        }

        private void WriteFileInfo(string name, bool force) {
            // src_last_modified_millis is added only to the "fileInfo" object, never to
            // bucketInfo.
            bool withModifiedTime = y("fileInfo", name) == 0 && clientModifiedTime.d() > 0;
            // If there is nothing to send, the object is left out completely instead of being sent
            // empty.
            bool flag = force || fileInfo.Count != 0 ? true : withModifiedTime;
            if (flag) {
                eva.kO(name);
                eva.JF();
                flag = !withModifiedTime;
                if (!flag) {
                    F("src_last_modified_millis", clientModifiedTime.m());
                }
                for (int index = 0; index < fileInfo.Count; index++) {
                    NRS entry = (NRS)fileInfo[index];
                    F(entry.H(), entry.j());
                }
                eva.JL();
            }
        }

        private void EnsureAuthorized() {
            // Authorizes lazily. Ol() clears authToken on an expired token, so the next call signs
            // in again.
            bool authorized = !(authToken.d() == 0);
            if (!authorized) {
                I();
            }
        }

        private void BuildApiUrl(string method, TextBuffer url) {
            url.p(apiUrl.m());
            url.y("/b2api/");
            url.y("v2");
            url.V('/');
            url.y(method);
        }

        private void DownloadFromUrl(string url, string token) {
            // The Range header comes from the base. Whether it is empty or set, it is sent as is.
            Js(B);
            base.n("Range", B.m());
            try {
                Jo(true);
                Jd(true);
                base.OP(token);
                s(url, 1, "", false);
            } finally {
                Yb();
            }
            // Once the request has finished, the downloaded data is handed on.
            w(transferData, true);
        }

        protected internal bool E(string bucketName, string fileName) {
            // Assemble the request
            TextBuffer url = new TextBuffer();
            url.p(downloadUrl.m());
            url.y("/file/");
            url.qk(bucketName);
            url.V('/');
            url.qk(fileName);
            bool found;
            try {
                // Any ComponentException error, not only "not found", is treated as the file being absent.
                G(url.m(), 3, "");
                found = true;
            } catch (ComponentException) {
                found = false;
            }
            return found;
        }

        private void ComputeSha1(string file, hZQ data, TextBuffer hash) {
            y("sha1", file, data, transferData, false, false, hash);
        }

        private void GetFileInfo(string fileId, NRN file) {
            TextBuffer url = new TextBuffer();
            BuildApiUrl("b2_get_file_info", url);
            this.vP("fileId", fileId);
            G(url.m(), 1, "");
            ParseFile("/json", file);
        }

        private void ListFiles(int kind, string bucketId) {
            TextBuffer url = new TextBuffer();
            // Paging resumes only when this listing is the same kind as the last one. Because of
            // operator precedence, a non-empty nextMarker also counts for kind 2.
            bool resume = lastListKind == kind && (kind == 2 && nextVersionMarker.d() > 0 || nextMarker.d() > 0);
            TextList marker;
            // If the key is limited to a name prefix and no prefix is set, the key's prefix is
            // used. It is stored, so it stays for later calls.
            bool flag = ((ComponentBase)this).X(accountInfo.I()) <= 0 || this.prefix.d() != 0;
            if (!flag) {
                this.prefix.p(accountInfo.I());
            }
            this.vP("bucketId", bucketId);
            // Listing unfinished large files (kind 1) uses the name "namePrefix" for this
            // parameter.
            this.vK(kind == 1 ? "namePrefix" : "prefix", this.prefix.m());
            switch (kind) {
            case 0:
                BuildApiUrl("b2_list_file_names", url);
                this.vK("delimiter", delimiter.m());
                n(!(maxResults == -1), "maxFileCount", maxResults);
                flag = !resume;
                if (!flag) {
                    this.vP("startFileName", nextMarker.m());
                }
                break;
            case 1:
                BuildApiUrl("b2_list_unfinished_large_files", url);
                flag = !resume;
                if (!flag) {
                    this.vP("startFileId", nextMarker.m());
                }
                break;
            case 2:
                BuildApiUrl("b2_list_file_versions", url);
                this.vK("delimiter", delimiter.m());
                n(!(maxResults == -1), "maxFileCount", maxResults);
                flag = !resume;
                if (!flag) {
                    marker = new TextList();
                    // The version marker is "name" or "name<#[|]#>id". startFileId is sent only
                    // when both parts are there.
                    q(nextVersionMarker.m(), "<#[|]#>", marker);
                    this.vP("startFileName", marker.w(0));
                    E(marker.w() == 2, "startFileId", marker.w(1));
                }
                break;
            }
            G(url.m(), 1, "");
            // Extract information.
            flag = !base.D || lastListKind != kind ? false : resume;
            if (!flag) {
                files.Clear();
            }
            ParseFiles();
            // Save continue state for next time.
            switch (kind) {
            case 0:
                flag = H("/json/nextFileName", true, nextMarker);
                if (!flag) {
                    nextMarker.G();
                }
                break;
            case 1:
                flag = H("/json/nextFileId", true, nextMarker);
                if (!flag) {
                    nextMarker.G();
                }
                break;
            case 2:
                // Example: a nextFileName of "a.txt" and a nextFileId of "4_z1" give the marker
                // "a.txt<#[|]#>4_z1". With no next name, the marker is cleared even if an id was
                // returned.
                flag = !H("/json/nextFileName", true, nextVersionMarker);
                if (!flag) {
                    flag = !V("/json/nextFileId") || base.z();
                    if (!flag) {
                        nextVersionMarker.y("<#[|]#>");
                        nextVersionMarker.y(d());
                    }
                } else {
                    nextVersionMarker.G();
                }
                break;
            }
            lastListKind = kind;
        }

        private void CollectFileVersionIds(string bucketId, string fileName, TextList ids) {
            TextBuffer url = new TextBuffer();
            TextBuffer nextName = new TextBuffer();
            TextBuffer nextId = new TextBuffer();
            BuildApiUrl("b2_list_file_versions", url);
            int count;
            bool flag;
            // Each page asks for up to 10000 versions. The loop ends when the server returns
            // neither a next name nor a next id.
            do {
                this.vP("bucketId", bucketId);
                vd("maxFileCount", 10000);
                this.vP("prefix", fileName);
                this.vK("startFileName", nextName.m());
                this.vK("startFileId", nextId.m());
                G(url.m(), 1, "");
                I("/json/files");
                count = this.j();
                for (int index = 1; index <= count; index++) {
                    I("/json/files", index, "/fileName");
                    // The prefix search can also return longer names, so only exact matches are
                    // kept.
                    flag = y(fileName, d()) == 0;
                    if (flag) {
                        I("/json/files", index, "/fileId");
                        ids.p(d());
                    }
                }
                flag = H("/json/nextFileName", true, nextName);
                if (!flag) {
                    nextName.G();
                }
                flag = H("/json/nextFileId", true, nextId);
                if (!flag) {
                    nextId.G();
                }
                flag = nextName.d() > 0 || nextId.d() > 0;
            } while (flag);
        }

        private void ListParts(string fileId, int maxCount, bool notify, SfU parts, TextBuffer nextPart) {
            TextBuffer url = new TextBuffer();
            BuildApiUrl("b2_list_parts", url);
            this.vP("fileId", fileId);
            // An empty marker starts from the first part. The caller's TextBuffer gets the next part
            // number, or is cleared on the last page.
            n((nextPart.d() > 0), "startPartNumber", nextPart.y());
            n(!(maxCount == -1), "maxPartCount", maxCount);
            G(url.m(), 1, "");
            // The list is emptied on the first page. When notify is set and base.D is not, it is
            // also emptied on every later page, so it is not accumulated across pages.
            bool flag = (!notify || base.D) && nextPart.d() != 0;
            if (!flag) {
                parts.Clear();
            }
            ParseParts(notify, parts);
            flag = H("/json/nextPartNumber", true, nextPart);
            if (!flag) {
                nextPart.G();
            }
        }

        private void ParseAuthorization() {
            TextList capabilities;
            long partSize;
            // apiUrl and downloadUrl are required. Without them, no later URL could be built.
            bool flag = t("/json/apiUrl", apiUrl) && t("/json/downloadUrl", downloadUrl);
            if (!flag) {
                throw new ComponentException(600, "The server's response did not include the required information.");
            }
            // Optional -- depends on some permissions.
            flag = !V("/json/accountId");
            if (!flag) {
                accountInfo.F(d());
            }
            // A value of null in the response means the key is not restricted, so nothing is
            // stored.
            flag = !V("/json/allowed/bucketId") || base.z();
            if (!flag) {
                accountInfo.L(d());
            }
            flag = !V("/json/allowed/bucketName") || base.z();
            if (!flag) {
                accountInfo.a(d());
            }
            flag = !V("/json/allowed/namePrefix") || base.z();
            if (!flag) {
                accountInfo.w(d());
            }
            flag = !V("/json/authorizationToken");
            if (!flag) {
                accountInfo.V(d());
                authToken.p(d());
            }
            flag = !V("/json/allowed/capabilities");
            if (!flag) {
                capabilities = new TextList();
                c(capabilities);
                H(capabilities, ",", B);
                accountInfo.b(B.m());
            }
            flag = !V("/json/absoluteMinimumPartSize");
            if (!flag) {
                accountInfo.t(this.p());
            }
            flag = !V("/json/recommendedPartSize");
            if (!flag) {
                partSize = this.p();
                accountInfo.s(partSize);
                // The recommended size is used only when the user set no fragment size, or when
                // the credentials have changed since. Example: a recommended size of 100000000
                // gives fragments of 100000000 bytes and a simple upload limit of 200000000.
                flag = base.P != -1 && !credentialsChanged;
                if (!flag) {
                    // Values above the int range are capped at int.MaxValue. The limit below uses
                    // the uncapped size.
                    base.P = partSize > 2147483647L ? int.MaxValue : (int)partSize;
                    evz = 2L * partSize;
                    credentialsChanged = false;
                }
            }
        }

        private void ParseBuckets(bool withInfo, bool collectInfo) {
            I("/json/buckets");
            TextBuffer path = new TextBuffer();
            int count = this.j();
            for (int index = 1; index <= count; index++) {
                base.b("/json/buckets", index);
                path.p(base.b());
                NRi bucket = new NRi();
                bool flag = !s(path.m(), "/bucketId");
                if (!flag) {
                    bucket.F(d());
                }
                flag = !s(path.m(), "/bucketType");
                if (!flag) {
                    bucket.L(d());
                }
                flag = !s(path.m(), "/bucketName");
                if (!flag) {
                    bucket.a(d());
                }
                flag = !s(path.m(), "/revision");
                if (!flag) {
                    bucket.w(this.p());
                }
                buckets.Add(bucket);
                this.iP(bucket.L(), bucket.w(), bucket.a(), bucket.V());
                // Bucket info.
                flag = !withInfo || !s(path.m(), "/bucketInfo") || !(this.j() > 0);
                if (!flag) {
                    path.p(base.b());
                    ParseFileInfo(path.m(), bucket.L(), "", collectInfo ? fileInfo : null);
                }
            }
        }

        private void ParseFiles() {
            I("/json/files");
            TextBuffer path = new TextBuffer();
            int count = this.j();
            for (int index = 1; index <= count; index++) {
                base.b("/json/files", index);
                path.p(base.b());
                NRN file = new NRN();
                ParseFile(path.m(), file);
                files.Add(file);
                J(file.V(), file.s(), file.L(), file.d(), file.a(), file.w(), file.t(), file.b(), file.o());
                bool flag = !listWithMetadata || !s(path.m(), "/fileInfo") || !(this.j() > 0);
                if (!flag) {
                    path.p(base.b());
                    ParseFileInfo(path.m(), file.L(), file.V(), null);
                }
            }
        }

        private void ParseFile(string path, NRN file) {
            bool flag = !s(path, "/bucketId");
            if (!flag) {
                file.b(d());
            }
            flag = !s(path, "/contentType") || base.z();
            if (!flag) {
                file.w(d());
            }
            flag = !s(path, "/uploadTimestamp");
            if (!flag) {
                file.F(this.p());
            }
            flag = !s(path, "/fileId") || base.z();
            if (!flag) {
                file.r(d());
            }
            flag = !s(path, "/action");
            if (!flag) {
                file.V(d());
            }
            flag = !s(path, "/contentMd5") || base.z();
            if (!flag) {
                file.y(d());
            }
            flag = !s(path, "/fileInfo/src_last_modified_millis") || base.z();
            if (!flag) {
                file.X(this.p());
            }
            flag = !s(path, "/fileName");
            if (!flag) {
                file.q(d());
            }
            // Large files report the SHA-1 as "none". That value is skipped so it is not stored as
            // a real hash.
            flag = !s(path, "/contentSha1") || base.z() || ((ComponentBase)this).X("none", d()) == 0;
            if (!flag) {
                file.c(d());
            }
            flag = !s(path, "/contentLength");
            if (!flag) {
                file.a(this.p());
            }
        }

        private void ParseFileInfo(string path, string ownerId, string fileName, SfU entries) {
            // Callbacks are raised only when there is an owner id. Entries are stored only when a
            // list is passed in.
            bool notify = ((ComponentBase)this).X(ownerId) > 0;
            I(path);
            int count = this.j();
            for (int index = 1; index <= count; index++) {
                base.b(path, index);
                NRS entry;
                bool flag = entries == null;
                if (!flag) {
                    entry = new NRS();
                    entry.b(base.m());
                    entry.s(d());
                    entries.Add(entry);
                }
                flag = !notify;
                if (!flag) {
                    this.iY(ownerId, fileName, base.m(), d());
                }
            }
        }

        private void ParseParts(bool notify, SfU parts) {
            I("/json/parts");
            TextBuffer path = new TextBuffer();
            int count = this.j();
            for (int index = 1; index <= count; index++) {
                base.b("/json/parts", index);
                path.p(base.b());
                NRh part = new NRh();
                bool flag = !s(path.m(), "/uploadTimestamp");
                if (!flag) {
                    // uploadTimestamp and contentLength both go through part.k(), so whichever
                    // comes later in this sequence, contentLength, is the one kept.
                    part.k(this.p());
                }
                flag = !s(path.m(), "/contentMd5") || base.z();
                if (!flag) {
                    part.L(d());
                }
                flag = !s(path.m(), "/partNumber");
                if (!flag) {
                    part.X(base.V());
                }
                flag = !s(path.m(), "/contentSha1");
                if (!flag) {
                    part.E(d());
                }
                flag = !s(path.m(), "/contentLength");
                if (!flag) {
                    part.k(this.p());
                }
                parts.Add(part);
                flag = !notify;
                if (!flag) {
                    this.Mg(part.I(), part.G(), part.F(), part.E(), part.H());
                }
            }
        }

        private void GetUploadUrl(string id, bool forPart, TextBuffer url, TextBuffer token) {
            BuildApiUrl(forPart ? "b2_get_upload_part_url" : "b2_get_upload_url", url);
            this.vP(forPart ? "fileId" : "bucketId", id);
            G(url.m(), 1, "");
            I("/json/uploadUrl");
            // The same TextBuffer that held the request URL is overwritten with the upload URL from the
            // response.
            url.p(d());
            I("/json/authorizationToken");
            token.p(d());
        }

        private string UploadLargeFile(string bucketId, string fileName, long size) {
            TextBuffer tempFile = new TextBuffer();
            bool tempCreated = false;
            bool resuming;
            string result;
            bool flag;
            try {
                eov = true;
                YG();
                // A stored largeFileId, for example restored from ResumableUploadState, continues
                // that upload. Otherwise a new large file is started at part 1.
                resuming = largeFileId.d() > 0;
                flag = resuming;
                if (!flag) {
                    largeFileId.p(X(bucketId, fileName));
                    partNumber = 1;
                }
                // If the bytes already sent cover the whole size, uploading is skipped and only
                // the finish step runs.
                flag = eom >= size;
                if (!flag) {
                    // An unknown size from a stream is buffered to a temporary file first, so it
                    // can be measured and split into parts.
                    flag = size <= 0L && eos == null || !Yw();
                    if (!flag) {
                        JV(tempFile);
                        E(tempFile.m(), true, transferData, eos);
                        tempCreated = true;
                        size = Jb(tempFile.m());
                    }
                    // URL and token are fetched together whenever either one is missing. Ol()
                    // clears both when a part token expires.
                    flag = partUploadUrl.d() != 0 && partUploadToken.d() != 0;
                    if (!flag) {
                        GetUploadUrl(largeFileId.m(), true, partUploadUrl, partUploadToken);
                    }
                    u(size, transferData, tempFile.m());
                }
                // Resume state is cleared only after the finish call succeeds. A failure leaves it
                // in place for a later resume.
                this.TQ(largeFileId.m());
                // B is filled before the state is cleared, because it holds the returned file id.
                B.p(largeFileId.m());
                eom = 0L;
                partNumber = 0;
                partUploadUrl.G();
                partUploadToken.G();
                largeFileId.G();
                result = B.m();
            } finally {
                eov = false;
                flag = !tempCreated;
                if (!flag) {
                    Jw(tempFile.m());
                }
                this.xl();
            }
            return result;
        }

        private void UploadSimple(string url, string token, bool allowTempFile) {
            YX();
            TextBuffer tempFile = new TextBuffer();
            bool tempCreated = false;
            long size = Jt(transferData);
            bool sendBuffer;
            // The temporary file is used only when allowed, when the size is unknown from a
            // stream, and when Yw() agrees.
            bool flag = !allowTempFile || size <= 0L && eos == null || !Yw();
            if (!flag) {
                JV(tempFile);
                E(tempFile.m(), true, transferData, eos);
                tempCreated = true;
                size = Jb(tempFile.m());
            }
            try {
                Jp(size);
                // The SHA-1 is computed before sending, because the server checks it against the
                // uploaded content.
                ComputeSha1(tempFile.m(), null, B);
                j("X-Bz-Content-Sha1", B.m());
                base.OP(token);
                sendBuffer = JX(tempFile.m());
                flag = !sendBuffer;
                if (!flag) {
                    this.MK(url, 2, transferData.u(), transferData.c(), true);
                } else {
                    G(url, 2, "");
                }
            } finally {
                Yn();
                flag = !tempCreated;
                if (!flag) {
                    Jw(tempFile.m());
                }
            }
        }

        protected internal override void eU(hZQ data, long length) {
            TextBuffer hash = new TextBuffer();
            try {
                try {
                    ComputeSha1("", data, hash);
                    UploadPart(data, hash.m());
                } catch (ComponentException error) {
                    // Only 702 (an expired upload token or a busy service) is retried, and only
                    // once. Any other error, or a second failure, is passed up.
                    bool flag = !(error.q() == 702);
                    if (!flag) {
                        // Get endpoints and retry.
                        retryingPart = true;
                        // The previous request's state is cleared while retryingPart is set, so
                        // only the headers and query parameters are reset.
                        this.xl();
                        GetUploadUrl(largeFileId.m(), true, partUploadUrl, partUploadToken);
                        UploadPart(data, hash.m());
                    } else {
                        throw;
                    }
                }
            } finally {
                retryingPart = false;
                this.xl();
            }
        }

        private void UploadPart(hZQ data, string sha1) {
            requestKind = 3;
            base.OP(partUploadToken.m());
            // The counters advance only after MK returns, so a part that failed is sent again with
            // the same number.
            s("X-Bz-Part-Number", partNumber);
            j("X-Bz-Content-Sha1", sha1);
            this.MK(partUploadUrl.m(), 2, data.u(), data.c(), true);
            eom += data.c();
            partNumber++;
        }
        // General helpers & overrides.
        private void BuildRequestUrl(string url, TextBuffer result) {
            // The query parameters are added again from queryParams. Any query string already in
            // the URL is split off and added too, so that everything is encoded once in the loop
            // at the end.
            result.p(url); // URI built before.
            result.E();
            for (int index = 0; index < queryParams.Count; index++) {
                NOM param = (NOM)queryParams[index];
                this.vP(param.y(), param.V());
            }
            int queryStart;
            TextList pairs;
            TextBuffer name, value;
            int equals;
            queryStart = result.Rp('?');
            // Allow both the \Api and \Api?Attr-Name=Attr-Value cases.
            bool flag = queryStart <= -1;
            if (!flag) {
                pairs = new TextList();
                q(result.qf(queryStart + 1), "&", pairs);
                result.a(0, queryStart);
                name = new TextBuffer();
                value = new TextBuffer();
                for (int index = 0; index < pairs.w(); index++) {
                    name.p(pairs.w(index));
                    equals = name.Rp('=');
                    // A name with no '=' or with '=' as its last character gets an empty value.
                    flag = equals >= 0 && equals < name.d() - 1;
                    if (!flag) {
                        value.G(); // Equal sign not found or blank value.
                    } else {
                        flag = equals <= 0;
                        if (!flag) {
                            value.p(name.qf(equals + 1));
                            name.a(0, equals);
                        } else {
                            // A pair starting with '=' has no name and is dropped.
                            continue; // Attribute name missing (equal sign found at 0th index).
                        }
                    }
                    this.vP(name.m(), value.m());
                }
            }
            for (int index = 0; index < eou.Count; index++) {
                NOM param = (NOM)eou[index];
                // The query is rebuilt from eou, with each name and value URL-encoded.
                result.V(index > 0 ? '&' : '?');
                result.qk(param.y());
                result.V('=');
                result.qk(param.V());
            }
        }

        protected internal void CX() {
            TextBuffer line = new TextBuffer();
            hZh reader = new hZh();
            NOJ header = null;
            reader.F(this.otherHeaders.m(), "\r\n");
            reader.F(true);
            // A line without a colon continues the previous header and is joined with a space.
            // Such lines are ignored before the first header.
            while (reader.q()) {
                line.p(reader.t());
                int colon = line.Rp(':');
                bool flag = colon < 0;
                if (!flag) {
                    header = new NOJ();
                    header.F(line.m(), colon);
                    line.qH(colon + 1);
                    line.n();
                    header.L(line.m());
                    eot.Add(header);
                } else {
                    flag = header == null;
                    if (!flag) {
                        line.n();
                        header.V(" ");
                        header.V(line.m());
                    }
                }
            }
        }

        private void ApplyHeaders() {
            TextBuffer headers = new TextBuffer();
            NOM header = null;
            for (int index = 0; index < eot.Count; index++) {
                header = (NOM)eot[index];
                headers.y(header.y());
                headers.y(": ");
                headers.y(header.V());
                headers.y("\r\n");
            }
            base.OY(headers.m());
        }

        protected internal override void MK(string url, int method, byte[] data, int length, bool readResponse) {
            TextBuffer requestUrl;
            // A negative length means the whole array is sent.
            bool flag = length >= 0;
            if (!flag) {
                length = data.Length;
            }
            requestUrl = new TextBuffer();
            try {
                // Only regular API calls use the session token. Upload and download calls have set
                // their own token already.
                flag = !(requestKind == 0);
                if (!flag) {
                    this.OP(authToken.m());
                }
                BuildRequestUrl(url, requestUrl);
                CX();
                ApplyHeaders();
                Jp(requestUrl.m());
                o(data, 0, length);
                I(method, readResponse);
            } finally {
                // Between requests of a multi-step operation (eov set), state is kept. Otherwise
                // it is reset after every request.
                flag = eov;
                if (!flag) {
                    YG();
                }
                YE();
                this.xl();
            }
        }

        protected internal override void xl() {
            // Every path resets requestKind, so a later error is never charged to an earlier
            // upload or download.
            requestKind = 0;
            bool flag = !retryingPart;
            if (!flag) {
                eot.Clear();
                queryParams.Clear();
            } else {
                base.xl();
            }
            base.OC("");
            base.Of("");
            base.OP("");
            base.Oh("");
            base.OY("");
            base.xZ("");
        }

        protected internal override void Ol(TextBuffer response) {
            TextBuffer message = new TextBuffer();
            base.y();
            int code;
            bool flag;
            try {
                evb.k(response.m());
                evb.z();
                evb.s("/json/code");
                message.F("Server Error [%s]", new object[] { d() });
                flag = !V("/json/message") || base.z();
                if (!flag) {
                    message.G(": %s", new object[] { d() });
                }
            } catch (System.Exception) {
                message.p("Unable to parse the response error from the received data.");
            }
            // Code 700 and a cleared session token (kind 0) force a new sign-in. Kind 1 gives 701.
            // Kinds 2 and 3 give 702, and kind 3 also clears the part URL and token so they are
            // fetched again.
            flag = !message.qy("bad_auth_token") && !message.qy("expired_auth_token");
            if (!flag) {
                code = 700;
                switch (requestKind) {
                case 0:
                    authToken.G();
                    break;
                case 1:
                    code = 701;
                    break;
                case 2:
                    code = 702;
                    break;
                case 3:
                    partUploadToken.G();
                    partUploadUrl.G();
                    code = 702;
                    break;
                }
                throw new ComponentException(code, message.m());
            }
            // Busy and unavailable also give 702, so eU() retries them with new endpoints just
            // like expired tokens.
            flag = !message.qy("service_unavailable") && !message.qy("busy");
            if (!flag) {
                throw new ComponentException(702, message.m());
            }
            flag = !message.qy("unauthorized") && !message.qy("unsupported");
            if (!flag) {
                throw new ComponentException(603, message.m());
            }
            // Every response that reaches this point throws. Anything not recognized above becomes
            // 600.
            throw new ComponentException(600, message.m());
        }
        // Forwards events to the listener.
        public void U(string action, string bucketId, string fileId, string fileName, string info, long size) {
            bool flag = listener == null;
            if (!flag) {
                listener.U(action, bucketId, fileId, fileName, info, size);
            }
        }

        public void iP(string id, string type, string name, long revision) {
            bool flag = listener == null;
            if (!flag) {
                listener.iP(id, type, name, revision);
            }
        }

        public void J(string fileId, string fileName, string bucketId, long size, string contentType, long uploadTimestamp, long modifiedTime, string sha1, string action) {
            bool flag = listener == null;
            if (!flag) {
                listener.J(fileId, fileName, bucketId, size, contentType, uploadTimestamp, modifiedTime, sha1, action);
            }
        }

        public override void NC(int index, int total, bool[] flags) {
            bool flag = listener == null;
            if (!flag) {
                listener.NC(index, total, flags);
            }
        }

        public void iY(string ownerId, string fileName, string key, string value) {
            bool flag = listener == null;
            if (!flag) {
                listener.iY(ownerId, fileName, key, value);
            }
        }

        public void Mg(int number, string md5, long size, long timestamp, string sha1) {
            bool flag = listener == null;
            if (!flag) {
                listener.Mg(number, md5, size, timestamp, sha1);
            }
        }
    }
}
