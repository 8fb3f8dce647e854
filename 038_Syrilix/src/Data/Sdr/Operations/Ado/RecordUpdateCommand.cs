/*
 * Takes the DataRow from the Row parameter and records an update operation whose predicate defers
 * to the connection's DoIncludeParameter for that row; always reports one affected row.
 */
using System.Data;
namespace Syrilix.Data.Sdr.Operations.Ado
{
    /// <summary>
    /// The <see cref="RecordUpdateCommand" />
    /// </summary>
    public class RecordUpdateCommand : BaseRecordCommand
    {
        public override int ExecuteNonQuery()
        {
            DataRow row = (DataRow)Parameters["Row"].Value;
            AddOperation(Operation.Update, x => ((RecordDataConnection)Connection).DoIncludeParameter(row, x));
            return 1;
        }
    }
}
