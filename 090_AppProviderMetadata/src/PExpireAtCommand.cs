/*
 * Single-value command of kind PExpireAt; parsing and key handling come from SingleValueCommand.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class PExpireAtCommand : SingleValueCommand
    {
        public PExpireAtCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.PExpireAt;
        }
    }
}
