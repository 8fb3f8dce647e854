/*
 * Enumerates the children of a root directory, either one level deep or breadth-first through all
 * levels, filtered by visibility and filename filter and optionally leaving folders out. The
 * sequence is built lazily on first use, and the same deferred query is kept, so each enumeration
 * or Count walks the disk again.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Syrilix.FileSystem
{
	public class FileSystemElementRetriever : IEnumerable<IFileSystemElement>
	{
		private readonly ElementGetMode _elementGetMode;
		private readonly bool _includeFolders;
		private readonly IncludedElements _includedElements;
		private readonly IFileSystemElement _root;
		private IEnumerable<IFileSystemElement> _elements;
		private readonly string _filenameFilter = string.Empty;

		public FileSystemElementRetriever(string rootPath, string filenameFilter, ElementGetMode elementGetMode, IncludedElements includedElements, bool includeFolders, bool includeDirectorySize)
		{
			_root = new Directory(rootPath, includeDirectorySize);
			_filenameFilter = filenameFilter;
			_elementGetMode = elementGetMode;
			_includedElements = includedElements;
			_includeFolders = includeFolders;
		}

		public int Count
		{
			get
			{
				return GetElements().Count();
			}
		}

		public IEnumerator<IFileSystemElement> GetEnumerator()
		{
			return GetElements().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// The root's existence is checked only on the first call, because _elements is set
		/// afterwards.
		/// </summary>
		private IEnumerable<IFileSystemElement> GetElements()
		{
			if (_elements != null)
			{
				return _elements;
			}

			EnsureStartPath();

			bool recursive = _elementGetMode.Equals(ElementGetMode.Recursive);
			_elements = RetrieveChildren(_root, recursive, _includeFolders);

			return _elements;
		}

		private void EnsureStartPath()
		{
			if (!System.IO.Directory.Exists(_root.Path))
			{
				throw Common.ErrorHandling.CreateException(Syrilix_FileSystem_Provider_Texts.InvalidPathErrorMessage, _root.Path);
			}
		}

		private IEnumerable<IFileSystemElement> RetrieveChildren(IFileSystemElement parent, bool recursive, bool includeFolders)
		{
			var queue = new Queue<IFileSystemElement>();
			queue.Enqueue(parent);

			while (queue.Any())
			{
				parent = queue.Dequeue();
				foreach (IFileSystemElement element in parent.GetChildren(_includedElements, _filenameFilter))
				{
					// Elements with children are queued even when folders are left out of the
					// results, so recursive mode still reaches their contents.
					if (element.HasChildren)
					{
						queue.Enqueue(element);
					}

					if (includeFolders || !element.IsFolder)
					{
						yield return element;
					}
				}

				// In Flat mode only the root's direct children are returned.
				if (!recursive)
				{
					break;
				}
			}
		}
	}

	public enum ElementGetMode
	{
		Flat,
		Recursive
	}
}
