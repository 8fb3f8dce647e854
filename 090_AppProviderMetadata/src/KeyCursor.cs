/*
 * Builds and reads a SCAN-style command whose argument list is the cursor, an optional MATCH
 * pattern and a COUNT value. TryAdvance parses a reply in steps: the outer array header, then the
 * next cursor through ReadBulk, then the header of the inner batch. After that, each ReadBulk call
 * counts one item until itemsRead reaches batchSize. Reset puts batchSize back to -1 so that the
 * next reply's batch header is read again.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal class KeyCursor : ScanCommandBase
    {
        /// <summary>
        /// Holds the cursor from the last reply in place of the one passed in; SetCursor changes
        /// only the argument list, not this field.
        /// </summary>
        protected internal string scanCursor;
        /// <summary>
        /// -1 means the batch header has not been read yet; ReadBulk counts items only once this is
        /// set.
        /// </summary>
        protected internal int batchSize;
        public KeyCursor(string[] args) : base(args)
        {
            batchSize = -1;
        }
        /// <summary>
        /// Uses a COUNT of 10000.
        /// </summary>
        public KeyCursor(string pattern, string cursor) : this(pattern, cursor, 10000)
        {
        }
        public KeyCursor(string pattern, string cursor, int count) : base(ConnectionStringParser.IsEmpty(pattern) ? new string[] { cursor, "COUNT", string.Concat(count) } : new string[] { cursor, "MATCH", pattern, "COUNT", string.Concat(count) })
        {
            batchSize = -1;
            scanCursor = cursor;
            this.kind = RedisCommand.CommandKind.Scan;
        }
        public override string GetCurrentKey()
        {
            return arguments.Get(0)[2];
        }
        internal override string GetCursor()
        {
            return scanCursor;
        }
        internal override void SetCursor(string cursor)
        {
            arguments.Get(0)[0] = cursor;
        }
        internal override bool TryRead(ReadBuffer buffer)
        {
            return false;
        }
        internal override string[] ReadResponse(ReadBuffer buffer)
        {
            return null;
        }
        internal override bool TryAdvance(ReadBuffer buffer)
        {
            if (itemCount == 0)
            {
                string line = buffer.ReadLine();
                // Error replies throw here before any number is parsed.
                ReplyParser.ThrowIfError(line);
                // Skips the leading type character, so "*2" gives 2; text that can't be parsed
                // gives 0.
                itemCount = ConnectionStringParser.ParseInt(StringHelper.SubstringFrom(line, 1), 0);
                scanCursor = ReadBulk(buffer)[0];
            }
            if (batchSize == -1)
            {
                string line = buffer.ReadLine();
                batchSize = ConnectionStringParser.ParseInt(StringHelper.SubstringFrom(line, 1), 0);
                // An empty batch ends the advance at once.
                return batchSize != 0;
            }
            return itemsRead < batchSize;
        }
        protected internal override void Reset()
        {
            base.Reset();
            batchSize = -1;
        }
        internal override string[] ReadBulk(ReadBuffer buffer)
        {
            if (batchSize != -1)
            {
                itemsRead++;
            }
            string line = buffer.ReadLine();
            // A length of -1 yields null rather than a string.
            int length = ConnectionStringParser.ParseInt(StringHelper.Slice(line, 1, line.Length), 0);
            if (length >= 0)
            {
                return new string[] { buffer.ReadString(length) };
            }
            return null;
        }
        internal override string GetKeyFromArgs(string[] row)
        {
            return null;
        }
        internal override string GetFirstArgument(string[] row)
        {
            return row[0];
        }
        internal override string GetValueTypeFor(string[] row)
        {
            return null;
        }
        internal override KeyIndex BuildResponse(string[] row)
        {
            return null;
        }
        public override int GetSlot()
        {
            return -1;
        }
    }
}
