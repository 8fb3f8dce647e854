/*
 * Turns a command's parameters into a RecordOperation queued on the owning RecordDataConnection.
 * Values that pass the caller's condition are nested by splitting names on '/' and are tied to the
 * DataRow stored in the "Row" parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.Data.ProviderBase;
using Syrilix.Data.Sdr.Extensions;

namespace Syrilix.Data.Sdr.Operations.Ado
{
    public class BaseRecordCommand : BaseDataCommand
    {
        protected void AddOperation(Operation operation, Func<DataParameter, bool> condition)
        {
            RecordDataConnection connection = (RecordDataConnection)Connection;
            var values = new Record(GetValues(condition));
            var recordOperation = new RecordOperation(operation, values.Unflatten('/'));

            var row = (System.Data.DataRow)Parameters["Row"].Value;
            connection.AddOperation(row, recordOperation);
        }

        private IDictionary<string, object> GetValues(Func<DataParameter, bool> condition)
        {
            // The "Row" parameter carries the DataRow rather than a field value, so it is
            // excluded. Duplicate parameter names make ToDictionary throw.
            return Parameters
                .Cast<DataParameter>()
                .Where(x => x.ParameterName != "Row")
                .Where(condition)
                .ToDictionary(x => x.ParameterName, x => x.Value);
        }
    }
}
