/*
 * Subclass of ZRangeCommand that only changes the kind to ZRangeByScore; reply parsing is
 * inherited.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class ZRangeByScoreCommand : ZRangeCommand
    {
        public ZRangeByScoreCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.ZRangeByScore;
        }
    }
}
