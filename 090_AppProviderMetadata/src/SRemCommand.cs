/*
 * Integer-reply command of kind SRem; reply handling is inherited unchanged from IntegerCommand.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class SRemCommand : IntegerCommand
    {
        public SRemCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.SRem;
        }
    }
}
