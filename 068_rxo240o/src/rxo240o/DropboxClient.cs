using System;
using System.Security.Permissions;
using rxo240o;
namespace rxo240o
{
	/// <summary>
	/// Provider for the file-storage service's HTTP API. Request bodies are JSON, and each
	/// operation's results are cached in resources and forwarded to the listener.
	/// </summary>
	internal class DropboxClient : NRC, NAJ, iPg, i
	{
		private bool allowCopySharedFolders;

		private bool allowFolderDownloads;

		private bool allowOwnershipTransfers;

		private int createLinkVisibility;

		private int downloadType;

		private bool includeDeleted;

		private bool includeMounted;

		private int listRevisionsMode;

		private int maxResults;

		private int maxRevisionResults;

		private int maxSearchResults;

		private bool muteFileUploads;

		private bool permanentlyDelete;

		private bool recurseSubfolders;

		private bool renameIfExists;

		private int searchFileStatus;

		private bool searchFilenameOnly;

		private int thumbnailFormat;

		private int thumbnailMode;

		private int thumbnailSize;

		private NxK accountInfo = new NxK();

		private SfU extraParameters = new SfU();

		private SfU resources = new SfU();

		private SfU extraList = new SfU();

		private TextBuffer authorization = new TextBuffer();

		private TextBuffer changesMarker = new TextBuffer();

		private TextBuffer createLinkExpiration = new TextBuffer();

		private TextBuffer createLinkPassword = new TextBuffer();

		private TextBuffer dateFormat = new TextBuffer();

		private TextBuffer ifRevision = new TextBuffer();

		private TextBuffer changesCursor = new TextBuffer();

		private hZQ uploadData = new hZQ();

		private TextBuffer listResourcesMarker = new TextBuffer();

		private TextBuffer searchFileCategories = new TextBuffer();

		private TextBuffer searchFileExtensions = new TextBuffer();

		private TextBuffer searchMarker = new TextBuffer();

		private TextBuffer extraText = new TextBuffer();

		private TextBuffer clientModifiedTime = new TextBuffer();

		private TextBuffer uploadSessionId = new TextBuffer();

		private Nxv oauth;

		private bool suppressAuthorization;

		private bool suppressContentType;

		private bool skipParameters;

		private int lastListMode;

		private NAJ listener = null;

		/// <summary>
		/// If the owner implements NAJ it becomes the listener, so NC, J and D are forwarded to it.
		/// Otherwise those callbacks do nothing.
		/// </summary>
		public DropboxClient(object owner, object connection) : base(owner, connection)
		{
			if (owner is NAJ) {
				listener = (NAJ) owner;
			}

			oauth = new Nxv(null, connection, this);
			oauth.j("https://www.dropbox.com/oauth2/authorize", "https://api.dropboxapi.com/oauth2/token", "");
			Reset();
		}

		/// <summary>
		/// Returns every setting to its default. includeMounted starts true and thumbnailSize
		/// starts at 1, the w64h64 size. Every -1 limit leaves the request's limit out.
		/// </summary>
		private void Reset()
		{
			allowCopySharedFolders = false;
			allowFolderDownloads = false;
			allowOwnershipTransfers = false;
			createLinkVisibility = 0;
			downloadType = 0;
			suppressAuthorization = false;
			suppressContentType = false;
			skipParameters = false;
			includeDeleted = false;
			includeMounted = true;
			lastListMode = -1;
			listRevisionsMode = 0;
			maxResults = -1;
			maxRevisionResults = -1;
			maxSearchResults = -1;
			muteFileUploads = false;
			permanentlyDelete = false;
			recurseSubfolders = false;
			renameIfExists = false;
			searchFileStatus = 0;
			searchFilenameOnly = false;
			thumbnailFormat = 0;
			thumbnailMode = 0;
			thumbnailSize = 1;
			this.Oh("application/json");
			accountInfo.c();
			changesMarker.G();
			createLinkExpiration.G();
			createLinkPassword.G();
			dateFormat.G();
			ifRevision.G();
			changesCursor.G();
			extraParameters.Clear();
			resources.Clear();
			uploadData.k();
			listResourcesMarker.G();
			searchFileCategories.G();
			searchFileExtensions.G();
			searchMarker.G();
			extraList.Clear();
			extraText.G();
			clientModifiedTime.G();
			uploadSessionId.G();
			authorization.G();
			// The OAuth endpoints are set again here because the OAuth helper is configured
			// separately from the fields cleared above.
			oauth.j("https://www.dropbox.com/oauth2/authorize", "https://api.dropboxapi.com/oauth2/token", "");
		}

		public override void OP(string value)
		{
			authorization.p(value);
			base.OP(value);
		}

		public override string xf()
		{
			return authorization.m();
		}

		public string X()
		{
			return changesMarker.m();
		}

		/// <summary>
		/// Setting a marker clears changesCursor, and setting a cursor clears changesMarker, so
		/// only one of the two is held at a time.
		/// </summary>
		public void H(string value)
		{
			if (((ComponentBase) this).X(value) > 0 && ((ComponentBase) this).X(b()) > 0) {
				q("");
			}

			changesMarker.p(value);
		}

		public int a()
		{
			return createLinkVisibility;
		}

