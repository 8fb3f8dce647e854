using System;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Rss
{
  /// <summary>
  ///   Represents a command that provides the delete capabilities for the RSS-Provider.
  /// </summary>
  public class DeleteCommand : BaseDataCommand
  {
    #region IBDataCommand members

    /// <summary>
    /// Always throws, because deletes are not supported.
    /// </summary>
    public override int ExecuteNonQuery()
    {
      throw new NotSupportedException("Deletion is currently not supported by the RSS-Provider.");
    }

    #endregion IBDataCommand members
  }
}
