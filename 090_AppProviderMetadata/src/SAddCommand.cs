/*
 * Integer-reply command of kind SAdd that sums added members and treats any row adding nothing as
 * an error.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class SAddCommand : IntegerCommand
    {
        public SAddCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.SAdd;
        }
        internal override int ReadCount(ReadBuffer buffer)
        {
            int count = 0;
            for (int i = 0; i < entryCount; i++)
            {
                string line = buffer.ReadLine();
                ReplyParser.ThrowIfError(line);
                int added = ReplyParser.ParseInteger(line);
                // A reply of 0 throws a message naming argument 1 as the value and argument 0 as
                // the key; earlier counts are dropped and later rows' replies stay in the buffer.
                if (added == 0)
                {
                    string code = "CoreException";
                    string message = "The value '{0}' already exists for '{1}'.";
                    string[] values = new string[2];
                    values[0] = arguments.Get(i)[1];
                    values[1] = arguments.Get(i)[0];
                    throw new RedisCommandException(code, ConnectionStringParser.Format(message, values));
                }
                count += added;
            }
            return count;
        }
    }
}
