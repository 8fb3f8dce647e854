/*
 * Wraps direct System.IO calls behind IFileSystem. Create first makes any missing parent directory
 * and then hands off to the overridable CreateInternal. Read, Delete, Exists and GetFilenames are
 * virtual so that subclasses can change them.
 */
namespace Syrilix.CloudConnector.Common
{
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using Syrilix.Common;

	public class FileSystem : IFileSystem
	{
		public Stream Create(string path)
		{
			this.EnsureParentPath(path);
			return this.CreateInternal(path);
		}

		public virtual Stream Read(string path)
		{
			return File.OpenRead(path);
		}

		public virtual void Delete(string path)
		{
			File.Delete(path);
		}

		public virtual bool Exists(string path)
		{
			return File.Exists(path) || Directory.Exists(path);
		}

		public virtual IEnumerable<string> GetFilenames(string folderPath)
		{
			if (!this.Exists(folderPath))
			{
				return new string[0];
			}

			DirectoryInfo directoryInfo = new DirectoryInfo(folderPath);
			// Exists is virtual, so an override's stricter rule applies here. It is also true for
			// a file, so this check returns empty for a file path.
			return !directoryInfo.Exists
					? new string[0]
					: directoryInfo.GetFiles("*", SearchOption.AllDirectories).Select(x => x.FullName);
		}

		protected virtual Stream CreateInternal(string path)
		{
			return File.Create(path);
		}

		private void EnsureParentPath(string path)
		{
			string directoryName = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(directoryName) && !this.Exists(directoryName))
			{
				Directory.CreateDirectory(directoryName);
			}
		}
	}
}
