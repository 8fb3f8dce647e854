/*
 * Queues an update operation with the parameters the connection's DoIncludeParameter accepts,
 * reporting one affected row.
 */
using System.Data;

namespace Syrilix.Data.Sdr.Operations.Ado
{
	public class RecordUpdateCommand : BaseRecordCommand
	{
		public override int ExecuteNonQuery()
		{
			var row = (DataRow)Parameters["Row"].Value;

			AddOperation(Operation.Update, x => ((RecordDataConnection)Connection).DoIncludeParameter(row, x));
			return 1;
		}
	}
}
