using System;
using System.Text;
using rxo240o;

namespace rxo240o
{
	internal class GoogleDriveClient : NRC, NAN, iPg, i
	{
		private bool includeFolderProperties;
		private bool includeItemsFromAllDrives;
		private int listResourcesMode;
		private int listResourcesScope;
		private int maxPermissionResults;
		private int maxResults;
		private int maxSharedDriveResults;
		private bool searchIncomplete;
		private bool transferOwnership;
		private bool useDomainAdminAccess;
		private Nxv oauth;
		private bool absoluteRequestUrl;
		private bool probingExport;
		private SfU alternateResources = new SfU();
		private SfU queryParams = new SfU();
		private SfU resources = new SfU();
		private TextBuffer authorization = new TextBuffer();
		private TextBuffer alternatePageToken = new TextBuffer();
		private TextBuffer docsExportFormat = new TextBuffer();
		private TextBuffer drawingsExportFormat = new TextBuffer();
		private TextBuffer sheetsExportFormat = new TextBuffer();
		private TextBuffer slidesExportFormat = new TextBuffer();
		private hZQ dataBuffer = new hZQ();
		private TextBuffer resourcePageToken = new TextBuffer();
		private TextBuffer uploadSessionUrl = new TextBuffer();
		private TextBuffer sharedDriveId = new TextBuffer();
		private TextBuffer requestedFields = new TextBuffer();
		private TextBuffer clientCreatedTime = new TextBuffer();
		private TextBuffer clientModifiedTime = new TextBuffer();
		private TextBuffer revisionId = new TextBuffer();
		private NAN listener = null;
		private TextBuffer hostUrl = new TextBuffer();

		public GoogleDriveClient(object owner, object config) : base(owner, config)
		{
			if (owner is NAN)
			{
				listener = (NAN)owner;
			}
			this.oauth = new Nxv(null, config, this);
			this.oauth.j("https://accounts.google.com/o/oauth2/auth", "https://accounts.google.com/o/oauth2/token", "https://www.googleapis.com/auth/drive");
			this.ResetState();
		}

		private void ResetState()
		{
			this.absoluteRequestUrl = false;
			this.includeFolderProperties = false;
			this.includeItemsFromAllDrives = true;
			listResourcesMode = 0;
			listResourcesScope = 0;
			maxPermissionResults = -1;
			maxResults = -1;
			maxSharedDriveResults = -1;
			searchIncomplete = false;
			probingExport = false;
			transferOwnership = false;
			this.useDomainAdminAccess = false;
			this.Oh("application/json");
			alternateResources.Clear();
			alternatePageToken.G();
			docsExportFormat.p("docx");
			this.drawingsExportFormat.p("png");
			sheetsExportFormat.p("xlsx");
			slidesExportFormat.p("pptx");
			this.hostUrl.p("https://www.googleapis.com");
			queryParams.Clear();
			resources.Clear();
			dataBuffer.k();
			resourcePageToken.G();
			requestedFields.p("default");
			uploadSessionUrl.G();
			sharedDriveId.G();
			clientCreatedTime.G();
			clientModifiedTime.G();
			revisionId.G();
			this.authorization.G();
			this.oauth.j("https://accounts.google.com/o/oauth2/auth", "https://accounts.google.com/o/oauth2/token", "https://www.googleapis.com/auth/drive");
		}

		public override void OP(string value)
		{
			this.authorization.p(value);
			base.OP(value);
		}

		public override string xf()
		{
			return this.authorization.m();
		}

		public void G(string pageToken)
		{
			alternatePageToken.p(pageToken);
		}

		public int p()
		{
			return listResourcesMode;
		}

		public void I(int value)
		{
			if (value < 0 || value > 2)
			{
				throw new ComponentException(202, "ListResourcesMode must be set to 0, 1, or 2.");
			}
			listResourcesMode = value;
		}

		public int s()
		{
			return listResourcesScope;
		}

		public void F(int value)
		{
			if (value < 0 || value > 3)
			{
				throw new ComponentException(202, "ListResourcesScope must be set to 0, 1, 2, or 3.");
			}
			listResourcesScope = value;
		}

		public int d()
		{
			return maxPermissionResults;
		}

		public void u(int value)
		{
			if ((value != -1 && value < 1) || value > 100)
			{
				throw new ComponentException(202, "Valid values for MaxPermissionResults are -1 or 1-100 (inclusive).");
			}
			maxPermissionResults = value;
		}

		public int k()
		{
			return maxResults;
		}

		public void c(int value)
		{
			if ((value != -1 && value < 1) || value > 1000)
			{
				throw new ComponentException(202, "Valid values for MaxResults are -1 or 1-1000 (inclusive).");
			}
			maxResults = value;
		}

		public int q()
		{
			return maxSharedDriveResults;
		}

		public void s(int value)
		{
			if ((value != -1 && value < 1) || value > 100)
			{
				throw new ComponentException(202, "Valid values for MaxSharedDriveResults are -1 or 1-100 (inclusive).");
			}
			maxSharedDriveResults = value;
		}

		public SfU E()
		{
			return queryParams;
		}

		public string u()
		{
			return resourcePageToken.m();
		}

		public void d(string pageToken)
		{
			resourcePageToken.p(pageToken);
		}

		public SfU y()
		{
			return resources;
		}

