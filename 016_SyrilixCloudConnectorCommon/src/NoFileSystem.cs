/*
 * Acts as an empty file system: nothing exists, no files are listed, and Create, Read and Delete
 * throw NotSupportedException, which MergedFileSystem skips on Create and Delete.
 */
namespace Syrilix.CloudConnector.Common
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using Syrilix.Common;

	public class NoFileSystem : IFileSystem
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
