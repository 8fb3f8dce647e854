using System;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Rss
{
  /// <summary>
  ///   Represents a DataBase-command that is able to carry-out updating procedures.
  /// </summary>
  public class UpdateCommand : BaseDataCommand
  {
    #region IBDataCommand members

    /// <summary>
    /// Always throws, because updates are not supported.
    /// </summary>
    public override int ExecuteNonQuery()
    {
      throw new NotSupportedException("The RSS-Provider is currently not supporting updates!");
    }

    #endregion IBDataCommand members
  }
}
