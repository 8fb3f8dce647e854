/*
 * Tracks one query-service transaction per instance: transactionId holds the txid returned by
 * BEGIN TRANSACTION, sequence numbers each statement sent within it, and autoCommit decides
 * whether ApplyTransaction opens a transaction itself. ApplyTransaction tags each outgoing
 * request's options, while Begin, Commit and Rollback send their own statements through the
 * connection.
 */
using System;

namespace Couchbase.Provider
{
	// Manages data connection transactions
	internal class TransactionManager : TransactionManagerBase
	{
		private string transactionId;
		private int sequence;
		private bool autoCommit;
		
		public TransactionManager()
		{
			transactionId = null;
			sequence = 0;
			autoCommit = true;
		}
		
		public static void AddTransactionDefaults(QueryOptions options)
		{
			options.Rf("TransactionTimeout", "");
			options.Rf("TransactionDurability", "");
		}
		
		public void ApplyTransaction(QueryConnection connection, QueryOptions options)
		{
			bool implicitTransaction;
			// With autoCommit off and no transaction open, the first statement begins one.
			bool active = autoCommit || !StringUtils.Oj(transactionId);
			if (!active)
				BeginTransaction(connection, options);
			
			implicitTransaction = false;
			bool noTransaction = StringUtils.Oj(transactionId);
			// Each statement in an open transaction carries the id and the next sequence number:
			// 0, 1, 2 and so on after BEGIN.
			if (!noTransaction)
			{
				options.Rf("transactionid", transactionId);
				options.Rf("transactionseq", sequence.ToString());
				sequence++;
			}
			else
			{
				// Outside a transaction, UseTransactions set to AlwaysValue asks for an implicit
				// transaction instead, and only then are the timeout and durability defaults left
				// out.
				bool notAlways = !options.MI("UseTransactions").Equals(CouchbaseContext.AlwaysValue);
				if (!notAlways)
				{
					implicitTransaction = true;
					options.Rf("transactionimplicit", "true");
				}
			}
			
			if (!implicitTransaction)
				AddTransactionDefaults(options);
		}
		
		public void BeginTransaction(QueryConnection connection, QueryOptions options)
		{
			bool noTransaction = StringUtils.Oj(transactionId);
			if (!noTransaction)
				throw new CouchbaseException("Couchbase", "Cannot begin transaction, transaction " + transactionId + " is already active");
			
			QueryOptions request = connection.QC();
			StringUtils.GA(options, request, false);
			request.Rf("query", "BEGIN TRANSACTION");
			request.Rf("mode", "data");
			ResultCollector collector = new ResultCollector();
			QueryOptions[] rows = connection.Tv(collector, request);
			// The txid is read from the first result row, and numbering restarts at 0.
			transactionId = rows[0].MI("txid");
			sequence = 0;
		}
		
		public void CommitTransaction(QueryConnection connection, QueryOptions options)
		{
			ResultCollector collector;
			bool hasTransaction = !StringUtils.Oj(transactionId);
			if (!hasTransaction)
				throw new CouchbaseException("Couchbase", "Cannot commit, no transaction is currently open");
			
			try
			{
				QueryOptions request = connection.QC();
				StringUtils.GA(options, request, false);
				request.Rf("query", "COMMIT TRANSACTION");
				request.Rf("mode", "data");
				request.Rf("transactionid", transactionId);
				request.Rf("transactionseq", sequence.ToString());
				AddTransactionDefaults(request);
				collector = new ResultCollector();
				connection.Tv(collector, request);
			}
			finally
			{
				// The id is cleared even when COMMIT fails, so no transaction counts as open
				// afterwards.
				transactionId = null;
			}
		}
		
		public void RollbackTransaction(QueryConnection connection, QueryOptions options)
		{
			bool hasTransaction = !StringUtils.Oj(transactionId);
			if (!hasTransaction)
				throw new CouchbaseException("Couchbase", "Cannot rollback, no transaction is currently open");
			
			try
			{
				QueryOptions request = connection.QC();
				StringUtils.GA(options, request, false);
				request.Rf("query", "ROLLBACK TRANSACTION");
				request.Rf("mode", "data");
				request.Rf("transactionid", transactionId);
				request.Rf("transactionseq", sequence.ToString());
				AddTransactionDefaults(request);
				ResultCollector collector = new ResultCollector();
				connection.Tv(collector, request);
			}
			finally
			{
				transactionId = null;
			}
		}
		
		public bool IsAutoCommit()
		{
			bool result = autoCommit;
			return result;
		}
		
		public void SetAutoCommit(QueryConnection connection, QueryOptions options, bool enabled)
		{
			// Turning autoCommit on while a transaction is open commits it first; turning it off
			// only changes the flag.
			bool skipCommit = !enabled || autoCommit || StringUtils.Oj(transactionId);
			if (!skipCommit)
				CommitTransaction(connection, options);
			
			autoCommit = enabled;
		}
		
		public void Reset()
		{}
	}

}
