/*
 * Single-value command of kind ZRank; parsing and key handling come from SingleValueCommand.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class ZRankCommand : SingleValueCommand
    {
        public ZRankCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.ZRank;
        }
    }
}
