using EvdeFen.Sql;

namespace rxo240o
{
  /// <summary>
  /// A single parallel append of one chunk at a fixed file offset.
  /// </summary>
  internal sealed class ChunkAppendJob : iY
  {
    private readonly int partNumber;
    private readonly string url;
    private readonly long position;
    private readonly byte[] data;
    private readonly RemoteSourceSettings settings;

    public ChunkAppendJob(int part, string fileUrl, byte[] chunk, long offset, RemoteSourceSettings config)
    {
      partNumber = part;
      url = fileUrl;
      position = offset;
      data = chunk;
      settings = config;
    }

    public void MC(MRW runner)
    {
      iRP request = new iRP();

      request.v(settings.a(), settings.d(), url + "?action=append&position=" + position + "&timeout=901", settings.s("ADLGen2Account"), "PATCH", null, data);
    }

    public string f()
    {
      // The part number makes each job name unique within an upload.
      string jobName = "AzureDataLakeGen2AppendSessionJob-" + partNumber;

      return jobName;
    }
  }
}
