/*
 * Command builder for the record provider that skips no table column when building parameters, so
 * every column can reach the insert, update and delete commands.
 */
using System.Data;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Data.Sdr.Operations.Ado
{
	public class DataCommandBuilder<TInsertCommand, TUpdateCommand, TDeleteCommand> : BaseDataCommandBuilder<TInsertCommand,TUpdateCommand, TDeleteCommand>
		where TInsertCommand: BaseDataCommand
		where TUpdateCommand : BaseDataCommand
		where TDeleteCommand : BaseDataCommand
	{
		public DataCommandBuilder(int maxItems)
			: base(maxItems)
		{
		}

		protected override bool SkipColumnForParameters(DataColumn column)
		{
			return false;
		}
	}
}
