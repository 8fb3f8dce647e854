/*
 * Runs a read against a RecordDataConnection and exposes the result as an ADO.NET command, either
 * as a record count or as a data reader. Both paths go through ReadRecords, which flattens and
 * normalizes the record set. Data-reader calls limited to one record keep their result, so a
 * repeat of the same text within ten seconds skips the connection.
 */
using Syrilix.Common;
using Syrilix.Data.ProviderBase;
using Syrilix.Data.Sdr.Extensions;
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
namespace Syrilix.Data.Sdr.Operations.Ado
{
    /// <summary>
    /// The <see cref="RecordReadCommand" />
    /// </summary>
    internal class RecordReadCommand : BaseDataCommand
    {
        /// <summary>
        /// Only the expiry of this entry is checked; the records themselves are kept in
        /// _cachedRecordSet.
        /// </summary>
        private SingleItemCache<RecordDataReader> _cachedDataReader = new SingleItemCache<RecordDataReader>(TimeSpan.FromSeconds(10));
        private RecordSet _cachedRecordSet;
        private string _cachedCommandText;
        public RecordReadCommand()
        {
            MaxRecords = 1;
        }
        /// <summary>
        /// Gets a value indicating whether SupportsCommandText
        /// </summary>
        protected override bool SupportsCommandText => true;

        /// <summary>
        /// Gets or sets the MaxRecords
        /// </summary>
        public int MaxRecords { get; set; }

        private RecordSet ReadRecords(int maxRecords)
        {
            RecordSet set = ((RecordDataConnection)Connection).Read(CommandText, maxRecords);

            // Flattening with '/' happens first, so the type fixes below see the flattened fields.
            set = set.Flatten('/');
            foreach (IField field in set.Schema.Fields.Where(x => x.DataType == typeof(DateTimeOffset)))
            {
                // DateTimeOffset fields are retyped before ConvertValuesToSchema, so their values
                // are converted to DateTime.
                field.DataType = typeof(DateTime);
            }
            set.ConvertValuesToSchema();
            set.ResolveAliases();
            return set;
        }

        public override int ExecuteNonQuery() => ReadRecords(MaxRecords).Count();

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            int maxRecords = MaxRecords;
            if (behavior.Contains(CommandBehavior.SchemaOnly))
            {
                // Schema-only reads need one record, which also lets them use and refill the
                // cache.
                maxRecords = 1;
            }
            // A cached read is reused only for one-record reads of the same command text and only
            // while it is under ten seconds old.
            if (maxRecords == 1 && !_cachedDataReader.IsExpired && _cachedCommandText == CommandText)
            {
                // A hit wraps the stored record set in a fresh reader instead of returning the
                // cached reader.
                return new RecordDataReader(_cachedRecordSet);
            }

            RecordSet set = ReadRecords(maxRecords);
            RecordDataReader reader = new RecordDataReader(set);
            if (maxRecords == 1)
            {
                _cachedDataReader.Set(reader);
                _cachedRecordSet = set;
                _cachedCommandText = CommandText;
            }
            return reader;
        }
    }
}
