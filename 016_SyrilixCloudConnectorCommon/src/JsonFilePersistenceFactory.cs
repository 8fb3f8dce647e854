/*
 * Creates a JsonFilePersistence for each name, using the shared file system and the name with the
 * configured extension appended, so "settings" with ".json" gives "settings.json".
 */
using Syrilix.Common;

namespace Syrilix.CloudConnector.Common
{
	public class JsonFilePersistenceFactory : IPersistenceHandlerFactory
	{
		private readonly IFileSystem _fileSystem;

		private readonly string _fileExtension;

		public JsonFilePersistenceFactory(IFileSystem fileSystem, string fileExtension)
		{
			_fileSystem = fileSystem;
			_fileExtension = fileExtension;
		}

		public IPersistenceHandler Create(string name)
		{
			return new JsonFilePersistence(_fileSystem, name + _fileExtension);
		}
	}
}
