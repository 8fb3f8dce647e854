using System;
using System.Data.Common;

namespace Syrilix.Data.Synchronization.Base
{
    /// <summary>
    /// Contains a transaction object that spans one database only of one ADO connection.
    /// </summary>
    internal class AdoTransaction
    {
        /// <summary>
        /// Contains the real transaction object or NULL reference if it could not be queried from database connection.
        /// </summary>
        private readonly DbTransaction _transaction;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdoTransaction"/> class. Queries the transaction from the database
        /// connection; it can be queried using <see cref="DbTransaction.Connection"/>.
        /// </summary>
        /// <param name="connection">The <see cref="DbConnection"/> that is used to access the database.</param>
        public AdoTransaction(DbConnection connection)
        {
            try
            {
                _transaction = connection.BeginTransaction();
            }
            catch (Exception)
            {
                // Ignored, since it simply may not be supported by the ADO provider
            }
        }

        /// <summary>
        /// Commits the transaction.
        /// </summary>
        public void Commit()
        {
            if (null == _transaction)
            {
                return;
            }
            _transaction.Commit();
        }

        /// <summary>
        /// Rolls back the transaction.
        /// </summary>
        public void Rollback()
        {
            if (null == _transaction)
            {
                return;
            }
            _transaction.Rollback();
        }

        /// <summary>
        /// Assigns this transaction to the passed ADO command.
        /// </summary>
        /// <param name="command">The <see cref="DbCommand"/> that gets the transaction assigned.</param>
        public void AssignCommand(DbCommand command)
        {
            if (null == _transaction)
            {
                return;
            }
            command.Transaction = _transaction;
        }
    }
}
