using System;
using System.IO;
using EvdeFen.Sql;

namespace rxo240o
{
  /// <summary>
  /// File share storage supports only download and listing; the other operations throw, and delete
  /// returns false.
  /// </summary>
  class FileShareStorageClient : IRemoteStorageClient, ICacheEntry
  {
    private iRR client;
    private readonly RemoteSourceSettings settings;
    private readonly iOM monitoredStream;

    public FileShareStorageClient(RemoteSourceSettings config, iOM stream)
    {
      settings = config;
      monitoredStream = stream;
      Configure(config);
    }

    public void gv(StorageEntry node)
    {
      string fullPath = node.t();
      // Container is first element
      string share = RemoteSourceHelpers.s(fullPath, settings.a());
      if (PY.FM(share)) {
        throw new fl("Could not find Azure file share!");
      }
      string resourcePath = PY.Gy(StringUtil.o(fullPath, share.Length), '/');
      if (PY.FM(resourcePath)) {
        throw new fl("Could not find resource path!");
      }

      client.q(share);
      client.I(monitoredStream);
      client.V(resourcePath);
    }

    public StorageEntries gW(StorageEntry node)
    {
      string fullPath = node.t();
      // Container is first element
      string share = RemoteSourceHelpers.s(fullPath, settings.a());
      if (PY.FM(share)) {
        throw new fl("Could not find Azure file share!");
      }
      string path = PY.Gy(StringUtil.o(fullPath, share.Length), '/');

      client.q(share);

      // Child paths are built from the full listing path with a trailing slash.
      string listPath = fullPath;
      if (!listPath.EndsWith("/")) {
        listPath += "/";
      }

      StorageEntries nodeL = iON.m(settings);

      try {
        do {
          client.n(path);

          // Entries whose flag equals 0 are marked as files.
          for (int i = 0; i < client.r(); i++) {
            string name = client.m(i);

            if (!PY.FM(name)) {
              long modified = !PY.FM(client.s(i)) ? CellDateTime.I(client.s(i)).pe() : -1;
              nodeL.Add(new StorageEntry(settings.n(), listPath + name, name, client.o(i) == 0, modified));
            }
          }
        } while (!PY.FM(client.m()));
      } catch (Exception e) { 
        iON.F(settings.cx(), e);

        // A missing share or folder yields the entries gathered so far; other errors are rethrown.
        if (!PY.gs(e).Contains("ResourceNotFound"))
          throw new fl(e);
      }

      return nodeL;
    }

    public void gf()
    {
      if (monitoredStream != null) {
        monitoredStream.d();
      }

      client.a();
    }

    public bool gK(StorageEntry node)
    {
      return false;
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
      throw new fl("The 'UPLOAD' operation is not supported for this storage.");
    }

    public void Nx()
    {
      if (monitoredStream != null) {
        monitoredStream.b();
      }

      client.Dispose();
    }

    public static StorageLocation[] L()
    {
      StorageLocation[] types;

      types =
        new StorageLocation[]
        {
          StorageLocation.AzureFileStorage
        };

      return types;
    }

    private void Configure(RemoteSourceSettings config)
    {
      client = new iRR(config);
      client.KR("FollowRedirects=1");

      client.b(PY.EO(settings.o("Timeout"), 60));

      client.KR("KeepAlive=" + PY.Fb(PY.Eb(config.o("UseHTTPKeepAlive"), true)));

      // Caps transferred data at 10000000 bytes.
      client.KR("TransferredDataLimit=10000000"); // 10MB

      string authScheme = settings.o("authscheme");
      string account = settings.o("AzureStorageAccount");
      string accessKey = settings.o("AzureAccessKey");
      string sharedSignature = settings.o("AzureSharedAccessSignature");
      // Only AzureStorageSAS and AccessKey count as known schemes; anything else falls back to
      // whichever credential is present.
      bool knownScheme = PY.pp(new string[] {"AzureStorageSAS", "AccessKey"}, authScheme, true);
      if (PY.FM(account)) {
        throw new fl("AzureStorageAccount is required to connect to Azure File Storage.");
      }
      client.a(account);
      if (iDA.I(knownScheme, "AccessKey", authScheme, accessKey)) {
        iDA.I(accessKey, "AzureAccessKey");
        try {
          // The access key must decode as Base-64, so a bad key fails here before any request.
          PY.Lo(accessKey);
        } catch (Exception) {
          throw new fl("The provided AzureAccessKey is not a valid Base-64 string.");
        }
        client.X(accessKey);
      } else if (iDA.I(knownScheme, "AzureStorageSAS", authScheme, sharedSignature)) {
        iDA.I(sharedSignature, "AzureSharedAccessSignature");
        client.KR("SharedAccessSignature=" + sharedSignature);
      } else {
        throw new fl("One of the following properties is required to authenticate with Azure Blob Storage: \r\nAzureAccessKey\r\nAzureSharedAccessSignature");
      }

      SetEndpoint(client, config);
      iRJ.k(client, config);
      iRJ.a(client, config);
      iRJ.I(client, config);
      iRJ.b(client, config);
    }

    private static void SetEndpoint(iRR fileClient, RemoteSourceSettings config)
    {
      // Environment defaults to GLOBAL; USGOVTDOD shares the USGOVT suffix.
      string environment = PY.EN(config.a("AzureEnvironment"), "GLOBAL");
      string endpointSuffix = ".core.windows.net";
      if (PY.Er(environment, "USGOVT") || PY.Er(environment, "USGOVTDOD")) {
        endpointSuffix = ".core.usgovcloudapi.net";
      } else if (PY.Er(environment, "GERMANY")) {
        endpointSuffix = ".core.cloudapi.de";
      } else if (PY.Er(environment, "CHINA")) {
        endpointSuffix = ".core.chinacloudapi.cn";
      }
      fileClient.KR("Endpoint="+endpointSuffix);

    }
  }
}