		public void E(int value)
		{
			// Each bounded setter rejects out-of-range values with error 202 and leaves the old
			// value in place.
			if (value < 0 || value > 2) {
				throw new ComponentException(202, "CreateLinkVisibility must be set to 0, 1, or 2.");
			}

			createLinkVisibility = value;
		}

		public string k()
		{
			return ifRevision.m();
		}

		public void s(string value)
		{
			// A revision given here must have the "rev:" prefix. The same form is what
			// ParseMetadata stores for each entry.
			if (((ComponentBase) this).X(value) > 0 && !IsRevision(value)) {
				throw new ComponentException(202, "Invalid revision Id, must start with \"rev:\".");
			}

			ifRevision.p(value);
		}

		public int s()
		{
			return listRevisionsMode;
		}

		public void V(int value)
		{
			if (value < 0 || value > 2) {
				throw new ComponentException(202, "ListRevisionsMode must be set to 0, 1, or 2.");
			}

			listRevisionsMode = value;
		}

		public int m()
		{
			return maxResults;
		}

		public void r(int value)
		{
			// -1 means no limit: ListItems only sends "limit" when the value is above 0.
			if ((value != -1 && value < 1) || value > 2000) {
				throw new ComponentException(202, "Valid values for MaxResults are -1 or 1-2000 (inclusive).");
			}

			maxResults = value;
		}

		public int o()
		{
			return maxRevisionResults;
		}

		public void L(int value)
		{
			if ((value != -1 && value < 1) || value > 100) {
				throw new ComponentException(202, "Valid values for MaxRevisionResults are -1 or 1-100 (inclusive).");
			}

			maxRevisionResults = value;
		}

		public int q()
		{
			return maxSearchResults;
		}

		public void G(int value)
		{
			if ((value != -1 && value < 1) || value > 1000) {
				throw new ComponentException(202, "Valid values for MaxSearchResults are -1 or 1-1000 (inclusive).");
			}

			maxSearchResults = value;
		}

		public string b()
		{
			return changesCursor.m();
		}

		public void q(string value)
		{
			if (((ComponentBase) this).X(value) > 0 && ((ComponentBase) this).X(X()) > 0) {
				H("");
			}

			changesCursor.p(value);
		}

		public bool V()
		{
			return renameIfExists;
		}

		public void j(bool value)
		{
			renameIfExists = value;
		}

		public string n()
		{
			return listResourcesMarker.m();
		}

		public void k(string value)
		{
			listResourcesMarker.p(value);
		}

		public SfU I()
		{
			return resources;
		}

		public void X(string value)
		{
			searchMarker.p(value);
		}

		public int u()
		{
			return thumbnailFormat;
		}

		public void I(int value)
		{
			if (value < 0 || value > 1) {
				throw new ComponentException(202, "ThumbnailFormat must be set to 0 or 1");
			}

			thumbnailFormat = value;
		}

		public int t()
		{
			return thumbnailMode;
		}

		public void d(int value)
		{
			if (value < 0 || value > 2) {
				throw new ComponentException(202, "ThumbnailMode must be set to 0, 1, or 2.");
			}

			thumbnailMode = value;
		}

		public int z()
		{
			return thumbnailSize;
		}

		public void m(int value)
		{
			if (value < 0 || value > 8) {
				throw new ComponentException(202, "ThumbnailSize must be set to a value in the range 0-8 (inclusive).");
			}

			thumbnailSize = value;
		}

		public override void AJ()
		{
			base.AJ();
			Reset();
		}

