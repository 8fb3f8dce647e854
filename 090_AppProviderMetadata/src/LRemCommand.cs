/*
 * Integer-reply command of kind LRem; reply handling is inherited unchanged from IntegerCommand.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class LRemCommand : IntegerCommand
    {
        public LRemCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.LRem;
        }
    }
}
