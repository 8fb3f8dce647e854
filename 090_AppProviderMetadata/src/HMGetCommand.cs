/*
 * Multi-bulk command of kind HMGet that reads one value per call and names each value after the
 * field argument it answers, skipping the hash key at position 0 of the argument row.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class HMGetCommand : MultiBulkCommand
    {
        /// <summary>
        /// When set, the next ReadBulk returns this row without touching the buffer and clears it,
        /// so a row can be handed back exactly once.
        /// </summary>
        internal string[] pendingRow = null;
        public HMGetCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.HMGet;
        }
        internal override bool TryAdvance(ReadBuffer buffer)
        {
            return base.TryAdvance(buffer);
        }
        internal override string[] ReadBulk(ReadBuffer buffer)
        {
            if (this.pendingRow != null)
            {
                string[] row = this.pendingRow;
                this.pendingRow = null;
                return row;
            }
            // Counted before reading, so itemsRead already points at this value's field when
            // GetKeyFromArgs runs afterwards.
            itemsRead++;
            string[] values = new string[1];
            string line = buffer.ReadLine();
            int length = ConnectionStringParser.ParseInt(StringHelper.Slice(line, 1, line.Length), 0);
            if (length >= 0)
            {
                values[0] = buffer.ReadString(length);
            }
            else
            {
                values[0] = null;
            }
            if (itemsRead >= itemCount)
            {
                this.isRead = true;
            }
            return values;
        }
        internal override string GetKeyFromArgs(string[] row)
        {
            // For arguments ["h","f1","f2"], after the first value itemsRead is 1 and the name is
            // "f1"; after the second it is "f2".
            return arguments.Get(this.cursor)[itemsRead];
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
            // The hash key is skipped, so ["h","f1","f2"] maps f1 to 0 and f2 to 1, matching the
            // reply order.
            KeyIndex index = new KeyIndex();
            string[] args = GetCurrentArguments();
            for (int i = 1; i < args.Length; i++)
            {
                index.Add(args[i], i - 1);
            }
            return index;
        }
    }
}
