using System;
using System.Data;
using System.Data.CData;
using System.Data.CData.Square;
using System.Data.Common;

namespace System.Data.CData.Square {
	/// <summary>
	/// Represents SquareTransaction to be made in a data source.
	/// </summary>
	public class SquareTransaction : DbTransaction {		
		/// <summary>
		/// May be null; Commit and Rollback then only mark the transaction as finished.
		/// </summary>
		SquareConnection connection;
		bool open;
		IsolationLevel isolationLevel;

		/// <summary>
		/// Initializes a new instance of SquareTransaction.
		/// </summary>
		/// <param name="connection">The parent SquareConnection to create a transaction on.</param>
		public SquareTransaction(SquareConnection connection)
			: this(connection, IsolationLevel.ReadCommitted) {
		}

		/// <summary>
		/// Initializes a new instance of SquareTransaction.
		/// </summary>
		/// <param name="connection">The parent SquareConnection to create a transaction on.</param>
		/// <param name="isolationLevel">The IsolationLevel to create the transaction at.</param>
		public SquareTransaction(SquareConnection connection, IsolationLevel isolationLevel) {
			this.connection = connection;
			// A transaction is open from construction until the first Commit or Rollback.
			this.open = true;
			this.isolationLevel = isolationLevel;
		}

		/// <summary>
		/// Gets the IsolationLevel for this transaction.
		/// </summary>
		public override IsolationLevel IsolationLevel {
	  	  get {
          	return isolationLevel;
        	}
		}

		/// <summary>
		/// Commits the open transaction.
		/// </summary>
		public override void Commit() {
			// Only one Commit or Rollback is allowed; a second call throws.
			if (!open) {
				throw new InvalidOperationException(global::SquareConnector.Localizer.Localize("Transaction has already been committed or is not pending", new object[0]));
			}
			if (connection != null) {
				connection.Commit();
			}
			// Reached only if connection.Commit did not throw, so a failed commit leaves the
			// transaction open and it can still be rolled back.
			open = false;
		}

		/// <summary>
		/// Rolls back an open transaction.
		/// </summary>
		public override void Rollback() {
			if (!open) {
				throw new InvalidOperationException(global::SquareConnector.Localizer.Localize("Transaction has already been committed or is not pending", new object[0]));
			}
			if (connection != null) {
				connection.Rollback();
			}
			// As with Commit, a throwing connection rollback leaves the transaction open.
			open = false;
		}

		/// <summary>
		/// Gets the SquareConnection to commit this transaction on.
		/// </summary>
		protected override DbConnection DbConnection {
			get {
				return connection;
			}
		}

		/// <summary>
		/// Gets the SquareConnection to commit this transaction on.
		/// </summary>
		public SquareConnection Connection {
			get {
				return connection;
			}
		}

		/// <summary>
		/// Disposes the SquareTransaction transaction and attempts to roll back the transaction.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// Disposing an uncommitted transaction rolls it back; after Commit or Rollback
			// disposal does nothing.
			if (disposing) {
				// Without a connection there is nothing to roll back, so the transaction is left
				// marked open.
				if (open && null != Connection) {
					Rollback();
				}
			}
		}
	}
}
