using System.Collections.Generic;
using System.IO;

namespace Syrilix.Common
{
    /// <summary>
    /// Represents the file system.
    /// </summary>
    public interface IFileSystem
    {
        /// <summary>
        /// Creates or overwrites a file in the specified path.
        /// </summary>
        /// <param name="filePath">The path and name of the file to create.</param>
        /// <returns>A <see cref="FileStream"/> that provides read/write access to the file specified in path.</returns>
        Stream Create(string filePath);

        /// <summary>
        /// Opens an existing file for reading.
        /// </summary>
        /// <param name="path">The file to be opened for reading.</param>
        /// <returns>A read-only <see cref="FileStream"/> on the specified path.</returns>
        Stream Read(string path);

        /// <summary>
        /// Deletes the specified file.
        /// </summary>
        /// <param name="path">The name of the file to be deleted.</param>
        void Delete(string path);

        /// <summary>
        /// Determines whether the specified file exists.
        /// </summary>
        /// <param name="path">The file to check.</param>
        /// <returns><tt>true</tt> if the caller has the required permissions and path contains the name of an existing file.</returns>
        bool Exists(string path);

        /// <summary>
        /// Returns the file names of all files in the directory.
        /// </summary>
        /// <param name="folderPath">The directory path.</param>
        /// <returns>The file names of all files in the directory.</returns>
        IEnumerable<string> GetFilenames(string folderPath);
    }
}
