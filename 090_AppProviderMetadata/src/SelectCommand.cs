/*
 * Status-reply command of kind Select; reply handling is inherited unchanged from StatusCommand.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class SelectCommand : StatusCommand
    {
        public SelectCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.Select;
        }
    }
}
