/*
 * Single-value command of kind LIndex that names its result after the requested list position.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class LIndexCommand : SingleValueCommand
    {
        public LIndexCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.LIndex;
        }
        internal override string GetKeyFromArgs(string[] row)
        {
            // The name is the position plus one, so an index argument of "4" gives the key "5".
            string position = arguments.Get(this.cursor)[1];
            return string.Concat(ConnectionStringParser.ParseInt(position, 0) + 1);
        }
    }
}
