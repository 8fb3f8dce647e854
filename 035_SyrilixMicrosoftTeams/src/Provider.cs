/*
 * A shared provider instance that names itself and creates the connection, read command and data
 * adapter used for the webhook target.
 */
using Syrilix.Data.ProviderBase;
using Syrilix.Data.WebHooks;

namespace Syrilix.MicrosoftTeams
{
	public class Provider : BaseWebHookProvider
	{
		public static Provider Instance = new Provider();

		protected override string Name
		{
			get { return "Syrilix.MicrosoftTeams.Provider"; }
		}

		protected override BaseDataCommand CreateCommandInternal()
		{
			return new ReadCommand();
		}

		protected override BaseDataConnection CreateConnectionInternal()
		{
			return new DataConnection();
		}

		protected override BaseDataAdapter CreateDataAdapterInternal()
		{
			// The adapter receives the record limit from RetrieveMaxItems together with the
			// provider name.
			return new DataAdapter(RetrieveMaxItems(), Name);
		}
	}
}
