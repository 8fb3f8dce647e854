using System;
using System.IO;
using EvdeFen.Sql;

namespace rxo240o
{
  /// <summary>
  /// Blob storage access. Downloads can resume: the byte position survives a failed call until the
  /// session key changes or the object is closed.
  /// </summary>
  class BlobStorageClient : IRemoteStorageClient, ICacheEntry
  {
    private readonly iRi blobClient;
    private readonly RemoteSourceSettings settings;
    private readonly iOM progressStream;
    /// <summary>
    /// Downloads are requested in ranges of at most 1000 MiB, e.g. a 2500 MiB blob takes three
    /// requests.
    /// </summary>
    private static long rangeSize = 1000L * 1024 * 1024; // 1000MB
    private object sessionKey = null;
    private long lastByte = 0;
    private long nextByte = 0;

    public BlobStorageClient(RemoteSourceSettings args, iOM monitoredStream)
    {
      settings = args;
      progressStream = monitoredStream;

      blobClient = new iRi(args);
      sessionKey = args.m();
      if (sessionKey == null)
        sessionKey = args.j();
    }

    public void gv(StorageEntry node)
    {
      // Resets the resume position when the session key differs from the one seen last, so a new
      // session starts from byte 0.
      CheckSession(false);

      string fullPath = node.t();
      // Container is first element
      string container = RemoteSourceHelpers.s(fullPath, settings.a());
      if (PY.FM(container)) {
        throw new fl("Could not find Blob container!");
      }
      string blobPath = PY.Gy(StringUtil.o(fullPath, container.Length), '/');
      if (PY.FM(blobPath)) {
        throw new fl("Could not find Blob path!");
      }

      progressStream.Uv(false);

      blobClient.E(container);
      blobClient.F(progressStream);

      // The blob size is fetched only on the first attempt; a retry keeps the known last byte and
      // continues from nextByte.
      if (lastByte == 0) {
        blobClient.xa(blobPath);
        lastByte = blobClient.k(0) - 1;
      }

      try {
        while (nextByte <= lastByte) {
          long rangeStart = nextByte;
          // Range ends are inclusive, so the last range is clamped to lastByte.
          long rangeEnd = Math.Min(nextByte + rangeSize - 1, lastByte);

          blobClient.z(rangeStart + "-" + rangeEnd);
          blobClient.xx(blobPath);

          nextByte = rangeEnd + 1;
        }
      } catch (Exception) {
        // Advances the resume point by whatever the progress stream already received, so the retry
        // does not download those bytes again.
        nextByte += progressStream.p();

        throw;
      }

      progressStream.b();
    }

    public StorageEntries gW(StorageEntry node)
    {
      string fullPath = node.t();
      // A trailing slash makes the path a folder prefix, so listing shows its children rather than
      // sibling names.
      if (fullPath.Length > 0 && !fullPath.EndsWith("/"))
        fullPath += '/';

      // Container is first element
      string container = RemoteSourceHelpers.s(fullPath, settings.a());
      if (PY.FM(container)) {
        throw new fl("Could not find Blob container!");
      }
      string path = PY.Gy(StringUtil.o(fullPath, container.Length), '/');

      blobClient.E(container);
      blobClient.u(path);
      blobClient.q("/");
      // The prefix list must be stored to read folder entries; it is switched off again in the
      // finally block.
      blobClient.KR("StorePrefixList=true");

      StorageEntries nodeL = iON.m(settings);

      try {
        // Repeats while the service returns a continuation marker.
        do {
          blobClient.k();
          int blobCount = blobClient.y();
          int prefixCount = PY.EO(blobClient.KR("PrefixCount"), 0);

          // Special case: We don't want folders with only one blob with the same name to
          //               display the blob's children
          if (blobCount == 1 && prefixCount == 0 && path != null && (blobClient.t(0).Equals(path) || (blobClient.t(0)+"/").Equals(path))) {
            break;
          }

          // Blobs
          for (int i = 0; i < blobCount; i++) {
            // Names are made relative to the listed folder; an empty result is the folder itself
            // and is skipped.
            string name = path != null ? blobClient.t(i).Substring(path.Length) : blobClient.t(i);

            if (!PY.FM(name)) {
              long modified =  !PY.FM(blobClient.c(i)) ? CellDateTime.I(blobClient.c(i)).pe() : -1;
              long created =  !PY.FM(blobClient.G(i)) ? CellDateTime.I(blobClient.G(i)).pe() : -1;

              nodeL.Add(new StorageEntry(settings.n(), container + '/' + blobClient.t(i), name, true, modified, created));
            }
          }

          // Folders
          for (int i = 0; i < prefixCount; i++) {
            string prefix = blobClient.KR("Prefix[" + i + "]");
            string name = path != null ? StringUtil.o(prefix, path.Length) : prefix;

            if (!PY.FM(name)) {
              nodeL.Add(new StorageEntry(settings.n(), container + '/' + prefix, name, false));
            }
          }
        } while (!PY.FM(blobClient.j()));
      } finally {
        blobClient.KR("StorePrefixList=false");
      }

      return nodeL;
    }

