/*
 * Static helpers that create, replace and delete files and folders by path. Before a file is
 * created, its path goes through FileSystemNamingRestrictionEnforcer together with the names
 * already in its directory, and the possibly rewritten path is used from then on. Content is
 * copied from the given stream in 1024-byte chunks, and the result is wrapped in a File or
 * Directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Syrilix.FileSystem
{
	public static class FileSystemElement
	{
		public static IFileSystemElement CreateFile(string path, Stream fileContent)
		{
			Common.ErrorHandling.CheckForNull("fileContent", fileContent);

			// GetOtherElements may itself rewrite path through its ref parameter before the
			// enforcer sees it.
			path = new FileSystemNamingRestrictionEnforcer(GetOtherElements(ref path)).EnforceFile(path);
			EnsureFolderStructure(path);

			var fileInfo = new FileInfo(path);
			DirectoryInfo directory = fileInfo.Directory;

			if (directory != null)
			{
				// A plain file sitting at the parent directory's path is deleted so that
				// directory.Create can succeed.
				if (System.IO.File.Exists(directory.FullName))
				{
					System.IO.File.Delete(directory.FullName);
				}

				directory.Create();
			}

			using (FileStream fs = fileInfo.Create())
			{
				var b = new byte[1024];
				int numBytesRead;
				do
				{
					numBytesRead = fileContent.Read(b, 0, b.Length);
					fs.Write(b, 0, numBytesRead);
				}
				while (numBytesRead != 0);
			}

			return new File(fileInfo);
		}

		/// <summary>
		/// Lists the names in the path's directory. If that fails, it normalizes path with an
		/// enforcer given no existing names and retries, falling back to an empty list.
		/// </summary>
		private static IEnumerable<string> GetOtherElements(ref string path)
		{
			IEnumerable<string> otherElements = TryGetOtherElements(path);
			if (otherElements != null)
			{
				return otherElements;
			}

			var unrestrictedEnforcer = new FileSystemNamingRestrictionEnforcer(new List<string>());
			path = unrestrictedEnforcer.EnforceFile(path);

			otherElements = TryGetOtherElements(path);
			return otherElements ?? new List<string>();
		}

		private static IEnumerable<string> TryGetOtherElements(string path)
		{
			try
			{
				// ToList forces the directory listing to run inside the try, so an IOException or
				// ArgumentException is caught here; null tells the caller the listing failed.
				return GetElementsInFileDirectory(new FileInfo(path)).ToList();
			}
			catch (Exception e)
			{
				if (!(e is IOException || e is ArgumentException))
				{
					throw;
				}
			}

			return null;
		}

		private static IEnumerable<string> GetElementsInParentDirectory(DirectoryInfo directoryInfo)
		{
			return GetElementsInDirectory(directoryInfo.Parent);
		}

		private static IEnumerable<string> GetElementsInFileDirectory(FileInfo fileInfo)
		{
			return GetElementsInDirectory(fileInfo.Directory);
		}

		/// <summary>
		/// Returns file names followed by directory names; a null or nonexistent directory yields
		/// an empty list.
		/// </summary>
		private static IEnumerable<string> GetElementsInDirectory(DirectoryInfo directoryInfo)
		{
			var fileSystemElements = new List<string>();
			if (directoryInfo == null)
			{
				return fileSystemElements;
			}

			if (!System.IO.Directory.Exists(directoryInfo.FullName))
			{
				return fileSystemElements;
			}

			FileInfo[] fileInfoChildren = directoryInfo.GetFiles();
			DirectoryInfo[] directoryInfoChildren = directoryInfo.GetDirectories();

			fileSystemElements.AddRange(fileInfoChildren.Select(file => file.Name));
			fileSystemElements.AddRange(directoryInfoChildren.Select(directory => directory.Name));

			return fileSystemElements;
		}

		/// <summary>
		/// Deletes the file and creates it anew; because CreateFile enforces naming, the returned
		/// element's path may differ from path.
		/// </summary>
		public static IFileSystemElement UpdateFile(string path, Stream stream)
		{
			System.IO.File.Delete(path);

			return CreateFile(path, stream);
		}

		private static void EnsureFolderStructure(string path)
		{
			if (path.StartsWith(path))
			{
				path = path.Substring(path.Length);
			}
			IEnumerable<string> directoriesNames = GetDirectoriesNames(path);

			foreach (string name in directoriesNames)
			{
				System.IO.Directory.CreateDirectory(name);
			}
		}

		private static IEnumerable<string> GetDirectoriesNames(string relativePath)
		{
			if (string.IsNullOrEmpty(relativePath))
			{
				return new string[0];
			}

			string directoryName = Path.GetDirectoryName(relativePath);
			if (!string.IsNullOrEmpty(directoryName))
			{
				// Only backslash separates names, so a\b\c.txt yields a and b.
				return directoryName.Split(new [] { @"\" }, StringSplitOptions.RemoveEmptyEntries);
			}

			return new string[0];
		}

		public static IFileSystemElement CreateFolder(string path)
		{
			path = new FileSystemNamingRestrictionEnforcer().EnforceFolder(path);
			EnsureFolderStructure(path);

			System.IO.Directory.CreateDirectory(path);
			return new Directory(path);
		}

		public static void DeleteFolder(string path)
		{
			var folder = new Directory(path);
			folder.Delete();
		}

		public static void DeleteFile(string path)
		{
			var file = new File(path);
			file.Delete();
		}
	}
}
