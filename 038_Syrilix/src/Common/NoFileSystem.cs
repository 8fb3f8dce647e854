/*
 * File system with no storage. Nothing exists and no files are listed, while Create, Read and
 * Delete throw NotSupportedException; JsonFilePersistence on top of it therefore loads defaults
 * and fails on Save.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Syrilix.Common
{
    internal class NoFileSystem : IFileSystem
	{
		public Stream Create(string filePath)
		{
			throw new NotSupportedException();
		}

		public Stream Read(string path)
		{
			throw new NotSupportedException();
		}

		public void Delete(string path)
		{
			throw new NotSupportedException();
		}

		public bool Exists(string path)
		{
			return false;
		}

		public IEnumerable<string> GetFilenames(string folderPath)
		{
			return new string[0];
		}
	}
}
