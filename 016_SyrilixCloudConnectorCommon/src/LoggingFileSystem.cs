/*
 * Wraps another IFileSystem and writes a Verbose log entry before delegating each call to it.
 * Exists also logs whether the path was found, and GetFilenames logs how many names were returned.
 * If the inner call throws, only the first log line has been written and the exception passes
 * through unchanged.
 */
namespace Syrilix.CloudConnector.Common
{
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;

	using Syrilix.Diagnostics;
	using Syrilix.Common;

	public class LoggingFileSystem : IFileSystem
	{
		private readonly IFileSystem _fileSystem;

		public LoggingFileSystem(IFileSystem fileSystem)
		{
			_fileSystem = fileSystem;
		}

		public Stream Create(string filePath)
		{
			Logger.Write(LoggingLevel.Verbose, "Creating file at '" + filePath + "'");
			return _fileSystem.Create(filePath);
		}

		public Stream Read(string path)
		{
			Logger.Write(LoggingLevel.Verbose, "Reading file from '" + path + "'");
			return _fileSystem.Read(path);
		}

		public void Delete(string path)
		{
			Logger.Write(LoggingLevel.Verbose, "Deleting file at '" + path + "'");
			_fileSystem.Delete(path);
		}

		public bool Exists(string path)
		{
			Logger.Write(LoggingLevel.Verbose, "Checking if file exists at '" + path + "'");
			bool exists = _fileSystem.Exists(path);
			if (exists)
			{
				Logger.Write(LoggingLevel.Verbose, "File does exist at '" + path + "'");
			}
			else
			{
				Logger.Write(LoggingLevel.Verbose, "File does NOT exist at '" + path + "'");
			}

			return exists;
		}

		public IEnumerable<string> GetFilenames(string folderPath)
		{
			Logger.Write(LoggingLevel.Verbose, "Listing files under '" + folderPath + "'");
			// ToArray enumerates the inner result once so the count can be logged, and the same
			// array is returned to the caller.
			string[] filenames = _fileSystem.GetFilenames(folderPath).ToArray();
			Logger.Write(LoggingLevel.Verbose, string.Format("Found {0} files under '{1}'", filenames.Length, folderPath));
			return filenames;
		}
	}
}
