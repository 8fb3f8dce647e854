/*
 * Base for every backend file system. Enumerating it walks the tree below the root directory and
 * yields the elements found, with folder inclusion and depth set by the constructor flags.
 * Subclasses supply GetDirectory and GetFile. The root is GetDirectory(""), and it is checked to
 * be an existing folder before the walk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.FileSystem
{
	public abstract class FileSystem : IEnumerable<IElement>, IDisposable
	{
		private readonly string _rootPath;
		private readonly bool _includeFolders;
		private readonly bool _recursive;
		private IEnumerable<IElement> _elements = new List<IElement>();

		protected FileSystem(string rootPath, bool includeFolders, bool recursive)
		{
			_rootPath = rootPath;
			_includeFolders = includeFolders;
			_recursive = recursive;
		}

		public virtual FieldAvailability GetCreatedAvailability() => FieldAvailability.Full;

		public virtual FieldAvailability GetLastChangedAvailability() => FieldAvailability.Full;

		private IEnumerable<IElement> GetElements()
		{
			// An empty walk counts as not yet loaded, so the root is looked up and checked again
			// on the next call.
			if (_elements.Any() == false)
			{
				var root = GetDirectory("");
				if (root.IsFolder == false)
				{
					var ex = Syrilix.Common.ErrorHandling.CreateException(
						$"The path '{_rootPath}' is a file and can therefore not be used as the root directory!");
					throw ex;
				}

				if (root.Exists == false)
				{
					var ex = Syrilix.Common.ErrorHandling.CreateException(Syrilix_FileSystem_Provider_Texts.InvalidPathErrorMessage, _rootPath);
					throw ex;
				}

				_elements = RetrieveChildren(root, _recursive, _includeFolders);
			}

			return _elements;
		}

		/// <summary>
		/// Breadth-first walk: the root's children are always queued, deeper ones only when
		/// recursive, and the root itself is never yielded. Take a root holding folder A (which
		/// contains b.txt) and c.txt, listed in that order. A recursive walk yields A, c.txt,
		/// b.txt, and a non-recursive one yields A and c.txt. With includeFolders false, folders
		/// are still expanded but not yielded, giving c.txt, b.txt.
		/// </summary>
		private static IEnumerable<IElement> RetrieveChildren(IElement root, bool recursive, bool includeFolders)
		{
			var queue = new Queue<IElement>();
			queue.Enqueue(root);

			while (queue.Any())
			{
				var parent = queue.Dequeue();

				var isRoot = parent == root;

				var children = parent.GetChildren();
				foreach (var child in children)
				{
					if (recursive || isRoot)
					{
						queue.Enqueue(child);
					}
				}

				if (includeFolders == false && parent.IsFolder)
				{
					continue;
				}

				if (isRoot)
				{
					continue;
				}

				yield return parent;
			}
		}

		/// <summary>
		/// Count enumerates the whole walk again each time it is read.
		/// </summary>
		public int Count => GetElements().Count();

		public IEnumerator<IElement> GetEnumerator() => GetElements().GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		public virtual void Dispose()
		{
		}

		public abstract IElement GetDirectory(string path);

		public abstract IElement GetFile(string path);
	}
}