		public string X()
		{
			return sharedDriveId.m();
		}

		public void t(string driveId)
		{
			sharedDriveId.p(driveId);
		}

		public override void AJ()
		{
			base.AJ();
			this.ResetState();
		}

		protected internal override string Ax(hBR setting)
		{
			int index;
			if (setting.E("ClientCreatedTime"))
			{
				if (setting.p())
				{
					return clientCreatedTime.m();
				}
				clientCreatedTime.p(setting.H());
			}
			else if (setting.E("ClientModifiedTime"))
			{
				if (setting.p())
				{
					return clientModifiedTime.m();
				}
				clientModifiedTime.p(setting.H());
			}
			else if (setting.E("DocsExportFormat"))
			{
				if (setting.p())
				{
					return docsExportFormat.m();
				}
				docsExportFormat.p(setting.H());
			}
			else if (setting.E("DrawingsExportFormat"))
			{
				if (setting.p())
				{
					return this.drawingsExportFormat.m();
				}
				this.drawingsExportFormat.p(setting.H());
			}
			else if (setting.E("HostName") || setting.E("URL"))
			{
				if (setting.p())
				{
					return this.hostUrl.m();
				}
				this.hostUrl.p(setting.H());
			}
			else if (setting.E("IconLink") && setting.p())
			{
				index = setting.w();
				if (index < 0 || index >= resources.Count)
				{
					throw new ComponentException(605, "Invalid index.");
				}
				return ((NxR)resources[index]).b();
			}
			else if (setting.E("IncludeFolderProperties"))
			{
				if (setting.p())
				{
					return this.includeFolderProperties ? "True" : "False";
				}
				this.includeFolderProperties = setting.I();
			}
			else if (setting.E("IncludeItemsFromAllDrives"))
			{
				if (setting.p())
				{
					return this.includeItemsFromAllDrives ? "True" : "False";
				}
				this.includeItemsFromAllDrives = setting.I();
			}
			else if (setting.E("ListResourcesMode"))
			{
				if (setting.p())
				{
					return this.p().ToString();
				}
				I(setting.n());
			}
			else if (setting.E("ListResourcesScope"))
			{
				if (setting.p())
				{
					return this.s().ToString();
				}
				F(setting.n());
			}
			else if (setting.E("MaxPermissionResults"))
			{
				if (setting.p())
				{
					return d().ToString();
				}
				u(setting.n());
			}
			else if (setting.E("MaxResults"))
			{
				if (setting.p())
				{
					return k().ToString();
				}
				c(setting.n());
			}
			else if (setting.E("MaxSharedDriveResults"))
			{
				if (setting.p())
				{
					return q().ToString();
				}
				s(setting.n());
			}
			else if (setting.E("NormalizedFileName") && setting.p())
			{
				index = setting.w();
				if (index < 0 || index >= resources.Count)
				{
					throw new ComponentException(605, "Invalid index.");
				}
				TextBuffer fileName = new TextBuffer();
				GetNormalizedFileName((NxR)resources[index], fileName);
				return fileName.m();
			}
			else if (setting.E("ResourceKey") && setting.p())
			{
				index = setting.w();
				if (index < 0 || index >= resources.Count)
				{
					throw new ComponentException(605, "Invalid index.");
				}
				return ((NxR)resources[index]).E();
			}
			else if (setting.E("SearchIncomplete") && setting.p())
			{
				return searchIncomplete.ToString();
			}
			else if (setting.E("SharedDriveId"))
			{
				if (setting.p())
				{
					return X();
				}
				this.t(setting.H());
			}
			else if (setting.E("SheetsExportFormat"))
			{
				if (setting.p())
				{
					return sheetsExportFormat.m();
				}
				sheetsExportFormat.p(setting.H());
			}
			else if (setting.E("SlidesExportFormat"))
			{
				if (setting.p())
				{
					return slidesExportFormat.m();
				}
				slidesExportFormat.p(setting.H());
			}
			else if (setting.E("TransferOwnership"))
			{
				if (setting.p())
				{
					return transferOwnership ? "True" : "False";
				}
				transferOwnership = setting.I();
			}
			else if (setting.E("UseDomainAdminAccess"))
			{
				if (setting.p())
				{
					return this.useDomainAdminAccess ? "True" : "False";
				}
				this.useDomainAdminAccess = setting.I();
			}
			else if (setting.E("IncludeAllFields"))
			{
				if (setting.p())
				{
					return requestedFields.Rq("*") ? "True" : "False";
				}
				if (setting.I())
				{
					requestedFields.p("*");
				}
				else
				{
					requestedFields.p("default");
				}
			}
			else if (setting.E("RequestedFields"))
			{
				if (setting.p())
				{
					return requestedFields.m();
				}
				requestedFields.p(setting.H());
			}
			else if (setting.E("RevisionId"))
			{
				if (setting.p())
				{
					return revisionId.m();
				}
				revisionId.p(setting.H());
			}
			else if (this.oauth != null && this.oauth.H(setting))
			{
				return this.oauth.F(setting);
			}
			else if (setting.E("LogLevel"))
			{
				if (!setting.p())
				{
					this.oauth.F(setting);
				}
				return base.Ax(setting);
			}
			else
			{
				return base.Ax(setting);
			}
			return "";
		}

		public void E(string name, string value)
		{
			q(queryParams, name, value, false);
		}

