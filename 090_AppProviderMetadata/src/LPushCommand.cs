/*
 * Integer-reply command of kind LPush whose count comes from its arguments instead of the replies.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class LPushCommand : IntegerCommand
    {
        public LPushCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.LPush;
        }
        /// <summary>
        /// No line is read from the buffer; each row contributes its length minus the key, so
        /// ["list","a","b"] counts 2.
        /// </summary>
        internal override int ReadCount(ReadBuffer buffer)
        {
            int count = 0;
            for (int i = 0; i < entryCount; i++)
            {
                string[] row = arguments.Get(i);
                count += row.Length - 1;
            }
            return count;
        }
    }
}
