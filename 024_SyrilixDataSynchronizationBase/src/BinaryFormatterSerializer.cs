using System;
using System.IO;
using System.Data;
using System.Runtime.Serialization.Formatters.Binary;

namespace Syrilix.Data.Synchronization.Base
{
	/// <summary>
	/// Original serializer which was used to serialize DataTables into a single file.
	/// </summary>
	internal class BinaryFormatterSerializer : IDataTableSerializer
	{
		private const string SIGNATURE = "00-01-00-00-00-FF-FF-FF-FF-01-00-00-00-00-00-00-00";

		private readonly BinaryFormatter _binaryFormatter = new BinaryFormatter();

		public void Serialize(Stream stream, DataTable table)
		{
			_binaryFormatter.Serialize(stream, table);
		}

		public DataTable Deserialize(Stream stream)
		{
			return (DataTable)_binaryFormatter.Deserialize(stream);
		}

		public bool CanHandle(Stream stream)
		{
			if (stream == null)
			{
				return false;
			}

			if (stream.Length < 17)
			{
				return false;
			}

			//Since it is a pretty specific signature we do not have to check more (and
			//actually deserialize more)
			var signature = BitConverter.ToString(new BinaryReader(stream).ReadBytes(17));
			stream.Seek(0, SeekOrigin.Begin);
			return signature == SIGNATURE;
		}
	}
}
