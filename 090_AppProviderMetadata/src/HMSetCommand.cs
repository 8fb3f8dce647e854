/*
 * Status-reply command of kind HMSet; reply handling is inherited unchanged from StatusCommand.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class HMSetCommand : StatusCommand
    {
        public HMSetCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.HMSet;
        }
    }
}
