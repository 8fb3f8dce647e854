using EvdeFen.Sql;

namespace rxo240o
{
  internal sealed class DataLakeUploader
  {
    private readonly RemoteSourceSettings settings;

    public DataLakeUploader(RemoteSourceSettings config)
    {
      settings = config;
    }

    /// <summary>
    /// Data Lake upload: creates the file, appends chunks in parallel jobs at their byte offsets,
    /// then flushes at the total length.
    /// </summary>
    public void a(string path, WrappedStream content)
    {
      // The chunk size is in MB and defaults to 10, so 10 gives 10485760-byte buffers.
      int chunkSizeMB = PY.EO(settings.a("ChunkSize"), PY.EO(settings.o("ChunkSize"), 10)); // default is 10mb
      int chunkSize = chunkSizeMB * 1024 * 1024; // Mb => bytes

      string FILESYSTEM = iRW.L(settings.s("ADLGen2FileSystem"), path, false);
      string URL = settings.s("ADLGen2Domain") + FILESYSTEM;

      // Need to create file before appending data
      iRP request = new iRP();
      request.v(settings.a(), settings.d(), URL + "?resource=file&timeout=901", settings.s("ADLGen2Account"), "PUT", null);

      long seek = 0;
      int partN = 0;

      UploadJobTracker listener = new UploadJobTracker();
      MRA jobRunner = new MRA(listener, settings.ca());
      try {
        while (true) {
          byte[] data = new byte[chunkSize];
          int read = PY.F(content, data);

          if (read > 0) {
            // Check if we need a partial copy of the buffer
            if (read != chunkSize) {
              DownloadBuffer ms = new DownloadBuffer();
              ms.MC(data, 0, read);
              data = ms.s();
            }

            jobRunner.j(new ChunkAppendJob(++partN, URL, data, seek, settings));

            // Each chunk's offset is the sum of the earlier reads, so jobs can finish in any
            // order.
            seek += read;
          } else {
            // Polls every 20 ms until every queued part reports done or failed.
            do {
              lock (waitLock) {
                PY.Gb(waitLock, 20);
              }
            } while (listener.E() < partN);

            if (listener.y() != null) {
              throw new hU("AzureDataLakeGen2ConcurrentUploadManager", PY.gs(listener.y()));
            } 

            // The flush position must equal the total length written, or the appended data is not
            // committed.
            request.v(settings.a(), settings.d(), URL + "?action=flush&position=" + seek + "&retainUncommittedData=false&timeout=901", settings.s("ADLGen2Account"), "PATCH", null);

            break;              
          } 
        }
      } finally {
        jobRunner.t();
      }
    }

    static object waitLock = new object();
  }
}
