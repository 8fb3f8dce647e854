/*
 * Makes existence checks stricter than the base file system. A path counts only if its parent
 * directory exists, passes a read-permission demand and can be listed, the path is among that
 * directory's entries, and a file can also be opened for reading. Each access failure along the
 * way yields false instead of an exception.
 */
namespace Syrilix.CloudConnector.Common
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Security;
	using System.Security.Permissions;

	using Syrilix.Common;

	public class AccessErrorHandlingFileSystem : FileSystem
	{
		public override bool Exists(string path)
		{
			string directoryName = Path.GetDirectoryName(path);
			DirectoryInfo directoryInfo = new DirectoryInfo(directoryName);

			if (!directoryInfo.Exists)
			{
				return false;
			}

			if (!TryDemandReadPermission(directoryName))
			{
				return false;
			}

			FileSystemInfo[] descendants;
			if (!TryGetDescendants(directoryInfo, out descendants))
			{
				return false;
			}

			// Each entry's full name is compared with EqualsIgnoreCase.
			FileSystemInfo fileSystemInfo = descendants.FirstOrDefault(x => x.FullName.EqualsIgnoreCase(path));
			if (fileSystemInfo == null)
			{
				return false;
			}

			if (!TryDemandReadPermission(fileSystemInfo.FullName))
			{
				return false;
			}

			// A directory passes once it is found and permitted, while a file also needs a
			// successful open.
			return !(fileSystemInfo is FileInfo) || TryOpenFile(fileSystemInfo.FullName);
		}

		private static bool TryGetDescendants(DirectoryInfo directoryInfo, out FileSystemInfo[] descentants)
		{
			descentants = new FileSystemInfo[0];

			try
			{
				descentants = directoryInfo.GetDescendants();
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}

			return true;
		}

		private static bool TryDemandReadPermission(string path)
		{
			try
			{
				new FileIOPermission(FileIOPermissionAccess.Read, path).Demand();
				return true;
			}
			catch (SecurityException)
			{
				return false;
			}
		}

		private static bool TryOpenFile(string path)
		{
			try
			{
				// The stream is disposed at once, and a locked or unreadable file reads as absent.
				using (File.OpenRead(path))
				{
					return true;
				}
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}
			catch (IOException)
			{
				return false;
			}
		}
	}
}
