using System;

namespace rxo240o
{
	internal class GraphDriveClient : NRC, NAv, iPg, i
	{
		protected internal virtual void Ry(NxZ item)
		{
			this.entries.Add(item);
			return;
		}

		protected internal virtual void jD()
		{
			this.entries.Clear();
			return;
		}

		protected internal virtual void Rc(NOQ resource)
		{
			this.resources.Add(resource);
			return;
		}

		protected internal virtual void jl()
		{
			this.resources.Clear();
			return;
		}

		protected internal virtual int jj()
		{
			return this.resources.Count;
		}

		protected internal virtual NOQ RX(int index)
		{
			return (NOQ)this.resources[index];
		}

		protected internal virtual void F(string text1, string text2, string text3, int number, string text4, string text5)
		{
			this.O(text1, text2, text3, number, text4, text5);
			return;
		}

		private int listDrivesScope;

		private bool listSharedResources;

		private int maxResults;

		private bool renameIfExists;

		private Nxv oauth;

		private bool decodeQuery;

		private bool omitAuthorization;

		private bool absoluteUrl;

		private bool skipQueryParams;

		private int lastListMode;

		private SfU entries = new SfU();

		private SfU queryParams = new SfU();

		private SfU resources = new SfU();

		private TextBuffer authorization = new TextBuffer();

		private TextBuffer changeMarker = new TextBuffer();

		private TextBuffer reserved1 = new TextBuffer();

		private TextBuffer version = new TextBuffer();

		private TextBuffer reserved2 = new TextBuffer();

		private TextBuffer copyStatusUrl = new TextBuffer();

		private TextBuffer copyToDrive = new TextBuffer();

		private TextBuffer createLinkScope = new TextBuffer();

		private TextBuffer driveId = new TextBuffer();

		private TextBuffer reserved3 = new TextBuffer();

		private TextBuffer endpoint = new TextBuffer();

		private TextBuffer groupId = new TextBuffer();

		private TextBuffer deltaLink = new TextBuffer();

		private TextBuffer relativePath = new TextBuffer();

		private TextBuffer remoteId = new TextBuffer();

		private TextBuffer remotePath = new TextBuffer();

		private hZQ transferBuffer = new hZQ();

		private TextBuffer resourceMarker = new TextBuffer();

		private TextBuffer uploadUrl = new TextBuffer();

		private TextBuffer searchMarker = new TextBuffer();

		private TextBuffer siteId = new TextBuffer();

		private TextBuffer clientCreatedTime = new TextBuffer();

		private TextBuffer clientModifiedTime = new TextBuffer();

		private TextBuffer uploadExpDate = new TextBuffer();

		private TextBuffer userId = new TextBuffer();

		private TextBuffer specialFolder = new TextBuffer();

		private NAv listener = null;

		private TextBuffer conflictBehavior = new TextBuffer();

		public GraphDriveClient(object owner, object context) : base(owner, context)
		{
			bool flag = owner is NAv;
			if (flag)
			{
				this.listener = (NAv)owner;
			}
			this.oauth = new Nxv(null, context, this);
			this.oauth.j("https://login.microsoftonline.com/common/oauth2/v2.0/authorize", "https://login.microsoftonline.com/common/oauth2/v2.0/token", "");
			this.Reset();
			return;
		}

		private void Reset()
		{
			this.decodeQuery = false;
			this.omitAuthorization = false;
			this.absoluteUrl = false;
			this.skipQueryParams = false;
			this.lastListMode = -1;
			this.listDrivesScope = 0;
			this.listSharedResources = false;
			this.maxResults = -1;
			this.renameIfExists = false;
			this.Oh("application/json");
			this.FQ(1);
			this.changeMarker.G();
			this.conflictBehavior.G();
			this.reserved1.G();
			this.version.p("0.0");
			this.reserved2.G();
			this.copyStatusUrl.G();
			this.copyToDrive.G();
			this.createLinkScope.p("anonymous");
			this.driveId.G();
			this.entries.Clear();
			this.reserved3.G();
			this.endpoint.p("https://graph.microsoft.com");
			this.groupId.G();
			this.eou.Clear();
			this.deltaLink.G();
			this.relativePath.G();
			this.remoteId.G();
			this.remotePath.G();
			this.resources.Clear();
			this.transferBuffer.k();
			this.resourceMarker.G();
			this.uploadUrl.G();
			this.searchMarker.G();
			this.siteId.G();
			this.clientCreatedTime.G();
			this.clientModifiedTime.G();
			this.uploadExpDate.G();
			this.userId.G();
			this.specialFolder.G();
			this.authorization.G();
			this.oauth.j("https://login.microsoftonline.com/common/oauth2/v2.0/authorize", "https://login.microsoftonline.com/common/oauth2/v2.0/token", "");
			return;
		}

		public override void OP(string value)
		{
			this.authorization.p(value);
			base.OP(value);
			return;
		}

		public override string xf()
		{
			string text = this.authorization.m();
			return text;
		}

		public string y()
		{
			string text = this.changeMarker.m();
			return text;
		}

		public void w(string value)
		{
			bool flag = ((ComponentBase)this).X(value) > 0 && ((ComponentBase)this).X(this.n()) > 0;
			if (flag)
			{
				this.X("");
			}
			this.changeMarker.p(value);
			return;
		}

		public string w()
		{
			string text = this.createLinkScope.m();
			return text;
		}

		public void I(string value)
		{
			// The value is copied into a scratch buffer and passed through q() before both the
			// check and the store, so the stored scope is the processed form rather than the raw
			// argument.
			TextBuffer scope = new TextBuffer();
			scope.p(value);
			scope.q();
			bool flag = !scope.Rq("anonymous") && !scope.Rq("organization");
			if (flag)
			{
				throw new ComponentException(202, "CreateLinkScope must be set to \"anonymous\" or \"organization\".");
			}
			this.createLinkScope.p(scope.m());
			return;
		}

		public void b(string value)
		{
			this.driveId.p(value);
			return;
		}

		public virtual SfU k()
		{
			SfU list = this.entries;
			return list;
		}

		public string G()
		{
			string text = this.endpoint.m();
			return text;
		}

		public void H(string value)
		{
			this.endpoint.p(value);
			this.endpoint.n();
			bool flag = this.endpoint.d() == 0;
			if (flag)
			{
				this.endpoint.p("https://graph.microsoft.com");
			}
			else
			{
				flag = this.endpoint.Rd("/");
				if (flag)
				{
					this.endpoint.a(0, this.endpoint.d() - 1);
				}
			}
			return;
		}

		public int X()
		{
			int num = this.listDrivesScope;
			return num;
		}

		public void y(int value)
		{
			bool flag = value >= 0 && value <= 2;
			if (flag)
			{
				this.listDrivesScope = value;
			}
			else
			{
				throw new ComponentException(202, "ListDrivesScope must be set to 0, 1, or 2.");
			}
		}

		public int V()
		{
			int num = this.maxResults;
			return num;
		}

