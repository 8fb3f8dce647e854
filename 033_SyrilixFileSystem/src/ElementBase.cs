/*
 * Common base for file and folder elements of any backend. It holds the root and absolute paths
 * and derives names and relative paths from them. The public Delete, Write, timestamp and size
 * members are turned into calls on abstract hooks that each backend implements. Child lists come
 * through those hooks, filtered by the ChildRetrieval settings, and are kept for later calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data;

namespace Syrilix.FileSystem
{
	public abstract class ElementBase : IElement
	{
		private readonly ChildRetrieval _childRetrieval;
		private readonly PathUtility _pathUtility;
		private IEnumerable<IElement> _children;

		protected ElementBase(string rootPath, string absolutePath, char separator, ChildRetrieval childRetrieval)
		{
			Root = rootPath;
			_childRetrieval = childRetrieval;
			AbsolutePath = absolutePath;
			_pathUtility = new PathUtility(false, false, true, separator);
		}

		public void Delete()
		{
			if (Exists)
			{
				DeleteInternal();
			}
		}

		public void Write(Stream stream)
		{
			// A null stream is replaced by an empty one, so WriteInternal never receives null.
			if (stream == null)
				stream = new MemoryStream();

			WriteInternal(stream);
		}

		public abstract bool Exists { get; }

		public DateTime? Created
		{
			get => GetCreated();
			set
			{
				// DateTime.MinValue counts as "no value" and is passed on as null; Modified below
				// does the same.
				if (value == DateTime.MinValue)
				{
					value = null;
				}

				SetCreated(value);
			}
		}

		public DateTime? Modified
		{
			get => GetModified();
			set
			{
				if (value == DateTime.MinValue)
				{
					value = null;
				}

				SetModified(value);
			}
		}

		public DateTime? Accessed => GetLastAccessTime();

		public string Extension => Path.GetExtension(RelativePath);

		public string NameWithoutExtension => Path.GetFileNameWithoutExtension(RelativePath);

		public string Attributes => GetAttributes();
		public string ExtendedAttributes => GetExtendedAttributes();

		public string Name => _pathUtility.GetLeafName(RelativePath);

		/// <summary>
		/// The absolute path with the root removed from its start; Name and Parent are both derived
		/// from it.
		/// </summary>
		public string RelativePath => _pathUtility.RemoveSubPathFromStart(Root, AbsolutePath);

		public string AbsolutePath { get; }

		public string Parent => _pathUtility.RemoveLastSegment(RelativePath);

		public string Root { get; }

		public long Size
		{
			get
			{
				// With directory sizes enabled, a folder's size is the sum of its children's Size,
				// which recurses through subfolders. Otherwise the backend size is used, and
				// negative values are reported as 0.
				if (IsFolder && _childRetrieval.RetrieveDirectorySizes)
				{
					var size = GetChildren().Sum(x => x.Size);
					return size;
				}

				var fileSize = GetSize();

				if (fileSize < 0)
				{
					fileSize = 0;
				}

				return fileSize;
			}
		}

		public string Owner => GetOwner();

		public Exception Error { get; private set; }

		public IEnumerable<IElement> GetChildren()
		{
			if (_children != null)
			{
				return _children;
			}
			try
			{
				// Folders pass unconditionally so the tree can still be descended; files are kept
				// only if their name matches the filter pattern.
				_children = GetChildren(_childRetrieval.IncludeHidden)
							.Where(x => x.IsFolder || x.Name.IsLike(_childRetrieval.Filter));

				return _children;
			}
			catch (Exception exception)
			{
				// The error is kept in Error and an empty list is returned; since nothing is
				// cached, the next call tries again.
				Error = exception;
				return new IElement[0];
			}
		}

		protected abstract IEnumerable<IElement> GetChildren(bool includeHidden);

		public abstract IStreamSource CreateStreamSource();

		protected virtual long GetSize() => 0L;

		public abstract bool IsFolder { get; }

		protected abstract void SetCreated(DateTime? value);
		protected abstract DateTime? GetCreated();
		protected abstract void SetModified(DateTime? value);
		protected abstract string GetOwner();

		protected abstract void DeleteInternal();

		protected abstract void WriteInternal(Stream stream);

		protected abstract DateTime? GetModified();

		protected virtual string GetExtendedAttributes() => "";

		protected abstract string GetAttributes();

		protected abstract DateTime? GetLastAccessTime();
	}
}
