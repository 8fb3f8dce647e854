/*
 * Lists an Azure Data Lake Gen2 directory page by page with GET, following the x-ms-continuation
 * response header until a page comes back without it. Each page's JSON under /json/paths/ goes to
 * an Nx parser that is given this instance. Ml, the Nf member, adds one StorageEntry per record to
 * the nodes field, which c resets at the start of each listing.
 */
using System;
using EvdeFen.Sql;

namespace rxo240o
{
  internal sealed class iRv : Nf
  {
    private readonly iRP requester;
    private readonly RemoteSourceSettings settings;
    private StorageEntries nodes;
    private readonly string rootPath;

    public iRv(iRP request, RemoteSourceSettings config, string root)
    {
      requester = request;
      settings = config;
      rootPath = root;
    }

    public StorageEntries c(string directory)
    {
      // Entries from an earlier listing on this instance are dropped here.
      nodes = iON.m(settings);

      string continuation = null;
      string FILESYSTEM = iRW.L(settings.s("ADLGen2FileSystem"), "", false);

      do {
        string URL = settings.s("ADLGen2Domain") + FILESYSTEM + BuildQuery(directory, continuation, PY.Eb(settings.a("IncludeSubDirectories"), false));

        string fileInf;
        try {
          fileInf = requester.v(settings.a(), settings.d(), URL, settings.s("ADLGen2Account"), "GET", null);
        } catch (hU e) {
          // A 404 with PathNotFound yields an empty listing instead of an error; any other failure
          // is rethrown.
          if (PY.Er(e.j(), "404") && PY.pd(PY.gs(e), "PathNotFound", false)) {
            return iON.m(settings);
          } else {
            throw;
          }
        }

        // Resetting before reading the header makes a page without x-ms-continuation end the loop.
        continuation = null;
        SettingsMap httpResInfo = requester.y();
        if (httpResInfo != null && httpResInfo.ContainsKey("x-ms-continuation")) {
          continuation = (string)httpResInfo.a("x-ms-continuation");
        }

        Nx parser = new Nx(settings.I());
        parser.y(this);
        parser.F(fileInf, "/json/paths/");
      } while (continuation != null);

      // A lone entry whose V() is false and whose t() equals the requested directory gives an
      // empty listing.
      if (nodes.hD() == 1 && !nodes.hf(0).V() && PY.Er(nodes.hf(0).t(), directory))
        return iON.m(settings);

      return nodes;
    }

    private string BuildQuery(string directory, string continuation, bool recursive)
    {
      if (directory.Equals("/"))
        directory = "";

      MJO<PC> parameters = new MJO<PC>();
      parameters.Add(new PC("recursive", PY.Fb(recursive).ToLower()));
      parameters.Add(new PC("resource", "filesystem"));
      parameters.Add(new PC("timeout", "901"));

      // On later pages the directory is sent unchanged, while the first page strips its trailing
      // separator. For example, "logs/" is sent as "logs" first and "logs/" afterwards.
      if (!PY.FM(directory) && !PY.FM(continuation)) {
        parameters.Add(new PC("continuation", continuation));
        parameters.Add(new PC("directory", directory));
      } else if (!PY.FM(directory)) {
        parameters.Add(new PC("directory", iRW.L(directory)));
      } else if (!PY.FM(continuation)) {
        parameters.Add(new PC("continuation", continuation));
      }

      string q = CatalogHelpers.CP(parameters);

      return q;
    }

    public void Ml(OperationContext item)
    {
      OperationRecord entry = item.vW();

      bool isDirectory = PY.Eb(entry.vR("isDirectory"), false);
      string name = entry.vR("name");
      name = StringUtil.o(name, rootPath.Length);
      name = RemoteSourceHelpers.y(name);
      string[] parts = PY.pc(name, true, "/");
      // The last "/" segment becomes the file name.
      string fileName = parts[parts.Length - 1];

      long modified = ParseTime(entry.vR("lastmodified"));
      long created = ParseTime(entry.vR("creationtime"));

      // Directories get a trailing "/", and the flag passed is true only for files.
      nodes.Add(new StorageEntry(StorageLocation.ADLGen2, name + (isDirectory ? "/" : ""), fileName, !isDirectory, modified, created));
    }

    private long ParseTime(string value)
    {
      // A missing time becomes -1.
      long time = PY.FM(value) ? -1 : CellDateTime.I(value).pe();

      return time;
    }
  }
}
