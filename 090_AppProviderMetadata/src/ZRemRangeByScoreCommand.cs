/*
 * Single-value command of kind ZRemRangeByScore; parsing and key handling are inherited from
 * SingleValueCommand.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class ZRemRangeByScoreCommand : SingleValueCommand
    {
        public ZRemRangeByScoreCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.ZRemRangeByScore;
        }
    }
}
