/*
 * Single-value command of kind PExpire; parsing and key handling come from SingleValueCommand.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class PExpireCommand : SingleValueCommand
    {
        public PExpireCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.PExpire;
        }
    }
}
