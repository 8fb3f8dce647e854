using System;

namespace rxo240o
{
  /// <summary>
  /// Wraps another storage and changes only how a folder is copied: a folder source becomes one
  /// copy per file found beneath it, each placed under the target.
  /// </summary>
  class FolderCopyStorageClient : IRemoteStorageClient, ICacheEntry
  {
    private readonly IRemoteStorageClient storage;
    private readonly RemoteSourceSettings config;

    public FolderCopyStorageClient(IRemoteStorageClient srv, RemoteSourceSettings settings)
    {
      storage = srv;
      config = settings;
    }

    public void gv(StorageEntry node)
    {
      storage.gv(node);
    }

    public StorageEntries gW(StorageEntry node)
    {
      StorageEntries list = storage.gW(node);

      return list;
    }

    public void gf()
    {
      storage.gf();
    }

    public bool gK(StorageEntry node)
    {
      bool result = storage.gK(node);

      return result;
    }

    /// <summary>
    /// For a folder, the listing is forced to be unlimited in depth and to include subfolders, and
    /// the caller's settings are restored afterwards even if the listing throws.
    /// </summary>
    public void PK(StorageEntry source, StorageEntry target)
    {
      if (source.V()) {
        bool includeSubdirs = PY.Eb(config.a("IncludeSubdirectories"), false);
        int retrievalDepth = PY.EO(config.a("DirectoryRetrievalDepth"), -1);
        MJO<StorageEntry> entries;
        try {
          // Make sure we get all files in subdirs
          config.d().fU("DirectoryRetrievalDepth", "-1");
          config.d().fU("IncludeSubdirectories", "true");
      
          entries = storage.gW(source);
        } finally {
          // The two settings are restored in the reverse order they were overridden.
          config.d().fU("IncludeSubdirectories", ""+includeSubdirs);
          config.d().fU("DirectoryRetrievalDepth", ""+retrievalDepth);
        }
    
        if (entries != null) {
          // Each file's path is cut after the source prefix, so its relative part is appended
          // under target/sourceName.
          int sourceLength = source.t().Length;

          JZl<StorageEntry> iterator = entries.E();
          try {
            while (iterator.MoveNext()) {
              StorageEntry entry = iterator.Current;
              if (entry.y()) {
                string targetPath = target.t() + '/' + source.k() + '/' + entry.t().Substring(sourceLength);
                // Runs of slashes collapse to one, so "t//src///a.csv" becomes "t/src/a.csv".
                targetPath = PY.pe(targetPath, @"\/+", "/");
                if (targetPath.EndsWith("/"))
                  targetPath = StringUtil.X(targetPath, 0, targetPath.Length-1);

                // Only file entries are copied; folders are recreated implicitly by the paths of
                // their files.
                storage.PK(entry, new StorageEntry(StorageLocation.AzureBlobStorage, targetPath, entry.k(), entry.y()));
              }
            }
          } finally {
            if (iterator != null)
              ((IDisposable)iterator).Dispose();
          }
        }
      } else {
        string targetPath = target.t();
        // A single file lands directly inside the target folder, keeping its own name.
        if (!targetPath.EndsWith("/"))
          targetPath += '/';
        targetPath += source.k();

        storage.PK(source, new StorageEntry(StorageLocation.AzureBlobStorage, targetPath, source.k(), source.y()));
      }
    }

    public void Pg(StorageEntry source, StorageEntry target)
    {
      storage.Pg(source, target);
    }

    public void PU(StorageEntry node, WrappedStream content)
    {
      storage.PU(node, content);
    }

    public void Nx()
    {
      storage.Nx();
    }
  }
}