		/// <summary>
		/// Each branch reads the setting when setting.p() is true and writes it otherwise. The
		/// Account* settings are read-only. An unknown name goes to the OAuth helper and then to
		/// the base class.
		/// </summary>
		protected internal override string Ax(hBR setting)
		{
			if (setting.E("AccountHomeNamespace") && setting.p()) {
				return accountInfo.d();
			}

			if (setting.E("AccountHomePath") && setting.p()) {
				return accountInfo.s();
			}

			if (setting.E("AccountRootNamespace") && setting.p()) {
				return accountInfo.I();
			}

			if (setting.E("AllowCopySharedFolders")) {
				if (setting.p()) {
					return allowCopySharedFolders ? "True" : "False";
				}

				allowCopySharedFolders = setting.I();
				return "";
			}

			if (setting.E("AllowFolderDownloads")) {
				if (setting.p()) {
					return allowFolderDownloads ? "True" : "False";
				}

				allowFolderDownloads = setting.I();
				return "";
			}

			if (setting.E("AllowOwnershipTransfers")) {
				if (setting.p()) {
					return allowOwnershipTransfers ? "True" : "False";
				}

				allowOwnershipTransfers = setting.I();
				return "";
			}

			if (setting.E("ClientModifiedTime")) {
				if (setting.p()) {
					return clientModifiedTime.m();
				}

				clientModifiedTime.p(setting.H());
				return "";
			}

			if (setting.E("CreateLinkExpiration")) {
				if (setting.p()) {
					return createLinkExpiration.m();
				}

				createLinkExpiration.p(setting.H());
				return "";
			}

			if (setting.E("CreateLinkPassword")) {
				if (setting.p()) {
					return createLinkPassword.m();
				}

				createLinkPassword.p(setting.H());
				return "";
			}

			if (setting.E("CreateLinkVisibility")) {
				if (setting.p()) {
					return a().ToString();
				}

				E(setting.n());
				return "";
			}

			if (setting.E("DateFormat")) {
				if (setting.p()) {
					return dateFormat.m();
				}

				dateFormat.p(setting.H());
				return "";
			}

			if (setting.E("IfRevision")) {
				if (setting.p()) {
					return k();
				}

				s(setting.H());
				return "";
			}

			if (setting.E("IncludeDeleted")) {
				if (setting.p()) {
					return includeDeleted ? "True" : "False";
				}

				includeDeleted = setting.I();
				return "";
			}

			if (setting.E("IncludeMounted")) {
				if (setting.p()) {
					return includeMounted ? "True" : "False";
				}

				includeMounted = setting.I();
				return "";
			}

			if (setting.E("ListRevisionsMode")) {
				if (setting.p()) {
					return this.s().ToString();
				}

				V(setting.n());
				return "";
			}

			if (setting.E("MaxResults")) {
				if (setting.p()) {
					return m().ToString();
				}

				r(setting.n());
				return "";
			}

			if (setting.E("MaxRevisionResults")) {
				if (setting.p()) {
					return o().ToString();
				}

				L(setting.n());
				return "";
			}

			if (setting.E("MaxSearchResults")) {
				if (setting.p()) {
					return q().ToString();
				}

				G(setting.n());
				return "";
			}

			if (setting.E("MuteFileUploads")) {
				if (setting.p()) {
					return muteFileUploads ? "True" : "False";
				}

				muteFileUploads = setting.I();
				return "";
			}

			if (setting.E("PermanentlyDelete")) {
				if (setting.p()) {
					return permanentlyDelete ? "True" : "False";
				}

				permanentlyDelete = setting.I();
				return "";
			}

			if (setting.E("RecurseSubfolders")) {
				if (setting.p()) {
					return recurseSubfolders ? "True" : "False";
				}

				recurseSubfolders = setting.I();
				return "";
			}

			if (setting.E("RenameIfExists")) {
				if (setting.p()) {
					return V() ? "True" : "False";
				}

				j(setting.I());
				return "";
			}

			if (setting.E("ThumbnailFormat")) {
				if (setting.p()) {
					return u().ToString();
				}

				I(setting.n());
				return "";
			}

			if (setting.E("ThumbnailMode")) {
				if (setting.p()) {
					return t().ToString();
				}

				d(setting.n());
				return "";
			}

			if (setting.E("ThumbnailSize")) {
				if (setting.p()) {
					return z().ToString();
				}

				m(setting.n());
				return "";
			}

			if (oauth != null && oauth.H(setting)) {
				return oauth.F(setting);
			}

			// LogLevel is also passed to the OAuth helper, then handled by the base class below.
			if (setting.E("LogLevel") && !setting.p()) {
				oauth.F(setting);
			}

			return base.Ax(setting);
		}

		public string ex(string fromResource, string toPath)
		{
			TextBuffer from = new TextBuffer();
			TextBuffer to = new TextBuffer();
			NormalizePath("FromResource", fromResource, true, false, true, false, false, from);
			// The target may be an id only when renameIfExists is set. The from path cannot be an
			// id-path.
			NormalizePath("ToResourcePath", toPath, true, true, renameIfExists, false, false, to);
			CopyOrMove(from.m(), to.m(), true);
			// The new item's id is read from the response's metadata node.
			I("/json/metadata/id");
			return d();
		}

		public string p(string folderPath)
		{
			TextBuffer path = new TextBuffer();
			NormalizePath("NewFolderPath", folderPath, true, true, false, false, false, path);
			// "id:abc/sub" becomes the resolved path of id:abc followed by "/sub", because folder
			// creation is sent a plain path.
			ResolveIdPath(path);
			base.q();
			eva.JF();
			F("path", path.m());
			L("autorename", renameIfExists);
			eva.JL();
			G("https://api.dropboxapi.com/2/files/create_folder_v2", 2, eva.L());
			I("/json/metadata/id");
			return d();
		}

		public void F(string resource)
		{
			TextBuffer path = new TextBuffer();
			NormalizePath("Resource", resource, true, true, true, false, false, path);
			base.q();
			eva.JF();
			F("path", path.m());
			G("parent_rev", ifRevision.m(), 2);
			eva.JL();
			G(permanentlyDelete ? "https://api.dropboxapi.com/2/files/permanently_delete" : "https://api.dropboxapi.com/2/files/delete_v2", 2, eva.L());
		}

