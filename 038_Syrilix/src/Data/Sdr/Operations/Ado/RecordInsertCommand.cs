/*
 * Takes the DataRow from the Row parameter and records an insert operation whose predicate asks
 * the connection's FieldNeedsToBeUpdated about each argument against that row; always reports one
 * affected row.
 */
using Syrilix.Data.ProviderBase;
using System.Data;
namespace Syrilix.Data.Sdr.Operations.Ado
{
    /// <summary>
    /// The <see cref="RecordInsertCommand" />
    /// </summary>
    public class RecordInsertCommand : BaseRecordCommand
    {
        public override int ExecuteNonQuery()
        {
           DataRow row = (DataRow)Parameters["Row"].Value;
           AddOperation(Operation.Insert, x => ((BaseDataConnection)Connection).FieldNeedsToBeUpdated(row, x));
            return 1;
        }
    }
}
