/*
 * Exposes a static instance that creates this provider's ReadCommand, DataConnection and
 * DataAdapter for the webhook base provider.
 */
using Syrilix.Data.ProviderBase;
using Syrilix.Data.WebHooks;

namespace Syrilix.Office365Groups
{
  public class Provider : BaseWebHookProvider
  {
    public static Provider Instance = new Provider();

    protected override string Name { get { return "Syrilix.Office365Groups.Provider"; } }

    protected override BaseDataCommand CreateCommandInternal() { return new ReadCommand(); }

    protected override BaseDataConnection CreateConnectionInternal() { return new DataConnection(); }

    /// <summary>
    /// The adapter receives the record limit from RetrieveMaxItems, together with the provider
    /// name.
    /// </summary>
    protected override BaseDataAdapter CreateDataAdapterInternal() { return new DataAdapter(RetrieveMaxItems(), Name); }
  }
}
