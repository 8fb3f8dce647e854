using System;
using EvdeFen.Sql;

namespace rxo240o
{
  /// <summary>
  /// Data Lake storage over REST. For the list type, paths are resolved against a root taken from
  /// the location.
  /// </summary>
  class DataLakeStorageClient : IRemoteStorageClient, ICacheEntry
  {
    private readonly RemoteSourceSettings settings;
    private readonly iOM monitoredStream;
    private readonly iRP requester;
    private readonly string rootPath;

    public DataLakeStorageClient(RemoteSourceSettings config, iOM stream)
    {
      settings = config;
      if(settings != null){
        // Registers the JSON paths where the service reports error messages and codes.
        PY.pr(settings.d(), new string[] { "/json/error/message" }, new string[] { "/json/error/code" });
      }
      monitoredStream = stream;

      requester = new iRP();
      rootPath = GetRootPath(config);
    }

    public void gv(StorageEntry node)
    {
      string FILE = RemoteSourceHelpers.q(rootPath, node.t());
      string FILESYSTEM = iRW.L(settings.s("ADLGen2FileSystem"), FILE, false);
      string URL = settings.s("ADLGen2Domain") + FILESYSTEM;

      requester.D(settings.a(), settings.d(), monitoredStream, URL, settings.s("ADLGen2Account"), "GET", null);
    }

    public StorageEntries gW(StorageEntry node)
    {
      string DIR = RemoteSourceHelpers.q(rootPath, node.t());
      iRv lister = new iRv(requester, settings, rootPath);
      StorageEntries nodeL = lister.c(DIR);

      return nodeL;
    }

    public void gf()
    {
      if (monitoredStream != null) {
        monitoredStream.d();
      }

      requester.a();
    }

    public bool gK(StorageEntry node)
    {
      try {
        string path = RemoteSourceHelpers.q(rootPath, node.t());
        // Recursively delete all dirs, subdirs and files
        if (path.EndsWith("/"))
          path = StringUtil.X(path, 0, path.Length - 1);

        string continuation = null;
        do {
          string FILESYSTEM = iRW.L(settings.s("ADLGen2FileSystem"), path, false);
          string URL = settings.s("ADLGen2Domain") + FILESYSTEM + "?recursive=true";
          if (!PY.FM(settings.a("Timeout"))) {
            URL += "&timeout=" + settings.a("Timeout");
          }

          if (continuation != null) {
            URL += "&continuation=" + continuation;
          }

          requester.v(settings.a(), settings.d(), URL, settings.s("ADLGen2Account"), "DELETE", null);

          // Reads the continuation header of the DELETE just sent.
          SettingsMap httpResInfo = requester.y();

          continuation = null;
          if (httpResInfo != null && httpResInfo.ContainsKey("x-ms-continuation")) {
            continuation = (string)httpResInfo.a("x-ms-continuation");
          }
        } while (continuation != null);
      } catch (Exception e) {
        iON.F(settings.cx(), e);

        return false;
      }

      return true;
    }

    public void PK(StorageEntry source, StorageEntry target)
    {
      throw new fl("The 'COPY' operation is not supported for this storage.");
    }

    public void Pg(StorageEntry source, StorageEntry target)
    {
      throw new fl("The 'MOVE' operation is not supported for this storage.");
    }

    public void PU(StorageEntry node, WrappedStream content)
    {
      string PATH = RemoteSourceHelpers.q(rootPath, node.t());

      new DataLakeUploader(settings).a(PATH, content);
    }

    public void Nx()
    {
      if (monitoredStream != null) {
        monitoredStream.b();
      }

      requester.X();
    }

    public static StorageLocation[] F()
    {
      StorageLocation[] types;

      types =
        new StorageLocation[]
        {
          StorageLocation.ADLGen2,
          StorageLocation.AzureDataLakeStorage,
          StorageLocation.ADLGen2List
        };

      return types;
    }

    /// <summary>
    /// Only the list type has a root: the last segment of the location after its first two parts
    /// are removed; otherwise the root is empty.
    /// </summary>
    private string GetRootPath(RemoteSourceSettings config)
    {
      string location, stripped;
      string[] parts;
      string result;
      if (config == null || config.n() != StorageLocation.ADLGen2List) {
        result = "";
      } else {
        location = config.E();
        stripped = RemoteSourceHelpers.b(location, null, 2); 
        parts = PY.V(stripped, true, "/", true);
        result = (parts.Length == 0 ? "" : parts[parts.Length-1]);
      }
        return result;
    } 
  }
}