		public void u(string resource)
		{
			TextBuffer path = new TextBuffer();
			NormalizePath("Resource", resource, true, true, true, true, false, path);
			Nxg info = new Nxg();
			GetResourceInfo(path.m(), info);
			// Metadata comes from the last listing when possible, which saves a get_metadata call.
			bool isFolder = info.tc() == 1;

			if (isFolder && !allowFolderDownloads) {
				throw new ComponentException(607,
					"The AllowFolderDownloads configuration setting must be enabled before attempting to download a folder resource.");
			}

			// A file with an export format is fetched through the export endpoint and cannot
			// resume.
			bool isExport = !isFolder && ((ComponentBase) this).X(info.L()) > 0;
			base.q();
			eva.JF();
			F("path", path.m());

			// Thumbnail options are added only when downloadType is 1. path is reused as scratch
			// space here, after its value has already been written.
			if (!isFolder && downloadType == 1) {
				GetThumbnailFormat(thumbnailFormat, path);
				F("format", path.m());
				GetThumbnailMode(thumbnailMode, path);
				F("mode", path.m());
				GetThumbnailSize(thumbnailSize, path);
				F("size", path.m());
			}

			eva.JL();
			this.vP("arg", eva.L());

			if (isFolder) {
				Download("https://content.dropboxapi.com/2/files/download_zip", false);
				return;
			}

			// When saving to a local file, the export format is appended as an extension unless
			// the name already ends with it. Example: "report" with format "xlsx" becomes
			// "report.xlsx".
			if (isExport && base.x.c() > 0 && eor == null) {
				TextBuffer extension = new TextBuffer();
				TextBuffer target = new TextBuffer();
				extension.p(".");
				extension.y(info.L());
				extension.H();
				target.p(base.x.m());
				target.H();

				if (!target.Rd(extension.m())) {
					base.x.w(".");
					base.x.w(info.L());
					this.OD(base.x);
				}
			}

			switch (downloadType) {
				case 0:
					Download(isExport ? "https://content.dropboxapi.com/2/files/export" :
						"https://content.dropboxapi.com/2/files/download", !isExport);
					break;
				case 1:
					Download("https://content.dropboxapi.com/2/files/get_thumbnail", false);
					break;
				case 2:
					Download("https://content.dropboxapi.com/2/files/get_preview", false);
					break;
			}
		}

		public void a(string folderResource)
		{
			TextBuffer path = new TextBuffer();
			NormalizePath("FolderResource", folderResource, true, true, true, false, true, path);
			ListItems(1, path.m(), "");
		}

		public void eO(string fromResource, string toPath)
		{
			TextBuffer from = new TextBuffer();
			TextBuffer to = new TextBuffer();
			NormalizePath("FromResource", fromResource, true, false, true, false, false, from);
			NormalizePath("ToResourcePath", toPath, true, true, renameIfExists, false, false, to);
			CopyOrMove(from.m(), to.m(), false);
		}

		/// <summary>
		/// Upload mode rule: a set IfRevision means "update" (a conditional write). Otherwise an
		/// overwrite is allowed only when renameIfExists is false and C is set. Anything else is
		/// "add". A plain id target is accepted only for update and overwrite.
		/// </summary>
		public string t(string fileResource)
		{
			TextBuffer mode = new TextBuffer();

			if (ifRevision.d() > 0) {
				mode.p("update");
			} else if (!renameIfExists && this.C) {
				mode.p("overwrite");
			} else {
				mode.p("add");
			}

			TextBuffer path = new TextBuffer();
			NormalizePath("NewFileResource", fileResource, true, true, !mode.Rq("add"), false, false, path);
			Upload(path.m(), mode.m());
			I("/json/id");
			return d();
		}

		/// <summary>
		/// For a session finish, the body is nested as
		/// {"cursor":{"session_id","offset"},"commit":{...}}. The second JL at the end closes
		/// "commit". The offset is the total size.
		/// </summary>
		private void BuildCommitArgs(string path, string mode, long size, TextBuffer result)
		{
			base.q();
			eva.JF();

			if (size > 0L && eop) {
				if (uploadSessionId.d() == 0) {
					throw new ComponentException(508, "UploadSessionId must be set before attempting to commit a resumable upload.");
				}

				eva.kO("cursor");
				eva.JF();
				F("session_id", uploadSessionId.m());
				w("offset", size);
				eva.JL();
				eva.kO("commit");
				eva.JF();
			}

			F("path", path);

			// The update mode must be an object {".tag":"update","update":rev}. The other modes
			// are a plain string.
			if (y(mode, "update") == 0) {
				eva.kO("mode");
				eva.JF();
				F(".tag", mode);
				F("update", ifRevision.m());
				eva.JL();
			} else {
				F("mode", mode);
			}

			L("autorename", renameIfExists);

			// client_modified is converted from DateFormat to the service's ISO form. If either
			// value is empty, it is passed through unchanged.
			G("client_modified", ConvertDate(clientModifiedTime.m(), dateFormat.m(), "yyyy-MM-ddTHH:mm:ssZ"),
				2);

			L("mute", muteFileUploads);
			eva.JL();

			if (size > 0L && eop) {
				eva.JL();
			}

			result.p(eva.L());
		}

		/// <summary>
		/// One trailing slash is dropped first. Empty, id-path, id and revision forms are checked
		/// before plain paths. A plain path gets a leading "/", so "docs" becomes "/docs". A path
		/// that still fails IsValidPath throws error 604.
		/// </summary>
		private void NormalizePath(string parameterName, string value, bool allowPath, bool allowIdPath, bool allowId,
			bool allowRevision, bool allowEmpty, TextBuffer result)
		{
			TextBuffer text = new TextBuffer();
			text.p(value);

			if (text.d() > 0 && text.qT(text.d() - 1) == '/') {
				text.a(0, text.d() - 1);
			}

			bool accepted = (allowEmpty && text.d() == 0) ||
							(allowIdPath && IsIdPath(text.m())) ||
							(allowId && IsId(text.m())) ||
							(allowRevision && IsRevision(text.m()));

			if (accepted) {
				result.p(text.m());
				return;
			}

			if (allowPath && text.d() > 0) {
				if (text.qT(0) != '/') {
					result.p("/");
				}

				result.y(text.m());

				if (IsValidPath(result.m())) {
					return;
				}

				result.G();
			}

			text.F("Invalid value \"%s\" provided for the '%s' parameter.", new object[] { value, parameterName });

			throw new ComponentException(604, text.m());
		}

