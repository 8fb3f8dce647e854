/*
 * Exposes the manifest resources of one assembly as a read-only file system. Each path is turned
 * into a dotted resource name under a root namespace. Reads go through a cache filled by
 * Retrieval, so each resource's bytes are loaded once and then reused. Create and Delete always
 * throw NotSupportedException.
 */
namespace Syrilix.CloudConnector.Common
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Reflection;

	using Syrilix.Common;

	public class EmbeddedResourcesFileSystem : IFileSystem
	{
		private readonly Assembly _assembly;

		private readonly string _rootNamespace;

		private readonly Cache<string, byte[]> _filesCache;

		public EmbeddedResourcesFileSystem()
			: this(Assembly.GetCallingAssembly(), null)
		{
		}

		private readonly PathUtility _pathUtility = PathUtility.FilePath;

		public EmbeddedResourcesFileSystem(Assembly assembly, string rootNamespace)
		{
			if (string.IsNullOrEmpty(rootNamespace))
			{
				// With no root namespace given, the shortest namespace among the exported types is
				// used; First throws if the assembly exports no types.
				rootNamespace = assembly.GetExportedTypes().Select(x => x.Namespace).Distinct().OrderBy(x => x.Length)
					.First();
			}

			_assembly = assembly;
			// Trimming and then appending the dot means both "App" and "App." become "App.".
			_rootNamespace = rootNamespace.TrimEnd('.') + ".";
			_filesCache = new Cache<string, byte[]>(Retrieval, int.MaxValue);
		}

		public Stream Create(string filePath)
		{
			throw new NotSupportedException("Files cannot be created as embedded resources!");
		}

		public Stream Read(string path)
		{
			// Every call wraps the cached byte array in a new MemoryStream, so each caller gets
			// its own stream position.
			return new MemoryStream(_filesCache.Get(path));
		}

		public void Delete(string path)
		{
			throw new NotSupportedException("Files cannot be deleted from embedded resources!");
		}

		public bool Exists(string path)
		{
			string fullPath = GetNamespaceFromPath(path);
			string[] resourceNames = _assembly.GetManifestResourceNames();

			// This is a prefix match, so a folder path such as "Data" counts as existing when any
			// resource starts with "App.Data".
			return resourceNames.Any(x => x.StartsWith(fullPath, StringComparison.CurrentCultureIgnoreCase));
		}

		public IEnumerable<string> GetFilenames(string folderPath)
		{
			string fullPath = GetNamespaceFromPath(folderPath);

			return !Exists(folderPath)
					? new string[0]
					: _assembly.GetEmbeddedResourceNames(fullPath).Select(GetGenericFilename);
		}

		/// <summary>
		/// Worked example with root "App.": "App.Data.file.txt" becomes "Data.file.txt", then
		/// "Data\file\txt", and the last backslash is turned back into a dot, giving
		/// "Data\file.txt".
		/// </summary>
		private string GetGenericFilename(string filename)
		{
			filename = filename.Substring(_rootNamespace.Length);
			filename = filename.Replace(".", "\\");
			int index = filename.LastIndexOf("\\", StringComparison.CurrentCultureIgnoreCase);
			if (index == -1)
			{
				return filename;
			}

			return filename.Remove(index, 1).Insert(index, ".");
		}

		private byte[] Retrieval(string filePath)
		{
			try
			{
				string fullPath = GetNamespaceFromPath(filePath);

				using (Stream stream = _assembly.ReadEmbeddedResource(fullPath))
				{
					return stream.ReadToEnd();
				}
			}
			catch (InvalidOperationException e)
			{
				// The InvalidOperationException raised while reading is rethrown as a
				// FileNotFoundException carrying the original message.
				throw ErrorHandling.CreateException<FileNotFoundException>(e, e.Message);
			}
		}

		/// <summary>
		/// If the segments of the path are "Data" and "file.txt", the result is
		/// "App.Data.file.txt".
		/// </summary>
		private string GetNamespaceFromPath(string filePath)
		{
			IEnumerable<string> segments = _pathUtility.GetPathSegments(filePath);

			return _rootNamespace + string.Join(".", segments);
		}
	}
}
