/*
 * Binds the base command builder to this provider's insert, update and delete commands, passing
 * maxItems through unchanged.
 */
using System.ComponentModel;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Exchange
{
    [DesignerCategory(Constants.CodeCategory)]
    public class DataCommandBuilder :
            BaseDataCommandBuilder<InsertCommand, UpdateCommand, DeleteCommand>
    {
        internal DataCommandBuilder(int maxItems) : base(maxItems)
        {
        }
    }
}
