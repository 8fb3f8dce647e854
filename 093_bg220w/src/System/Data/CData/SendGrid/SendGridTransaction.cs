using System;
using System.Data;
using System.Data.Common;

using ProviderCore;

namespace System.Data.CData.SendGrid {

  /// <summary>
  /// Represents a SQL transaction to be made in a SendGrid database.
  /// </summary>
  public class SendGridTransaction : DbTransaction {
    /// <summary>
    /// Creates a SendGridTransaction.
    /// </summary>
    public SendGridTransaction(SendGridConnection connection) : this(connection, System.Data.IsolationLevel.ReadCommitted) { }
    /// <summary>
    /// Creates a SendGridTransaction.
    /// </summary>
    /// <param name="isolationLevel">The isolation level of the transaction.</param>
    public SendGridTransaction(SendGridConnection connection, System.Data.IsolationLevel isolationLevel) {
      this.connection = connection;
      // A transaction is pending from the moment it is created. There is no separate begin step.
      open = true;
      this.isolationLevel = isolationLevel;
    }

    private SendGridConnection connection;
    private bool open;
    private System.Data.IsolationLevel isolationLevel;

    /// <summary>
    /// Returns the isolation level for this transaction.
    /// </summary>
    public override System.Data.IsolationLevel IsolationLevel {
      get { return isolationLevel; }
    }

    /// <summary>
    /// Commits the transaction to the database.
    /// </summary>
    public override void Commit() {
      // Commit and Rollback each run only once. Any second call, of either one, throws.
      if (!open) {
        throw new InvalidOperationException(Messages.Format("Transaction has already been committed or is not pending", new object[0]));
      }
      if (connection != null) {
        connection.Commit();
      }
      // The flag is cleared only after the connection call returns. If the commit throws, the
      // transaction stays pending, and a later Rollback or Dispose can still run.
      open = false;
    }
    /// <summary>
    /// Rolls the transaction back.
    /// </summary>
    public override void Rollback() {
      if (!open) {
        throw new InvalidOperationException(Messages.Format("Transaction has already been committed or is not pending", new object[0]));
      }
      if (connection != null) {
        connection.Rollback();
      }
      open = false;
    }

    /// <summary>
    /// Handles any cleanup after leaving the transaction context.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        // Disposing a transaction that is still pending rolls it back. Disposing one that was
        // already committed or rolled back does nothing.
        if (open && null != Connection) {
          Rollback();
        }
      }
    }

    /// <summary>
    /// Returns the connection bound to this transaction.
    /// </summary>
    protected override System.Data.Common.DbConnection DbConnection {
      get { return connection; }
    }

    /// <summary>
    /// Returns the connection for this transaction.
    /// </summary>
    public SendGridConnection Connection
    {
      get { return connection; }
    }
  }
}