		private void CopyOrMove(string fromPath, string toPath, bool copy)
		{
			base.q();
			eva.JF();
			F("from_path", fromPath);
			F("to_path", toPath);
			L("autorename", renameIfExists);

			// Copy sends the shared-folder flag, and move sends the ownership-transfer flag.
			L(copy ? "allow_shared_folder" : "allow_ownership_transfer", copy ? allowCopySharedFolders : allowOwnershipTransfers);

			eva.JL();

			G(copy ? "https://api.dropboxapi.com/2/files/copy_v2" : "https://api.dropboxapi.com/2/files/move_v2", 2,
				eva.L());
		}

		/// <summary>
		/// When eom is above 0, a Range header resumes from that byte. For example, eom 1048576
		/// sends "Range: bytes=1048576-". The caller's headers are always restored in the finally
		/// block.
		/// </summary>
		private void Download(string url, bool allowResume)
		{
			TextBuffer headers = new TextBuffer();
			TextBuffer savedHeaders = new TextBuffer();
			savedHeaders.p(this.xe());

			try {
				Jo(allowResume);

				if (eom > 0L) {
					headers.p(this.xe());

					// The added header must start on its own line.
					if (headers.d() > 0 && !headers.Rd("\r\n")) {
						headers.y("\r\n");
					}

					headers.y("Range: bytes=");
					headers.w(eom);
					headers.y("-\r\n");
					this.OY(headers.m());
				}

				// Downloads are sent without a Content-Type. MK honours this flag, and xl clears
				// it after the request.
				suppressContentType = true;
				Jd(allowResume);
				s(url, 2, "", false);
			}
			finally {
				this.OY(savedHeaders.m());
				Yb();
			}

			w(uploadData, allowResume);
		}

		private Nxg FindCachedResource(string resource)
		{
			if (((ComponentBase) this).X(resource) == 0) {
				return null;
			}

			for (int index = 0; index < resources.Count; index++) {
				Nxg item = (Nxg) resources[index];

				// A match on any of the three cached identifiers counts. The first match wins.
				if (y(resource, item.s()) == 0 || ((ComponentBase) this).X(resource, item.E()) == 0 || y(resource, item.V()) == 0) {
					return item;
				}
			}

			return null;
		}

		private void GetResourceInfo(string resource, Nxg info)
		{
			Nxg cached = FindCachedResource(resource);

			if (cached != null) {
				info.z(cached);
			} else {
				this.DM(resource, info);
			}
		}

		private string ConvertDate(string value, string fromFormat, string toFormat)
		{
			if (((ComponentBase) this).X(value) == 0 || ((ComponentBase) this).X(fromFormat) == 0 || ((ComponentBase) this).X(toFormat) == 0) {
				return value;
			}

			SfO date = new SfO(value, fromFormat);
			return date.b(toFormat);
		}

		private void GetRevisionsMode(int mode, TextBuffer result)
		{
			if (mode == 1) {
				result.p("path");
			} else if (mode == 2) {
				result.p("id");
			} else {
				throw new ComponentException(508, "Invalid list revisions mode.");
			}
		}

		private void GetFileStatus(int status, TextBuffer result)
		{
			if (status == 1) {
				result.p("deleted");
			} else {
				result.p("active");
			}
		}

		protected internal void DM(string path, Nxg info)
		{
			base.q();
			eva.JF();
			F("path", path);
			L("include_deleted", includeDeleted);
			eva.JL();
			G("https://api.dropboxapi.com/2/files/get_metadata", 2, eva.L());
			ParseMetadata("/json", info);
		}

		private void GetThumbnailFormat(int format, TextBuffer result)
		{
			if (format == 1) {
				result.p("png");
			} else {
				result.p("jpeg");
			}
		}

		private void GetThumbnailMode(int mode, TextBuffer result)
		{
			switch (mode) {
				case 1:
					result.p("bestfit");
					break;
				case 2:
					result.p("fitone_bestfit");
					break;
				default:
					result.p("strict");
					break;
			}
		}

		private void GetThumbnailSize(int size, TextBuffer result)
		{
			switch (size) {
				case 0:
					result.p("w32h32");
					break;
				case 2:
					result.p("w128h128");
					break;
				case 3:
					result.p("w256h256");
					break;
				case 4:
					result.p("w480h320");
					break;
				case 5:
					result.p("w640h480");
					break;
				case 6:
					result.p("w960h640");
					break;
				case 7:
					result.p("w1024h768");
					break;
				case 8:
					result.p("w2048h1536");
					break;
				default:
					result.p("w64h64");
					break;
			}
		}

		private bool IsValidPath(string path)
		{
			// Empty counts as valid so that the root folder can be listed. A path holding "id:" is
			// rejected so that ids go through the id checks.
			int length = ((ComponentBase) this).X(path);

			return length == 0 ||
				   length > 1 && L("/", path, 1) == 0 &&
				   !path.Contains("id:");
		}

