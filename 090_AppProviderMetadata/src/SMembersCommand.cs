/*
 * Multi-bulk command of kind SMembers that reads one set member per call and names each member by
 * its one-based position in the reply.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class SMembersCommand : MultiBulkCommand
    {
        public SMembersCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.SMembers;
        }
        internal override string[] ReadBulk(ReadBuffer buffer)
        {
            // The row is marked read before the member is read, as soon as this call reaches the
            // last element of the reply.
            itemsRead++;
            if (itemsRead >= itemCount)
            {
                this.isRead = true;
            }
            string line = buffer.ReadLine();
            int length = ConnectionStringParser.ParseInt(StringHelper.Slice(line, 1, line.Length), 0);
            string[] values = new string[1];
            if (length >= 0)
            {
                values[0] = buffer.ReadString(length);
            }
            return values;
        }
        internal override string GetKeyFromArgs(string[] row)
        {
            // Called after ReadBulk has incremented itemsRead, so the first member is named "1".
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
        /// Each member maps its one-based position to its zero-based index, so a row of 2 gives "1"
        /// to 0 and "2" to 1.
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
