using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint.FastFileUpload
{
    /// <summary>
    /// Exposes chunked upload functionality via SharePoint CSOM
    /// </summary>
    public interface IChunkedUpload
    {
        /// <summary>
        /// length can be less than buffer.Length, notably for the last chunk.
        /// </summary>
        void UploadChunk(byte[] buffer, int length);

        /// <summary>
        /// ChunkUploader passes this result to UploadState.Succeed.
        /// </summary>
        int Finish();
    }
}
