using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    /// <summary>
    /// A scan over the members of one key. The key comes before the cursor in the arguments, so
    /// the key is at index 0 and the cursor is shifted by one.
    /// </summary>
    internal sealed class KeysScanCountCommand : KeyCursor
    {
        protected internal string key;
        public KeysScanCountCommand(string key, string pattern, string cursor) : this(key, pattern, cursor, 10000)
        {
        }
        public KeysScanCountCommand(string key, string pattern, string cursor, int count) : base(ConnectionStringParser.IsEmpty(pattern) ? new string[] { key, cursor, "COUNT", string.Concat(count) } : new string[] { key, cursor, "MATCH", pattern, "COUNT", string.Concat(count) })
        {
            this.key = key;
            batchSize = -1;
            scanCursor = cursor;
            this.kind = RedisCommand.CommandKind.KeyScan;
        }
        public override string GetCurrentKey()
        {
            // Returns index 0, which is the key.
            return arguments.Get(0)[0];
        }
        internal override void SetCursor(string cursor)
        {
            // The cursor is at index 1 because the key sits at index 0.
            arguments.Get(0)[1] = cursor;
        }
    }
}
