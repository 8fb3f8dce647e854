/*
 * Supplies the shared command builder with this provider's insert, update and delete command
 * types.
 */
using Syrilix.Data.ProviderBase;

namespace Syrilix.Xml
{	
	internal class DataCommandBuilder : BaseDataCommandBuilder<InsertCommand, UpdateCommand, DeleteCommand>
	{
		internal DataCommandBuilder(int maxItems) : base(maxItems)
		{
		}
	}
}
