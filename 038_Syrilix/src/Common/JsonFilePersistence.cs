/*
 * Stores one object as JSON in a file reached through an IFileSystem. Save serializes the object
 * with the optional Newtonsoft settings and writes it through Create. Load returns the caller's
 * default when the file is absent, and otherwise deserializes the whole file as T.
 */
using System.IO;
using Newtonsoft.Json;

namespace Syrilix.Common
{
	internal class JsonFilePersistence : IPersistenceHandler
	{
		private readonly IFileSystem _fileSystem;

		private readonly string _fileName;

		private readonly JsonSerializerSettings _settings;

		public JsonFilePersistence(IFileSystem fileSystem, string fileName, JsonSerializerSettings settings = null)
		{
			ErrorHandling.CheckForNull("fileSystem", fileSystem);
			ErrorHandling.CheckForNull("fileName", fileName);
			_fileSystem = fileSystem;
			_fileName = fileName;
			_settings = settings;
		}

		public void Save(object value)
		{
			// Null settings leave Newtonsoft's default serializer settings in effect.
			string value2 = JsonConvert.SerializeObject(value, _settings);
			using (Stream stream = _fileSystem.Create(_fileName))
			{
				using (StreamWriter streamWriter = new StreamWriter(stream))
				{
					streamWriter.Write(value2);
				}
			}
		}

		public T Load<T>(T defaultValue)
		{
			if (!_fileSystem.Exists(_fileName))
			{
				// Only a missing file yields the default; an empty or malformed file is still
				// handed to the deserializer.
				return defaultValue;
			}
			using (Stream stream = _fileSystem.Read(_fileName))
			{
				using (StreamReader streamReader = new StreamReader(stream))
				{
					string value = streamReader.ReadToEnd();
					return JsonConvert.DeserializeObject<T>(value, _settings);
				}
			}
		}
	}
}