		public string y(string resourceId, string newName, string parentIds)
		{
			y(resourceId, "Must specify a resource Id when calling this method.", true);
			vH(newName, "Must specify a new name when calling this method.");
			TextBuffer url = new TextBuffer();
			TextList parents = new TextList();
			url.p("/drive/v3/files");
			url.V('/');
			url.qk(resourceId);
			url.y("/copy");
			q(parentIds, ",", parents);
			this.vP("supportsAllDrives", "true");
			base.q();
			eva.JF();
			F("name", newName);
			E("parents", parents, 2);
			G("modifiedTime", clientModifiedTime.m(), 2);
			eva.JL();
			G(url.m(), 2, eva.L());
			I("/json/id");
			return base.d();
		}

		public string s(string name, string parentIds)
		{
			vH(name, "Must specify a name when calling this method.");
			TextList parents = new TextList();
			q(parentIds, ",", parents);
			this.vP("supportsAllDrives", "true");
			base.q();
			eva.JF();
			F("kind", "drive#file");
			F("name", name);
			F("mimeType", "application/vnd.google-apps.folder");
			E("parents", parents, 2);
			G("createdTime", clientCreatedTime.m(), 2);
			G("modifiedTime", clientModifiedTime.m(), 2);
			if (this.includeFolderProperties && resources.Count > 0)
			{
				NxR source = (NxR)resources[0];
				G("createdTime", clientCreatedTime.d() > 0 ? "" : source.a(), 2);
				G("description", source.w(), 2);
				G("modifiedTime", clientModifiedTime.d() > 0 ? "" : source.o(), 2);
				G("starred", source.y() ? "true" : "", 4);
			}
			eva.JL();
			G("/drive/v3/files", 2, eva.L());
			I("/json/id");
			return base.d();
		}

		public void n(string resourceId)
		{
			y(resourceId, "Must specify a resource Id when calling this method.", true);
			TextBuffer url = new TextBuffer();
			url.p("/drive/v3/files");
			url.V('/');
			url.qk(resourceId);
			this.vP("supportsAllDrives", "true");
			if (revisionId.d() > 0)
			{
				url.y("/revisions/");
				url.qk(revisionId.m());
			}
			G(url.m(), 6, "");
		}

		public void q(string resourceId, string exportMimeType)
		{
			y(resourceId, "Must specify a resource Id when calling this method.", true);
			NxR metadata = new NxR();
			FetchFileMetadata(resourceId, "mimeType,size", metadata);
			if (metadata.JL() == 1)
			{
				throw new ComponentException(607, "The specified resource is a folder and cannot be downloaded.");
			}
			TextBuffer mimeType = new TextBuffer();
			TextBuffer extension = new TextBuffer();
			mimeType.p(exportMimeType);
			if (mimeType.d() == 0)
			{
				mimeType.p(metadata.s());
				ResolveExportFormat(mimeType, extension);
			}
			if (mimeType.d() > 0)
			{
				if (base.x.c() > 0 && extension.d() > 0)
				{
					TextBuffer localPath = new TextBuffer();
					TextBuffer suffix = new TextBuffer();
					localPath.p(base.x.m());
					suffix.Rz(extension);
					localPath.H();
					suffix.H();
					if (!localPath.Rd(suffix.m()))
					{
						base.x.w(extension.m());
						this.OD(base.x);
					}
				}
				ExportFile(resourceId, mimeType.m());
			}
			else
			{
				DownloadFileContent(resourceId, metadata.p());
			}
		}

		public void a()
		{
			ListResources(false);
		}

		public void V(string resourceId)
		{
			y(resourceId, "Must specify a resource Id when calling this method.", true);
			NxR resource = JG(resourceId);
			if (resource == null)
			{
				TextBuffer message = new TextBuffer();
				message.p("Could not find an item in the Resource");
				message.y("s collection property");
				message.y(" with the specified resource Id.");
				throw new ComponentException(604, message.m());
			}
			UploadFile("", "", resource, true);
		}

		public string j(string fileName, string mimeType)
		{
			vH(fileName, "Must specify a file name to use as the new resource name when calling this method.");
			NxR source = resources.Count > 0 ? (NxR)resources[0] : null;
			UploadFile(fileName, mimeType, source, false);
			I("/json/id");
			if (source != null)
			{
				source.y(base.d());
			}
			return base.d();
		}

		private void SetFieldsParameter(string defaultFields)
		{
			if (requestedFields.Rq("default"))
			{
				this.vP("fields", defaultFields);
			}
			else
			{
				this.vK("fields", requestedFields.m());
			}
		}

		private void WriteFileMetadata(string name, string mimeType, NxR source, bool isUpdate)
		{
			base.q();
			eva.JF();
			F("kind", "drive#file");
			F("name", name);
			G("mimeType", mimeType, 2);
			if (source != null)
			{
				if (source.JL() != 1)
				{
					L("copyRequiresWriterPermission", source.L());
				}
				G("description", source.w(), 2);
				G("modifiedTime", clientModifiedTime.d() > 0 ? "" : source.o(), 2);
				L("starred", source.y());
				if (!isUpdate)
				{
					TextList parents = new TextList();
					G("createdTime", clientCreatedTime.d() > 0 ? "" : source.a(), 2);
					q(source.X(), ",", parents);
					E("parents", parents, 2);
				}
				else
				{
					L("trashed", source.JF());
				}
			}
			if (!isUpdate)
			{
				G("createdTime", clientCreatedTime.m(), 2);
			}
			G("modifiedTime", clientModifiedTime.m(), 2);
			eva.JL();
		}

