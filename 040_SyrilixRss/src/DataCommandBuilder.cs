/*
 * Command builder for the provider's insert, update and delete command types.
 */
using Syrilix.Data.ProviderBase;

namespace Syrilix.Rss
{
  public class DataCommandBuilder : BaseDataCommandBuilder<InsertCommand, UpdateCommand, DeleteCommand>
  {
    internal DataCommandBuilder(int maxItems) : base(maxItems)
    {
    }
  }
}
