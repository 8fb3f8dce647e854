/*
 * Integer-reply command of kind ZAdd; reply handling is inherited unchanged from IntegerCommand.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class ZAddCommand : IntegerCommand
    {
        public ZAddCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.ZAdd;
        }
    }
}
