/*
 * Status-reply command of kind FlushDb; reply handling is inherited unchanged from StatusCommand.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class FlushDbCommand : StatusCommand
    {
        public FlushDbCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.FlushDb;
        }
    }
}
