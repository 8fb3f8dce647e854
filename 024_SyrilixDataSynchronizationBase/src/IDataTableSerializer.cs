/*
 * Writes a DataTable to a stream and reads one back; CanHandle checks whether a stream is in this
 * serializer's format.
 */
using System.Data;
using System.IO;

namespace Syrilix.Data.Synchronization.Base
{
    internal interface IDataTableSerializer
    {
		void Serialize(Stream stream, DataTable table);
		DataTable Deserialize(Stream stream);
		bool CanHandle(Stream stream);
	}
}
