/*
 * Integer-reply command of kind RPush whose count is derived from its arguments, with redirected
 * rows collected into one batch error thrown at the end.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class RPushCommand : IntegerCommand
    {
        public RPushCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.RPush;
        }
        /// <summary>
        /// One reply line is still read per row to keep the stream aligned, but the reply's value
        /// is ignored.
        /// </summary>
        internal override int ReadCount(ReadBuffer buffer)
        {
            int count = 0;
            ReplyBatch errors = null;
            for (int i = 0; i < entryCount; i++)
            {
                try
                {
                    ReplyParser.ThrowIfError(buffer.ReadLine());
                }
                catch (RedirectionException ex)
                {
                    if (errors == null)
                    {
                        errors = new ReplyBatch();
                    }
                    errors.Add(arguments.Get(i), ex.ParseRedirection());
                    continue;
                }
                string[] row = arguments.Get(i);
                // A successful row adds its pushed values, so ["list","a","b","c"] adds 3.
                count += row.Length - 1;
            }
            if (errors != null)
            {
                throw errors;
            }
            return count;
        }
    }
}
