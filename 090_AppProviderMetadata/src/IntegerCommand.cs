/*
 * Base for commands that answer each argument row with a single integer line. ReadBulk parses one
 * reply and keeps it in replyValue, while TryAdvance walks the cursor across rows, one reply per
 * row. ReadCount instead consumes one line per row in a single pass and sums them. Redirection
 * replies are collected and thrown together at the end.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal abstract class IntegerCommand : RedisCommand
    {
        protected internal int replyValue = 0;
        internal IntegerCommand(string[] args) : base(args)
        {
        }
        internal override bool TryRead(ReadBuffer buffer)
        {
            return TryAdvance(buffer);
        }
        internal override string[] ReadResponse(ReadBuffer buffer)
        {
            return ReadBulk(buffer);
        }
        /// <summary>
        /// Reports true while the current row's reply is unread; after a read it moves to the next
        /// row, or returns false past the last, so with 2 rows the sequence is true, advance and
        /// true, then false.
        /// </summary>
        internal override bool TryAdvance(ReadBuffer buffer)
        {
            if (!this.isRead)
            {
                return true;
            }
            if (this.cursor + 1 >= entryCount)
            {
                return false;
            }
            this.cursor++;
            return true;
        }
        internal override string[] ReadBulk(ReadBuffer buffer)
        {
            // The flag is set first, so the row counts as read even when ThrowIfError throws on an
            // error reply.
            this.isRead = true;
            string line = buffer.ReadLine();
            ReplyParser.ThrowIfError(line);
            replyValue = ReplyParser.ParseInteger(line);
            return new string[] { line };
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
        /// <summary>
        /// Every reply is a single integer, indexed under the name "1" at position 0.
        /// </summary>
        internal override KeyIndex BuildResponse(string[] row)
        {
            KeyIndex index = new KeyIndex();
            index.Add("1", 0);
            return index;
        }
        protected internal override void Reset()
        {
            base.Reset();
            // Clearing the flag makes TryAdvance treat the first row as still unread after a
            // reset.
            this.isRead = false;
        }
        /// <summary>
        /// Reads exactly entryCount lines, so the stream stays aligned even when some rows are
        /// redirected; those rows add nothing to the sum.
        /// </summary>
        internal override int ReadCount(ReadBuffer buffer)
        {
            int count = 0;
            ReplyBatch errors = null;
            for (int i = 0; i < entryCount; i++)
            {
                string line = buffer.ReadLine();
                try
                {
                    ReplyParser.ThrowIfError(line);
                }
                catch (RedirectionException ex)
                {
                    if (errors == null)
                    {
                        errors = new ReplyBatch();
                    }
                    // The failing row's arguments travel with the parsed redirection, so the batch
                    // error can say which rows to resend.
                    errors.Add(arguments.Get(i), ex.ParseRedirection());
                    continue;
                }
                count += ReplyParser.ParseInteger(line);
            }
            if (errors != null)
            {
                throw errors;
            }
            return count;
        }
    }
}
