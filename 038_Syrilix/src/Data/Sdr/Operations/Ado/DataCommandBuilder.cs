/*
 * Generic builder for record-based insert, update and delete commands; it keeps the base builder's
 * behaviour but never asks it to skip a column when creating parameters.
 */
using Syrilix.Data.ProviderBase;

namespace Syrilix.Data.Sdr.Operations.Ado
{
    internal class DataCommandBuilder<TInsertCommand, TUpdateCommand, TDeleteCommand> : BaseDataCommandBuilder<TInsertCommand, TUpdateCommand, TDeleteCommand>
        where TInsertCommand : BaseDataCommand
        where TUpdateCommand : BaseDataCommand
        where TDeleteCommand : BaseDataCommand
    {
        public DataCommandBuilder(int maxItems)
            : base(maxItems)
        {
        }

        protected override bool SkipColumnForParameters(System.Data.DataColumn column)
        {
            return false;
        }
    }
}
