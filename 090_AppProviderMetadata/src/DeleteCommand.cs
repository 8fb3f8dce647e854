/*
 * Builds and reads a multi-key delete of kind Del. Without clustering, every key from every
 * argument row goes into one array command. With clustering, keys are bucketed by hash slot and
 * one array command is written per slot. groupCount records how many per-slot commands went out,
 * and both ReadCount and MarkComplete rely on it to know how many replies and completions to
 * expect.
 */
using System.Text;
using System.IO;
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class DeleteCommand : IntegerCommand
    {
        /// <summary>
        /// Stays -1 unless WriteGroupedBySlot has run; ReadCount and MarkComplete treat any value
        /// of 0 or less as the single-command case.
        /// </summary>
        private int groupCount;
        public DeleteCommand(string[] args) : base(args)
        {
            groupCount = -1;
            this.kind = RedisCommand.CommandKind.Del;
        }
        protected internal override int WriteCommand(PacketWriter writer, ConnectionSettings2 settings)
        {
            int written = 0;
            // Cluster mode must split by slot because each per-slot command goes to its own group
            // of keys; the other path sends everything as one command.
            if (settings.EnableCluster)
            {
                WriteGroupedBySlot(writer);
            }
            else
            {
                written = WriteAll(writer);
            }
            return written;
        }
        /// <summary>
        /// Reads one integer reply per slot group and sums them, or a single reply when no grouping
        /// happened, e.g. groups answering 2 and 1 give 3.
        /// </summary>
        internal override int ReadCount(ReadBuffer buffer)
        {
            int count = 0;
            ReplyBatch errors = null;
            if (groupCount > 0)
            {
                for (int i = 0; i < groupCount; i++)
                {
                    try
                    {
                        count += ReplyParser.ParseInteger(buffer.ReadLine());
                    }
                    catch (RedirectionException)
                    {
                        errors = new ReplyBatch();
                    }
                }
            }
            else
            {
                try
                {
                    count += ReplyParser.ParseInteger(buffer.ReadLine());
                }
                catch (RedirectionException)
                {
                    errors = new ReplyBatch();
                }
            }
            if (errors != null)
            {
                throw errors;
            }
            return count;
        }
        /// <summary>
        /// In grouped mode each call records one finished group and reports done only when all have
        /// finished, so 3 groups need 3 calls; otherwise completion is reached at once and counted
        /// as every argument row.
        /// </summary>
        public override bool MarkComplete()
        {
            if (groupCount > 0)
            {
                this.completedCount++;
                return this.completedCount == groupCount;
            }
            this.completedCount = arguments.GetCount();
            return true;
        }
        /// <summary>
        /// Flattens all rows into one key list and writes a single command; the return value counts
        /// argument rows, not keys.
        /// </summary>
        private int WriteAll(PacketWriter writer)
        {
            int commandCount = 0;
            ItemList<string> keys = new ItemList<string>();
            for (int i = 0; i < entryCount; i++)
            {
                string[] row = arguments.Get(i);
                for (int j = 0; j < row.Length; j++)
                {
                    keys.Add(row[j]);
                }
                commandCount++;
            }
            try
            {
                // 42 is the ASCII '*' that opens a RESP array; its length is the command name plus
                // every key, so keys a, b, c give a header of 4.
                writer.WriteByte(42);
                writer.Write(PacketWriter.GetBytes(ConnectionStringParser.FormatInt(keys.GetCount() + 1), RedisCommand.encoding));
                writer.Write(RedisCommand.crlf);
                WriteBulkString(RedisCommand.GetCommandName(this.kind), writer);
                foreach (string key in keys)
                {
                    WriteBulkString(key, writer);
                }
            }
            catch (IOException ex)
            {
                throw new RedisCommandException("CoreException", ex.Message, ex);
            }
            return commandCount;
        }
        /// <summary>
        /// Buckets keys by KeyHelper.ComputeSlot so keys sharing a slot travel in the same command,
        /// then writes one array per bucket in the map's key order.
        /// </summary>
        private int WriteGroupedBySlot(PacketWriter writer)
        {
            int commandCount = 0;
            ItemList<string> group = null;
            GroupMap<int, ItemList<string>> groups = new GroupMap<int, ItemList<string>>();
            for (int i = 0; i < entryCount; i++)
            {
                string[] row = arguments.Get(i);
                for (int j = 0; j < row.Length; j++)
                {
                    int slot = KeyHelper.ComputeSlot(row[j]);
                    if (groups.ContainsKey(slot))
                    {
                        group = groups.Get(slot);
                    }
                    else
                    {
                        group = new ItemList<string>();
                        groups.Add(slot, group);
                    }
                    group.Add(row[j]);
                }
                commandCount++;
            }
            // Set before writing so that ReadCount knows how many replies to read for this batch.
            groupCount = groups.GetCount();
            try
            {
                KeyEnumerator slots = groups.GetKeys();
                while (slots.MoveNext())
                {
                    // Each bucket gets its own header: a slot holding keys x and y is written as
                    // an array of 3, the command name followed by both keys.
                    ItemList<string> keys = groups.Get((int)slots.GetCurrent());
                    writer.WriteByte(42);
                    writer.Write(PacketWriter.GetBytes(ConnectionStringParser.FormatInt(keys.GetCount() + 1), RedisCommand.encoding));
                    writer.Write(RedisCommand.crlf);
                    WriteBulkString(RedisCommand.GetCommandName(this.kind), writer);
                    foreach (string key in keys)
                    {
                        WriteBulkString(key, writer);
                    }
                }
            }
            catch (IOException ex)
            {
                throw new RedisCommandException("CoreException", ex.Message, ex);
            }
            return commandCount;
        }
    }
}