		public void c(int value)
		{
			// Accepts -1 or 1 through 1000; 0 and anything below -1 are rejected. Only values
			// above zero are sent as $top when listing, so -1 sends no $top at all.
			bool flag = (value == -1 || value >= 1) && value <= 1000;
			if (!flag)
			{
				throw new ComponentException(202, "Valid values for MaxResults are -1 or 1-1000 (inclusive).");
			}
			this.maxResults = value;
			return;
		}

		public string n()
		{
			string text = this.deltaLink.m();
			return text;
		}

		public void X(string value)
		{
			// Mirror of the change-marker setter: a non-empty delta link clears any held change
			// marker so the two paging states never coexist.
			bool flag = ((ComponentBase)this).X(value) > 0 && ((ComponentBase)this).X(this.y()) > 0;
			if (flag)
			{
				this.w("");
			}
			this.deltaLink.p(value);
			return;
		}

		public string z()
		{
			string text = this.remoteId.m();
			return text;
		}

		public void a(string value)
		{
			this.remoteId.p(value);
			return;
		}

		public string lj()
		{
			string text = this.remotePath.m();
			return text;
		}

		public void q(string value)
		{
			this.remotePath.p(value);
			return;
		}

		public bool ly()
		{
			bool flag = this.renameIfExists;
			return flag;
		}

		public void t(bool value)
		{
			this.renameIfExists = value;
			return;
		}

		public string lw()
		{
			string text = this.resourceMarker.m();
			return text;
		}

		public void Rw(string value)
		{
			this.resourceMarker.p(value);
			return;
		}

		public virtual SfU lk()
		{
			SfU list = this.resources;
			return list;
		}

		public void RI(string value)
		{
			this.searchMarker.p(value);
			return;
		}

		public bool lG()
		{
			bool flag = this.listSharedResources;
			return flag;
		}

		public override void AJ()
		{
			base.AJ();
			this.Reset();
			return;
		}

