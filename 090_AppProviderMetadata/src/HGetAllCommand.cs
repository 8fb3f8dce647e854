/*
 * Multi-bulk command of kind HGetAll that reads its array reply as field/value pairs, returning
 * one two-element row per call and indexing values by field name.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class HGetAllCommand : MultiBulkCommand
    {
        public HGetAllCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.HGetAll;
        }
        internal override string[] ReadBulk(ReadBuffer buffer)
        {
            // Each call consumes two array elements, so itemsRead counts fields and values
            // separately against itemCount; a reply of 6 elements finishes after 3 calls.
            itemsRead += 2;
            string[] pair = new string[2];
            string line = buffer.ReadLine();
            // A bulk header such as "$5" gives length 5 and that many characters are read; a
            // negative length marks a nil element, stored as null.
            int length = ConnectionStringParser.ParseInt(StringHelper.Slice(line, 1, line.Length), 0);
            if (length >= 0)
            {
                pair[0] = buffer.ReadString(length);
            }
            else
            {
                pair[0] = null;
            }
            line = buffer.ReadLine();
            length = ConnectionStringParser.ParseInt(StringHelper.Slice(line, 1, line.Length), 0);
            if (length >= 0)
            {
                pair[1] = buffer.ReadString(length);
            }
            else
            {
                pair[1] = null;
            }
            // Once every element of this row's reply is consumed, isRead lets TryAdvance move to
            // the next argument row.
            if (itemsRead >= itemCount)
            {
                this.isRead = true;
            }
            return pair;
        }
        internal override string GetKeyFromArgs(string[] row)
        {
            return row[0];
        }
        internal override string GetFirstArgument(string[] row)
        {
            return row[1];
        }
        internal override string GetValueTypeFor(string[] row)
        {
            return null;
        }
        internal override KeyIndex BuildResponse(string[] row)
        {
            KeyIndex index = new KeyIndex();
            // Fields sit at even positions and each maps to the index of its value, so
            // ["f1","v1","f2","v2"] gives f1 to 1 and f2 to 3.
            for (int i = 0; i < row.Length; i += 2)
            {
                index.Add(row[i], i + 1);
            }
            return index;
        }
    }
}
