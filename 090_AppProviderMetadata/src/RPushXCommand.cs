/*
 * Integer-reply command of kind RPushX; reply handling is inherited unchanged from IntegerCommand.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class RPushXCommand : IntegerCommand
    {
        public RPushXCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.RPushX;
        }
    }
}
