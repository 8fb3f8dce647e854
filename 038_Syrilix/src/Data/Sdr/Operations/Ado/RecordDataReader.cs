/*
 * Exposes a RecordSet through the data reader base so a DataAdapter can fill tables from it. Field
 * ordinals follow the order of the schema's fields, and the current record is the one at the base
 * class's CurrentPosition.
 */
using System.Linq;
using Syrilix.Common;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Data.Sdr.Operations.Ado
{
    internal class RecordDataReader : BaseDataReader
    {
        private readonly RecordSet _records;
        private Record CurrentRecord => _records.ElementAt(CurrentPosition);
        private IField GetField(int ordinal) => _records.Schema.Fields.ElementAt(ordinal);

        public RecordDataReader(RecordSet records)
        {
            _records = records;
        }

        internal Schema Schema
        {
            get => _records.Schema;
        }

        public override int ItemCount => _records.Count();
        public override int FieldCount => _records.Schema.Fields.Count();

        public override System.Type GetFieldType(int ordinal)
        {
            return GetField(ordinal).DataType;
        }

        public override string GetName(int ordinal)
        {
            return GetField(ordinal).Name;
        }

        public override object this[string name]
        {
            get
            {
                // A field missing from the current record reads as null here, and GetValue turns
                // that, like a stored null, into DBNull.Value.
                if(this.CurrentRecord.FieldNames.Contains(name))
                {
                    return this.CurrentRecord[name];
                }

                return null;
            }
        }

        public override object GetValue(int ordinal)
        {
            var name = GetField(ordinal).Name;
            return this[name] ?? System.DBNull.Value;
        }
    }
}
