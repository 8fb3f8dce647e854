/*
 * Implements IFileSystem with no storage behind it: Create, Read and Delete throw
 * NotSupportedException, while Exists reports false for any path and GetFilenames returns an empty
 * array, so queries see an empty store and only operations needing real files fail.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Syrilix.Common
{
    /// <summary>
    /// Empty implementation of <see cref="IFileSystem" />.
    /// </summary>
    public class NoFileSystem : IFileSystem
    {
        /// <see cref="IFileSystem" />
        public Stream Create(string filePath)
        {
            throw new NotSupportedException();
        }

        /// <see cref="IFileSystem" />
        public Stream Read(string path)
        {
            throw new NotSupportedException();
        }

        /// <see cref="IFileSystem" />
        public void Delete(string path)
        {
            throw new NotSupportedException();
        }

        /// <see cref="IFileSystem" />
        public bool Exists(string path)
        {
            return false;
        }

        /// <see cref="IFileSystem" />
        public IEnumerable<string> GetFilenames(string folderPath)
        {
            return new string[0];
        }
    }
}
