/*
 * Gives web hook providers a command builder that uses the provider's maximum item count.
 */
using Syrilix.Data.ProviderBase;

namespace Syrilix.Data.WebHooks
{
	public abstract class BaseWebHookProvider : BaseProvider<EmptyCommand, EmptyCommand, EmptyCommand>
	{
		protected override BaseDataCommandBuilder<EmptyCommand, EmptyCommand, EmptyCommand> CreateCommandBuilderInternal()
		{
			return new EmptyCommandBuilder(base.RetrieveMaxItems());
		}
	}
}
