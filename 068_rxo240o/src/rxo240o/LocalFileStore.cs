using System;
using System.IO;
using System.Linq;

namespace rxo240o
{
	/// <summary>
	/// Finds workbook files and creates or releases the objects attached to each file.
	/// </summary>
	internal class LocalFileStore : IFileStore
	{
		public MJO<WorkbookFile> K(string dataFile, StorageLocation driver, bool recursive, bool headerScan, int depth, string fileFilter)
		{
			try
			{
				// Relative names are built against dataFile only when it is a directory; a single
				// file keeps its full path.
				return FindFiles(dataFile,
						PY.Jt(dataFile) ? dataFile : null,
						recursive,
						headerScan,
						0,
						depth,
						fileFilter,
						new MJO<WorkbookFile>());
			}
			catch (Exception e)
			{
				throw new hU("FileManager", PY.gs(e), e);
			}
		}

		public void Yg(WorkbookFile init, WorkbookOptions excelFileOptions)
		{
			// The workbook is only opened once per file; options get the file's path first.
			if ((init != null) && (init.y == null))
			{
				excelFileOptions.S = init.J;
				init.y = new ExcelWorkbook(excelFileOptions, false);
			}
		}

		public void Re(WorkbookFile init)
		{
			if ((init != null) && (init.drr == null))
			{
				init.drr = new StreamedWorkbookFile(init.J);
			}
		}

		/// <summary>
		/// Releases both attached objects and clears them so they can be created again later.
		/// </summary>
		public void RD(WorkbookFile init)
		{
			if (init != null)
			{
				if (init.y != null)
				{
					init.y.d();
					init.y = null;
				}
				if (init.drr != null)
				{
					init.drr.o();
					init.drr = null;
				}
			}
		}

		private MJO<WorkbookFile> FindFiles(string path, string currentPath, bool recursive, bool headerScan, int depth, int maxDepth,
											 string fileFilter, MJO<WorkbookFile> list)
		{
			if (list == null)
			{
				list = new MJO<WorkbookFile>();
			}

			// maxDepth of -1 means no depth limit; the first call is depth 0.
			if (depth > maxDepth && maxDepth != -1)
			{
				return list;
			}

			if (PY.Jt(path))
			{
				// Only the two extensions in WorkbookFileManager.U are collected, one search each.
				AddFiles(path, currentPath, WorkbookFileManager.U[0], fileFilter, list);
				AddFiles(path, currentPath, WorkbookFileManager.U[1], fileFilter, list);

				// Handle directories
				if (recursive || headerScan)
				{
					string[] subs = PY.k(path, "*");
					for (int i = 0; i < subs.Length; i++)
					{
						// Subfolders are always searched recursively after the first level,
						// whatever the flags were.
						FindFiles(subs[i], currentPath, true, true, depth + 1, maxDepth, fileFilter, list);
					}
				}
			}
			else
			{
				var ext = PY.X(path);
				// A single path has to have one of the accepted extensions, otherwise it is
				// reported as missing or not accessible.
				if (!PY.EU(WorkbookFileManager.U, PY.Fa(ext)))
				{
					throw LocalizedMessageTable.m("ExecuteOperationException", "Excel file [{0}] does not exist or the driver does not have access to the specified path [{0}].", path);
				}
				list.Add(new WorkbookFile(PY.F(path), path, path, StorageLocation.txt));
			}

			return list;
		}

		private void AddFiles(string path, string currentPath, string extension, string fileFilter, MJO<WorkbookFile> list)
		{
			var files = Directory.GetFiles(path, "*" + extension);

			var results = Enumerable.ToArray(Enumerable.Where(files, excludes));

			if (results != null)
			{
				foreach (var file in results)
				{
					var relativepath = relativeURI(file, currentPath);
					// The display name is the path relative to the search root, with separators
					// replaced by fileFilter.
					var name = PY.pX(relativepath, FileSystemNames.z(), fileFilter);
					list.Add(new WorkbookFile(name, file, file, StorageLocation.txt));
				}
			}
		}

		private static string relativeURI(string item, string basepath)
		{
			if (PY.FM(basepath))
			{
				return item;
			}

			// Cuts off the base path and, when the base has no trailing separator, the separator
			// after it.
			var uri = StringUtil.o(item, basepath.Length);
			if (!basepath.EndsWith(FileSystemNames.z()))
			{
				uri = StringUtil.o(uri, 1);
			}
			return uri;
		}

		private static bool excludes(string item)
		{
			var fileName = Path.GetFileName(item);
			// Files whose names start with "~$" are not collected.
			return !fileName.StartsWith("~$");
		}
	}
}
