/*
 * Single-value command of kind Get that always reports the fixed key "1".
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class GetCommand : SingleValueCommand
    {
        public GetCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.Get;
        }
        internal override string GetKeyFromArgs(string[] row)
        {
            return "1";
        }
        /// <summary>
        /// Each reply element is indexed under its one-based position, so the row ["x","y"] maps
        /// "1" to 0 and "2" to 1.
        /// </summary>
        internal override KeyIndex BuildResponse(string[] row)
        {
            KeyIndex index = new KeyIndex();
            for (int i = 0; i < row.Length; i++)
            {
                index.Add(string.Concat(i + 1), i);
            }
            return index;
        }
    }
}
