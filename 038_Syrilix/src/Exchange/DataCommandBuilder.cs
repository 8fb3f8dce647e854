using System.ComponentModel;

using Syrilix.Data.ProviderBase;

namespace Syrilix.Exchange
{
    /// <summary>
    /// <see cref="DataCommandBuilder"/> for creating action commands (e.g. update, insert, delete) against the registered data source.
    /// </summary>
    [DesignerCategory("Code")]
    internal class DataCommandBuilder : BaseDataCommandBuilder<InsertCommand, UpdateCommand, DeleteCommand>
    {
        internal DataCommandBuilder(int maxItems)
            : base(maxItems)
        {
        }
    }
}
