/*
 * Base for commands that answer each argument row with an array reply. The array header line, such
 * as "*3", sets itemCount, and subclasses read elements in ReadBulk, advancing itemsRead and
 * setting isRead once the array is exhausted. TryAdvance and TryRead then move the cursor to the
 * next row and read its header. Reset clears all three fields so a new exchange starts by reading
 * a fresh header.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal abstract class MultiBulkCommand : RedisCommand
    {
        /// <summary>
        /// Elements of the current row's array consumed so far; subclasses may advance it by 2 per
        /// call when they read pairs.
        /// </summary>
        protected internal int itemsRead;
        protected internal int itemCount;
        /// <summary>
        /// Null until the first row's header is read, which is how TryAdvance and TryRead know to
        /// read it lazily.
        /// </summary>
        protected internal string header;
        protected internal MultiBulkCommand(string[] args) : base(args)
        {
        }
        /// <summary>
        /// Needs itemCount already set from the header; reads the whole array in one pass, storing
        /// null for each nil element.
        /// </summary>
        internal override string[] ReadResponse(ReadBuffer buffer)
        {
            string[] values = new string[itemCount];
            for (int i = 0; i < itemCount; i++)
            {
                string line = buffer.ReadLine();
                int length = ConnectionStringParser.ParseInt(StringHelper.Slice(line, 1, line.Length), 0);
                if (length >= 0)
                {
                    values[i] = buffer.ReadString(length);
                }
                else
                {
                    values[i] = null;
                }
            }
            this.isRead = true;
            return values;
        }
        /// <summary>
        /// Unlike TryAdvance it neither resets itemsRead nor checks remaining elements; it returns
        /// true whenever a row is available.
        /// </summary>
        internal override bool TryRead(ReadBuffer buffer)
        {
            if (this.isRead)
            {
                if (this.cursor + 1 >= entryCount)
                {
                    return false;
                }
                this.isRead = false;
                this.cursor++;
                header = buffer.ReadLine();
                ReplyParser.ThrowIfError(header);
                // The header "*3" yields an itemCount of 3.
                itemCount = ConnectionStringParser.ParseInt(header.Substring(1), 0);
                return true;
            }
            if (header == null)
            {
                header = buffer.ReadLine();
                ReplyParser.ThrowIfError(header);
                itemCount = ConnectionStringParser.ParseInt(header.Substring(1), 0);
            }
            return true;
        }
        internal override bool TryAdvance(ReadBuffer buffer)
        {
            if (this.isRead)
            {
                if (this.cursor + 1 >= entryCount)
                {
                    return false;
                }
                itemsRead = 0;
                this.isRead = false;
                this.cursor++;
                header = buffer.ReadLine();
                ReplyParser.ThrowIfError(header);
                itemCount = ConnectionStringParser.ParseInt(header.Substring(1), 0);
                return true;
            }
            if (header == null)
            {
                header = buffer.ReadLine();
                ReplyParser.ThrowIfError(header);
                itemCount = ConnectionStringParser.ParseInt(header.Substring(1), 0);
            }
            // True while elements of the current array remain; an empty array "*0" returns false
            // at once.
            return itemsRead < itemCount;
        }
        protected internal override void Reset()
        {
            base.Reset();
            itemsRead = 0;
            itemCount = 0;
            header = null;
        }
        /// <summary>
        /// Array replies contribute nothing to a count, and no line is read.
        /// </summary>
        internal override int ReadCount(ReadBuffer buffer)
        {
            return 0;
        }
    }
}
