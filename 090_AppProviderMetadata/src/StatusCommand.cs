/*
 * Base for commands that answer each argument row with one simple status line. ReadBulk returns
 * the parsed status, while TryAdvance walks the cursor across rows, one reply per row. ReadCount
 * reads every row's line in one pass and counts the OK replies, collecting redirections into a
 * batch error thrown at the end.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal abstract class StatusCommand : RedisCommand
    {
        internal StatusCommand(string[] args) : base(args)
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
        /// row, or returns false past the last row.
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
            // The flag is set before the line is read, so the row counts as consumed even if
            // parsing throws.
            this.isRead = true;
            return new string[] { ReplyParser.ParseSimpleString(buffer.ReadLine()) };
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
        /// A status reply has a single value, indexed under the name "1" at position 0.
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
        /// Reads exactly entryCount lines so the stream stays aligned even when some rows are
        /// redirected.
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
                string status = ReplyParser.ParseSimpleString(line);
                // Only replies equal to "ok" in any letter case are counted; other statuses are
                // read but add nothing, so OK, QUEUED and ok give 2.
                if (ConnectionStringParser.EqualsIgnoreCase(status, "ok"))
                {
                    count++;
                }
            }
            if (errors != null)
            {
                throw errors;
            }
            return count;
        }
    }
}
