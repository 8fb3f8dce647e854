/*
 * Single-value command of kind Ttl; parsing and key handling come from SingleValueCommand.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class TtlCommand : SingleValueCommand
    {
        public TtlCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.Ttl;
        }
    }
}
