/*
 * Integer-reply command of kind ZRem; reply handling is inherited unchanged from IntegerCommand.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class ZRemCommand : IntegerCommand
    {
        public ZRemCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.ZRem;
        }
    }
}
