/*
 * Multi-bulk command of kind ZRange that reads its array reply as member/score pairs, since
 * withScores is always set to true by the constructor. Each ReadBulk call returns one pair and
 * advances itemsRead by 2. GetKeyFromArgs and BuildResponse turn positions into one-based pair
 * numbers.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal class ZRangeCommand : MultiBulkCommand
    {
        /// <summary>
        /// Set to true by the only constructor, so every read consumes two elements.
        /// </summary>
        private bool withScores;
        public ZRangeCommand(string[] args) : base(args)
        {
            withScores = true;
            this.kind = RedisCommand.CommandKind.ZRange;
        }
        internal override string[] ReadBulk(ReadBuffer buffer)
        {
            string member;
            string line = buffer.ReadLine();
            int length = ConnectionStringParser.ParseInt(StringHelper.Slice(line, 1, line.Length), 0);
            string[] values;
            if (length >= 0)
            {
                member = buffer.ReadString(length);
            }
            else
            {
                member = null;
            }
            if (withScores)
            {
                // Two elements per call, so an array of 6 elements finishes after 3 calls.
                itemsRead += 2;
                values = new string[2];
                values[0] = member;
                line = buffer.ReadLine();
                length = ConnectionStringParser.ParseInt(StringHelper.Slice(line, 1, line.Length), 0);
                if (length >= 0)
                {
                    values[1] = buffer.ReadString(length);
                }
                else
                {
                    values[1] = null;
                }
            }
            else
            {
                itemsRead++;
                values = new string[] { member };
            }
            if (itemsRead >= itemCount)
            {
                this.isRead = true;
            }
            return values;
        }
        internal override string GetKeyFromArgs(string[] row)
        {
            // Called after ReadBulk, so the first pair (itemsRead 2) is named "1" and the second
            // (itemsRead 4) "2".
            return string.Concat(itemsRead / 2);
        }
        internal override string GetFirstArgument(string[] row)
        {
            return row[0];
        }
        internal override KeyIndex BuildResponse(string[] row)
        {
            KeyIndex index = new KeyIndex();
            if (withScores)
            {
                // Each member's position maps to its member index, so ["m1","s1","m2","s2"] gives
                // "1" to 0 and "2" to 2.
                for (int i = 0; i < row.Length / 2; i++)
                {
                    index.Add(string.Concat(i + 1), i * 2);
                }
            }
            else
            {
                for (int i = 0; i < row.Length / 2; i++)
                {
                    index.Add(string.Concat(i + 1), i * 2);
                }
            }
            return index;
        }
        internal override string GetValueTypeFor(string[] row)
        {
            // In a pair row the second entry is the score; a single-element row has none and
            // yields null.
            if (row.Length > 1)
            {
                return row[1];
            }
            return null;
        }
    }
}