		private bool IsIdPath(string path)
		{
			// Needs "id:" plus a '/' after the id, as in "id:abc/x". If IndexOf returns -1, the
			// check fails.
			return ((ComponentBase) this).X(path) > 6 && L("id:", path, 3) == 0 &&
				   !(path.IndexOf('/', 4) < 4);
		}

		private bool IsId(string path)
		{
			// A bare id: the "id:" prefix with at least one character after it and no '/'.
			return ((ComponentBase) this).X(path) > 3 && L("id:", path, 3) == 0 && path.IndexOf('/') == -1;
		}

		private bool IsRevision(string value)
		{
			return ((ComponentBase) this).X(value) > 4 && L("rev:", value, 4) == 0;
		}

		/// <summary>
		/// Modes: 0 lists changes, 1 lists a folder, 2 lists revisions, 3 searches. A stored cursor
		/// switches the call to the matching /continue endpoint, and only the cursor is sent.
		/// </summary>
		private void ListItems(int mode, string path, string query)
		{
			TextBuffer url = new TextBuffer();
			TextBuffer option = new TextBuffer();
			bool continuing = false;
			base.q();
			eva.JF();

			switch (mode) {
				case 0:
				case 1:
					TextBuffer marker = new TextBuffer();

					if (mode == 1) {
						continuing = listResourcesMarker.d() > 0;
						marker.Rz(listResourcesMarker);
					} else {
						continuing = changesMarker.d() > 0;
						// Mode 0 continues from changesMarker if one is set. Otherwise it starts
						// from changesCursor, which is still sent as a /continue cursor.
						marker.Rz(continuing ? changesMarker : changesCursor);
					}

					url.p("https://api.dropboxapi.com/2/files/list_folder");

					if (marker.d() > 0) {
						url.y("/continue");
						F("cursor", marker.m());
					} else {
						F("path", path);
						L("recursive", recurseSubfolders);
						L("include_deleted", includeDeleted);
						L("include_mounted_folders", includeMounted);

						if (maxResults > 0) {
							a("limit", maxResults);
						}
					}

					break;
				case 2:
					// When the mode is 0 (auto), a bare id is listed by "id" and anything else by
					// "path".
					int revisionsMode = listRevisionsMode != 0 ? listRevisionsMode : IsId(path) ? 2 : 1;

					url.p(
						"https://api.dropboxapi.com/2/files/list_revisions");

					GetRevisionsMode(revisionsMode, option);
					F("path", path);
					F("mode", option.m());

					if (maxRevisionResults > 0) {
						a("limit", maxRevisionResults);
					}

					break;
				case 3:
					if (searchMarker.d() > 0) {
						continuing = true;

						url.p(
							"https://api.dropboxapi.com/2/files/search/continue_v2");

						F("cursor", searchMarker.m());
					} else {
						TextList values = new TextList();

						url.p(
							"https://api.dropboxapi.com/2/files/search_v2");

						F("query", query);

						eva.kO("options");

						eva.JF();

						G("path", path, 2);

						GetFileStatus(searchFileStatus, option);
						F("file_status", option.m());
						L("filename_only", searchFilenameOnly);
						q(searchFileCategories.m(), ",", values);
						E("file_categories", values, 2);
						q(searchFileExtensions.m(), ",", values);
						E("file_extensions", values, 2);

						if (maxSearchResults > 0) {
							a("max_results", maxSearchResults);
						}

						eva.JL();
					}

					break;
			}

			eva.JL();
			G(url.m(), 2, eva.L());

			// Cached resources build up across pages only when D is set and a continuation of the
			// same mode is running. Any other call starts a fresh list.
			if (!(base.D && lastListMode == mode && continuing)) {
				resources.Clear();
			}

			ParseEntries();

			if (mode != 2) {
				bool hasMore = V("/json/has_more") && E();

				switch (mode) {
					case 0:
						// A changes page with more results stores the cursor as changesMarker. The
						// last page moves it to changesCursor, ready for a later poll.
						H(hasMore && V("/json/cursor") ? d() : "");
						q(!hasMore && V("/json/cursor") ? d() : "");
						break;
					case 1:
						k(hasMore && V("/json/cursor") ? d() : "");
						break;
					case 3:
						X(hasMore && V("/json/cursor") ? d() : "");
						break;
				}
			}

			lastListMode = mode;
		}

		private void ParseEntries()
		{
			TextBuffer entryPath = new TextBuffer();
			// The response-level is_deleted flag marks every entry in the page as deleted.
			bool deleted = V("/json/is_deleted") && E();
			bool isSearch = V("/json/matches");

			if (!isSearch) {
				I("/json/entries");
			}

			int count = this.j();

			// Entry indexes are 1-based. Search results keep their metadata one level deeper,
			// under matches/[n]/metadata/metadata.
			for (int index = 1; index <= count; index++) {
				Nxg entry = new Nxg();

				entryPath.F(isSearch ? "/json/matches/[%d]/metadata/metadata" : "/json/entries/[%d]", new object[] { index });
				ParseMetadata(entryPath.m(), entry);

				if (deleted) {
					entry.a(true);
				}

				resources.Add(entry);

				J(entry.s(), entry.q(), entry.E(), entry.tc(), entry.d(), entry.z(), entry.t(), entry.V(),
					entry.b(), entry.m());
			}
		}

