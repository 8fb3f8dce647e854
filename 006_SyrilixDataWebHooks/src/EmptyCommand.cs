/*
 * Supplies command types that do nothing, for providers that need no real insert, update or delete
 * commands.
 */
using System.ComponentModel;
using System.Data.Common;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Data.WebHooks
{
	[DesignerCategory("Code")]
	public class EmptyCommandBuilder : BaseDataCommandBuilder<EmptyCommand, EmptyCommand, EmptyCommand>
	{
		internal EmptyCommandBuilder(int maxItems) : base(maxItems)
		{
		}
	}

	public class EmptyCommand : BaseDataCommand
	{
		public override int ExecuteNonQuery()
		{
			// Returns -1, so callers get no count of affected rows.
			return -1;
		}
	}
}
