/*
 * Single-value command of kind Persist; parsing and key handling come from SingleValueCommand.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class PersistCommand : SingleValueCommand
    {
        public PersistCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.Persist;
        }
    }
}
