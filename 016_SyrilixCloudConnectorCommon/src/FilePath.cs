/*
 * Splits a path string into a protocol prefix, folder segments, a file name and an extension, and
 * rebuilds it through ToString. Instances come only from Create, which cuts off the last segment
 * as the file name and gives the rest to the private constructor. FileName, Extension and the
 * elements of Folders can be changed afterwards, and ToString, Length and RootElement always
 * reflect the current parts.
 */
namespace Syrilix.CloudConnector.Common
{
	using System;
	using System.Globalization;
	using System.Linq;
	using System.Text;
	using System.Text.RegularExpressions;

	using Syrilix.Common;

	public class FilePath
	{
		private readonly PathUtility _pathUtility;

		private readonly string _protocolPrefix;

		private readonly char _separator;

		/// <summary>
		/// Records whether the original text began with the separator, so a leading separator is
		/// restored when there is no protocol prefix.
		/// </summary>
		private readonly bool _startsWithSeparator;

		public string[] Folders { get; }

		public string FileName { get; set; }

		public string Extension { get; set; }

		public string FileNameWithExtension
		{
			get
			{
				string fileNameWithExtension = GetFileNameWithExtension();
				return fileNameWithExtension;
			}
			set { this.SetFileNameWithExtension(value); }
		}

		/// <summary>
		/// This is recomputed from ToString on every read.
		/// </summary>
		public int Length
		{
			get
			{
				string pathUri = ToString();
				return pathUri.Length;
			}
		}

		/// <summary>
		/// Gives the first folder, or the file name with its extension when there are no folders;
		/// the setter writes into the same place.
		/// </summary>
		public string RootElement
		{
			get
			{
				if (this.IsInRootFolder)
				{
					return this.FileNameWithExtension;
				}

				return Folders[0];
			}
			set
			{
				if (this.IsInRootFolder)
				{
					FileNameWithExtension = value;
				}
				else
				{
					// Folders has no setter, but its array elements can be changed, and this is
					// how the first folder is renamed.
					Folders[0] = value;
				}
			}
		}

		public bool IsInRootFolder
		{
			get { return this.Folders.Length == 0; }
		}

		private FilePath(string path, string filename, string extension, char separator, bool startsWithSeparator)
		{
			FileName = filename;
			Extension = extension;
			this._pathUtility = new PathUtility(false, false, true, false, separator);
			this._protocolPrefix = this._pathUtility.GetPrefix(path);
			this._separator = separator;
			this._startsWithSeparator = startsWithSeparator;
			this.Folders = this._pathUtility.GetPathSegments(path, this._protocolPrefix).ToArray();
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(GetPathFromFolders());
			// A separator goes between the folders and the file name only when there are folders.
			if (Folders.Length != 0)
			{
				stringBuilder.Append(_separator);
			}

			stringBuilder.Append(FileNameWithExtension);
			return stringBuilder.ToString();
		}

		private string GetFileNameWithExtension()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(FileName);
			// A dot is added only when the extension is non-empty, so "file" with no extension
			// prints as "file".
			if (string.IsNullOrEmpty(Extension))
			{
				return stringBuilder.ToString();
			}

			stringBuilder.Append(".");
			stringBuilder.Append(Extension);
			return stringBuilder.ToString();
		}

		private void SetFileNameWithExtension(string value)
		{
			string fileName;
			string extension;
			GetFileNameAndExtension(value, out fileName, out extension);

			this.FileName = fileName;
			this.Extension = extension;
		}

		private string GetPathFromFolders()
		{
			StringBuilder stringBuilder = new StringBuilder();
			// A protocol prefix takes precedence over a leading separator, and only one of the two
			// is written.
			if (string.IsNullOrEmpty(this._protocolPrefix) && this._startsWithSeparator)
			{
				stringBuilder.Append(_separator);
			}
			else
			{
				stringBuilder.Append(_protocolPrefix);
			}

			stringBuilder.Append(_pathUtility.Combine(Folders));

			return stringBuilder.ToString();
		}

		public static FilePath Create(string fullUri, char separator)
		{
			// The separator is escaped inside the character class, and the match is the run of
			// non-separator characters at the end of the string.
			string filename = Regex.Match(fullUri, "[^\\" + separator + "]*$").Value;
			// For "/a/b/file.txt" with '/' as the separator, the file name is "file.txt", the path
			// is "/a/b/", the name is "file", the extension is "txt", and startsWithSeparator is
			// true.
			int num = fullUri.LastIndexOf(filename, StringComparison.InvariantCulture);
			string path = fullUri.Substring(0, num);
			string fileNameWithExtensions = fullUri.Substring(num);
			string fileName;
			string extension;
			GetFileNameAndExtension(fileNameWithExtensions, out fileName, out extension);
			bool startsWithSeparator = fullUri.StartsWith(separator.ToString(CultureInfo.InvariantCulture));
			return new FilePath(path, fileName, extension, separator, startsWithSeparator);
		}

		private static void GetFileNameAndExtension(string value, out string fileName, out string extension)
		{
			if (string.IsNullOrEmpty(value))
			{
				fileName = value;
				extension = value;
				return;
			}

			// The split is at the last dot, so "archive.tar.gz" gives "archive.tar" and "gz", and
			// a name without a dot gets an empty extension.
			int num = value.LastIndexOf('.');
			fileName = num < 0 ? value : value.Substring(0, num);
			extension = num < 0 ? string.Empty : value.Substring(num + 1);
		}
	}
}