		private void ParseMetadata(string path, Nxg entry)
		{
			TextBuffer text = new TextBuffer();
			bool isFile = true;

			if (s(path, "/.tag")) {
				text.p(d());
				entry.a(text.Rq("deleted"));
				isFile = !text.Rq("folder");
			}

			entry.y(isFile ? 0 : 1);

			if (s(path, "/name")) {
				entry.s(d());
			}

			if (s(path, "/path_lower")) {
				entry.d(d());
			}

			// Deleted entries carry only their name and path, so parsing stops here.
			if (entry.m()) {
				return;
			}

			if (s(path, "/id")) {
				entry.b(d());
			}

			entry.F(0);

			// Sharing codes: 2 traverse-only and 3 no-access (folders only), 1 read-only, 0 none.
			// The first matching flag wins.
			if (s(path, "/sharing_info")) {
				if (!isFile && s(path, "/sharing_info/traverse_only") && E()) {
					entry.F(2);
				} else if (!isFile && s(path, "/sharing_info/no_access") && E()) {
					entry.F(3);
				} else if (s(path, "/sharing_info/read_only") && E()) {
					entry.F(1);
				}

				if (!isFile && s(path, "/sharing_info/shared_folder_id")) {
					entry.E(d());
				}

				if (s(path, "/sharing_info/parent_shared_folder_id")) {
					entry.o(d());
				}
			}

			if (!isFile) {
				return;
			}

			if (s(path, "/client_modified")) {
				entry.L(ConvertDate(d(), "yyyy-MM-ddTHH:mm:ssZ", dateFormat.m()));
			}

			if (s(path, "/export_info/export_as")) {
				entry.w(d());
			}

			if (s(path, "/content_hash")) {
				entry.V(d());
			}

			if (s(path, "/server_modified")) {
				entry.t(ConvertDate(d(), "yyyy-MM-ddTHH:mm:ssZ", dateFormat.m()));
			}

			if (s(path, "/rev")) {
				// The service's rev is stored as "rev:" plus its value, so it can be fed back to
				// IfRevision. An empty rev leaves just the 4-character prefix and is skipped.
				text.p("rev:");
				text.y(d());

				if (text.d() > 4) {
					entry.X(text.m());
				}
			}

			if (s(path, "/size")) {
				entry.p(this.p());
			}
		}

		private void ResolveIdPath(TextBuffer path)
		{
			if (!IsIdPath(path.m())) {
				return;
			}

			TextBuffer idPart = new TextBuffer();
			Nxg info = new Nxg();
			idPart.p(path.m());
			idPart.a(0, idPart.Rp('/'));
			this.DM(idPart.m(), info);
			path.k(idPart.m(), info.E());
		}

		private void Upload(string path, string mode)
		{
			// Resuming (eop with eom above 0) needs the session id from the earlier start call.
			if (eop && eom > 0L && uploadSessionId.d() == 0) {
				throw new ComponentException(609,
					"UploadSessionId must be set before attempting to resume an upload.");
			}

			YX();
			TextBuffer tempFile = new TextBuffer();
			bool usedTempFile = false;
			long size = Jt(uploadData);

			// Data is first copied to a temporary file, whose size replaces the first estimate.
			// The file is deleted in the finally block.
			if ((size > 0L || eos != null) && Yw()) {
				JV(tempFile);
				E(tempFile.m(), true, uploadData, eos);
				usedTempFile = true;
				size = Jb(tempFile.m());
			}

			TextBuffer savedContentType = new TextBuffer();
			TextBuffer savedHeaders = new TextBuffer();
			int savedChunkSetting = yX();

			try {
				savedContentType.p(this.xC());
				savedHeaders.p(this.xe());
				YG();
				this.Oh("application/octet-stream");

				// eov keeps MK from calling YG between chunk requests. It is reset in the finally
				// block.
				eov = true;

				TextBuffer args = new TextBuffer();

				// A sized upload with eop set goes through sessions: eU starts or appends each
				// chunk, then finish commits the file. The session id is then cleared.
				if (size > 0L && eop) {
					FQ(0);
					u(size, uploadData, tempFile.m());
					BuildCommitArgs(path, mode, size, args);
					this.vP("arg", args.m());

					G("https://content.dropboxapi.com/2/files/upload_session/finish", 2, "");

					uploadSessionId.G();
				} else {
					BuildCommitArgs(path, mode, size, args);
					this.vP("arg", args.m());
					SendUpload(size, tempFile.m());
				}
			}
			finally {
				if (usedTempFile) {
					Jw(tempFile.m());
				}

				this.Oh(savedContentType.m());
				this.OY(savedHeaders.m());
				FQ(savedChunkSetting);

				eov = false;
				this.xl();
			}
		}

		private void SendUpload(long size, string tempFile)
		{
			try {
				Jp(size);

				if (JX(tempFile)) {
					this.MK("https://content.dropboxapi.com/2/files/upload", 2, uploadData.u(), uploadData.c(), true);
				} else {
					G("https://content.dropboxapi.com/2/files/upload", 2, "");
				}
			}
			finally {
				Yn();
			}
		}

