using System.IO;

namespace Syrilix.Common.Interfaces
{
    /// <summary>
    /// The content of a file as a field value; Open returns a new stream over it.
    /// </summary>
    public interface IFileReference
    {
        Stream Open();
    }
}
