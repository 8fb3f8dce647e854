/*
 * Single-value command of kind ExpireAt; parsing and key handling come from SingleValueCommand.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class ExpireAtCommand : SingleValueCommand
    {
        public ExpireAtCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.ExpireAt;
        }
    }
}
