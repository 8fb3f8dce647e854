/*
 * Status-reply command of kind LSet; reply handling is inherited unchanged from StatusCommand.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class LSetCommand : StatusCommand
    {
        public LSetCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.LSet;
        }
    }
}