		/// <summary>
		/// Dispatches named configuration settings. The shape of p() is shared by every branch:
		/// when it is false the current value is returned; when it is true the value from H(), n(),
		/// I() or b() is stored and the method falls through to return an empty string. Resource*
		/// entries, SubSites and UsersGroups run only when p() is true and return a value. Names
		/// that match nothing are offered to the OAuth helper before the base class.
		/// </summary>
		protected internal override string Ax(hBR property)
		{
			bool flag = property.E("ClientCreatedTime");
			string result;
			if (flag)
			{
				flag = !property.p();
				if (flag)
				{
					result = this.clientCreatedTime.m();
					return result;
				}
				this.clientCreatedTime.p(property.H());
			}
			else
			{
				flag = property.E("ClientModifiedTime");
				if (flag)
				{
					flag = !property.p();
					if (flag)
					{
						result = this.clientModifiedTime.m();
						return result;
					}
					this.clientModifiedTime.p(property.H());
				}
				else
				{
					flag = property.E("CopyStatusUrl");
					if (flag)
					{
						flag = !property.p();
						if (flag)
						{
							result = this.copyStatusUrl.m();
							return result;
						}
						this.copyStatusUrl.p(property.H());
					}
					else
					{
						flag = (property.E("CopyToDrive") || property.E("CopyToDocumentLibrary"));
						if (flag)
						{
							flag = !property.p();
							if (flag)
							{
								result = this.copyToDrive.m();
								return result;
							}
							this.copyToDrive.p(property.H());
						}
						else
						{
							flag = property.E("CreateLinkScope");
							if (flag)
							{
								flag = !property.p();
								if (flag)
								{
									result = this.w();
									return result;
								}
								this.I(property.H());
							}
							else
							{
								flag = (property.E("Endpoint") || property.E("URL"));
								if (flag)
								{
									flag = !property.p();
									if (flag)
									{
										result = this.G();
										return result;
									}
									this.H(property.H());
								}
								else
								{
									flag = property.E("GroupId");
									if (flag)
									{
										flag = !property.p();
										if (flag)
										{
											result = this.groupId.m();
											return result;
										}
										this.groupId.p(property.H());
									}
									else
									{
										flag = property.E("ListDrivesScope");
										if (flag)
										{
											flag = !property.p();
											if (flag)
											{
												result = this.X().ToString();
												return result;
											}
											this.y(property.n());
										}
										else
										{
											flag = property.E("ListSharedResources");
											if (flag)
											{
												flag = !property.p();
												if (flag)
												{
													result = (this.listSharedResources ? "True" : "False");
													return result;
												}
												this.listSharedResources = property.I();
											}
											else
											{
												flag = property.E("MaxResults");
												if (flag)
												{
													flag = !property.p();
													if (flag)
													{
														result = this.V().ToString();
														return result;
													}
													this.c(property.n());
												}
												else
												{
													flag = property.E("RelativePath");
													if (flag)
													{
														flag = !property.p();
														if (flag)
														{
															result = this.relativePath.m();
															return result;
														}
														this.relativePath.p(property.H());
													}
													else
													{
														flag = property.E("RenameIfExists");
														if (flag)
														{
															flag = !property.p();
															if (flag)
															{
																result = (this.ly() ? "True" : "False");
																return result;
															}
															this.t(property.I());
														}
														else
														{
															// Indexed read into the resource list. Indices
															// outside 0 to count-1 raise error 605 rather than
															// an out-of-range exception from the list.
															flag = (property.E("ResourceClientCreatedTime") && property.p());
															if (flag)
															{
																int index = property.w();
																flag = (index < 0 || index >= this.jj());
																if (flag)
																{
																	throw new ComponentException(605, "Invalid index.");
																}
																result = this.RX(index).a();
																return result;
															}
															else
															{
																flag = (property.E("ResourceClientModifiedTime") && property.p());
																if (flag)
																{
																	int index = property.w();
																	flag = (index < 0 || index >= this.jj());
																	if (flag)
																	{
																		throw new ComponentException(605, "Invalid index.");
																	}
																	result = this.RX(index).k();
																	return result;
																}
																else
																{
																	flag = property.E("SiteId");
																	if (flag)
																	{
																		flag = !property.p();
																		if (flag)
																		{
																			result = this.siteId.m();
																			return result;
																		}
																		this.siteId.p(property.H());
																	}
																	else
																	{
																		// Computed on each read: every call pages through
																		// the whole site listing on the server.
																		flag = (property.E("SubSites") && property.p());
																		if (flag)
																		{
																			TextBuffer list = new TextBuffer();
																			this.ListSubSites(list);
																			result = list.m();
																			return result;
																		}
																		flag = property.E("UploadExpDate");
																		if (flag)
																		{
																			flag = !property.p();
																			if (flag)
																			{
																				result = this.uploadExpDate.m();
																				return result;
																			}
																			this.uploadExpDate.p(property.H());
																		}
																		else
																		{
																			flag = (property.E("UsersGroups") && property.p());
																			if (flag)
																			{
																				TextBuffer list2 = new TextBuffer();
																				this.ListUserGroups(list2);
																				result = list2.m();
																				return result;
																			}
																			flag = property.E("Range");
																			if (flag)
																			{
																				flag = !property.p();
																				if (flag)
																				{
																					result = this.eok.m();
																					return result;
																				}
																				this.eok.p(property.b());
																			}
																			else
																			{
																				flag = property.E("UserId");
																				if (flag)
																				{
																					flag = !property.p();
																					if (flag)
																					{
																						result = this.userId.m();
																						return result;
																					}
																					this.userId.p(property.b());
																				}
																				else
																				{
																					flag = property.E("SpecialFolders");
																					if (flag)
																					{
																						flag = !property.p();
																						if (flag)
																						{
																							result = this.specialFolder.m();
																							return result;
																						}
																						this.specialFolder.p(property.b());
																					}
																					else
																					{
																						// Settings the OAuth helper recognises are answered
																						// by it alone and never reach the base class.
																						flag = (this.oauth != null && this.oauth.H(property));
																						if (flag)
																						{
																							result = this.oauth.F(property);
																							return result;
																						}
																						flag = property.E("LogLevel");
																						if (flag)
																						{
																							flag = !property.p();
																							if (flag)
																							{
																								result = base.Ax(property);
																								return result;
																							}
																							this.oauth.F(property);
																							result = base.Ax(property);
																							return result;
																						}
																						else
																						{
																							result = base.Ax(property);
																							return result;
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
			result = "";
			return result;
		}

		public void q(string parentId, string newName)
		{
			this.EnsureResourceSelected();
			// Either argument alone is enough; null and empty are both treated as absent. With
			// both absent error 604 is raised before any request is sent.
			bool flag = (newName != null && ((ComponentBase)this).X(newName) != 0) || (parentId != null && ((ComponentBase)this).X(parentId) != 0);
			if (!flag)
			{
				throw new ComponentException(604, "At least one of NewName or ParentId must be specified when calling this method.");
			}
			this.MoveOrCopy(parentId, newName, true);
			return;
		}

		public string Rb(string folderName)
		{
			this.vH(folderName, "FolderName must be specified when calling this method.");
			TextBuffer url = new TextBuffer();
			this.BuildSelectedUrl("children", "", url);
			this.UpdateConflictBehavior();
			this.q();
			this.eva.JF();
			this.eva.L("@microsoft.graph.conflictBehavior", this.renameIfExists ? "rename" : "fail", 2);
			this.eva.L("name", folderName, 2);
			// fileSystemInfo is written only when at least one client time is set; when just one
			// is set, the other is passed to G() as empty.
			bool flag = this.clientCreatedTime.d() > 0 || this.clientModifiedTime.d() > 0;
			if (flag)
			{
				this.eva.kO("fileSystemInfo");
				this.eva.JF();
				this.G("createdDateTime", this.clientCreatedTime.m(), 2);
				this.G("lastModifiedDateTime", this.clientModifiedTime.m(), 2);
				this.eva.JL();
			}
			// The last argument 0 writes "{}" as a raw object rather than a quoted string; Graph
			// requires an empty folder facet to create a folder.
			this.eva.L("folder", "{}", 0);
			this.eva.JL();
			this.G(url.m(), 2, this.eva.L());
			base.I("/json/id");
			string result = this.d();
			return result;
		}

		public void lX()
		{
			this.EnsureResourceSelected();
			TextBuffer url = new TextBuffer();
			this.BuildSelectedUrl("", "", url);
			this.G(url.m(), 6, "");
			return;
		}

		/// <summary>
		/// Fetches the selected item first so that folders can be refused with error 607 and the
		/// file size can be given to the download.
		/// </summary>
		public void lV()
		{
			this.EnsureResourceSelected();
			NOQ resource = new NOQ();
			this.E(this.z(), this.lj(), this.relativePath.m(), resource);
			bool flag = resource.aD() != 0;
			if (flag)
			{
				throw new ComponentException(607, "The currently selected resource is a folder and cannot be downloaded.");
			}
			this.DownloadResource(resource.aP());
			return;
		}

		public void ln()
		{
			// Mode 1 lists the children of the selected item; mode 3 lists items shared with the
			// user. Either one continues from resourceMarker when it is set.
			this.ListResources((!this.listSharedResources) ? 1 : 3, "");
			return;
		}

		/// <summary>
		/// Applies local edits to a resource previously listed into the resources collection,
		/// matched by RemoteId or otherwise by RemotePath. For files the updated metadata is read
		/// back, and then UploadResource sends content when there is any.
		/// </summary>
		public void lz()
		{
			this.EnsureResourceSelected();
			NOQ resource = this.FindResource(this.remoteId.m(), this.remotePath.m());
			bool flag = resource == null;
			if (flag)
			{
				TextBuffer message = new TextBuffer();
				message.p("Could not find an item in the Resource");
				message.y("s collection property");
				message.G(" with the specified resource %s.", new object[]
				{
					(this.remoteId.d() > 0) ? "id" : "path"
				});
				throw new ComponentException(604, message.m());
			}
			this.UpdateResource(resource);
			flag = (resource.aD() != 0);
			if (!flag)
			{
				NOQ updated = new NOQ();
				// The PATCH response describes the item after the update, so the upload runs
				// against its current path and eTag rather than the values held before the update.
				this.ReadResource("/json", updated);
				this.UploadResource(updated, false);
			}
			return;
		}

		public string RH(string fileName)
		{
			this.vH(fileName, "FileName must be specified when calling this method.");
			NOQ resource = new NOQ();
			resource.JE(fileName);
			this.UploadResource(resource, true);
			base.I("/json/id");
			string result = this.d();
			return result;
		}

		/// <summary>
		/// Adds a path segment in Graph path-addressing form. The first segment written to a URL is
		/// introduced with ':' (for example "/root" plus "a\\b" becomes "/root:/a/b"), backslashes
		/// are turned into '/', and a slash on both sides is merged into one.
		/// </summary>
		private void AppendPath(string path, TextBuffer url)
		{
			bool flag = ((ComponentBase)this).X(path) == 0;
			if (!flag)
			{
				TextBuffer part = new TextBuffer();
				part.p(path);
				part.n();
				part.k("\\\\", "/");
				part.k("\\", "/");
				// A colon already in the URL means path mode is open, so later segments are only
				// joined with '/'.
				flag = !url.qy(":");
				if (flag)
				{
					url.V(':');
				}
				flag = (url.Rd("/") && part.RH("/"));
				if (flag)
				{
					part.Ry(1);
				}
				else
				{
					flag = (!url.Rd("/") && !part.RH("/"));
					if (flag)
					{
						url.V('/');
					}
				}
				url.qk(part.m());
			}
			return;
		}

		/// <summary>
		/// Chooses the drive in a fixed order of precedence: DriveId, then GroupId, then SiteId,
		/// then UserId, and finally the signed-in user's drive. The first non-empty value wins and
		/// the rest are ignored.
		/// </summary>
		private void AppendDriveRoot(TextBuffer url)
		{
			bool flag = this.driveId.d() > 0;
			if (flag)
			{
				url.p("/drives/");
				url.qk(this.driveId.m());
			}
			else
			{
				flag = this.groupId.d() > 0;
				if (flag)
				{
					url.p("/groups/");
					url.qk(this.groupId.m());
					url.y("/drive");
				}
				else
				{
					flag = this.siteId.d() > 0;
					if (flag)
					{
						url.p("/sites/");
						url.qk(this.siteId.m());
						url.y("/drive");
					}
					else
					{
						flag = this.userId.d() > 0;
						if (flag)
						{
							url.F("/users/%s/drive", new object[]
							{
								this.userId.m()
							});
						}
						else
						{
							url.p("/me/drive");
						}
					}
				}
			}
			return;
		}

		private void BuildSelectedUrl(string action, string childPath, TextBuffer url)
		{
			this.BuildResourceUrl(action, this.z(), this.lj(), this.relativePath.m(), childPath, url);
			return;
		}

		private void BuildItemUrl(string action, string itemId, string path, TextBuffer url)
		{
			this.BuildResourceUrl(action, itemId, path, "", "", url);
			return;
		}

		/// <summary>
		/// The item is chosen by id, then by path, then by special folder, and otherwise the drive
		/// root. When an action is added after a path segment, the path is closed with ':' first,
		/// for example "/root:/a/b:/content"; Graph requires this to tell the action apart from the
		/// item path.
		/// </summary>
		private void BuildResourceUrl(string action, string itemId, string path, string itemRelativePath, string childPath, TextBuffer url)
		{
			this.AppendDriveRoot(url);
			bool flag = ((ComponentBase)this).X(itemId) > 0;
			if (flag)
			{
				url.y("/items/");
				url.qk(itemId);
				this.AppendPath(itemRelativePath, url);
			}
			else
			{
				flag = ((ComponentBase)this).X(path) > 0;
				if (flag)
				{
					url.y("/root");
					this.AppendPath(path, url);
				}
				else
				{
					flag = this.specialFolder.d() > 0;
					if (flag)
					{
						url.G("/special/%s", new object[]
						{
							this.specialFolder.m()
						});
						this.AppendPath(path, url);
					}
					else
					{
						url.y("/root");
					}
				}
			}
			this.AppendPath(childPath, url);
			flag = ((ComponentBase)this).X(action) > 0;
			if (flag)
			{
				flag = url.qy(":");
				if (flag)
				{
					// A trailing '/' is dropped before the closing ':' so "/root:/a/" becomes
					// "/root:/a:".
					flag = url.Rd("/");
					if (flag)
					{
						url.a(0, url.d() - 1);
					}
					url.V(':');
				}
				flag = !url.Rd("/");
				if (flag)
				{
					url.V('/');
				}
				url.y(action);
			}
			return;
		}

		/// <summary>
		/// copy selects POST to ".../copy" with "Prefer: respond-async", and the server replies
		/// with a monitor URL in Location. Otherwise a PATCH with a new parentReference moves the
		/// item. The caller's extra headers are always restored in finally, even when the request
		/// throws.
		/// </summary>
		private void MoveOrCopy(string parentId, string newName, bool copy)
		{
			TextBuffer url = new TextBuffer();
			TextBuffer headers = new TextBuffer();
			TextBuffer savedHeaders = new TextBuffer();
			savedHeaders.p(base.xe());
			bool flag = copy;
			if (flag)
			{
				headers.p(base.xe());
				// Extra headers form one CRLF-terminated block, so a terminator is added before
				// more lines are appended.
				flag = (headers.d() > 0 && !headers.Rd("\r\n"));
				if (flag)
				{
					headers.y("\r\n");
				}
				headers.y("Prefer: respond-async\r\n");
			}
			this.BuildSelectedUrl(copy ? "copy" : "", "", url);
			this.UpdateConflictBehavior();
			this.q();
			this.eva.JF();
			this.eva.L("@microsoft.graph.conflictBehavior", this.conflictBehavior.m(), 2);
			flag = copy;
			if (flag)
			{
				this.G("name", newName, 2);
			}
			flag = (((ComponentBase)this).X(parentId) > 0);
			if (flag)
			{
				TextBuffer savedDriveId = new TextBuffer();
				TextBuffer parent = new TextBuffer();
				parent.p(parentId);
				this.eva.kO("parentReference");
				this.eva.JF();
				// "root" must resolve to the root of the target drive, so driveId is switched to
				// CopyToDrive just for ResolveRootId and put back in finally even if the lookup
				// fails.
				flag = (copy && this.copyToDrive.d() > 0);
				if (flag)
				{
					this.eva.L("driveId", this.copyToDrive.m(), 2);
					savedDriveId.p(this.driveId.m());
					this.driveId.p(this.copyToDrive.m());
				}
				try
				{
					this.ResolveRootId(parent);
				}
				finally
				{
					flag = (copy && this.copyToDrive.d() > 0);
					if (flag)
					{
						this.driveId.p(savedDriveId.m());
					}
				}
				this.eva.L("id", parent.m(), 2);
				this.eva.JL();
			}
			this.eva.JL();
			try
			{
				this.OY(headers.m());
				this.G(url.m(), copy ? 2 : 7, this.eva.L());
			}
			finally
			{
				this.OY(savedHeaders.m());
			}
			flag = copy;
			if (flag)
			{
				this.copyStatusUrl.p(this.Fg("Location"));
				flag = (this.copyStatusUrl.d() == 0);
				if (flag)
				{
					throw new ComponentException(600, "Server did not return copy status monitor URL.");
				}
			}
			return;
		}

		private void DownloadResource(long size)
		{
			TextBuffer url = new TextBuffer();
			TextBuffer headers = new TextBuffer();
			TextBuffer savedHeaders = new TextBuffer();
			TextBuffer range = new TextBuffer();
			savedHeaders.p(base.xe());
			try
			{
				this.BuildSelectedUrl("content", "", url);
				this.Jo(true);
				// A Range header is sent only when resuming at an offset (eom) or when an explicit
				// Range is set.
				bool flag = (this.eom > 0L || this.eok.d() > 0);
				if (flag)
				{
					headers.p(base.xe());
					savedHeaders.p(base.xe());
					flag = (headers.d() > 0 && !headers.Rd("\r\n"));
					if (flag)
					{
						headers.y("\r\n");
					}
					this.Js(range);
					headers.y("Range: ");
					headers.q(range.u());
					headers.y("\r\n");
					this.OY(headers.m());
				}
				this.X(true, size);
				this.s(url.m(), 1, "", false);
			}
			finally
			{
				this.OY(savedHeaders.m());
				this.Yb();
			}
			this.w(this.transferBuffer, true);
			return;
		}

		/// <summary>
		/// Matches by id when an id is given; otherwise, or when no id matches for that entry, the
		/// path is compared. The first entry that matches on either test is returned, or null when
		/// none does.
		/// </summary>
		private NOQ FindResource(string id, string path)
		{
			bool hasId = ((ComponentBase)this).X(id) > 0;
			int num = this.jj();
			int i = 0;
			NOQ result;
			while (i < num)
			{
				NOQ resource = this.RX(i);
				bool flag = hasId && base.y(id, resource.u()) == 0;
				if (flag)
				{
					result = resource;
					return result;
				}
				flag = (base.y(path, resource.@as()) == 0);
				if (flag)
				{
					result = resource;
					return result;
				}
				i++;
			}
			result = null;
			return result;
		}

		protected internal void E(string itemId, string path, string itemRelativePath, NOQ resource)
		{
			TextBuffer url = new TextBuffer();
			this.BuildResourceUrl("", itemId, path, itemRelativePath, "", url);
			this.G(url.m(), 1, "");
			this.ReadResource("/json", resource);
			return;
		}

		private void ListSubSites(TextBuffer result)
		{
			TextBuffer url = new TextBuffer();
			TextList ids = new TextList();
			url.p("/sites");
			bool flag = this.siteId.d() > 0;
			if (flag)
			{
				url.G("/%s/sites", new object[]
				{
					this.siteId.m()
				});
			}
			else
			{
				// With no SiteId, /sites takes a search parameter; the empty search term sent here
				// lists sites across the tenant.
				this.vP("search", "");
			}
			this.vP("$select", "id");
			this.G(url.m(), 1, "");
			base.I("/json/value");
			int num = base.j();
			while (num > 0)
			{
				for (int i = 1; i <= num; i++)
				{
					this.I("/json/value", i, "/id");
					ids.p(this.d());
				}
				flag = base.t("/json/@odata.nextLink", url);
				if (flag)
				{
					this.absoluteUrl = (this.skipQueryParams = true);
					this.G(url.m(), 1, "");
					num = base.j();
				}
				else
				{
					num = 0;
				}
			}
			this.H(ids, ";", result);
			return;
		}

		private void ListUserGroups(TextBuffer result)
		{
			TextBuffer url = new TextBuffer();
			TextList ids = new TextList();
			bool flag = this.userId.d() > 0;
			if (flag)
			{
				url.F("/users/%s/memberOf", new object[]
				{
					this.userId.m()
				});
			}
			else
			{
				url.p("/me/memberOf");
			}
			this.vP("$select", "id");
			this.G(url.m(), 1, "");
			base.I("/json/value");
			int num = base.j();
			while (num > 0)
			{
				for (int i = 1; i <= num; i++)
				{
					this.I("/json/value", i, "/@odata.type");
					// memberOf also returns directory roles and other objects; only entries whose
					// type is a group are kept.
					flag = !(base.y("#microsoft.graph.group", this.d()) != 0);
					if (flag)
					{
						this.I("/json/value", i, "/id");
						ids.p(this.d());
					}
				}
				flag = base.t("/json/@odata.nextLink", url);
				if (flag)
				{
					this.absoluteUrl = (this.skipQueryParams = true);
					this.G(url.m(), 1, "");
					num = base.j();
				}
				else
				{
					num = 0;
				}
			}
			this.H(ids, ";", result);
			return;
		}

		/// <summary>
		/// Mode 0 is delta, 1 is children, 2 is search and 3 is shared-with-me. flag stays true
		/// only when a saved next/delta URL is being followed; such absolute URLs are sent as they
		/// are, with no $top or endpoint added.
		/// </summary>
		private void ListResources(int mode, string query)
		{
			TextBuffer url = new TextBuffer();
			bool flag = true;
			int num = mode;
			bool flag2;
			switch (num)
			{
			case 0:
				// The special marker "latest" asks the delta endpoint for the current token
				// without any items, and the marker is cleared so it is not followed as a URL.
				flag2 = this.changeMarker.Ro("latest");
				if (flag2)
				{
					this.vP("token", "latest");
					this.changeMarker.G();
				}
				flag2 = (this.changeMarker.d() > 0);
				if (flag2)
				{
					url.p(this.changeMarker.m());
				}
				else
				{
					flag2 = (this.deltaLink.d() > 0);
					if (flag2)
					{
						url.p(this.deltaLink.m());
					}
					else
					{
						this.BuildItemUrl("delta", "", "", url);
						flag = false;
					}
				}
				break;
			case 1:
				flag2 = (this.resourceMarker.d() > 0);
				if (flag2)
				{
					url.p(this.resourceMarker.m());
				}
				else
				{
					this.BuildSelectedUrl("children", "", url);
					flag = false;
				}
				break;
			case 2:
				flag2 = (this.searchMarker.d() > 0);
				if (flag2)
				{
					url.p(this.searchMarker.m());
				}
				else
				{
					this.BuildSelectedUrl("search", "", url);
					url.y("(q='");
					url.qk(query);
					url.y("')");
					flag = false;
				}
				break;
			case 3:
				flag2 = (this.resourceMarker.d() > 0);
				if (flag2)
				{
					url.p(this.resourceMarker.m());
				}
				else
				{
					flag2 = (this.userId.d() > 0);
					if (flag2)
					{
						url.F("/users/%s/drive/sharedWithMe", new object[]
						{
							this.userId.m()
						});
					}
					else
					{
						url.p("/me/drive/sharedWithMe");
					}
					flag = false;
				}
				break;
			}
			flag2 = (!flag && this.maxResults > 0);
			if (flag2)
			{
				this.vd("$top", this.maxResults);
			}
			this.absoluteUrl = (this.skipQueryParams = flag);
			this.G(url.m(), 1, "");
			// The collected resources are kept only while paging the same mode with flag D set. A
			// fresh query or a change of mode starts a new list.
			flag2 = (this.D && this.lastListMode == mode && flag);
			if (!flag2)
			{
				this.jl();
			}
			this.ReadResources();
			num = mode;
			switch (num)
			{
			case 0:
				// Delta paging stores nextLink and deltaLink separately. The setters clear each
				// other, so whichever of them the response contains is the only one left.
				this.w(this.V("/json/@odata.nextLink") ? this.d() : "");
				this.X(this.V("/json/@odata.deltaLink") ? this.d() : "");
				break;
			case 1:
			case 3:
				this.Rw(this.V("/json/@odata.nextLink") ? this.d() : "");
				break;
			case 2:
				this.RI(this.V("/json/@odata.nextLink") ? this.d() : "");
				break;
			}
			this.lastListMode = mode;
			return;
		}

		private void ReadResources()
		{
			TextBuffer path = new TextBuffer();
			base.I("/json/value");
			int num = base.j();
			for (int i = 1; i <= num; i++)
			{
				NOQ resource = new NOQ();
				// Shared items hold their real metadata under remoteItem.
				path.F(this.listSharedResources ? "/json/value/[%d]/remoteItem" : "/json/value/[%d]", new object[]
				{
					i
				});
				this.ReadResource(path.m(), resource);
				this.Rc(resource);
				this.S(resource.u(), resource.at(), resource.@as(), resource.w(), resource.aD(), resource.s(), resource.V(), resource.aP(), resource.r(), resource.L());
			}
			return;
		}

		private void ReadResource(string basePath, NOQ resource)
		{
			TextBuffer path = new TextBuffer();
			bool flag = this.s(basePath, "/folder/childCount");
			if (flag)
			{
				resource.t(base.V());
			}
			flag = this.s(basePath, "/fileSystemInfo/createdDateTime");
			if (flag)
			{
				resource.E(this.d());
			}
			flag = this.s(basePath, "/fileSystemInfo/lastModifiedDateTime");
			if (flag)
			{
				resource.o(this.d());
			}
			flag = this.s(basePath, "/file/hashes/crc32Hash");
			if (flag)
			{
				resource.m(this.d());
			}
			flag = this.s(basePath, "/createdDateTime");
			if (flag)
			{
				resource.q(this.d());
			}
			resource.H(this.s(basePath, "/deleted"));
			flag = this.s(basePath, "/description");
			if (flag)
			{
				resource.s(this.d());
			}
			flag = this.s(basePath, "/parentReference/driveId");
			if (flag)
			{
				resource.G(this.d());
			}
			flag = this.s(basePath, "/eTag");
			if (flag)
			{
				resource.b(this.d());
			}
			flag = this.s(basePath, "/id");
			if (flag)
			{
				resource.X(this.d());
			}
			flag = this.s(basePath, "/file/mimeType");
			if (flag)
			{
				resource.z(this.d());
			}
			flag = this.s(basePath, "/lastModifiedDateTime");
			if (flag)
			{
				resource.Jt(this.d());
			}
			flag = this.s(basePath, "/name");
			if (flag)
			{
				resource.JE(this.d());
			}
			flag = this.s(basePath, "/parentReference/id");
			if (flag)
			{
				resource.Jo(this.d());
			}
			resource.Jq("");
			flag = this.s(basePath, "/parentReference/path");
			if (flag)
			{
				path.p(this.d());
				// Graph parent paths look like "/drive/root:/a/b"; only the text after the first
				// ':' is kept. Example: that value gives the parent "/a/b" and the full path
				// "/a/b/name". When there is no ':', Rp presumably gives -1 and the whole string
				// is kept.
				int colon = path.Rp(':');
				resource.Jm(path.qf(colon + 1));
				flag = (path.d() > 0);
				if (flag)
				{
					path.F("%s/%s", new object[]
					{
						resource.ak(),
						resource.at()
					});
					resource.Jq(path.m());
				}
			}
			flag = this.s(basePath, "/file/hashes/quickXorHash");
			if (flag)
			{
				resource.JH(this.d());
			}
			flag = this.s(basePath, "/file/hashes/sha1Hash");
			if (flag)
			{
				resource.Js(this.d());
			}
			flag = this.s(basePath, "/size");
			if (flag)
			{
				resource.JG(this.p());
			}
			// Anything without a "file" facet is treated as a folder (type 1).
			resource.Jb(this.s(basePath, "/file") ? 0 : 1);
			flag = this.s(basePath, "/webUrl");
			if (flag)
			{
				resource.Jr(this.d());
			}
			// Tries levels 2, 1 and 0 in turn and stops at the first that gives a non-empty value
			// from c(); if none does, the level is left at 0.
			int level = 2;
			while (level >= 0)
			{
				resource.r(level);
				flag = (((ComponentBase)this).X(resource.c()) > 0);
				if (flag)
				{
					break;
				}
				level--;
			}
			return;
		}

		private void ReadUploadSessionStatus()
		{
			TextBuffer range = new TextBuffer();
			this.evb.s("/json/expirationDateTime");
			this.uploadExpDate.p(this.evb.X());
			this.evb.s("/json/nextExpectedRanges/[1]");
			range.p(this.evb.X());
			// Ranges look like "start-" or "start-end"; the offset before '-' becomes the resume
			// position. Example: "26214400-" resumes at 26214400. With no '-', or with '-' at
			// position 0, the response is treated as unreadable.
			int num = range.Rp('-');
			bool flag = num > 0;
			if (flag)
			{
				range.a(0, num);
				this.eom = range.a();
			}
			else
			{
				throw new ComponentException(600, "Could not parse upload response.");
			}
		}

		private void UpdateConflictBehavior()
		{
			this.conflictBehavior.p(this.renameIfExists ? "rename" : (this.C ? "replace" : "fail"));
		}

		private void CreateUploadSession(NOQ resource, bool isNew)
		{
			TextBuffer url = new TextBuffer();
			TextBuffer headers = new TextBuffer();
			TextBuffer savedHeaders = new TextBuffer();
			savedHeaders.p(base.xe());
			headers.p(base.xe());
			bool flag = (headers.d() > 0 && !headers.Rd("\r\n"));
			if (flag)
			{
				headers.y("\r\n");
			}
			// When replacing an existing file, If-Match with its eTag makes the server reject the
			// upload if the file changed in the meantime.
			flag = (!isNew && ((ComponentBase)this).X(resource.r()) > 0);
			if (flag)
			{
				headers.G("If-Match: %s\r\n", new object[]
				{
					resource.r()
				});
			}
			flag = isNew;
			if (flag)
			{
				this.BuildSelectedUrl("createUploadSession", resource.at(), url);
			}
			else
			{
				this.BuildItemUrl("createUploadSession", "", resource.@as(), url);
			}
			this.UpdateConflictBehavior();
			this.q();
			this.eva.JF();
			this.eva.kO("item");
			this.eva.JF();
			// New items follow RenameIfExists or the overwrite setting; an existing item is always
			// overwritten.
			this.eva.L("@microsoft.graph.conflictBehavior", isNew ? this.conflictBehavior.m() : "replace", 2);
			flag = isNew;
			if (flag)
			{
				this.eva.L("name", resource.at(), 2);
				flag = (this.clientCreatedTime.d() > 0 || this.clientModifiedTime.d() > 0);
				if (flag)
				{
					this.eva.kO("fileSystemInfo");
					this.eva.JF();
					this.G("createdDateTime", this.clientCreatedTime.m(), 2);
					this.G("lastModifiedDateTime", this.clientModifiedTime.m(), 2);
					this.eva.JL();
				}
			}
			this.eva.JL();
			this.eva.JL();
			try
			{
				this.OY(headers.m());
				this.G(url.m(), 2, this.eva.L());
			}
			finally
			{
				this.OY(savedHeaders.m());
			}
			flag = !(base.t("/json/expirationDateTime", this.uploadExpDate) && base.t("/json/uploadUrl", this.uploadUrl));
			if (flag)
			{
				throw new ComponentException(600, "Failed to create upload session.");
			}
			return;
		}

		private void ResolveRootId(TextBuffer id)
		{
			bool flag = !id.Ro("root");
			if (!flag)
			{
				TextBuffer url = new TextBuffer();
				this.AppendDriveRoot(url);
				url.y("/root");
				this.vP("$select", "id");
				this.G(url.m(), 1, "");
				base.I("/json/id");
				id.p(this.d());
			}
			return;
		}

		private void UploadResource(NOQ resource, bool isNew)
		{
			// A resumed upload (eop with an offset) needs the session URL from the earlier
			// attempt; without it error 609 is raised.
			bool flag = !this.eop || this.eom <= 0L || this.uploadUrl.d() != 0;
			if (!flag)
			{
				throw new ComponentException(609, "ResumeURL must be set before attempting to resume an upload.");
			}
			this.YX();
			TextBuffer tempPath = new TextBuffer();
			bool createdTemp = false;
			long num = this.Jt(this.transferBuffer);
			// Folders are never uploaded. A file with no content is uploaded only when it is being
			// created.
			flag = (resource.aD() == 0 && (num != 0L || isNew));
			if (flag)
			{
				// When a stream is present, or when Yw() asks for it, the content is first written
				// to a temporary file so its exact size is known; the file is deleted in finally.
				flag = (num <= 0L && this.eos == null) || !this.Yw();
				if (!flag)
				{
					this.JV(tempPath);
					this.E(tempPath.m(), true, this.transferBuffer, this.eos);
					createdTemp = true;
					num = this.Jb(tempPath.m());
				}
				TextBuffer savedContentType = new TextBuffer();
				TextBuffer savedHeaders = new TextBuffer();
				int savedMode = this.yX();
				try
				{
					savedContentType.p(this.xC());
					savedHeaders.p(base.xe());
					this.YG();
					this.eov = true;
					// Empty files are sent with a single PUT to ".../content", because an upload
					// session cannot take zero bytes.
					flag = (num == 0L);
					if (flag)
					{
						TextBuffer url = new TextBuffer();
						this.BuildSelectedUrl("content", resource.at(), url);
						this.UpdateConflictBehavior();
						this.vP("@microsoft.graph.conflictBehavior", this.conflictBehavior.m());
						this.Oh("application/octet-stream");
						try
						{
							this.Jp(0L);
							this.G(url.m(), 5, "");
						}
						finally
						{
							this.Yn();
						}
					}
					else
					{
						// A resume reuses the session already held; otherwise a new session is
						// created. When eop is set the data goes out in chunks through eU().
						flag = (this.eop && this.eom > 0L);
						if (!flag)
						{
							this.CreateUploadSession(resource, isNew);
						}
						this.Oh("application/octet-stream");
						flag = this.eop;
						if (flag)
						{
							this.FQ(0);
							this.u(num, this.transferBuffer, tempPath.m());
						}
						else
						{
							this.UploadContent(num, tempPath.m());
						}
					}
				}
				finally
				{
					flag = createdTemp;
					if (flag)
					{
						this.Jw(tempPath.m());
					}
					// The content type, headers and mode changed for the upload are always
					// restored, even after a failed transfer.
					this.Oh(savedContentType.m());
					this.OY(savedHeaders.m());
					this.FQ(savedMode);
					this.eov = false;
					this.xl();
				}
			}
			return;
		}

		private void EnsureResourceSelected()
		{
			bool flag = this.remoteId.d() == 0 && this.remotePath.d() == 0;
			if (flag)
			{
				throw new ComponentException(604, "A resource must be selected using RemoteId or RemotePath before attempting this operation.");
			}
		}

		private void UpdateResource(NOQ resource)
		{
			TextBuffer url = new TextBuffer();
			TextBuffer headers = new TextBuffer();
			TextBuffer savedHeaders = new TextBuffer();
			TextBuffer parent = new TextBuffer();
			savedHeaders.p(base.xe());
			headers.p(base.xe());
			bool flag = (headers.d() > 0 && !headers.Rd("\r\n"));
			if (flag)
			{
				headers.y("\r\n");
			}
			flag = (((ComponentBase)this).X(resource.r()) > 0);
			if (flag)
			{
				headers.G("If-Match: %s\r\n", new object[]
				{
					resource.r()
				});
			}
			this.BuildItemUrl("", resource.u(), resource.@as(), url);
			this.UpdateConflictBehavior();
			this.q();
			this.eva.JF();
			this.eva.L("@microsoft.graph.conflictBehavior", this.conflictBehavior.m(), 2);
			this.eva.L("name", resource.at(), 2);
			this.G("description", resource.w(), 2);
			parent.p(resource.aa());
			this.ResolveRootId(parent);
			flag = (parent.d() > 0);
			if (flag)
			{
				this.eva.kO("parentReference");
				this.eva.JF();
				this.eva.L("id", parent.m(), 2);
				this.eva.JL();
			}
			else
			{
				flag = (((ComponentBase)this).X(resource.ak()) > 0);
				if (flag)
				{
					parent.p("/drive/root:");
					parent.y(resource.ak());
					this.eva.kO("parentReference");
					this.eva.JF();
					this.eva.L("path", parent.m(), 2);
					this.eva.JL();
				}
			}
			flag = (this.clientCreatedTime.d() > 0 || this.clientModifiedTime.d() > 0);
			if (flag)
			{
				this.eva.kO("fileSystemInfo");
				this.eva.JF();
				this.G("createdDateTime", this.clientCreatedTime.m(), 2);
				this.G("lastModifiedDateTime", this.clientModifiedTime.m(), 2);
				this.eva.JL();
			}
			this.eva.JL();
			try
			{
				this.OY(headers.m());
				this.G(url.m(), 7, this.eva.L());
			}
			finally
			{
				this.OY(savedHeaders.m());
			}
			flag = (this.clientCreatedTime.d() > 0);
			if (flag)
			{
				resource.E(this.clientCreatedTime.m());
			}
			flag = (this.clientModifiedTime.d() > 0);
			if (flag)
			{
				resource.o(this.clientModifiedTime.m());
			}
			return;
		}

		private void UploadContent(long size, string tempPath)
		{
			// Single-shot session upload: the whole body is one range. Example: 1000 bytes gives
			// "bytes 0-999/1000".
			this.SetContentRange(0L, size - 1L, size);
			bool flag = this.JX(tempPath);
			bool flag2 = !flag || this.transferBuffer.c() != 0;
			if (flag2)
			{
				try
				{
					this.Jp(size);
					// Upload session URLs are absolute, already hold their own authentication, and
					// reject an Authorization header, so the bearer token is left off and the
					// query is re-encoded.
					this.omitAuthorization = (this.absoluteUrl = (this.decodeQuery = true));
					flag2 = !flag;
					if (!flag2)
					{
						this.MK(this.uploadUrl.m(), 5, this.transferBuffer.u(), this.transferBuffer.c(), true);
					}
					else
					{
						this.G(this.uploadUrl.m(), 5, "");
					}
				}
				finally
				{
					this.Yn();
				}
			}
			return;
		}

		protected internal override void eU(hZQ chunk, long total)
		{
			this.omitAuthorization = (this.absoluteUrl = (this.decodeQuery = true));
			// Sends the next chunk starting at offset eom. Example: with eom 0 and a 327680-byte
			// chunk the header is "bytes 0-327679/total".
			this.SetContentRange(this.eom, this.eom + (long)chunk.c() - 1L, total);
			this.MK(this.uploadUrl.m(), 5, chunk.u(), chunk.c(), true);
			// eom is set to total here; a 202 reply then moves it to the next range the server
			// expects, so later chunks resume from what the server actually holds.
			this.eom = total;
			TextBuffer status = new TextBuffer();
			status.p(this.yt());
			bool flag = status.qy("202");
			if (flag)
			{
				this.ReadUploadSessionStatus();
			}
			return;
		}

		private void SetContentRange(long first, long last, long total)
		{
			TextBuffer header = new TextBuffer();
			header.y("Content-Range: bytes ");
			header.w(first);
			header.V('-');
			header.w(last);
			header.V('/');
			header.w(total);
			header.y("\r\n");
			this.OY(header.m());
			return;
		}

		private void BuildRequestUrl(string path, TextBuffer url)
		{
			// Absolute URLs such as nextLink or upload URLs are used as they are; relative paths
			// get the endpoint and "/v1.0" in front.
			bool flag = !this.absoluteUrl;
			if (flag)
			{
				url.p(this.endpoint.m());
				url.y("/v1.0");
			}
			url.y(path);
			url.E();
			flag = this.skipQueryParams;
			if (!flag)
			{
				for (int i = 0; i < this.queryParams.Count; i++)
				{
					NOM param = (NOM)this.queryParams[i];
					this.vP(param.y(), param.V());
				}
				int num = url.Rp('?');
				flag = (num > -1);
				if (flag)
				{
					TextList pairs = new TextList();
					// A query already in the URL is split off and its pairs are merged with the
					// pending parameters, so the whole query can be encoded once. Pairs with an
					// empty name are dropped, and a name with no value is kept with an empty
					// value.
					this.q(url.qf(num + 1), "&", pairs);
					url.a(0, num);
					TextBuffer name = new TextBuffer();
					TextBuffer value = new TextBuffer();
					for (int j = 0; j < pairs.w(); j++)
					{
						name.p(pairs.w(j));
						int num2 = name.Rp('=');
						bool flag2 = num2 >= 0 && num2 < name.d() - 1;
						if (!flag2)
						{
							value.G();
						}
						else
						{
							flag = (num2 <= 0);
							if (flag)
							{
								continue;
							}
							value.p(name.qf(num2 + 1));
							name.a(0, num2);
						}
						flag = this.decodeQuery;
						if (flag)
						{
							name.Ku();
							value.Ku();
							flag = hBA.Rb(value.u());
							if (flag)
							{
								value.G(value.u());
							}
						}
						this.vP(name.m(), value.m());
					}
				}
				for (int k = 0; k < this.eou.Count; k++)
				{
					NOM param = (NOM)this.eou[k];
					url.V((k > 0) ? '&' : '?');
					url.qk(param.y());
					url.V('=');
					url.qk(param.V());
				}
			}
			return;
		}

		private bool HasQueryParameter(string url, string parameterName)
		{
			TextBuffer name = new TextBuffer();
			TextBuffer rest = new TextBuffer();
			rest.p(url);
			int num = rest.Rw("?");
			bool flag = (num < 0);
			if (flag)
			{
				return false;
			}
			rest.Ry(num + 1);
			while (rest.d() > 0)
			{
				num = rest.Rw("=");
				flag = (num <= 0);
				if (flag)
				{
					break;
				}
				name.I(rest.m(), num);
				name.E();
				flag = name.Rq(parameterName);
				if (flag)
				{
					return true;
				}
				num = rest.Rw("&");
				flag = (num < 0);
				if (flag)
				{
					rest.G();
				}
				else
				{
					rest.Ry(num + 1);
				}
			}
			return false;
		}

		protected internal override void MK(string url, int method, byte[] body, int length, bool option)
		{
			bool flag = length < 0;
			if (flag)
			{
				length = body.Length;
			}
			// A token set directly takes precedence over OAuth; OAuth is used only when no
			// explicit authorization value is set, and it is refreshed first when L() says it is
			// needed.
			flag = (!this.omitAuthorization && this.authorization.d() > 0 && base.xf().Length == 0);
			if (flag)
			{
				base.OP(this.authorization.m());
			}
			flag = (this.oauth.r() && !this.omitAuthorization && this.authorization.d() == 0);
			if (flag)
			{
				flag = this.oauth.L();
				if (flag)
				{
					this.oauth.j(false);
				}
				base.OP(this.oauth.c());
			}
			TextBuffer requestUrl = new TextBuffer();
			TextBuffer savedAuthorization = new TextBuffer();
			try
			{
				// The token is removed for this one request and restored in finally. The one-shot
				// URL flags are cleared again by xl().
				flag = this.omitAuthorization;
				if (flag)
				{
					savedAuthorization.p(base.xf());
					base.OP("");
				}
				this.BuildRequestUrl(url, requestUrl);
				this.Jp(requestUrl.m());
				this.o(body, 0, length);
				this.I(method, option);
			}
			finally
			{
				flag = (savedAuthorization.d() > 0);
				if (flag)
				{
					base.OP(savedAuthorization.m());
				}
				flag = !this.eov;
				if (flag)
				{
					this.YG();
				}
				this.YE();
				this.xl();
			}
			return;
		}

		protected internal override void xl()
		{
			this.decodeQuery = (this.omitAuthorization = (this.absoluteUrl = (this.skipQueryParams = false)));
			base.xl();
			return;
		}

		protected internal override void Ol(TextBuffer response)
		{
			TextBuffer message = new TextBuffer();
			base.y();
			try
			{
				this.evb.k(response.m());
				this.evb.z();
				message.p("Server Error");
				bool flag = this.V("/json/error/code");
				if (flag)
				{
					message.G(" [%s]: ", new object[]
					{
						this.d()
					});
				}
				else
				{
					message.y(": ");
				}
				this.evb.s("/json/error/message");
				message.y(this.evb.X());
			}
			catch (System.Exception)
			{
				message.p("Unable to parse the response error from the received data.");
			}
			// Authentication failures map to error 603 so callers can tell them apart from other
			// server errors, which map to 600.
			bool flag2 = message.qy("accessDenied") || message.qy("unauthenticated") || message.qy("Unauthorized");
			if (flag2)
			{
				throw new ComponentException(603, message.m());
			}
			throw new ComponentException(600, message.m());
		}

		public override void eg(string url, bool[] flags)
		{
			// Redirects to download URLs that carry "tempauth" are already authorised, so the
			// bearer token is cleared before following them.
			bool flag = this.HasQueryParameter(url, "tempauth");
			if (flag)
			{
				base.OP("");
			}
			base.eg(url, flags);
			return;
		}

		public void O(string text1, string text2, string text3, int number, string text4, string text5)
		{
			bool flag = this.listener != null;
			if (flag)
			{
				this.listener.O(text1, text2, text3, number, text4, text5);
			}
			return;
		}

		public override void NC(int first, int second, bool[] flags)
		{
			bool flag = this.listener != null;
			if (flag)
			{
				this.listener.NC(first, second, flags);
			}
			return;
		}

		public virtual void S(string id, string name, string path, string description, int type, string info1, string info2, long size, string eTag, bool deleted)
		{
			bool flag = this.listener != null;
			if (flag)
			{
				this.listener.S(id, name, path, description, type, info1, info2, size, eTag, deleted);
			}
			return;
		}
	}
}