		private void DownloadFileContent(string resourceId, long size)
		{
			TextBuffer url = new TextBuffer();
			TextBuffer headers = new TextBuffer();
			TextBuffer savedHeaders = new TextBuffer();
			savedHeaders.p(this.xe());
			try
			{
				url.p("/drive/v3/files");
				url.V('/');
				url.qk(resourceId);
				this.vP("alt", "media");
				this.vP("supportsAllDrives", "true");
				Jo(true);
				if (revisionId.d() > 0)
				{
					url.y("/revisions/");
					url.qk(revisionId.m());
				}
				if (eom > 0L)
				{
					headers.p(this.xe());
					if (headers.d() > 0 && !headers.Rd("\r\n"))
					{
						headers.y("\r\n");
					}
					headers.y("Range: bytes=");
					headers.w(eom);
					headers.y("-\r\n");
					this.OY(headers.m());
				}
				X(true, size);
				s(url.m(), 1, "", false);
			}
			finally
			{
				this.OY(savedHeaders.m());
				Yb();
			}
			w(dataBuffer, true);
		}

		private void ExportFile(string resourceId, string mimeType)
		{
			YH();
			TextBuffer url = new TextBuffer();
			try
			{
				url.p("/drive/v3/files");
				url.V('/');
				url.qk(resourceId);
				url.y("/export");
				this.vP("mimeType", mimeType);
				this.vP("supportsAllDrives", "true");
				base.j("Range", "bytes=0-");
				base.j("Accept-Encoding", "identity");
				probingExport = true;
				s(url.m(), 3, "", false);
				probingExport = false;
				X(false, ((ComponentBase)this).E(Fg("Content-Length")));
				s(url.m(), 1, "", false);
			}
			finally
			{
				probingExport = false;
				Yb();
			}
			if (base.x.c() == 0 && eor == null)
			{
				FJ(dataBuffer);
			}
		}

		protected internal NxR JG(string resourceId)
		{
			for (int index = 0; index < resources.Count; index++)
			{
				NxR resource = (NxR)resources[index];
				if (y(resourceId, resource.t()) == 0)
				{
					return resource;
				}
			}
			return null;
		}

		private void GetCorpora(int scope, TextBuffer corpora)
		{
			switch (scope)
			{
				case 3:
				{
					corpora.p("allDrives");
					break;
				}
				case 2:
				{
					corpora.p("drive");
					break;
				}
				case 1:
				{
					corpora.p("domain");
					break;
				}
				default:
				{
					corpora.p("user");
					break;
				}
			}
		}

		private void GetNormalizedFileName(NxR resource, TextBuffer fileName)
		{
			TextBuffer mimeType = new TextBuffer();
			TextBuffer extension = new TextBuffer();
			fileName.p(resource.d());
			mimeType.p(resource.s());
			if (fileName.d() > 0 && mimeType.d() > 0)
			{
				ResolveExportFormat(mimeType, extension);
				if (mimeType.d() > 0 && extension.d() > 0)
				{
					TextBuffer lowerName = new TextBuffer();
					TextBuffer lowerExtension = new TextBuffer();
					lowerName.Rz(fileName);
					lowerExtension.Rz(extension);
					lowerName.H();
					lowerExtension.H();
					if (!lowerName.Rd(lowerExtension.m()))
					{
						fileName.y(extension.m());
					}
				}
			}
		}

		protected internal void q(string resourceId, string fields, NxR resource)
		{
			try
			{
				eov = true;
				YG();
				FetchFileMetadata(resourceId, fields, resource);
			}
			finally
			{
				eov = false;
			}
		}

		private void FetchFileMetadata(string resourceId, string fields, NxR resource)
		{
			TextBuffer url = new TextBuffer();
			url.p("/drive/v3/files");
			url.V('/');
			url.qk(resourceId);
			this.vK("fields", fields);
			if (revisionId.d() > 0)
			{
				url.y("/revisions/");
				url.qk(revisionId.m());
			}
			else
			{
				this.vP("supportsAllDrives", "true");
			}
			G(url.m(), 1, "");
			if (revisionId.d() > 0)
			{
				ReadRevision("/json", resource);
			}
			else
			{
				ReadFile("/json", resource);
			}
		}

