/*
 * Read-only command that takes no command text. Reading returns a DataReader over the open
 * connection's item list, and ExecuteNonQuery returns that list's item count.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Rss
{
  /// <summary>
  ///   Represents an Sql-command that is able to carry-out query-operations.
  /// </summary>
  public class ReadCommand : BaseDataCommand
  {
    #region IDbCommand members

    protected override bool SupportsCommandText
    {
      get{return false;}
    }

    protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
    {
      var connection = (DataConnection)Connection;
      return new DataReader(connection.List, connection);
    }

    public override int ExecuteNonQuery()
    {
      // Counts the items without changing anything, and throws through List if the connection was
      // never opened.
      var connection = (DataConnection) Connection;
      return connection.List.Count;
    }

    #endregion IDbCommand members
  }
}
