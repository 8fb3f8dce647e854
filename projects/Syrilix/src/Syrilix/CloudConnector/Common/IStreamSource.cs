using System.IO;

namespace Syrilix.CloudConnector.Common
{
    /// <summary>
    /// A binary value that is read on demand: Open returns a new stream over the content.
    /// </summary>
    public interface IStreamSource
    {
        /// <summary>The content length in bytes; -1 or an exception where it is not known in advance.</summary>
        long Length { get; }

        Stream Open();
    }
}
