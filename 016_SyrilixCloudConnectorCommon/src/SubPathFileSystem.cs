/*
 * Limits another file system to a sub path: every path is joined onto that sub path before the
 * call is delegated. GetFilenames removes the sub path again from each returned name. For example,
 * with sub path "cache", reading "a.txt" reads "cache" joined with "a.txt" from the inner file
 * system.
 */
namespace Syrilix.CloudConnector.Common
{
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;

	using Syrilix.Common;

	public class SubPathFileSystem : IFileSystem
	{
		private readonly IFileSystem _fileSystem;

		private readonly string _subPath;

		private static readonly PathUtility _pathUtility = PathUtility.FilePath;

		public SubPathFileSystem(IFileSystem fileSystem, string subPath)
		{
			this._fileSystem = fileSystem;
			this._subPath = subPath;
		}

		public Stream Create(string filePath)
		{
			return _fileSystem.Create(_pathUtility.Combine(_subPath, filePath));
		}

		public Stream Read(string path)
		{
			return this._fileSystem.Read(_pathUtility.Combine(_subPath, path));
		}

		public void Delete(string path)
		{
			this._fileSystem.Delete(_pathUtility.Combine(_subPath, path));
		}

		public bool Exists(string path)
		{
			return this._fileSystem.Exists(_pathUtility.Combine(_subPath, path));
		}

		public IEnumerable<string> GetFilenames(string folderPath)
		{
			// Names come back relative to the sub path, so callers can pass them straight back
			// into this file system.
			return this._fileSystem.GetFilenames(_pathUtility.Combine(_subPath, folderPath)).Select(x => _pathUtility.RemoveSubPathFromStart(_subPath, x));
		}
	}
}
