/*
 * Single-value command of kind Pttl; parsing and key handling come from SingleValueCommand.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class PttlCommand : SingleValueCommand
    {
        public PttlCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.Pttl;
        }
    }
}
