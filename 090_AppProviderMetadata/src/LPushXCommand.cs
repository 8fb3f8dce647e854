/*
 * Integer-reply command of kind LPushX; reply handling is inherited unchanged from IntegerCommand.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class LPushXCommand : IntegerCommand
    {
        public LPushXCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.LPushX;
        }
    }
}
