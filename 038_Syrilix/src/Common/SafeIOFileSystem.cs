/*
 * File system that sends reads, existence checks and file creation through SafeFileIO, lists files
 * through a plain FileSystem, and refuses deletion.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Syrilix.Common
{
    internal class SafeIOFileSystem : IFileSystem
	{
		private readonly FileSystem _fileSystem = new FileSystem();

		public Stream Read(string path)
		{
			return SafeFileIO.Read(path);
		}

		public void Delete(string path)
		{
			throw new NotSupportedException("SafeFileIO does not support file deletion!");
		}

		public bool Exists(string path)
		{
			return SafeFileIO.Exists(path);
		}

		public IEnumerable<string> GetFilenames(string path)
		{
			return _fileSystem.GetFilenames(path);
		}

		public Stream Create(string path)
		{
			// EnsureParentPath runs before SafeFileIO.Create is given the path.
			_fileSystem.EnsureParentPath(path);
			return SafeFileIO.Create(path);
		}
	}
}
