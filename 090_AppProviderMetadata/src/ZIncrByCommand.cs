/*
 * Single-value command of kind ZIncrBy; parsing and key handling come from SingleValueCommand.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class ZIncrByCommand : SingleValueCommand
    {
        public ZIncrByCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.ZIncrBy;
        }
    }
}
