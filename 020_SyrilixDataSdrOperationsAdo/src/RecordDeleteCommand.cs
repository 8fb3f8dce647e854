/*
 * Queues a delete operation carrying only the row's primary key fields and any parameter named
 * "ID", and always reports one affected row.
 */
using Syrilix.Data.ProviderBase;

namespace Syrilix.Data.Sdr.Operations.Ado
{
	public class RecordDeleteCommand : BaseRecordCommand
	{
		public override int ExecuteNonQuery()
		{
			var row = (System.Data.DataRow)Parameters["Row"].Value;

			AddOperation(Operation.Delete, x =>
			{
				if (((BaseDataConnection)Connection).IsPrimaryKeyField(row, x))
					return true;

				if (x.ParameterName == "ID")
					return true;

				return false;
			});
			return 1;
		}
	}
}
