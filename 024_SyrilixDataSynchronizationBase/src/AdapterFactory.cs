using System.Data.Common;
using Syrilix.Data.Synchronization.Base.Properties;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Base
{
  /// <summary>
  /// Represents a factory class to create <see cref="DbDataAdapter"/> objects.
  /// </summary>
  internal class AdapterFactory : IAdapterFactory
  {
    private const string CreateDataAdapterMethod = @"CreateDataAdapter()";
    private readonly int _maxErrors;

    public AdapterFactory(int maxErrors)
    {
      _maxErrors = maxErrors;
    }

    public DbDataAdapter CreateAdapter(DbProviderFactory provider, DbCommand command)
    {
      var adapter = provider.CreateDataAdapter();
      if (adapter == null)
        throw new InvalidProviderException(
          string.Format(Messages.ProviderMethodReturnedNull, provider, CreateDataAdapterMethod));

      // The order matters: MaxErrors is set before SelectCommand is assigned, because the
      // assignment may depend on it.
      var maxErroringAdapter = adapter as ISupportsMaxErrors;
      if (maxErroringAdapter != null)
        // Set the maxErrors before assigning the command.
        // This may have an influence on setting of secure options on some connections.
        maxErroringAdapter.MaxErrors = _maxErrors;

      adapter.SelectCommand = command;
      return adapter;
    }
  }
}