		private void ListResources(bool alternate)
		{
			if (listResourcesScope == 2 && sharedDriveId.d() == 0)
			{
				throw new ComponentException(604, "SharedDrive must be set to a valid shared drive Id when ListResourcesScope is set to 2.");
			}
			TextBuffer corpora = new TextBuffer();
			this.vP("supportsAllDrives", "true");
			GetCorpora(listResourcesScope, corpora);
			this.vP("corpora", corpora.m());
			SetFieldsParameter("files(copyRequiresWriterPermission,createdTime,description,fullFileExtension,iconLink,id,md5Checksum,mimeType,modifiedTime,name,originalFilename,owners(displayName,emailAddress),parents,driveId,resourceKey,size,starred,trashed,viewedByMe,webViewLink),nextPageToken,incompleteSearch");
			this.vK("pageToken", alternate ? alternatePageToken.m() : resourcePageToken.m());
			n(maxResults != -1, "pageSize", maxResults);
			E(listResourcesScope >= 2 || this.includeItemsFromAllDrives, "includeItemsFromAllDrives", "true");
			E(listResourcesScope == 2, "driveId", sharedDriveId.m());
			if (listResourcesMode == 1)
			{
				q(eou, "q", "mimeType != 'application/vnd.google-apps.folder'", true);
			}
			else if (listResourcesMode == 2)
			{
				q(eou, "q", "mimeType = 'application/vnd.google-apps.folder'", true);
			}
			G("/drive/v3/files", 1, "");
			if (alternate && !(base.D && alternatePageToken.d() != 0))
			{
				alternateResources.Clear();
			}
			else if (!(base.D && resourcePageToken.d() != 0))
			{
				resources.Clear();
			}
			ReadResourceList(alternate);
			if (alternate)
			{
				G(base.V("/json/nextPageToken") ? base.d() : "");
			}
			else
			{
				d(base.V("/json/nextPageToken") ? base.d() : "");
			}
			searchIncomplete = base.V("/json/incompleteSearch") && base.E();
		}

		private void ReadRevision(string path, NxR resource)
		{
			resource.Ka(2);
			if (base.s(path, "/id"))
			{
				resource.y(base.d());
			}
			if (base.s(path, "/mimeType"))
			{
				resource.q(base.d());
			}
			if (base.s(path, "/modifiedTime"))
			{
				resource.c(base.d());
			}
			if (base.s(path, "/originalFilename"))
			{
				resource.Kb(base.d());
			}
			if (base.s(path, "/md5Checksum"))
			{
				resource.X(base.d());
			}
			if (base.s(path, "/size"))
			{
				resource.Ky(base.p());
			}
		}

		private void ReadResourceList(bool alternate)
		{
			TextBuffer path = new TextBuffer();
			path.p("/json/files");
			I(path.m());
			int count = base.j();
			for (int index = 0; index < count; index++)
			{
				NxR resource = new NxR();
				path.p("/json/files");
				path.y("/[");
				path.o(index + 1);
				path.V(']');
				ReadFile(path.m(), resource);
				if (alternate)
				{
					alternateResources.Add(resource);
				}
				else
				{
					resources.Add(resource);
				}
				this.i(resource.t(), resource.d(), resource.V(), resource.w(), resource.JL(), resource.z(), resource.a(), resource.o(), resource.p(), resource.JF());
			}
		}

		private void ReadFile(string path, NxR resource)
		{
			if (base.s(path, "/copyRequiresWriterPermission"))
			{
				resource.b(!base.E());
			}
			if (base.s(path, "/createdTime"))
			{
				resource.w(base.d());
			}
			if (base.s(path, "/description"))
			{
				resource.F(base.d());
			}
			if (base.s(path, "/fullFileExtension"))
			{
				resource.r(base.d());
			}
			if (base.s(path, "/iconLink"))
			{
				resource.V(base.d());
			}
			if (base.s(path, "/id"))
			{
				resource.y(base.d());
			}
			if (base.s(path, "/md5Checksum"))
			{
				resource.X(base.d());
			}
			if (base.s(path, "/mimeType"))
			{
				resource.q(base.d());
				resource.Ka(y(resource.s(), "application/vnd.google-apps.folder") != 0 ? 0 : 1);
			}
			if (base.s(path, "/modifiedTime"))
			{
				resource.c(base.d());
			}
			if (base.s(path, "/name"))
			{
				resource.a(base.d());
			}
			if (base.s(path, "/originalFilename"))
			{
				resource.Kb(base.d());
			}
			if (base.s(path, "/owners/[1]/displayName"))
			{
				resource.Kw(base.d());
			}
			if (base.s(path, "/owners/[1]/emailAddress"))
			{
				resource.KF(base.d());
			}
			if (base.s(path, "/parents"))
			{
				TextBuffer parentsPath = new TextBuffer();
				parentsPath.p(path);
				parentsPath.y("/parents");
				TextList parentIds = new TextList();
				int count = base.j();
				for (int index = 1; index <= count; index++)
				{
					b(parentsPath.m(), index);
					parentIds.p(base.d());
				}
				H(parentIds, ",", parentsPath);
				resource.Kr(parentsPath.m());
			}
			if (base.s(path, "/driveId"))
			{
				resource.Kq(base.d());
			}
			if (base.s(path, "/resourceKey"))
			{
				resource.KV(base.d());
			}
			if (base.s(path, "/size"))
			{
				resource.Ky(base.p());
			}
			if (base.s(path, "/starred"))
			{
				resource.KX(base.E());
			}
			if (base.s(path, "/trashed"))
			{
				resource.Kc(base.E());
			}
			if (base.s(path, "/viewedByMe"))
			{
				resource.Mb(base.E());
			}
			if (base.s(path, "/webViewLink"))
			{
				resource.Mw(base.d());
			}
		}

		private int ParseResumeOffset()
		{
			TextBuffer range = new TextBuffer();
			TextBuffer status = new TextBuffer();
			status.p(yt());
			if (status.Rw("308") > 0)
			{
				range.p(Fg("Range"));
				if (range.d() > 0)
				{
					int dash = range.Rw("-");
					if (dash > 0)
					{
						range.Ry(dash + 1);
						eom = range.a() + 1L;
						return 0;
					}
				}
			}
			return 600;
		}

