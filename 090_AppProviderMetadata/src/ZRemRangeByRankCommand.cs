/*
 * Single-value command of kind ZRemRangeByRank; parsing and key handling come from
 * SingleValueCommand.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class ZRemRangeByRankCommand : SingleValueCommand
    {
        public ZRemRangeByRankCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.ZRemRangeByRank;
        }
    }
}
