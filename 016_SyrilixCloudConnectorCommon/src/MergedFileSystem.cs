/*
 * Combines several file systems into one, with the constructor's order setting their priority.
 * Creation goes to the first one that supports it, reads go to the first one where the path
 * exists, deletion goes to every one holding the path, and listings are merged.
 */
namespace Syrilix.CloudConnector.Common
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;

	using Syrilix.Common;

	public class MergedFileSystem : IFileSystem
	{
		private readonly IFileSystem[] _fileSystems;

		public MergedFileSystem(params IFileSystem[] fileSystems)
		{
			_fileSystems = fileSystems;
		}


		public Stream Create(string filePath)
		{
			foreach (IFileSystem fileSystem in _fileSystems)
			{
				try
				{
					// Only NotSupportedException moves on to the next file system, and any other
					// exception propagates.
					return fileSystem.Create(filePath);
				}
				catch (NotSupportedException)
				{
				}
			}

			throw new NotSupportedException("None of the underlying file-systems supports file creation!");
		}

		public Stream Read(string path)
		{
			foreach (IFileSystem fileSystem in _fileSystems)
			{
				if (fileSystem.Exists(path))
				{
					return fileSystem.Read(path);
				}
			}

			throw ErrorHandling.CreateException<FileNotFoundException>("Could not find file '{0}'!", path);
		}

		public void Delete(string path)
		{
			bool deleted = false;
			foreach (IFileSystem fileSystem in _fileSystems)
			{
				if (!fileSystem.Exists(path))
				{
					continue;
				}

				try
				{
					fileSystem.Delete(path);
					deleted = true;
				}
				catch (NotSupportedException)
				{
					// Try others, but throw NotSupportedException if no file-system supports it!
				}
			}

			if (!deleted)
			{
				// This is also thrown when the path exists in none of the file systems.
				throw new NotSupportedException("None of the underlying file-systems supports file deletion!");
			}
		}

		public bool Exists(string path)
		{
			return this._fileSystems.Any(x => x.Exists(path));
		}

		public IEnumerable<string> GetFilenames(string folderPath)
		{
			// Paths found in several file systems appear once, compared ignoring case under the
			// current culture. The underlying listings run lazily as the result is enumerated.
			return this._fileSystems.SelectMany(x => x.GetFilenames(folderPath)).Distinct(StringComparer.CurrentCultureIgnoreCase);
		}
	}
}
