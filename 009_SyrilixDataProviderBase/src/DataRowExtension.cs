/*
 * Tells whether a folder row has entries beneath it by testing whether any row's path starts with
 * the folder path plus "/", ignoring case.
 */
using System.Data;
using System.Linq;

namespace Syrilix.Data.ProviderBase
{
	public static class DataRowExtension
	{
		public static bool HasChildren(this DataRow folderRow, System.Collections.Generic.IEnumerable<DataRow> rows, string fieldNameFilePath)
		{
			string folderFilePath = folderRow[fieldNameFilePath] as string;
			if (string.IsNullOrEmpty(folderFilePath))
			{
				return false;
			}
			// The slash keeps "docs2/x" from matching "docs", and the folder's own row does not
			// match itself; null or non-string paths count as empty.
			folderFilePath += "/";
			var filePaths = rows.Select(row => row[fieldNameFilePath] as string ?? string.Empty);
			return filePaths.Any(path => path.StartsWith(folderFilePath, System.StringComparison.CurrentCultureIgnoreCase));
		}
	}
}
