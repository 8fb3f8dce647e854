/*
 * Status-reply command of kind Set; reply handling is inherited unchanged from StatusCommand.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class SetCommand : StatusCommand
    {
        public SetCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.Set;
        }
    }
}
