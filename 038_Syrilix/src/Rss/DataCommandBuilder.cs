/*
 * Binds the generic base command builder to this namespace's insert, update and delete command
 * types and passes maxItems through.
 */
using Syrilix.Data;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Rss
{
    internal class DataCommandBuilder : BaseDataCommandBuilder<InsertCommand, UpdateCommand, DeleteCommand>
    {
        internal DataCommandBuilder(int maxItems) : base(maxItems)
        {
        }
    }
}