		private void CreateUploadSession(long length, string mimeType, string resourceId)
		{
			TextBuffer url = new TextBuffer();
			TextBuffer headers = new TextBuffer();
			TextBuffer savedHeaders = new TextBuffer();
			savedHeaders.p(this.xe());
			headers.p(this.xe());
			if (headers.d() > 0 && !headers.Rd("\r\n"))
			{
				headers.y("\r\n");
			}
			if (eop)
			{
				headers.y("X-Upload-Content-Length");
				headers.y(": ");
				headers.w(length);
				headers.y("\r\n");
			}
			if (((ComponentBase)this).X(mimeType) != 0)
			{
				headers.y("X-Upload-Content-Type");
				headers.y(": ");
				headers.y(mimeType);
				headers.y("\r\n");
			}
			url.p("/upload/drive/v3/files");
			if (((ComponentBase)this).X(resourceId) > 0)
			{
				url.V('/');
				url.qk(resourceId);
			}
			this.vP("supportsAllDrives", "true");
			this.vP("uploadType", "resumable");
			this.OY(headers.m());
			try
			{
				s(url.m(), ((ComponentBase)this).X(resourceId) == 0 ? 2 : 7, eva.L(), false);
			}
			finally
			{
				this.OY(savedHeaders.m());
			}
			uploadSessionUrl.p(Fg("Location"));
			if (uploadSessionUrl.d() == 0)
			{
				throw new ComponentException(600, "Failed to create upload session.");
			}
		}

		private void UploadFile(string name, string mimeType, NxR source, bool isUpdate)
		{
			if (eop && eom > 0L && uploadSessionUrl.d() == 0)
			{
				throw new ComponentException(609, "ResumeURL must be set before attempting to resume an upload.");
			}
			YX();
			TextBuffer tempFile = new TextBuffer();
			bool usingTempFile = false;
			long length = Jt(dataBuffer);
			if ((length > 0L || eos != null) && Yw())
			{
				JV(tempFile);
				E(tempFile.m(), true, dataBuffer, eos);
				usingTempFile = true;
				length = Jb(tempFile.m());
			}
			TextBuffer savedContentType = new TextBuffer();
			TextBuffer savedHeaders = new TextBuffer();
			int savedMode = yX();
			try
			{
				savedContentType.p(this.xC());
				savedHeaders.p(this.xe());
				YG();
				eov = true;
				if (isUpdate)
				{
					WriteFileMetadata(source.d(), length > 0L ? source.s() : "", source, true);
				}
				else
				{
					WriteFileMetadata(name, mimeType, source, false);
				}
				if (length == 0L)
				{
					TextBuffer url = new TextBuffer();
					url.p("/drive/v3/files");
					if (isUpdate)
					{
						url.V('/');
						url.qk(source.t());
						if (revisionId.d() > 0)
						{
							url.y("/revisions/");
							url.qk(revisionId.m());
						}
					}
					else
					{
						Jp(0L);
					}
					this.vP("supportsAllDrives", "true");
					G(url.m(), isUpdate ? 7 : 2, eva.L());
				}
				else
				{
					if (!(eop && eom > 0L))
					{
						CreateUploadSession(length, mimeType, isUpdate ? source.t() : "");
					}
					this.Oh(mimeType);
					if (eop)
					{
						FQ(0);
						u(length, dataBuffer, tempFile.m());
					}
					else
					{
						UploadContent(length, tempFile.m());
					}
				}
			}
			finally
			{
				if (usingTempFile)
				{
					Jw(tempFile.m());
				}
				this.Oh(savedContentType.m());
				this.OY(savedHeaders.m());
				FQ(savedMode);
				eov = false;
				this.xl();
			}
		}

