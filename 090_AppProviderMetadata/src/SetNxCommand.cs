/*
 * Single-value command of kind SetNx; parsing and key handling come from SingleValueCommand.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class SetNxCommand : SingleValueCommand
    {
        public SetNxCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.SetNx;
        }
    }
}
