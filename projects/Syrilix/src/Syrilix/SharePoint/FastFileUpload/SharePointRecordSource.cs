/*
 * Reads and writes the document library named by its configuration. Reading opens a client context
 * and rejects lists that are not document libraries. It then builds a schema from the list's
 * fields, keyed by FilePath and extended by a FileContent stream column, and turns each item into
 * a record, with no content for folders. Writing is handed as a whole to ExecutionSession.Start.
 * The connection test only loads the list by its name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data.Sdr;
using Syrilix.Data.Sdr.Operations;
using Syrilix.Web;

namespace Syrilix.SharePoint.FastFileUpload
{
    /// <summary>
    /// The document library that the fast file upload connection names: reads its files and folders as
    /// records (keyed by FilePath, with FileContent for files) and hands write operations to an
    /// ExecutionSession.
    /// </summary>
    internal class SharePointRecordSource : IRecordSource, IOperationExecutor
    {
        private readonly SharePointRecordSourceConfiguration _configuration;

        public SharePointRecordSource(SharePointRecordSourceConfiguration configuration)
        {
            _configuration = configuration;
        }

        public Task TestConnectionAsync(CancellationToken cancellationToken)
        {
            // Succeeds if the list can be loaded; any exception from LoadList faults the task.
            return Task.Run(() => { CreateListManager().LoadList(_configuration.ListName); }, cancellationToken);
        }

        /// <summary>The query is not used: the connection's library and view say what is read.</summary>
        public Task<RecordSet> ReadAsync(string query, Limit itemLimit, IProgress<int> progress, CancellationToken cancellationToken)
        {
            // The token also cancels the task if it has not started yet; once it runs, Read checks
            // the token for each item.
            return Task.Run(() => Read(itemLimit, progress, cancellationToken), cancellationToken);
        }

        public Task ExecuteAsync(IEnumerable<RecordOperation> operations, Action<RecordOperation> onOperationProcessed, CancellationToken cancellationToken)
        {
            return ExecutionSession.Start(_configuration, operations, onOperationProcessed, cancellationToken);
        }

        private ListManager CreateListManager()
        {
            return new ListManager(_configuration.SiteUrl, _configuration.Authentication, _configuration.RequestTimeout);
        }

        private RecordSet Read(Limit itemLimit, IProgress<int> progress, CancellationToken cancellationToken)
        {
            var context = new SharePointClientContext(_configuration.SiteUrl, new AuthenticationHandler(_configuration.Authentication), _configuration.RequestTimeout);
            // A missing view name is passed on as an empty string.
            using (var list = new BaseSharePointList(context, _configuration.ListName, _configuration.ViewName ?? string.Empty,
                _configuration.ReadingBatchSize, string.Empty))
            {
                if (list.ListType != ListType.DocumentLibrary)
                {
                    throw ErrorHandling.CreateException("The provider only supports SharePoint document libraries, not SharePoint lists!");
                }

                if (itemLimit.IsRestricted)
                {
                    // Without a restriction, MaxItemCount is left as the list sets it.
                    list.MaxItemCount = itemLimit;
                }

                var fields = list.Fields.Cast<IFieldDefinition>().ToList();
                var schema = new Schema { Culture = list.Culture, KeyFields = new[] { "FilePath" } };
                foreach (var field in fields)
                {
                    // A field that is not required becomes nullable in the schema; its data type,
                    // default value, maximum length and read-only flag are copied.
                    schema.AddField(new Field(field.Name, field.DataType, field.DefaultValue, field.MaxLength, field.IsReadOnly, !field.IsRequired));
                }
                // FileContent is not a list field; it is added after the list fields so that every
                // record has it.
                schema.AddField(new Field("FileContent", typeof(IStreamSource)));

                var records = new List<Record>();
                foreach (var item in list.Items)
                {
                    // Cancellation is checked before each item, so a long read stops with an
                    // OperationCanceledException.
                    cancellationToken.ThrowIfCancellationRequested();
                    var record = new Record();
                    foreach (var field in fields)
                    {
                        record.Add(field.Name, item.GetValue(field));
                    }
                    // Folders get a null FileContent; files get whatever CreateFileReference
                    // returns.
                    record.Add("FileContent", item.IsFolder ? null : item.CreateFileReference());
                    records.Add(record);
                    // Reports the running number of records read, 1, 2, 3 and so on, not a
                    // percentage.
                    progress?.Report(records.Count);
                }

                return new RecordSet(schema, records);
            }
        }
    }
}