		private void ResolveExportFormat(TextBuffer mimeType, TextBuffer extension)
		{
			TextBuffer format = new TextBuffer();
			int comma;
			if (mimeType.Rq("application/vnd.google-apps.document"))
			{
				format.p(docsExportFormat.m());
				if (format.Rp('.') == 0)
				{
					format.Ry(1);
				}
				comma = format.Rp(',');
				if (comma != -1)
				{
					mimeType.p(format.qf(comma + 1));
					format.a(0, comma);
				}
				else if (((ComponentBase)this).X(format.m(), "docx") == 0)
				{
					mimeType.p("application/vnd.openxmlformats-officedocument.wordprocessingml.document");
				}
				else if (((ComponentBase)this).X(format.m(), "epub") == 0)
				{
					mimeType.p("application/epub+zip");
				}
				else if (((ComponentBase)this).X(format.m(), "htm") == 0 || ((ComponentBase)this).X(format.m(), "html") == 0)
				{
					mimeType.p("text/html");
				}
				else if (((ComponentBase)this).X(format.m(), "odt") == 0)
				{
					mimeType.p("application/vnd.oasis.opendocument.text");
				}
				else if (((ComponentBase)this).X(format.m(), "pdf") == 0)
				{
					mimeType.p("application/pdf");
				}
				else if (((ComponentBase)this).X(format.m(), "rtf") == 0)
				{
					mimeType.p("application/rtf");
				}
				else if (((ComponentBase)this).X(format.m(), "txt") == 0)
				{
					mimeType.p("text/plain");
				}
				else if (((ComponentBase)this).X(format.m(), "zip") == 0)
				{
					mimeType.p("application/zip");
				}
				else
				{
					throw new ComponentException(202, "Invalid value set for DocsExportFormat setting.");
				}
			}
			else if (mimeType.Rq("application/vnd.google-apps.drawing"))
			{
				format.p(this.drawingsExportFormat.m());
				if (format.Rp('.') == 0)
				{
					format.Ry(1);
				}
				comma = format.Rp(',');
				if (comma != -1)
				{
					mimeType.p(format.qf(comma + 1));
					format.a(0, comma);
				}
				else if (((ComponentBase)this).X(format.m(), "jpg") == 0 || ((ComponentBase)this).X(format.m(), "jpeg") == 0)
				{
					mimeType.p("image/jpeg");
				}
				else if (((ComponentBase)this).X(format.m(), "pdf") == 0)
				{
					mimeType.p("application/pdf");
				}
				else if (((ComponentBase)this).X(format.m(), "png") == 0)
				{
					mimeType.p("image/png");
				}
				else if (((ComponentBase)this).X(format.m(), "svg") == 0)
				{
					mimeType.p("");
				}
				else
				{
					throw new ComponentException(202, "Invalid value set for DrawingsExportFormat setting.");
				}
			}
			else if (mimeType.Rq("application/vnd.google-apps.form"))
			{
				mimeType.p("application/zip");
				format.p("zip");
			}
			else if (mimeType.Rq("application/vnd.google-apps.script"))
			{
				mimeType.p("application/vnd.google-apps.script+json");
				format.p("json");
			}
			else if (mimeType.Rq("application/vnd.google-apps.spreadsheet"))
			{
				format.p(sheetsExportFormat.m());
				if (format.Rp('.') == 0)
				{
					format.Ry(1);
				}
				comma = format.Rp(',');
				if (comma != -1)
				{
					mimeType.p(format.qf(comma + 1));
					format.a(0, comma);
				}
				else if (((ComponentBase)this).X(format.m(), "csv") == 0)
				{
					mimeType.p("text/csv");
				}
				else if (((ComponentBase)this).X(format.m(), "ods") == 0)
				{
					mimeType.p("application/vnd.oasis.opendocument.spreadsheet");
				}
				else if (((ComponentBase)this).X(format.m(), "pdf") == 0)
				{
					mimeType.p("application/pdf");
				}
				else if (((ComponentBase)this).X(format.m(), "tsv") == 0)
				{
					mimeType.p("text/tab-separated-values");
				}
				else if (((ComponentBase)this).X(format.m(), "xlsx") == 0)
				{
					mimeType.p("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
				}
				else if (((ComponentBase)this).X(format.m(), "zip") == 0)
				{
					mimeType.p("application/zip");
				}
				else
				{
					throw new ComponentException(202, "Invalid value set for SheetsExportFormat setting.");
				}
			}
			else if (mimeType.Rq("application/vnd.google-apps.presentation"))
			{
				format.p(slidesExportFormat.m());
				if (format.Rp('.') == 0)
				{
					format.Ry(1);
				}
				comma = format.Rp(',');
				if (comma != -1)
				{
					mimeType.p(format.qf(comma + 1));
					format.a(0, comma);
				}
				else if (((ComponentBase)this).X(format.m(), "odp") == 0)
				{
					mimeType.p("application/vnd.oasis.opendocument.presentation");
				}
				else if (((ComponentBase)this).X(format.m(), "pdf") == 0)
				{
					mimeType.p("application/pdf");
				}
				else if (((ComponentBase)this).X(format.m(), "pptx") == 0)
				{
					mimeType.p("application/vnd.openxmlformats-officedocument.presentationml.presentation");
				}
				else if (((ComponentBase)this).X(format.m(), "txt") == 0)
				{
					mimeType.p("text/plain");
				}
				else
				{
					throw new ComponentException(202, "Invalid value set for SlidesExportFormat setting.");
				}
			}
			else
			{
				mimeType.G();
				extension.G();
			}
			if (format.d() > 0)
			{
				extension.p(".");
				extension.y(format.m());
			}
		}

		private void UploadContent(long length, string tempFile)
		{
			SetContentRangeHeaders(length, 0L, length - 1L, length);
			bool fromFile = JX(tempFile);
			if (!fromFile || dataBuffer.c() != 0)
			{
				try
				{
					Jp(length);
					this.absoluteRequestUrl = true;
					if (fromFile)
					{
						this.MK(uploadSessionUrl.m(), 5, dataBuffer.u(), dataBuffer.c(), true);
					}
					else
					{
						G(uploadSessionUrl.m(), 5, "");
					}
				}
				finally
				{
					Yn();
				}
			}
		}

		protected internal override void eU(hZQ chunk, long totalLength)
		{
			this.absoluteRequestUrl = true;
			SetContentRangeHeaders(chunk.c(), eom, eom + chunk.c() - 1L, totalLength);
			try
			{
				this.MK(uploadSessionUrl.m(), 5, chunk.u(), chunk.c(), true);
				eom = totalLength;
			}
			catch (ComponentException)
			{
				this.absoluteRequestUrl = false;
				if (ParseResumeOffset() > 0)
				{
					throw;
				}
			}
		}

		private void SetContentRangeHeaders(long contentLength, long first, long last, long total)
		{
			TextBuffer headers = new TextBuffer();
			headers.p("Content-Length: ");
			headers.w(contentLength);
			headers.y("\r\nContent-Range: bytes ");
			headers.w(first);
			headers.V('-');
			headers.w(last);
			headers.V('/');
			headers.w(total);
			headers.y("\r\n");
			this.OY(headers.m());
		}

		private void BuildQueryParameters()
		{
			TextBuffer query = new TextBuffer();
			for (int index = eou.Count - 1; index >= 0; index--)
			{
				NOM parameter = (NOM)eou[index];
				if (y(parameter.y(), "q") == 0)
				{
					if (query.d() > 0)
					{
						query.y(" and ");
					}
					query.V('(');
					query.y(parameter.V());
					query.V(')');
					eou.RemoveAt(index);
				}
			}
			int queryIndex = -1;
			if (query.d() > 0)
			{
				queryIndex = eou.Count;
				this.vP("q", query.m());
			}
			for (int index = 0; index < queryParams.Count; index++)
			{
				NOM parameter = (NOM)queryParams[index];
				if (y(parameter.y(), "q") == 0)
				{
					if (queryIndex >= 0)
					{
						if (((ComponentBase)this).X(parameter.V()) > 0)
						{
							NOM existing = (NOM)eou[queryIndex];
							TextBuffer combined = new TextBuffer();
							combined.V('(');
							combined.y(existing.V());
							combined.y(") and (");
							combined.y(parameter.V());
							combined.V(')');
							existing.L(combined.m());
						}
						continue;
					}
					queryIndex = eou.Count;
				}
				this.vP(parameter.y(), parameter.V());
			}
		}

		private void BuildRequestUrl(string path, TextBuffer url)
		{
			if (!this.absoluteRequestUrl)
			{
				url.p(this.hostUrl.m());
				if (url.Rd("/"))
				{
					url.a(0, url.d() - 1);
				}
			}
			else
			{
				url.G();
			}
			url.y(path);
			url.E();
			BuildQueryParameters();
			int questionMark = url.Rp('?');
			if (questionMark > -1)
			{
				TextList pairs = new TextList();
				q(url.qf(questionMark + 1), "&", pairs);
				url.a(0, questionMark);
				TextBuffer name = new TextBuffer();
				TextBuffer value = new TextBuffer();
				for (int index = 0; index < pairs.w(); index++)
				{
					name.p(pairs.w(index));
					int equals = name.Rp('=');
					if (equals >= 0 && equals < name.d() - 1)
					{
						if (equals <= 0)
						{
							continue;
						}
						value.p(name.qf(equals + 1));
						name.a(0, equals);
					}
					else
					{
						value.G();
					}
					this.vP(name.m(), value.m());
				}
			}
			for (int index = 0; index < eou.Count; index++)
			{
				NOM parameter = (NOM)eou[index];
				url.V(index > 0 ? '&' : '?');
				url.qk(parameter.y());
				url.V('=');
				url.qk(parameter.V());
			}
		}

		protected internal override void MK(string path, int method, byte[] body, int length, bool flag)
		{
			if (length < 0)
			{
				length = body.Length;
			}
			if (this.oauth.r() && this.authorization.d() == 0)
			{
				if (this.oauth.L())
				{
					this.oauth.j(false);
				}
				base.OP(this.oauth.c());
			}
			TextBuffer url = new TextBuffer();
			try
			{
				BuildRequestUrl(path, url);
				base.Jp(url.m());
				o(body, 0, length);
				I(method, flag);
			}
			finally
			{
				if (!eov)
				{
					YG();
				}
				YE();
				this.xl();
			}
		}

		protected internal override void xl()
		{
			if (!probingExport)
			{
				this.absoluteRequestUrl = false;
				base.xl();
			}
		}

		protected internal override void Ol(TextBuffer response)
		{
			TextBuffer message = new TextBuffer();
			base.y();
			try
			{
				evb.k(response.m());
				evb.z();
				evb.s("/json/error/message");
				message.p(evb.X());
			}
			catch (System.Exception)
			{
				message.p("Unable to parse the response error from the received data.");
			}
			if (message.qy("Invalid Credentials") || message.qy("Login Required"))
			{
				throw new ComponentException(603, message.m());
			}
			throw new ComponentException(600, message.m());
		}

		public void MU(string text, string detail, bool flag, string data, int code)
		{
			if (listener != null)
			{
				listener.MU(text, detail, flag, data, code);
			}
		}

		public override void NC(int first, int second, bool[] flags)
		{
			if (listener != null)
			{
				listener.NC(first, second, flags);
			}
		}

		public void A(string name, int first, int second, string text, string detail, bool flag)
		{
			if (listener != null)
			{
				listener.A(name, first, second, text, detail, flag);
			}
		}

		public void i(string resourceId, string name, string detail, string description, int resourceType, string extra, string createdTime, string modifiedTime, long size, bool trashed)
		{
			if (listener != null)
			{
				listener.i(resourceId, name, detail, description, resourceType, extra, createdTime, modifiedTime, size, trashed);
			}
		}

		public void x(string name, string text, string detail, bool flag, int first, int second)
		{
			if (listener != null)
			{
				listener.x(name, text, detail, flag, first, second);
			}
		}
	}
}
