namespace Syrilix.SharePoint.FastFileUpload
{
    /// <summary>How one upload method is run: by how many workers, for files up to which size, in chunks of which size.</summary>
    public class UploaderConfiguration
    {
        public UploaderConfiguration(string methodName, int threadCount, long maxSize, long chunkSize)
        {
            MethodName = methodName;
            ThreadCount = threadCount;
            MaxSize = maxSize;
            ChunkSize = chunkSize;
        }

        public string MethodName { get; }
        public int ThreadCount { get; }
        public long MaxSize { get; }
        public long ChunkSize { get; }
    }
}
