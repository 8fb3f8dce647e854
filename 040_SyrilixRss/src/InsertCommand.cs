using System;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Rss
{
  /// <summary>
  ///   Represents a command that provides the insert capabilities for the RSS-Provider.
  /// </summary>
  public class InsertCommand : BaseDataCommand
  {
    #region IBDataCommand members

    /// <summary>
    /// Always throws, because inserts are not supported.
    /// </summary>
    public override int ExecuteNonQuery()
    {
      throw new NotSupportedException("Insert is currently not supported by the RSS-Provider.");
    }

    #endregion IBDataCommand members
  }
}
