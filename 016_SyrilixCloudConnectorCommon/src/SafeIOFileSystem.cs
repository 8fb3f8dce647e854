/*
 * Sends reads, existence checks and file creation through SafeFileIO, while keeping FileSystem's
 * parent-directory creation and recursive listing; deletion always throws NotSupportedException.
 */
namespace Syrilix.CloudConnector.Common
{
	using System;
	using System.IO;

	public class SafeIOFileSystem : FileSystem
	{
		public override Stream Read(string path)
		{
			return SafeFileIO.Read(path);
		}

		public override void Delete(string path)
		{
			throw new NotSupportedException("SafeFileIO does not support file deletion!");
		}

		public override bool Exists(string path)
		{
			return SafeFileIO.Exists(path);
		}

		protected override Stream CreateInternal(string path)
		{
			return SafeFileIO.Create(path);
		}
	}
}
