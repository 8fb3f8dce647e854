/*
 * Describes a file or folder entry: its timestamps, path parts, size, attributes and whether it
 * has children, plus GetChildren, which lists children filtered by IncludedElements and a filename
 * filter.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Syrilix.FileSystem
{
	public interface IFileSystemElement
	{
		Exception AccessError { get; }
		DateTime Created { get; set; }
		DateTime Modified { get; set; }
		DateTime Accessed { get; }
		string Path { get; }
		string Parent { get; }
		string Root { get; }
		long Size { get; }
		string Name { get; }
		string Extension { get; }
		bool IsFolder { get; }
		string Attributes { get; }
		bool HasChildren { get; }
		IEnumerable<IFileSystemElement> GetChildren(IncludedElements includedElements, string filenameFilter);
	}

	public enum IncludedElements
	{
		Visible,
		Hidden,
		All
	}
}
