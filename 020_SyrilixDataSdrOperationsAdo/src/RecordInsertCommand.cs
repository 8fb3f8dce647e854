/*
 * Queues an add operation with the row fields that FieldNeedsToBeUpdated accepts, reporting one
 * affected row.
 */
using System.Data;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Data.Sdr.Operations.Ado
{
	public class RecordInsertCommand : BaseRecordCommand
	{
		public override int ExecuteNonQuery()
		{
			var row = (DataRow)Parameters["Row"].Value;

			AddOperation(Operation.Add, x => ((BaseDataConnection)Connection).FieldNeedsToBeUpdated(row, x));
			return 1;
		}
	}
}
