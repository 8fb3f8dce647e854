/*
 * Status-reply command whose kind is set to Ping; all reply handling comes from StatusCommand.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class ArgsBuilder : StatusCommand
    {
        public ArgsBuilder(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.Ping;
        }
    }
}
