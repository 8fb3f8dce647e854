/*
 * Keeps files as MemoryStreams in a case-insensitive dictionary whose keys are paths normalised by
 * Format. Create returns the stored stream itself, so whatever is written to it becomes the file
 * content. Read returns a fresh copy, so readers never move the stored stream.
 */
namespace Syrilix.CloudConnector.Common
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;

	using Syrilix.Common;

	public class InMemoryFileSystem : IFileSystem
	{
		private static readonly PathUtility _pathUtility = PathUtility.FilePath;

		private readonly IDictionary<string, MemoryStream> _files = new Dictionary<string, MemoryStream>(StringComparer.CurrentCultureIgnoreCase);

		public void Add(string path, byte[] content)
		{
			// Disposing the stream here does not lose the content, because MemoryStream.ToArray
			// still works after the stream is closed.
			using (Stream stream = this.Create(path))
			{
				stream.Write(content, 0, content.Length);
			}
		}

		public Stream Create(string path)
		{
			path = _pathUtility.Format(path);

			// An existing entry is disposed and removed first, so Create replaces a file rather
			// than appending to it.
			if (this._files.ContainsKey(path))
			{
				Delete(path);
			}

			this._files.Add(path, new MemoryStream());
			return this._files[path];
		}

		public Stream Read(string path)
		{
			path = _pathUtility.Format(path);
			// A missing path makes the dictionary indexer throw KeyNotFoundException, and Delete
			// behaves the same way.
			return new MemoryStream(this._files[path].ToArray());
		}

		public void Delete(string path)
		{
			path = _pathUtility.Format(path);
			this._files[path].Dispose();
			this._files.Remove(path);
		}

		public bool Exists(string path)
		{
			// Exists and GetFilenames match the raw argument against the stored keys by path
			// prefix, so a folder exists when any file lies beneath it.
			return this._files.Any(x => _pathUtility.StartsWithOrEqual(x.Key, path));
		}

		public IEnumerable<string> GetFilenames(string folderPath)
		{
			return this._files.Where(x => _pathUtility.StartsWith(x.Key, folderPath)).Select(x => x.Key);
		}
	}
}
