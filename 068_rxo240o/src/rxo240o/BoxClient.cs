using System;

namespace rxo240o
{

  class BoxClient  : rxo240o.NRC , rxo240o.NRY , rxo240o.iPg , rxo240o.i 
  {
    private int createLinkAccess  = 0; 
    private bool createLinkAllowDownloads  = false; 
    private int downloadTarget  = 0; 
    private bool hashSimpleUploads  = false; 
    private int maxResults  = 0; 
    private int maxSearchResults  = 0; 
    private int thumbnailFormat  = 0; 
    private int thumbnailSize  = 0; 
    private rxo240o.NRD accountInfo  = new rxo240o.NRD() ; 
    private rxo240o.SfU accounts  = new rxo240o.SfU() ; 
    private rxo240o.SfU extraParams  = new rxo240o.SfU() ; 
    private rxo240o.SfU resources  = new rxo240o.SfU() ; 
    private rxo240o.TextBuffer authorization  = new rxo240o.TextBuffer() ; 
    private rxo240o.TextBuffer createLinkExpiration  = new rxo240o.TextBuffer() ; 
    private rxo240o.TextBuffer createLinkPassword  = new rxo240o.TextBuffer() ; 
    private rxo240o.TextBuffer defaultAccountFields  = new rxo240o.TextBuffer() ; 
    private rxo240o.TextBuffer defaultResourceFields  = new rxo240o.TextBuffer() ; 
    private rxo240o.TextBuffer metadataUpdateOrder  = new rxo240o.TextBuffer() ; 
    private rxo240o.hZQ uploadData  = new rxo240o.hZQ() ; 
    private rxo240o.TextBuffer listMarker  = new rxo240o.TextBuffer() ; 
    private rxo240o.TextBuffer sessionUrl  = new rxo240o.TextBuffer() ; 
    private rxo240o.TextBuffer retryAfter  = new rxo240o.TextBuffer() ; 
    private rxo240o.TextBuffer searchMarker  = new rxo240o.TextBuffer() ; 
    private rxo240o.SvS multipart  = null; 
    private rxo240o.Nxv oauth  = null; 
    private rxo240o.TextBuffer clientCreatedTime  = new rxo240o.TextBuffer() ; 
    private rxo240o.TextBuffer clientModifiedTime  = new rxo240o.TextBuffer() ; 
    private rxo240o.TextBuffer uploadExpDate  = new rxo240o.TextBuffer() ; 
    private rxo240o.TextBuffer versionId  = new rxo240o.TextBuffer() ; 
    private rxo240o.TextBuffer versionsMarker  = new rxo240o.TextBuffer() ; 
    private bool suppressContentType  = false; 
    private bool skipExtraParams  = false; 
    private int lastListType  = -1; 
    private bool holdRequestState  = false; 
    private rxo240o.NRY eventSink  = null; 
    private rxo240o.TextBuffer uploadTempFile  = new rxo240o.TextBuffer() ; 
    /// <summary>
    /// When the owner implements NRY, events are forwarded to it. Otherwise the forwarding methods
    /// do nothing.
    /// </summary>
    public BoxClient(Object owner, Object context) : base(owner, context)
    {
      bool noSink = !(owner is rxo240o.NRY);
      if (!noSink) {
        {
          eventSink = (rxo240o.NRY)owner;
        }
      }
      multipart = new rxo240o.SvS(owner, context);
      oauth = new rxo240o.Nxv(null, context, this);
      oauth.j("https://app.box.com/api/oauth2/authorize", "https://api.box.com/oauth2/token", "");
      Reset();
    }

    
    private void Reset()
    {
      createLinkAccess = 0;
      // Shared links allow downloads by default. A MaxResults or MaxSearchResults of -1 means no
      // limit parameter is sent.
      createLinkAllowDownloads = true;
      downloadTarget = 0;
      P = -1;
      hashSimpleUploads = false;
      suppressContentType = false;
      skipExtraParams = false;
      lastListType = -1;
      maxResults = -1;
      maxSearchResults = -1;
      holdRequestState = false;
      thumbnailFormat = 0;
      thumbnailSize = 0;
      this.Oh("application/json");
      FQ(1);
      accountInfo.o();
      createLinkExpiration.G();
      createLinkPassword.G();
      defaultAccountFields.p("address,created_at,enterprise,id,login,max_upload_size,modified_at,my_tags,name,phone,role,space_amount,space_used,status,type");
      defaultResourceFields.p("content_created_at,content_modified_at,created_at,created_by,description,etag,expires_at,file_version,id,item_status,modified_at,modified_by,name,owned_by,parent,purged_at,sha1,shared_link,size,sync_state,tags,trashed_at,type");
      accounts.Clear();
      metadataUpdateOrder.G();
      multipart.F();
      extraParams.Clear();
      resources.Clear();
      uploadData.k();
      listMarker.G();
      sessionUrl.G();
      retryAfter.G();
      searchMarker.G();
      uploadTempFile.G();
      clientCreatedTime.G();
      clientModifiedTime.G();
      uploadExpDate.G();
      versionId.G();
      versionsMarker.G();
      authorization.G();
      oauth.j("https://app.box.com/api/oauth2/authorize", "https://api.box.com/oauth2/token", "");
    }

    
    /// <summary>
    /// The value is stored here as well so that MK can tell an explicitly set Authorization apart
    /// from one that needs an OAuth token.
    /// </summary>
    public override void OP(string value)
    {
      authorization.p(value);
      base.OP(value);
    }

    
    public override string xf()
    {
      string value = authorization.m();
      return value;
    }

    
    public int r()
    {
      int value = createLinkAccess;
      return value;
    }

    
    public void j(int value)
    {
      bool valid = (((value >= 0)) && ((value <= 2)));
      if (!valid) {
        throw new rxo240o.ComponentException(202, "CreateLinkAccess must be set to 0, 1, or 2.");
      }
      createLinkAccess = value;
    }

    
    public int a()
    {
      int value = maxResults;
      return value;
    }

    
    public void p(int value)
    {
      // -1 means the server default. Otherwise the value must be 1-1000.
      bool valid = (((value == ((-1))) || ((value >= 1))) && ((value <= 1000)));
      if (!valid) {
        throw new rxo240o.ComponentException(202, "Valid values for MaxResults are -1 or 1-1000 (inclusive).");
      }
      maxResults = value;
    }

    
    public int I()
    {
      int value = maxSearchResults;
      return value;
    }

    
    public void s(int value)
    {
      bool valid = (((value == ((-1))) || ((value >= 1))) && ((value <= 200)));
      if (!valid) {
        throw new rxo240o.ComponentException(202, "Valid values for MaxSearchResults are -1 or 1-200 (inclusive).");
      }
      maxSearchResults = value;
    }

    
    public string k()
    {
      string value = listMarker.m();
      return value;
    }

    
    public void d(string value)
    {
      listMarker.p(value);
    }

    
    public rxo240o.SfU w()
    {
      rxo240o.SfU value = this.resources;
      return value;
    }

    
    public int V()
    {
      int value = thumbnailFormat;
      return value;
    }

    
    public void k(int value)
    {
      bool valid = (((value >= 0)) && ((value <= 1)));
      if (!valid) {
        throw new rxo240o.ComponentException(202, "ThumbnailFormat must be set to 0 or 1");
      }
      thumbnailFormat = value;
    }

    
    public int c()
    {
      int value = thumbnailSize;
      return value;
    }

    
    public void q(int value)
    {
      bool valid = (((value >= 0)) && ((value <= 6)));
      if (!valid) {
        throw new rxo240o.ComponentException(202, "ThumbnailSize must be set to a value in the range 0-6 (inclusive).");
      }
      thumbnailSize = value;
    }

    
    public override void AJ()
    {
      base.AJ();
      Reset();
    }

    
    /// <summary>
    /// Gets or sets configuration values by name, returning the value as text. The Resource* names
    /// are read-only and index into the resource collection, raising error 605 when the index is
    /// out of range. UploadExpDate and UploadFragmentSize are read-only.
    /// </summary>
    protected internal override string Ax(rxo240o.hBR property)
    {
      bool maxFileSizeCase = (property.E("AccountMaxFileSize") && property.p());
      if (maxFileSizeCase) {
        return Convert.ToString(accountInfo.q());
      }
      else {
        {
          bool createdTimeCase = (property.E("ClientCreatedTime"));
          if (createdTimeCase) {
            createdTimeCase = (property.p());
            if (createdTimeCase) {
              return clientCreatedTime.m();
            }
            else {
              {
                clientCreatedTime.p(property.H());
              }
            }
          }
          else {
            {
              bool modifiedTimeCase = (property.E("ClientModifiedTime"));
              if (modifiedTimeCase) {
                modifiedTimeCase = (property.p());
                if (modifiedTimeCase) {
                  return clientModifiedTime.m();
                }
                else {
                  {
                    clientModifiedTime.p(property.H());
                  }
                }
              }
              else {
                {
                  bool linkAccessCase = (property.E("CreateLinkAccess"));
                  if (linkAccessCase) {
                    linkAccessCase = (property.p());
                    if (linkAccessCase) {
                      return Convert.ToString(r());
                    }
                    else {
                      {
                        j(property.n());
                      }
                    }
                  }
                  else {
                    {
                      bool allowDownloadsCase = (property.E("CreateLinkAllowDownloads"));
                      if (allowDownloadsCase) {
                        allowDownloadsCase = (property.p());
                        if (allowDownloadsCase) {
                          return createLinkAllowDownloads ? "True" : "False";
                        }
                        else {
                          {
                            createLinkAllowDownloads = property.I();
                          }
                        }
                      }
                      else {
                        {
                          bool linkExpirationCase = (property.E("CreateLinkExpiration"));
                          if (linkExpirationCase) {
                            linkExpirationCase = (property.p());
                            if (linkExpirationCase) {
                              return createLinkExpiration.m();
                            }
                            else {
                              {
                                createLinkExpiration.p(property.H());
                              }
                            }
                          }
                          else {
                            {
                              bool linkPasswordCase = (property.E("CreateLinkPassword"));
                              if (linkPasswordCase) {
                                linkPasswordCase = (property.p());
                                if (linkPasswordCase) {
                                  return createLinkPassword.m();
                                }
                                else {
                                  {
                                    createLinkPassword.p(property.H());
                                  }
                                }
                              }
                              else {
                                {
                                  bool accountFieldsCase = (property.E("DefaultAccountFields"));
                                  if (accountFieldsCase) {
                                    accountFieldsCase = (property.p());
                                    if (accountFieldsCase) {
                                      return defaultAccountFields.m();
                                    }
                                    else {
                                      {
                                        defaultAccountFields.p(property.H());
                                      }
                                    }
                                  }
                                  else {
                                    {
                                      bool resourceFieldsCase = (property.E("DefaultResourceFields"));
                                      if (resourceFieldsCase) {
                                        resourceFieldsCase = (property.p());
                                        if (resourceFieldsCase) {
                                          return defaultResourceFields.m();
                                        }
                                        else {
                                          {
                                            defaultResourceFields.p(property.H());
                                          }
                                        }
                                      }
                                      else {
                                        {
                                          bool hashUploadsCase = (property.E("HashSimpleUploads"));
                                          if (hashUploadsCase) {
                                            hashUploadsCase = (property.p());
                                            if (hashUploadsCase) {
                                              return hashSimpleUploads ? "True" : "False";
                                            }
                                            else {
                                              {
                                                hashSimpleUploads = property.I();
                                              }
                                            }
                                          }
                                          else {
                                            {
                                              bool maxResultsCase = (property.E("MaxResults"));
                                              if (maxResultsCase) {
                                                maxResultsCase = (property.p());
                                                if (maxResultsCase) {
                                                  return Convert.ToString(a());
                                                }
                                                else {
                                                  {
                                                    p(property.n());
                                                  }
                                                }
                                              }
                                              else {
                                                {
                                                  bool maxSearchCase = (property.E("MaxSearchResults"));
                                                  if (maxSearchCase) {
                                                    maxSearchCase = (property.p());
                                                    if (maxSearchCase) {
                                                      return Convert.ToString(I());
                                                    }
                                                    else {
                                                      {
                                                        s(property.n());
                                                      }
                                                    }
                                                  }
                                                  else {
                                                    {
                                                      bool updateOrderCase = (property.E("MetadataUpdateOrder"));
                                                      if (updateOrderCase) {
                                                        updateOrderCase = (property.p());
                                                        if (updateOrderCase) {
                                                          return metadataUpdateOrder.m();
                                                        }
                                                        else {
                                                          {
                                                            metadataUpdateOrder.p(property.H());
                                                          }
                                                        }
                                                      }
                                                      else {
                                                        {
                                                          bool resCreatedCase = (property.E("ResourceClientCreatedTime") && property.p());
                                                          if (resCreatedCase) {
                                                            int index = property.w();
                                                            resCreatedCase = ((index >= 0) && ((index < resources.Count)));
                                                            if (!resCreatedCase) {
                                                              throw new rxo240o.ComponentException(605, "Invalid index.");
                                                            }
                                                            return ((rxo240o.NRl)(resources[index])).t();
                                                          }
                                                          else {
                                                            {
                                                              bool resModifiedCase = (property.E("ResourceClientModifiedTime") && property.p());
                                                              if (resModifiedCase) {
                                                                int index = property.w();
                                                                resModifiedCase = ((index >= 0) && ((index < resources.Count)));
                                                                if (!resModifiedCase) {
                                                                  throw new rxo240o.ComponentException(605, "Invalid index.");
                                                                }
                                                                return ((rxo240o.NRl)(resources[index])).n();
                                                              }
                                                              else {
                                                                {
                                                                  bool resExpirationCase = (property.E("ResourceExpirationTime") && property.p());
                                                                  if (resExpirationCase) {
                                                                    int index = property.w();
                                                                    resExpirationCase = ((index >= 0) && ((index < resources.Count)));
                                                                    if (!resExpirationCase) {
                                                                      throw new rxo240o.ComponentException(605, "Invalid index.");
                                                                    }
                                                                    return ((rxo240o.NRl)(resources[index])).y();
                                                                  }
                                                                  else {
                                                                    {
                                                                      bool resPurgeCase = (property.E("ResourcePurgeTime") && property.p());
                                                                      if (resPurgeCase) {
                                                                        int index = property.w();
                                                                        resPurgeCase = ((index >= 0) && ((index < resources.Count)));
                                                                        if (!resPurgeCase) {
                                                                          throw new rxo240o.ComponentException(605, "Invalid index.");
                                                                        }
                                                                        return ((rxo240o.NRl)(resources[index])).xt();
                                                                      }
                                                                      else {
                                                                        {
                                                                          bool resCanDownloadCase = (property.E("ResourceSharedLinkCanDownload") && property.p());
                                                                          if (resCanDownloadCase) {
                                                                            int index = property.w();
                                                                            resCanDownloadCase = ((index >= 0) && ((index < resources.Count)));
                                                                            if (!resCanDownloadCase) {
                                                                              throw new rxo240o.ComponentException(605, "Invalid index.");
                                                                            }
                                                                            return ((rxo240o.NRl)(resources[index])).xs() ? "True" : "False";
                                                                          }
                                                                          else {
                                                                            {
                                                                              bool resDownloadUrlCase = (property.E("ResourceSharedLinkDownloadURL") && property.p());
                                                                              if (resDownloadUrlCase) {
                                                                                int index = property.w();
                                                                                resDownloadUrlCase = ((index >= 0) && ((index < resources.Count)));
                                                                                if (!resDownloadUrlCase) {
                                                                                  throw new rxo240o.ComponentException(605, "Invalid index.");
                                                                                }
                                                                                return ((rxo240o.NRl)(resources[index])).xG();
                                                                              }
                                                                              else {
                                                                                {
                                                                                  bool resLinkExpirationCase = (property.E("ResourceSharedLinkExpiration") && property.p());
                                                                                  if (resLinkExpirationCase) {
                                                                                    int index = property.w();
                                                                                    resLinkExpirationCase = ((index >= 0) && ((index < resources.Count)));
                                                                                    if (!resLinkExpirationCase) {
                                                                                      throw new rxo240o.ComponentException(605, "Invalid index.");
                                                                                    }
                                                                                    return ((rxo240o.NRl)(resources[index])).xr();
                                                                                  }
                                                                                  else {
                                                                                    {
                                                                                      bool retryAfterCase = (property.E("RetryAfter"));
                                                                                      if (retryAfterCase) {
                                                                                        retryAfterCase = (property.p());
                                                                                        if (retryAfterCase) {
                                                                                          return retryAfter.m();
                                                                                        }
                                                                                        else {
                                                                                          {
                                                                                            retryAfter.p(property.H());
                                                                                          }
                                                                                        }
                                                                                      }
                                                                                      else {
                                                                                        {
                                                                                          bool thumbFormatCase = (property.E("ThumbnailFormat"));
                                                                                          if (thumbFormatCase) {
                                                                                            thumbFormatCase = (property.p());
                                                                                            if (thumbFormatCase) {
                                                                                              return Convert.ToString(V());
                                                                                            }
                                                                                            else {
                                                                                              {
                                                                                                k(property.n());
                                                                                              }
                                                                                            }
                                                                                          }
                                                                                          else {
                                                                                            {
                                                                                              bool thumbSizeCase = (property.E("ThumbnailSize"));
                                                                                              if (thumbSizeCase) {
                                                                                                thumbSizeCase = (property.p());
                                                                                                if (thumbSizeCase) {
                                                                                                  return Convert.ToString(c());
                                                                                                }
                                                                                                else {
                                                                                                  {
                                                                                                    q(property.n());
                                                                                                  }
                                                                                                }
                                                                                              }
                                                                                              else {
                                                                                                {
                                                                                                  bool expDateCase = (((property.E("UploadExpDate") && property.p())));
                                                                                                  if (expDateCase) {
                                                                                                    return uploadExpDate.m();
                                                                                                  }
                                                                                                  else {
                                                                                                    {
                                                                                                      bool fragmentSizeCase = (((property.E("UploadFragmentSize") || property.E("FragmentSize"))));
                                                                                                      if (fragmentSizeCase) {
                                                                                                        fragmentSizeCase = (property.p());
                                                                                                        if (fragmentSizeCase) {
                                                                                                          return Convert.ToString(P);
                                                                                                        }
                                                                                                      }
                                                                                                      else {
                                                                                                        {
                                                                                                          bool tempFileCase = (property.E("UploadTempFile"));
                                                                                                          if (tempFileCase) {
                                                                                                            tempFileCase = (property.p());
                                                                                                            if (tempFileCase) {
                                                                                                              return uploadTempFile.m();
                                                                                                            }
                                                                                                            else {
                                                                                                              {
                                                                                                                uploadTempFile.p(property.H());
                                                                                                              }
                                                                                                            }
                                                                                                          }
                                                                                                          else {
                                                                                                            {
                                                                                                              bool versionIdCase = (property.E("VersionId"));
                                                                                                              if (versionIdCase) {
                                                                                                                versionIdCase = (property.p());
                                                                                                                if (versionIdCase) {
                                                                                                                  return versionId.m();
                                                                                                                }
                                                                                                                else {
                                                                                                                  {
                                                                                                                    versionId.p(property.H());
                                                                                                                  }
                                                                                                                }
                                                                                                              }
                                                                                                              else {
                                                                                                                {
                                                                                                                  // OAuth names are checked before LogLevel and the
                                                                                                                  // base class, so the oauth object handles any name
                                                                                                                  // it recognises.
                                                                                                                  bool oauthCase = (oauth != null && oauth.H(property));
                                                                                                                  if (oauthCase) {
                                                                                                                    return oauth.F(property);
                                                                                                                  }
                                                                                                                  else {
                                                                                                                    {
                                                                                                                      bool logLevelCase = (property.E("LogLevel"));
                                                                                                                      if (logLevelCase) {
                                                                                                                        logLevelCase = (property.p());
                                                                                                                        if (logLevelCase) {
                                                                                                                          return base.Ax(property);
                                                                                                                        }
                                                                                                                        else {
                                                                                                                          {
                                                                                                                            // A LogLevel write is passed to oauth as well as to
                                                                                                                            // the base class.
                                                                                                                            oauth.F(property);
                                                                                                                            return base.Ax(property);
                                                                                                                          }
                                                                                                                        }
                                                                                                                      }
                                                                                                                      else {
                                                                                                                        {
                                                                                                                          return base.Ax(property);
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
          return "";
        }
      }
    }

    
    /// <summary>
    /// Copies an item into parentId, or into the root folder "d:0" when parentId is empty. An empty
    /// new name is left out of the request, and the version applies only when copying a file.
    /// </summary>
    public string F(string resourceId, string parentId, string newName)
    {
      ValidateResourceId("ResourceId", resourceId, true, true, false);
      ValidateResourceId("ParentId", parentId, false, true, true);
      rxo240o.TextBuffer url = new rxo240o.TextBuffer() ;
      bool isFile = IsFileId(resourceId);
      BuildResourceUrl("/copy", resourceId, url);
      base.q();
      eva.JF();
      G("name", newName, 2);
      eva.kO("parent");
      eva.JF();
      F("id", StripPrefix((((ComponentBase)this).X(parentId) > 0) ? (parentId) : ("d:0")));
      eva.JL();
      G("version", isFile ? versionId.m() : "", 2);
      eva.JL();
      G(url.m(), 2, eva.L());
      string newId = ParseResultId(isFile);
      return newId;
    }

    
    /// <summary>
    /// Creates a folder, placing it in the root "d:0" when parentId is empty.
    /// </summary>
    public string y(string folderName, string parentId)
    {
      vH(folderName, "FolderName must be specified when calling this method.");
      ValidateResourceId("ParentId", parentId, false, true, true);
      base.q();
      eva.JF();
      F("name", folderName);
      eva.kO("parent");
      eva.JF();
      F("id", StripPrefix((((ComponentBase)this).X(parentId) > 0) ? (parentId) : ("d:0")));
      eva.JL();
      eva.JL();
      G("https://api.box.com/2.0/folders", 2, eva.L());
      string newId = ParseResultId(false);
      return newId;
    }

    
    /// <summary>
    /// Deletes a file or folder. An item already in the trash is deleted through its /trash URL.
    /// Folders are deleted recursively.
    /// </summary>
    public void E(string resourceId)
    {
      ValidateResourceId("ResourceId", resourceId, true, true, false);
      rxo240o.NRl resource = new rxo240o.NRl() ;
      rxo240o.TextBuffer url = new rxo240o.TextBuffer() ;
      rxo240o.TextBuffer headers = new rxo240o.TextBuffer() ;
      rxo240o.TextBuffer savedHeaders = new rxo240o.TextBuffer() ;
      // Uses the cached item from the resource collection when present, so the trashed flag and
      // etag may come from the last listing rather than the server.
      GetResourceInfo(resourceId, resource);
      BuildResourceUrl("", resourceId, url);
      savedHeaders.p(this.xe());
      try {
        bool skip = !resource.xk();
        if (!skip) {
          url.y("/trash");
        }
        skip = (((ComponentBase)this).X(resource.r()) <= 0);
        if (!skip) {
          // If-Match makes the delete fail if the item changed since its etag was read.
          headers.F("If-Match: %s\r\n", new Object[]{resource.r()});
        }
        skip = !IsFolderId(resourceId);
        if (!skip) {
          this.vP("recursive", "true");
        }
        this.OY(headers.m());
        G(url.m(), 6, "");
      }
      finally {
        this.OY(savedHeaders.m());
        this.xl();
      }
    }

    
    /// <summary>
    /// Downloads file content (downloadTarget 0) or a thumbnail (downloadTarget 1). Folders are
    /// rejected with error 607.
    /// </summary>
    public void u(string fileId)
    {
      bool ok = !(((ComponentBase)this).X(fileId) == 0);
      if (!ok) {
        throw new rxo240o.ComponentException(604, "FileId must be specified when calling this method.");
      }
      ok = IsFileId(fileId);
      if (!ok) {
        throw new rxo240o.ComponentException(607, "The specified resource is a folder and cannot be downloaded.");
      }
      rxo240o.TextBuffer path = new rxo240o.TextBuffer() ;
      bool isContent;
      long expectedSize = -1;
      ok = !(downloadTarget == 0);
      if (!ok) {
        // The expected size is looked up first, so the download can be checked against it. If the
        // lookup fails, it stays -1.
        expectedSize = GetFileSize(fileId, versionId.m());
        path.p("/content");
        this.vK("version", versionId.m());
        isContent = true;
      }
      else {
        rxo240o.TextBuffer option = new rxo240o.TextBuffer() ;
        ThumbnailExtension(thumbnailFormat, option);
        path.F("/thumbnail.%s", new Object[]{option.m()});
        ThumbnailDimension(thumbnailSize, option);
        this.vP("min_height", option.m());
        this.vP("min_width", option.m());
        // The previous RetryAfter value is cleared, so a stale value is not mistaken for a new
        // one.
        retryAfter.G();
        isContent = false;
      }
      rxo240o.TextBuffer url = new rxo240o.TextBuffer() ;
      BuildResourceUrl(path.m(), fileId, url);
      DownloadFile(url.m(), isContent, expectedSize);
      ok = !(downloadTarget == 1);
      if (!ok) {
        // A thumbnail response that carries Retry-After is treated as not yet generated, and error
        // 700 is raised after the value is stored for the caller.
        retryAfter.p(Fg("Retry-After"));
        ok = (retryAfter.d() <= 0);
        if (!ok) {
          throw new rxo240o.ComponentException(700, "The thumbnail is not ready yet; retry the request later.");
        }
      }
    }

    
    /// <summary>
    /// The special id "trash" lists the trash. An empty id lists the root folder "d:0".
    /// </summary>
    public void y(string resourceId)
    {
      bool notTrash = !(((ComponentBase)this).X("trash", resourceId) == 0);
      if (!notTrash) {
        ListItems(2, "d:trash");
      }
      else {
        ValidateResourceId("ResourceId", resourceId, false, true, true);
        ListItems(0, (((ComponentBase)this).X(resourceId) > 0) ? (resourceId) : ("d:0"));
      }
    }

    
    /// <summary>
    /// Sends the cached copy of a listed item back to the server. The id must match an entry in the
    /// resource collection. For a file, the content is then uploaded as a replacement using the
    /// updated metadata from the response.
    /// </summary>
    public void X(string resourceId)
    {
      ValidateResourceId("ResourceId", resourceId, true, true, true);
      NRl resource = FindResource((((ComponentBase)this).X(resourceId) > 0) ? (resourceId) : ("d:0"));
      bool found = !(resource == null);
      if (!found) {
        rxo240o.TextBuffer message = new rxo240o.TextBuffer() ;
        message.p("Could not find an item in the Resource");
        message.y("s collection property");
        message.y(" with the specified resource Id.");
        throw new rxo240o.ComponentException(604, message.m());
      }
      rxo240o.NRl updated;
      UpdateResource(resource, false);
      bool isFile = (resource.xH() == 0);
      if (!isFile) {
        return;
      }
      updated = new rxo240o.NRl() ;
      ParseResource("/json", updated);
      UploadFile(updated, true);
    }

    
    public string E(string fileName, string parentId)
    {
      vH(fileName, "FileName must be specified when calling this method.");
      ValidateResourceId("ParentId", parentId, false, true, true);
      rxo240o.NRl resource = new rxo240o.NRl() ;
      resource.I(fileName);
      resource.t((((ComponentBase)this).X(parentId) > 0) ? (parentId) : ("d:0"));
      UploadFile(resource, false);
      string newId = ParseResultId(true);
      return newId;
    }

    
    /// <summary>
    /// Chooses the endpoint from the id prefix, then appends the bare id and the suffix. For
    /// example, "f:42" with "/copy" gives files/42/copy. An id without a prefix raises error 604.
    /// </summary>
    private void BuildResourceUrl(string suffix, string resourceId, rxo240o.TextBuffer url)
    {
      bool notFile = !(IsFileId(resourceId));
      if (!notFile) {
        url.p("https://api.box.com/2.0/files");
      }
      else {
        {
          notFile = !(IsFolderId(resourceId));
          if (!notFile) {
            url.p("https://api.box.com/2.0/folders");
          }
          else {
            throw new rxo240o.ComponentException(604, "Invalid resource Id; missing resource type prefix (\"f:\" or \"d:\").");
          }
        }
      }
      url.V('/');
      url.y(StripPrefix(resourceId));
      url.y(suffix);
    }

    
    /// <summary>
    /// Turns the offset paging fields of the last response into the offset of the next page. The
    /// next offset is offset plus limit. With offset 0, limit 100 and total 250 the marker becomes
    /// 100. With offset 200 it would be 300, which is not below 250, so the marker stays empty and
    /// paging ends.
    /// </summary>
    private void UpdateOffsetMarker(rxo240o.TextBuffer marker)
    {
      // The marker is cleared first, so a response without all three paging fields also ends
      // paging.
      marker.G();
      bool hasPaging = (H("/json/total_count") && H("/json/limit") && V("/json/offset"));
      if (!hasPaging) {
        return;
      }
      int next = base.V();
      I("/json/limit");
      next += base.V();
      I("/json/total_count");
      hasPaging = ((next > 0) && (next < base.V()));
      if (!hasPaging) {
        return;
      }
      marker.o(next);
    }

    
    /// <summary>
    /// Accepts value only if it passes one of the allowed checks: empty when allowEmpty, "f:" when
    /// allowFile, or "d:" when allowFolder. Otherwise error 604 is raised, naming the parameter.
    /// </summary>
    private void ValidateResourceId(string name, string value, bool allowFile, bool allowFolder, bool allowEmpty)
    {
      bool invalid = !((allowEmpty && (((ComponentBase)this).X(value) == 0)) || ((allowFile && IsFileId(value))) || ((allowFolder && IsFolderId(value))));
      rxo240o.TextBuffer message;
      bool fail = invalid;
      if (!fail) {
        return;
      }
      message = new rxo240o.TextBuffer() ;
      message.F("Invalid value \"%s\" provided for the '%s' parameter.", new Object[]{value, name});
      throw new rxo240o.ComponentException(604, message.m());
    }

    
    /// <summary>
    /// Downloads to the configured target. When eom is positive, a Range header asks for the bytes
    /// from that offset onward, so an interrupted download can continue.
    /// </summary>
    private void DownloadFile(string url, bool isContent, long expectedSize)
    {
      rxo240o.TextBuffer headers = new rxo240o.TextBuffer() ;
      rxo240o.TextBuffer savedHeaders = new rxo240o.TextBuffer() ;
      savedHeaders.p(this.xe());
      try {
        Jo(isContent);
        bool hasOffset = (eom > 0);
        if (hasOffset) {
          headers.p(this.xe());
          // Makes sure the existing header block ends with CRLF before the Range line is appended,
          // so the two headers do not run together.
          hasOffset = (((headers.d() > 0)) && !(headers.Rd("\r\n")));
          if (hasOffset) {
            headers.y("\r\n");
          }
          headers.y("Range: bytes=");
          headers.w(eom);
          headers.y("-\r\n");
          this.OY(headers.m());
        }
        suppressContentType = true;
        X(isContent, expectedSize);
        s(url, 1, "", false);
      }
      finally {
        this.OY(savedHeaders.m());
        Yb();
      }
      // This runs after the finally block, so it only runs when the request succeeded.
      w(uploadData, isContent);
    }

    
    private NRl FindResource(string resourceId)
    {
      bool empty = (((ComponentBase)this).X(resourceId) == 0);
      if (empty) {
        return null;
      }
      int index = 0;
      while ((index < resources.Count)) {
        NRl resource = ((NRl)(resources[index]));
        bool matches = (((ComponentBase)this).y(resourceId, resource.d()) == 0);
        if (matches) {
          return resource;
        }
        index++;
      }
      return null;
    }

    
    private void GetResourceInfo(string resourceId, rxo240o.NRl resource)
    {
      NRl cached = FindResource(resourceId);
      bool notCached = (cached == null);
      if (!notCached) {
        resource.Ct(cached);
      }
      else {
        I(resourceId, resource);
      }
    }

    
    /// <summary>
    /// Maps effective_access onto the CreateLinkAccess range: "collaborators" becomes 2, "company"
    /// becomes 1, and anything else becomes 0.
    /// </summary>
    private int ParseLinkAccess(string value)
    {
      bool matches = (((ComponentBase)this).y(value, "collaborators") == 0);
      if (matches) {
        return 2;
      }
      else {
        {
          matches = (((ComponentBase)this).y(value, "company") == 0);
          if (matches) {
            return 1;
          }
          else {
            {
              return 0;
            }
          }
        }
      }
    }

    
    /// <summary>
    /// Fetches an item's details into resource. A trashed item is fetched again from its /trash
    /// URL.
    /// </summary>
    protected internal void I(string resourceId, rxo240o.NRl resource)
    {
      rxo240o.TextBuffer url = new rxo240o.TextBuffer() ;
      BuildResourceUrl("", resourceId, url);
      // The default field list is added only when the caller has not already supplied "fields".
      bool hasFields = this.vg(eou, "fields");
      if (!hasFields) {
        this.vP("fields", defaultResourceFields.m());
      }
      try {
        // holdRequestState keeps the query parameters alive after the first request fails, so the
        // /trash retry sends the same fields.
        holdRequestState = true;
        G(url.m(), 1, "");
      }
      catch (rxo240o.ComponentException ex) {
        {
          // 702 is raised by Ol for "[trashed]" error codes. Any other error is rethrown
          // unchanged.
          bool trashed = (ex.q() == 702);
          if (trashed) {
            url.y("/trash");
            G(url.m(), 1, "");
          }
          else {
            {
              throw;
            }
          }
        }
      }
      finally {
        holdRequestState = false;
        this.xl();
      }
      ParseResource("/json", resource);
    }

    
    private int ParseSyncState(string value)
    {
      bool matches = (((ComponentBase)this).y(value, "partially_synced") == 0);
      if (matches) {
        return 3;
      }
      else {
        {
          matches = (((ComponentBase)this).y(value, "not_synced") == 0);
          if (matches) {
            return 2;
          }
          else {
            {
              matches = (((ComponentBase)this).y(value, "synced") == 0);
              if (matches) {
                return 1;
              }
              else {
                {
                  return 0;
                }
              }
            }
          }
        }
      }
    }

    
    /// <summary>
    /// Only 1 and 2 have text. Any other state, including 3 from ParseSyncState, produces an empty
    /// string.
    /// </summary>
    private void FormatSyncState(int state, rxo240o.TextBuffer result)
    {
      int value = state;
      switch (value) {
      case 1:
        {
          result.p("synced");
          break;
        }

      case 2:
        {
          result.p("not_synced");
          break;
        }

      default:
        {
          result.G();
          break;
        }
      }
    }

    
    private void ThumbnailExtension(int format, rxo240o.TextBuffer result)
    {
      bool isPng = (format == 1);
      if (!isPng) {
        result.p("jpg");
      }
      else {
        {
          result.p("png");
        }
      }
    }

    
    /// <summary>
    /// Maps the ThumbnailSize index 0-6 to pixels. 0 and any other value give 32, 1 gives 64, 2
    /// gives 94, and 6 gives 320. The same number is used as both minimum height and minimum width.
    /// </summary>
    private void ThumbnailDimension(int size, rxo240o.TextBuffer result)
    {
      int value = size;
      switch (value) {
      case 1:
        {
          result.p("64");
          break;
        }

      case 2:
        {
          result.p("94");
          break;
        }

      case 3:
        {
          result.p("128");
          break;
        }

      case 4:
        {
          result.p("160");
          break;
        }

      case 5:
        {
          result.p("256");
          break;
        }

      case 6:
        {
          result.p("320");
          break;
        }

      default:
        {
          result.p("32");
          break;
        }
      }
    }

    
    private void ComputeSha1(rxo240o.hZQ data, string filePath, bool option, bool encode, rxo240o.TextBuffer result)
    {
      y("sha1", filePath, data, uploadData, option, encode, result);
    }

    
    private bool IsFolderId(string resourceId)
    {
      // The length must be over 2, so a bare "d:" with no id is rejected.
      bool result = ((((ComponentBase)this).X(resourceId) > 2) && (L("d:", resourceId, 2) == 0));
      return result;
    }

    
    private bool IsFileId(string resourceId)
    {
      bool result = ((((ComponentBase)this).X(resourceId) > 2) && (L("f:", resourceId, 2) == 0));
      return result;
    }

    
    /// <summary>
    /// Lists one page of items. Type 0 is folder items with marker paging, type 1 is a search with
    /// offset paging, type 2 is trash with offset paging, and type 3 is file versions with offset
    /// paging.
    /// </summary>
    private void ListItems(int listType, string resourceId)
    {
      rxo240o.TextBuffer url = new rxo240o.TextBuffer() ;
      bool continuing = false;
      int paramIndex;
      rxo240o.NOM param;
      rxo240o.TextBuffer value;
      int kind = listType;
      bool flag;
      switch (kind) {
      case 0:
      case 2:
        {
          BuildResourceUrl("/items", resourceId, url);
          flag = (maxResults > 0);
          if (flag) {
            vd("limit", maxResults);
          }
          flag = (listType == 0);
          if (!flag) {
          }
          else {
            this.vP("usemarker", "true");
          }
          // A saved marker is only reused when the previous call listed the same type. Otherwise
          // the listing starts from the first page.
          continuing = ((lastListType == listType) && (listMarker.d() > 0));
          flag = !(continuing);
          if (flag) {
            break;
          }
          // Folder listings page by marker and trash listings page by offset, even though both
          // keep their position in listMarker.
          this.vP((listType == 0) ? ("marker") : ("offset"), listMarker.m());
          break;
        }

      case 1:
        {
          url.p("https://api.box.com/2.0/search");
          this.vP("query", resourceId);
          flag = (maxSearchResults > 0);
          if (flag) {
            vd("limit", maxSearchResults);
          }
          continuing = (searchMarker.d() > 0);
          flag = !(continuing);
          if (flag) {}
          else {
            this.vP("offset", searchMarker.m());
          }
          paramIndex = va(extraParams, "ancestor_folder_ids");
          flag = (paramIndex > (-1));
          if (flag) {
            param = ((NOM)(extraParams[paramIndex]));
            value = new rxo240o.TextBuffer() ;
            value.p(param.V());
            // The search API takes bare folder ids, so the "d:" prefixes are removed from the
            // ancestor_folder_ids extra parameter. Note that this edits the stored parameter in
            // place.
            value.k("d:", "");
            param.L(value.m());
          }
          break;
        }

      case 3:
        {
          BuildResourceUrl("/versions", resourceId, url);
          flag = (maxResults > 0);
          if (flag) {
            vd("limit", maxResults);
          }
          continuing = (versionsMarker.d() > 0);
          flag = !(continuing);
          if (flag) {}
          else {
            this.vP("offset", versionsMarker.m());
          }
          break;
        }

      default:
        {
          break;
        }
      }
      // Version listings do not take the resource field list.
      flag = (listType != 3);
      if (flag) {
        this.vP("fields", defaultResourceFields.m());
      }
      suppressContentType = true;
      G(url.m(), 1, "");
      // The collection is kept and appended to only when continuing the same list type and D
      // holds. In every other case it is replaced by this page.
      flag = (this.D && (lastListType == listType) && continuing);
      if (!flag) {
        this.resources.Clear();
      }
      // Version entries are tagged with the file id they belong to. Other entries get an empty
      // parent file id.
      ParseEntries((listType == 3) ? (resourceId) : (""));
      kind = listType;
      switch (kind) {
      case 0:
        {
          // An empty or null next_marker clears listMarker, which marks the end of the folder
          // listing.
          d((V("/json/next_marker") && !(z()))? (d()) : (""));
          break;
        }

      case 1:
        {
          UpdateOffsetMarker(searchMarker);
          break;
        }

      case 2:
        {
          UpdateOffsetMarker(listMarker);
          break;
        }

      case 3:
        {
          UpdateOffsetMarker(versionsMarker);
          break;
        }

      default:
        {
          break;
        }
      }
      // Recorded so the next call can tell whether its marker belongs to this listing.
      lastListType = listType;
    }

    
    /// <summary>
    /// Removes a two-character type prefix when the second character is ':'. For example, "f:123"
    /// becomes "123", and an id without a colon there is returned unchanged.
    /// </summary>
    private string StripPrefix(string resourceId)
    {
      B.p(resourceId);
      bool noPrefix = !(B.qT(1) == ':');
      if (!noPrefix) {
        B.Ry(2);
      }
      return B.m();
    }

    
    private void ParseEntries(string parentFileId)
    {
      rxo240o.TextBuffer path = new rxo240o.TextBuffer() ;
      I("/json/entries");
      int count = j();
      int index = 1;
      NRl entry;
      bool isWebLink;
      while ((index <= count)) {
        path.F("/json/entries/[%d]", new Object[]{index});
        V(path.m(), "/type");
        // Web-link entries are skipped, so they are neither stored nor reported to the event sink.
        isWebLink = (((ComponentBase)this).y("web_link", d()) == 0);
        if (!isWebLink) {
          entry = new rxo240o.NRl() ;
          entry.b(parentFileId);
          ParseResource(path.m(), entry);
          resources.Add(entry);
          J(entry.d(), entry.H(), entry.G(), entry.xH(), entry.s(), entry.I(), entry.xL(), entry.xO(), entry.r(), entry.L(), entry.xk(), entry.xn());
        }
        index++;
      }
    }

    
    /// <summary>
    /// Fills resource from the JSON object at path. "file_version" and "file" both become type 0,
    /// "folder" becomes type 1, and any other type raises error 600.
    /// </summary>
    private void ParseResource(string path, rxo240o.NRl resource)
    {
      rxo240o.TextBuffer text = new rxo240o.TextBuffer() ;
      V(path, "/type");
      text.p(d());
      bool isVersion = text.Rq("file_version");
      bool found = (isVersion || text.RH("file"));
      if (found) {
        resource.CI(0);
      }
      else {
        {
          found = text.Rq("folder");
          if (found) {
            resource.CI(1);
          }
          else {
            {
              throw new rxo240o.ComponentException(600, "Couldn't parse resource; unsupported type.");
            }
          }
        }
      }
      // Fields that are present but null are skipped, so the previous value on the resource is
      // kept.
      found = (s(path, "/content_created_at") && !(z()));
      if (found) {
        resource.y(d());
      }
      found = (s(path, "/content_modified_at") && !(z()));
      if (found) {
        resource.X(d());
      }
      found = (s(path, "/created_by/login"));
      if (found) {
        resource.a(d());
      }
      found = (s(path, "/created_at") && !(z()));
      if (found) {
        resource.k(d());
      }
      found = (s(path, "/description"));
      if (found) {
        resource.s(d());
      }
      found = (s(path, "/etag") && !(z()));
      if (found) {
        resource.m(d());
      }
      found = (s(path, "/expires_at") && !(z()));
      if (found) {
        resource.o(d());
      }
      found = (s(path, "/sha1"));
      if (found) {
        resource.q(d());
      }
      found = (s(path, "/id"));
      if (found) {
        // For a version object, the id is a version id, not an item id, so it gets no prefix.
        found = isVersion;
        if (found) {
          resource.Cu(d());
        }
        else {
          {
            resource.b(AddPrefix(d(), resource.xH() == 0));
          }
        }
      }
      found = (s(path, "/modified_by/login"));
      if (found) {
        resource.V(d());
      }
      found = (s(path, "/modified_at"));
      if (found) {
        resource.n(d());
      }
      found = (s(path, "/name"));
      if (found) {
        resource.I(d());
      }
      found = (s(path, "/owned_by/login"));
      if (found) {
        resource.u(d());
      }
      found = (s(path, "/parent/id"));
      if (found) {
        // Parent ids are always folders, so they are given the "d:" prefix.
        resource.t(AddPrefix(d(), false));
      }
      found = (s(path, "/purged_at") && !(z()));
      if (found) {
        resource.z(d());
      }
      found = (s(path, "/shared_link") && !(z()));
      if (found) {
        found = (s(path, "/shared_link/url"));
        if (found) {
          resource.Cy(d());
        }
        found = (s(path, "/shared_link/effective_access"));
        if (found) {
          resource.CX(ParseLinkAccess(d()));
        }
        found = (s(path, "/shared_link/permissions/can_download"));
        if (found) {
          resource.Ca(E());
        }
        found = (s(path, "/shared_link/download_url") && !(z()));
        if (found) {
          resource.Ck(d());
        }
        found = (s(path, "/shared_link/unshared_at") && !(z()));
        if (found) {
          resource.Cs(d());
        }
        found = (s(path, "/shared_link/is_password_enabled"));
        if (found) {
          resource.Cm(E());
        }
      }
      found = (s(path, "/size"));
      if (found) {
        resource.Co(p());
      }
      found = (s(path, "/sync_state"));
      if (found) {
        resource.Cq(ParseSyncState(d()));
      }
      found = (s(path, "/tags"));
      if (found) {
        rxo240o.TextList tags = new rxo240o.TextList() ;
        c(tags);
        H(tags, ",", text);
        resource.Cb(text.m());
      }
      found = (s(path, "/item_status"));
      if (found) {
        // Any item_status other than "active" marks the resource as trashed.
        resource.CV(!(((ComponentBase)this).y("active", d()) == 0));
      }
      found = (s(path, "/trashed_at") && !(z()));
      if (found) {
        resource.Cn(d());
      }
      found = (s(path, "/file_version/id"));
      if (found) {
        resource.Cu(d());
      }
    }

    
    /// <summary>
    /// Reads the id of the created item, either from a single-object response or from the first
    /// entry of a collection response, and adds the f:/d: prefix.
    /// </summary>
    private string ParseResultId(bool isFile)
    {
      bool found = V("/json/id");
      if (found) {
        return AddPrefix(d(), isFile);
      }
      else {
        {
          found = (s("/json/entries", "/[1]/id"));
          if (found) {
            return AddPrefix(d(), isFile);
          }
          else {
            {
              throw new rxo240o.ComponentException(600, "Cannot parse resource Id from response.");
            }
          }
        }
      }
    }

    
    private void ParseUploadSession()
    {
      I("/json/session_endpoints/status");
      sessionUrl.p(d());
      I("/json/session_expires_at");
      uploadExpDate.p(d());
      I("/json/part_size");
      P = base.V();
      // The resume offset is the part size times the number of parts already processed. For
      // example, a part size of 8388608 with 3 parts processed puts eom at 25165824. This assumes
      // every processed part is full size.
      I("/json/num_parts_processed");
      eom = (P * p());
    }

    
    /// <summary>
    /// Ids exposed by this class always carry "f:" or "d:", and BuildResourceUrl depends on that
    /// prefix to pick the files or folders endpoint.
    /// </summary>
    private string AddPrefix(string id, bool isFile)
    {
      B.p(isFile ? ("f:") : ("d:"));
      B.y(id);
      return B.m();
    }

    
    private void CreateUploadSession(string url, string body)
    {
      skipExtraParams = true;
      this.Oh("application/json");
      G(url, 2, body);
      ParseUploadSession();
    }

    
    /// <summary>
    /// Collects the parts the server already holds for the session, page by page. The result is a
    /// comma-separated list of JSON objects that is later wrapped in a JSON array for the commit
    /// request.
    /// </summary>
    private void ListUploadedParts(rxo240o.TextBuffer parts)
    {
      rxo240o.TextBuffer url = new rxo240o.TextBuffer() ;
      vH(sessionUrl.m(), "ResumeURL must be set before attempting to retrieve list of already uploaded fragments.");
      url.p(sessionUrl.m());
      url.y("/parts");
      this.Oh("");
      parts.G();
      rxo240o.TextBuffer page = new rxo240o.TextBuffer() ;
      bool more;
      do {
        skipExtraParams = true;
        more = (page.d() > 0);
        if (more) {
          this.vP("offset", page.m());
        }
        G(url.m(), 1, "");
        evb.kC(true);
        more = base.t("/json/entries", page);
        if (!more) {
          // Failing to read entries here means the commit cannot be built, so the error is
          // reported as a failed commit rather than a failed listing.
          throw new rxo240o.ComponentException(600, "Failed to commit resumable upload.");
        }
        // Keeps only the text between the first '[' and the last ']', so the entries of several
        // pages can be joined with commas into one array body.
        page.a(page.Rp('[') + 1, page.RG(']'));
        page.n();
        more = (parts.d() > 0);
        if (more) {
          parts.V(',');
        }
        parts.y(page.m());
        // Reads the paging fields of the page just fetched. An empty result stops the loop.
        UpdateOffsetMarker(page);
        more = (page.d() > 0);
      }
      while (more);
    }

    
    /// <summary>
    /// Uploads file content, either as one multipart request or through a resumable session. When
    /// replace is false a new file is created in resource.xx(); when true the existing file's
    /// content is replaced. Folders are never uploaded.
    /// </summary>
    private void UploadFile(rxo240o.NRl resource, bool replace)
    {
      // A resume needs both eop and a non-zero offset, and it must reuse the session URL from the
      // earlier upload.
      bool resuming = (eop && eom > 0);
      bool check = (resuming && sessionUrl.d() == 0);
      if (check) {
        throw new rxo240o.ComponentException(609, "UploadSessionId must be set before attempting to resume an upload.");
      }
      YX();
      rxo240o.TextBuffer tempFile = new rxo240o.TextBuffer() ;
      bool tempCreated = false;
      long size = Jt(uploadData);
      // Only files are uploaded. Replacing with zero bytes of data returns without sending
      // anything, while creating a new file is allowed with no data.
      check = (((resource.xH() == 0) && ((size != 0) || (!(replace)))));
      if (!check) {
        return;
      }
      // Unless the size is unknown with no stream, or Yw() is false, the data is first copied to a
      // temporary file and the size is measured from that file. The temporary file is deleted in
      // the finally block.
      check = (((size <= 0) && (eos == null)) || (!(Yw())));
      if (!check) {
        JV(tempFile);
        E(tempFile.m(), true, uploadData, eos);
        tempCreated = true;
        size = Jb(tempFile.m());
      }
      // Chunked upload is used when resuming, or when eop is set and the size is known and
      // positive. Otherwise the simple multipart upload is used.
      bool chunked = (resuming || (eop && size > 0));
      long streamPosition = -1;
      // When streaming straight from eos, its position is remembered so the stream can be rewound
      // after chunking to compute the whole-file digest.
      check = ((chunked && !(tempCreated) && !(eos == null)));
      if (check) {
        streamPosition = ((NUe)this).z();
      }
      bool savedOption = AC();
      rxo240o.TextBuffer savedContentType = new rxo240o.TextBuffer() ;
      rxo240o.TextBuffer savedHeaders = new rxo240o.TextBuffer() ;
      try {
        savedContentType.p(this.xC());
        savedHeaders.p(this.xe());
        YG();
        // eov stays set for the whole upload so MK does not call YG() between the session, chunk
        // and commit requests. It is cleared again in the finally block.
        eov = true;
        rxo240o.TextBuffer attributes = new rxo240o.TextBuffer() ;
        if (!(resuming)) {
          {
            base.q();
            eva.JF();
            if (!(replace)) {
              {
                // The session-create request names the file "file_name", while the simple upload
                // attributes use "name".
                F((chunked ? ("file_name") : ("name")), resource.H());
              }
            }
            if (chunked) {
              {
                w("file_size", size);
                if (!(replace)) {
                  F("folder_id", StripPrefix(resource.xx()));
                }
              }
            }
            else {
              G("content_modified_at", clientModifiedTime.m(), 2);
              if (!(replace)) {
                {
                  G("content_created_at", clientCreatedTime.m(), 2);
                  eva.kO("parent");
                  eva.JF();
                  F("id", StripPrefix(resource.xx()));
                  eva.JL();
                }
              }
            }
            eva.JL();
            attributes.p(eva.L());
            // An empty object means no attribute applied, so no attributes part or body is sent.
            if (!(attributes.Rq("{}"))) {
            }
            else {
              attributes.G();
            }
          }
        }
        rxo240o.TextBuffer url = new rxo240o.TextBuffer() ;
        url.p("https://upload.box.com/api/2.0/files");
        // On replace, the file id goes into the URL path: files/{id}/content for a simple upload,
        // or files/{id}/upload_sessions for a chunked one. A resume skips this because the session
        // URL is already known.
        if (replace && !(resuming)) {
          url.G("/%s", new Object[]{StripPrefix(resource.d())});
        }
        if (!(chunked)) {
          url.y("/content");
          SimpleUpload(url.m(), resource.H(), replace ? (resource.r()) : (""), attributes, tempFile.m());
        }
        else {
          {
            if (!(resuming)) {
              {
                url.y("/upload_sessions");
                CreateUploadSession(url.m(), attributes.m());
              }
            }
            if (streamPosition > (-1)) {
              Co(false);
            }
            u(size, uploadData, tempFile.m());
            rxo240o.TextBuffer headers = new rxo240o.TextBuffer() ;
            rxo240o.TextBuffer parts = new rxo240o.TextBuffer() ;
            z(streamPosition);
            // The whole-file SHA-1 is computed after all chunks are sent and goes into the commit
            // request's Digest header. The same buffer is then reused for the parts list.
            ComputeSha1(null, tempFile.m(), savedOption, true, parts);
            headers.F("Digest: sha=%s\r\n", new Object[]{parts.m()});
            // The etag is sent as If-Match so the commit fails if the file changed since it was
            // read.
            if (replace && ((((ComponentBase)this).X(resource.r()) > 0))) {
              headers.G("If-Match: %s\r\n", new Object[]{resource.r()});
            }
            this.OY(headers.m());
            this.Oh("application/json");
            ListUploadedParts(parts);
            base.q();
            eva.JF();
            // Only the modified time is sent as a commit attribute. The created time is not part
            // of the commit.
            if (!(clientModifiedTime.d() > 0)) {
            }
            else {
              {
                eva.kO("attributes");
                eva.JF();
                F("content_modified_at", clientModifiedTime.m());
                eva.JL();
              }
            }
            eva.kO("parts");
            eva.Ja();
            eva.kq(parts.m());
            eva.Jw();
            eva.JL();
            url.p(sessionUrl.m());
            url.y("/commit");
            skipExtraParams = true;
            G(url.m(), 2, eva.L());
          }
        }
      }
      finally {
        if (tempCreated) {
          Jw(tempFile.m());
        }
        this.Oh(savedContentType.m());
        this.OY(savedHeaders.m());
        eov = false;
        this.xl();
        Co(savedOption);
      }
    }

    
    /// <summary>
    /// Returns -1 when the id is not a file or when the size request fails in any way. Errors are
    /// swallowed here on purpose so the download can go ahead.
    /// </summary>
    private long GetFileSize(string fileId, string version)
    {
      long size = -1;
      bool isFile = IsFileId(fileId);
      if (!isFile) {
        return size;
      }
      rxo240o.TextBuffer url = new rxo240o.TextBuffer() ;
      BuildResourceUrl("", fileId, url);
      this.vK("version", version);
      this.vP("fields", "size");
      try {
        G(url.m(), 1, "");
        bool hasSize = V("/json/size");
        if (hasSize) {
          size = p();
        }
      }
      catch (rxo240o.ComponentException) {}
      return size;
    }

    
    /// <summary>
    /// Updates an item's metadata. With nameOnly set, only the parent and the name are sent. A sync
    /// state is sent only for folders.
    /// </summary>
    private void UpdateResource(rxo240o.NRl resource, bool nameOnly)
    {
      rxo240o.TextBuffer text = new rxo240o.TextBuffer() ;
      base.q();
      eva.JF();
      text.p(StripPrefix(resource.xx()));
      bool flag = (text.d() > 0);
      if (flag) {
        eva.kO("parent");
        eva.JF();
        F("id", text.m());
        eva.JL();
      }
      flag = !(nameOnly);
      if (!flag) {
        G("name", resource.H(), 2);
      }
      else {
        {
          rxo240o.TextList tags = new rxo240o.TextList() ;
          F("name", resource.H());
          F("description", resource.G());
          q(resource.xd(), ",", tags);
          y("tags", tags, 2);
          flag = (resource.xH() == 1);
          if (flag) {
            {
              FormatSyncState(resource.xB(), text);
              G("sync_state", text.m(), 2);
            }
          }
        }
      }
      eva.JL();
      rxo240o.TextBuffer url = new rxo240o.TextBuffer() ;
      rxo240o.TextBuffer headers = new rxo240o.TextBuffer() ;
      rxo240o.TextBuffer savedHeaders = new rxo240o.TextBuffer() ;
      BuildResourceUrl("", resource.d(), url);
      savedHeaders.p(this.xe());
      // If-Match is added only when an etag is known, so updates without one are unconditional.
      flag = (((ComponentBase)this).X(resource.r()) > 0);
      if (!flag) {
      }
      else {
        headers.F("If-Match: %s\r\n", new Object[]{resource.r()});
      }
      try {
        skipExtraParams = true;
        this.OY(headers.m());
        this.vP("fields", defaultResourceFields.m());
        G(url.m(), 5, eva.L());
      }
      finally {
        this.OY(savedHeaders.m());
        this.xl();
      }
    }

    
    /// <summary>
    /// Sends the whole file as multipart/form-data. The optional JSON "attributes" part is placed
    /// before the "file" part.
    /// </summary>
    private void SimpleUpload(string url, string fileName, string etag, rxo240o.TextBuffer attributes, string filePath)
    {
      rxo240o.TextBuffer headers = new rxo240o.TextBuffer() ;
      bool flag = !(hashSimpleUploads);
      rxo240o.TextBuffer hash;
      // The SHA-1 is sent in a header named Content-MD5 when hashSimpleUploads is set.
      if (!flag) {
        hash = new rxo240o.TextBuffer() ;
        ComputeSha1(null, filePath, false, false, hash);
        headers.F("Content-MD5: %s\r\n", new Object[]{hash.m()});
      }
      flag = (((ComponentBase)this).X(etag) > 0);
      if (!flag) {
      }
      else {
        headers.G("If-Match: %s\r\n", new Object[]{etag});
      }
      multipart.F();
      flag = (attributes.d() > 0);
      rxo240o.SYA attributesPart;
      if (!flag) {
      }
      else {
        {
          attributesPart = new rxo240o.SYA() ;
          attributesPart.a(4);
          attributesPart.Kd("Content-Disposition: form-data; name=\"attributes\"\r\nContent-Type: application/json\r\n");
          attributesPart.KE(rxo240o.hBA.da(attributes.m()));
          multipart.pK().Add(attributesPart);
        }
      }
      rxo240o.SYA filePart = new rxo240o.SYA() ;
      // The source of the file part is chosen in this order: the temporary file path, then the
      // stream eos, then ((NUe)this).b() when x is non-empty, then the uploadData buffer.
      flag = (((ComponentBase)this).X(filePath) > 0);
      if (!flag) {
        {
          flag = !(eos == null);
          if (!flag) {
            {
              flag = (x.c() > 0);
              if (!flag) {
                {
                  flag = (uploadData.c() > 0);
                  if (!flag) {
                  }
                  else {
                    filePart.t = uploadData.u();
                  }
                }
              }
              else {
                filePart.Kn(((NUe)this).b());
              }
            }
          }
          else {
            filePart.Kq(eos);
          }
        }
      }
      else {
        filePart.Kn(filePath);
      }
      rxo240o.TextBuffer disposition = new rxo240o.TextBuffer() ;
      disposition.F("Content-Disposition: form-data; name=\"file\"; filename=\"%s\"\r\nContent-Type: application/octet-stream\r\n", new Object[]{fileName});
      filePart.a(4);
      filePart.Kd(disposition.m());
      multipart.pK().Add(filePart);
      bool usesTempFile = false;
      try {
        // With UploadTempFile set, the multipart body is written to that file and sent from disk
        // rather than built in memory. The file is deleted afterwards in the finally block.
        flag = (uploadTempFile.d() > 0);
        if (!flag) {
          {
            multipart.b();
          }
        }
        else {
          {
            usesTempFile = true;
            multipart.E(uploadTempFile.m());
            multipart.r();
            ((NUP)this).L(uploadTempFile.m());
          }
        }
        flag = !(usesTempFile);
        rxo240o.TextBuffer contentType = new rxo240o.TextBuffer() ;
        contentType.F("multipart/form-data; boundary=\"%s\"", new Object[]{multipart.X()});
        this.Oh(contentType.m());
        this.OY(headers.m());
        skipExtraParams = true;
        if (!flag) {
          {
            Jp(Jb(uploadTempFile.m()));
            G(url, 2, "");
          }
        }
        else {
          {
            byte[] body = multipart.G();
            Jp(body.Length);
            MK(url, 2, body, body.Length, true);
          }
        }
      }
      finally {
        flag = !(usesTempFile);
        if (!flag) {
          Jw(uploadTempFile.m());
        }
      }
    }

    
    /// <summary>
    /// Sends one chunk of a resumable upload to the session URL. The Content-Range is inclusive at
    /// both ends. With eom at 0, a chunk of 8388608 bytes and a total of 20000000, it reads "bytes
    /// 0-8388607/20000000". The next chunk then starts at 8388608. eom must only advance after MK
    /// returns, so a failed chunk is sent again from the same offset.
    /// </summary>
    protected internal override void eU(rxo240o.hZQ chunk, long totalSize)
    {
      skipExtraParams = true;
      rxo240o.TextBuffer digest = new rxo240o.TextBuffer() ;
      rxo240o.TextBuffer headers = new rxo240o.TextBuffer() ;
      // Each chunk carries its own SHA-1 digest, separate from the whole-file digest sent at
      // commit.
      ComputeSha1(chunk, "", false, true, digest);
      headers.F("Content-Range: bytes %lld-%lld/%lld\r\nDigest: sha=%s\r\n", new Object[]{eom, ((eom + chunk.c()) - 1), totalSize, digest.m()});
      this.OY(headers.m());
      this.Oh("application/octet-stream");
      MK(sessionUrl.m(), 5, chunk.u(), chunk.c(), true);
      eom += chunk.c();
    }

    
    /// <summary>
    /// Builds the final request URL. The query string already in the URL is split back into
    /// name/value pairs and re-added together with the extra parameters, so everything is emitted
    /// once, in order, with the values encoded.
    /// </summary>
    private void BuildRequestUrl(string url, rxo240o.TextBuffer result)
    {
      result.p(url);
      result.E();
      // When skipExtraParams is set, the user's extra parameters are left off. This applies to
      // requests such as upload session and commit calls.
      bool skip = skipExtraParams;
      int index;
      rxo240o.NOM param;
      if (!skip) {
        index = 0;
        while ((index < extraParams.Count)) {
          param = ((rxo240o.NOM)(extraParams[index]));
          this.vP(param.y(), param.V());
          index++;
        }
      }
      int queryStart = result.Rp('?');
      if (queryStart > (-1)) {
        rxo240o.TextList pairs = new rxo240o.TextList() ;
        q(result.qf(queryStart + 1), "&", pairs);
        result.a(0, queryStart);
        rxo240o.TextBuffer name = new rxo240o.TextBuffer() ;
        rxo240o.TextBuffer value = new rxo240o.TextBuffer() ;
        index = 0;
        while ((index < pairs.w())) {
          name.p(pairs.w(index));
          int separator = name.Rp('=');
          bool hasName = true;
          // For "a=1&b" the pairs become a=1 and b with an empty value. A pair starting with '='
          // has no name and is dropped.
          if (((separator < 0) || ((separator >= (name.d() - 1))))) {
            value.G();
          }
          else {
            hasName = (separator > 0);
            if (hasName) {
              value.p(name.qf(separator + 1));
              name.a(0, separator);
            }
          }
          if (hasName) {
            this.vP(name.m(), value.m());
          }
          index++;
        }
      }
      index = 0;
      while ((index < eou.Count)) {
        param = ((rxo240o.NOM)(eou[index]));
        result.V((index > 0) ? ('&') : ('?'));
        result.qk(param.y());
        result.V('=');
        result.qk(param.V());
        index++;
      }
    }

    
    /// <summary>
    /// Sends every request. When OAuth is in use and no Authorization value was set, a token is
    /// obtained first, refreshing it if needed.
    /// </summary>
    protected internal override void MK(string url, int method, byte[] data, int length, bool flag)
    {
      bool refresh;
      string token;
      rxo240o.TextBuffer requestUrl, savedContentType;
      // A negative length means the whole data array is sent.
      if (!(length >= 0)) {
        length = data.Length;
      }
      bool check = (oauth.r() && ((authorization.d() == 0)));
      if (check) {
        refresh = oauth.L();
        if (refresh) {
          oauth.j(false);
        }
        token = oauth.c();
        base.OP(token);
      }
      requestUrl = new rxo240o.TextBuffer() ;
      savedContentType = new rxo240o.TextBuffer() ;
      try {
        // For downloads and listings the content type is blanked for this request only and
        // restored in the finally block.
        check = suppressContentType;
        if (check) {
          {
            savedContentType.p(this.xC());
            this.Oh("");
          }
        }
        BuildRequestUrl(url, requestUrl);
        Jp(requestUrl.m());
        o(data, 0, length);
        I(method, flag);
      }
      finally {
        check = (savedContentType.d() > 0);
        if (check) {
          {
            this.Oh(savedContentType.m());
          }
        }
        // While an upload is in progress (eov), YG() is skipped so state is kept between that
        // upload's requests.
        check = eov;
        if (!check) {
          YG();
        }
        YE();
        this.xl();
      }
    }

    
    /// <summary>
    /// Clears the per-request flags. holdRequestState suppresses the clearing so that a retried
    /// request in I() keeps the same parameters.
    /// </summary>
    protected internal override void xl()
    {
        bool hold = holdRequestState;
      if (!hold) {
        suppressContentType = false;
        skipExtraParams = false;
        base.xl();
      }
    }

    
    /// <summary>
    /// Converts an error response into an exception. Auth-related codes map to 603, a "[trashed]"
    /// code maps to 702 (which I() retries against /trash), and every other error maps to 600.
    /// </summary>
    protected internal override void Ol(rxo240o.TextBuffer response)
    {
      rxo240o.TextBuffer message = new rxo240o.TextBuffer() ;
      y();
      try {
        evb.k(response.m());
        evb.z();
        evb.s("/json/code");
        message.F("Server Error [%s]", new Object[]{d()});
        bool hasMessage = V("/json/message");
        if (!hasMessage) {
        }
        else {
          message.G(": %s", new Object[]{d()});
        }
      }
      catch (Exception) {
        {
          message.p("Unable to parse the response error from the received data.");
        }
      }
      bool matches = message.qy("unauthorized") || message.qy("invalid_grant") || message.qy("access_denied_insufficient_permissions");
      if (matches) {
        throw new rxo240o.ComponentException(603, message.m());
      }
      matches = message.qy("[trashed]");
      if (matches) {
        throw new rxo240o.ComponentException(702, message.m());
      }
      throw new rxo240o.ComponentException(600, message.m());
    }

    
    public override void NC(int first, int second, bool[] flags)
    {
      bool noSink = (eventSink == null);
      if (!noSink) {
        eventSink.NC(first, second, flags);
      }
    }

    
    public void R(string text1, string text2, int number, string text3, string text4, string text5)
    {
      bool noSink = (eventSink == null);
      if (!noSink) {
        eventSink.R(text1, text2, number, text3, text4, text5);
      }
    }

    
    public void J(string id, string name, string description, int type, string detail1, string detail2, long size, string detail3, string etag, string detail4, bool trashed, string detail5)
    {
      bool noSink = (eventSink == null);
      if (!noSink) {
        eventSink.J(id, name, description, type, detail1, detail2, size, detail3, etag, detail4, trashed, detail5);
      }
    }
  }
}
