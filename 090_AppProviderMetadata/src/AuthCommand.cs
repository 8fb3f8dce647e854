/*
 * Status-reply command of kind Auth that logs its text with every argument masked and reports no
 * current key.
 */
using App.ProviderMetadata;
namespace App.ProviderMetadata
{
    internal sealed class AuthCommand : StatusCommand
    {
        public AuthCommand(string[] args) : base(args)
        {
            this.kind = RedisCommand.CommandKind.Auth;
        }
        public override object WriteTo(QueryLogger logger, object state)
        {
            logger.Log("AUTH ******");
            return null;
        }
        public override string GetCurrentKey()
        {
            return null;
        }
    }
}
