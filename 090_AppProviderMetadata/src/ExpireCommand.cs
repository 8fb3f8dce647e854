/*
 * Single-value command of kind Expire; parsing and key handling come from SingleValueCommand.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class ExpireCommand : SingleValueCommand
    {
        public ExpireCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.Expire;
        }
    }
}