    public void gf()
    {
      if (progressStream != null) {
        progressStream.d();
      }

      blobClient.w();
    }

    public bool gK(StorageEntry node)
    {
      string fullPath = node.t();
      // Container is first element
      string container = RemoteSourceHelpers.s(fullPath, settings.a());
      // Any failure of the delete is logged and reported as false rather than thrown.
      string blobPath = PY.GE(StringUtil.o(fullPath, container.Length), "/");
    
      try {  
        blobClient.E(container);
        blobClient.m(blobPath, 0, "", 15);
        blobClient.u(blobPath, 0);
      } catch (Exception e) {
        iON.F(settings.cx(), e);
   
        return false;
      }
      
      return true;
    }

    public void PK(StorageEntry source, StorageEntry target)
    {
      string sourceFull = source.t();
      // Container is first element
      string sourceContainer = RemoteSourceHelpers.s(sourceFull, settings.a());
      string sourcePath = PY.Gy(StringUtil.o(sourceFull, sourceContainer.Length), '/');

      string targetFull = target.t();
      string targetContainer = RemoteSourceHelpers.s(targetFull, settings.a());
      string targetPath = PY.Gy(StringUtil.o(targetFull, targetContainer.Length), '/');

      blobClient.E(sourceContainer);
      blobClient.q("/");
      blobClient.y(sourcePath, targetPath, targetContainer);
    }

    public void Pg(StorageEntry source, StorageEntry target)
    {
      throw new fl("The 'MOVE' operation is not supported for this storage.");
    }

    public void PU(StorageEntry node, WrappedStream content)
    {
      string fullPath = node.t();
      string container = RemoteSourceHelpers.s(fullPath, settings.a());
      string blobPath = PY.Gy(StringUtil.o(fullPath, container.Length), '/');

      // The chunk size comes from the settings, falling back to 64; -1 selects one non-chunked
      // upload.
      int chunkSize = PY.EO(settings.a("ChunkSize"), PY.EO(settings.o("ChunkSize"), 64)); // default is 64mb

      if (chunkSize == -1) {
        iRi uploader = new iRi(settings);
        uploader.E(container);
        uploader.w(true);
        uploader.xR(new BufferedStream(content));
        uploader.V(blobPath, 0, 0L);
      } else {
        new iRN(settings).F(container, blobPath, content);
      }
    }

    public void Nx()
    {
      CheckSession(true);

      if (progressStream != null) {
        progressStream.b();
      }

      blobClient.Dispose();
    }

    /// <summary>
    /// Closing always resets; otherwise a reset happens only when the session key object is a
    /// different reference.
    /// </summary>
    private void CheckSession(bool closing)
    {
      object currentKey = settings.m();
      if (currentKey == null)
        currentKey = settings.j();

      if (closing || sessionKey != currentKey) {
        nextByte = 0;
        lastByte = 0;
        sessionKey = currentKey;
      }
    }

    public static StorageLocation[] F()
    {
      StorageLocation[] types;

      types =
        new StorageLocation[]
        {
          StorageLocation.AzureBlobStorage
        };

      return types;
    }
  }
}