		/// <summary>
		/// Runs once per chunk. The first call starts a session and records its id. Later calls
		/// append at offset eom. eom then advances by the chunk length: for example, 4 MB chunks
		/// give offsets 0, 4194304 and so on.
		/// </summary>
		protected internal override void eU(hZQ chunk, long offset)
		{
			bool starting = uploadSessionId.d() == 0;

			if (!starting) {
				TextBuffer args = new TextBuffer();

				args.F("{\"cursor\":{\"session_id\":\"%s\",\"offset\":%lld}}",
					new object[] { uploadSessionId.m(), eom });
				this.vP("arg", args.m());
			}

			this.MK(starting
					? "https://content.dropboxapi.com/2/files/upload_session/start"
					: "https://content.dropboxapi.com/2/files/upload_session/append_v2", 2, chunk.u(), chunk.c(),
				starting);

			if (starting) {
				if (!V("/json/session_id")) {
					throw new ComponentException(600, "Failed to create upload session.");
				}

				uploadSessionId.p(d());
			}

			eom += chunk.c();
		}

		private void BuildUrl(string url, TextBuffer result)
		{
			result.p(url);
			result.E();

			if (skipParameters) {
				return;
			}

			for (int index = 0; index < extraParameters.Count; index++) {
				NOM parameter = (NOM) extraParameters[index];
				this.vP(parameter.y(), parameter.V());
			}

			// Query parameters already in the URL are moved into the parameter list and rebuilt
			// below. A pair with an empty name ("=x") is dropped. A pair with no '=', or with
			// nothing after it, gets an empty value.
			int queryStart = result.Rp('?');

			if (queryStart > -1) {
				TextList pairs = new TextList();
				q(result.qf(queryStart + 1), "&", pairs);
				result.a(0, queryStart);
				TextBuffer name = new TextBuffer();
				TextBuffer value = new TextBuffer();

				for (int index = 0; index < pairs.w(); index++) {
					name.p(pairs.w(index));
					int separator = name.Rp('=');

					if (separator >= 0 && separator < name.d() - 1) {
						if (separator <= 0) {
							continue;
						}

						value.p(name.qf(separator + 1));
						name.a(0, separator);
					} else {
						value.G();
					}

					this.vP(name.m(), value.m());
				}
			}

			for (int index = 0; index < eou.Count; index++) {
				NOM parameter = (NOM) eou[index];
				result.V(index > 0 ? '&' : '?');
				result.qk(parameter.y());
				result.V('=');
				result.qk(parameter.V());
			}
		}

		protected internal override void MK(string url, int method, byte[] data, int length, bool parseResponse)
		{
			// A negative length means the whole buffer.
			if (length < 0) {
				length = data.Length;
			}

			// A token is fetched from OAuth only when no Authorization was set explicitly and
			// suppression is off. It is refreshed first if the helper requests that.
			if (oauth.r() && !suppressAuthorization && authorization.d() == 0) {
				if (oauth.L()) {
					oauth.j(false);
				}

				base.OP(oauth.c());
			}

			TextBuffer requestUrl = new TextBuffer();
			TextBuffer savedAuthorization = new TextBuffer();
			TextBuffer savedContentType = new TextBuffer();

			try {
				if (suppressAuthorization) {
					savedAuthorization.p(base.xf());
					base.OP("");
				}

				if (suppressContentType) {
					savedContentType.p(this.xC());
					this.Oh("");
				}

				BuildUrl(url, requestUrl);
				Jp(requestUrl.m());
				o(data, 0, length);
				I(method, parseResponse);
			}
			finally {
				if (savedAuthorization.d() > 0) {
					base.OP(savedAuthorization.m());
				}

				if (savedContentType.d() > 0) {
					this.Oh(savedContentType.m());
				}

				// Outside a chunked upload, YG runs after every request. xl then resets the
				// per-request suppress flags.
				if (!eov) {
					YG();
				}

				YE();
				this.xl();
			}
		}

		protected internal override void xl()
		{
			suppressAuthorization = false;
			suppressContentType = false;
			skipParameters = false;
			base.xl();
		}

		/// <summary>
		/// Builds "Server Error [tag]: message" from the user_message, or else from the
		/// error_summary. Token errors raise 603 and everything else raises 600, so callers can
		/// tell when to sign in again.
		/// </summary>
		protected internal override void Ol(TextBuffer response)
		{
			TextBuffer message = new TextBuffer();
			base.y();

			try {
				evb.k(response.m());
				evb.z();
				evb.s("/json/error/.tag");

				message.F("Server Error [%s]", new object[] { d() });

				if (V("/json/user_message")) {
					message.G(": %s", new object[] { d() });
				} else if (V("/json/error_summary")) {
					message.G(": %s", new object[] { d() });
					message.qR('.');
				}
			}
			catch (System.Exception) {
				message.p("Unable to parse the response error from the received data.");
			}

			if (message.qy("invalid_access_token") || message.qy("expired_access_token")) {
				throw new ComponentException(603, message.m());
			}

			throw new ComponentException(600, message.m());
		}

		public override void NC(int first, int second, bool[] flags)
		{
			if (listener != null) {
				listener.NC(first, second, flags);
			}
		}

		public void J(string name, string path, string id, int type, string pathLower, long size, int sharing, string contentHash,
			string fileId, bool deleted)
		{
			if (listener != null) {
				listener.J(name, path, id, type, pathLower, size, sharing, contentHash, fileId, deleted);
			}
		}

		public void D(string first, string second, string third, string fourth, int fifth, int sixth, string seventh)
		{
			if (listener != null) {
				listener.D(first, second, third, fourth, fifth, sixth, seventh);
			}
		}
	}
}
