/*
 * Provider that creates this library's connection, read command, command builder and adapter. The
 * builder and the adapter both receive the item limit from RetrieveMaxItems, and the adapter also
 * gets the provider name.
 */
using Syrilix.Data.ProviderBase;

namespace Syrilix.Rss
{
  public class Provider : BaseProvider<InsertCommand, UpdateCommand, DeleteCommand>
  {
    public static Provider Instance = new Provider();

    protected override BaseDataCommand CreateCommandInternal()
    {
      return new ReadCommand();
    }

    protected override BaseDataCommandBuilder<InsertCommand, UpdateCommand, DeleteCommand> CreateCommandBuilderInternal()
    {
      return new DataCommandBuilder(RetrieveMaxItems());
    }

    protected override BaseDataConnection CreateConnectionInternal()
    {
      return new DataConnection();
    }

    protected override BaseDataAdapter CreateDataAdapterInternal()
    {
      return new DataAdapter(RetrieveMaxItems(), Name);
    }

    protected override string Name
    {
      get { return "Syrilix.Rss.Provider"; }
    }
  }
}
