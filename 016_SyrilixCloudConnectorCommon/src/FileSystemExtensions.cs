/*
 * Reads a whole file from any IFileSystem as text using StreamReader's default encoding handling,
 * and disposes both the reader and the stream.
 */
namespace Syrilix.CloudConnector.Common
{
	using System.IO;
	using Syrilix.Common;

	public static class FileSystemExtensions
	{
		public static string ReadAsString(this IFileSystem fileSystem, string path)
		{
			using (Stream stream = fileSystem.Read(path))
			{
				using (StreamReader streamReader = new StreamReader(stream))
				{
					return streamReader.ReadToEnd();
				}
			}
		}
	}
}
