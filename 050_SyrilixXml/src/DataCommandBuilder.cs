/*
 * Binds the command builder to this provider's insert, update and delete commands, passing its
 * item limit to the base.
 */
using Syrilix.Data.ProviderBase;

namespace Syrilix.Xml
{
    public class DataCommandBuilder : BaseDataCommandBuilder<InsertCommand, UpdateCommand, DeleteCommand>
    {
        /// <summary>Instantiates a new object.</summary>
        internal DataCommandBuilder (int maxItems) : base(maxItems)
        {
        }
    }
}
