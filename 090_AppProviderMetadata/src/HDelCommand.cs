using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    /// <summary>
    /// Deletes hash fields and reads an integer reply.
    /// </summary>
    internal sealed class HDelCommand : IntegerCommand
    {
        public HDelCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.HDel;
        }
    }
}
