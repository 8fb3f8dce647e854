/*
 * Multi-bulk command of kind LRange that reads one list element per call and names each element by
 * its one-based position in the reply.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class LRangeCommand : MultiBulkCommand
    {
        public LRangeCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.LRange;
        }
        internal override string[] ReadBulk(ReadBuffer buffer)
        {
            // The row is marked read before the element is read, as soon as this call reaches the
            // last element of the reply.
            itemsRead++;
            if (itemsRead >= itemCount)
            {
                this.isRead = true;
            }
            string line = buffer.ReadLine();
            int length = ConnectionStringParser.ParseInt(StringHelper.Slice(line, 1, line.Length), 0);
            string[] values = new string[1];
            // A negative length leaves values[0] at its array default of null.
            if (length >= 0)
            {
                values[0] = buffer.ReadString(length);
            }
            return values;
        }
        internal override string GetKeyFromArgs(string[] row)
        {
            // Called after ReadBulk has incremented itemsRead, so the first element is named "1"
            // and the second "2".
            return string.Concat(itemsRead);
        }
        internal override string GetFirstArgument(string[] row)
        {
            return row[0];
        }
        internal override string GetValueTypeFor(string[] row)
        {
            return null;
        }
        /// <summary>
        /// Each element maps its one-based position to its zero-based index, so a row of 3 gives
        /// "1" to 0, "2" to 1 and "3" to 2.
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
