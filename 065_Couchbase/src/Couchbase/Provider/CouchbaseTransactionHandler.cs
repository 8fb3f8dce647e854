/*
 * Handles transaction verbs from the request. GetAutoCommit answers true when no transaction
 * manager exists. SetAutoCommit, Begin, Commit and Rollback are forwarded to the manager only when
 * it exists and are ignored otherwise. SetIsolationLevel is accepted and ignored, and any other
 * verb throws.
 */
using EvdeFen.Sql;
namespace Couchbase.Provider
{
	internal class CouchbaseTransactionHandler : CouchbaseContext, IResultHandler
	{
		public string GetSchemaName()
		{
			// The name is always empty for this handler.
			string result = "";
			return result;
		}
		public void Execute(QueryConnection request)
		{
			this.Initialize(request);
			TransactionManager transaction = this.GetTransaction();
			string value = request.Qu("Verb");
			bool flag = StringUtils.nY(value, "GetAutoCommit");
			if (flag)
			{
				bool value2 = transaction == null || transaction.IsAutoCommit();
				request.TQ("AutoCommit", value2 ? "true" : "false");
				request.Qz();
			}
			else
			{
				flag = StringUtils.nY(value, "SetAutoCommit");
				if (flag)
				{
					flag = (transaction != null);
					if (flag)
					{
						// AutoCommit defaults to false when missing.
						bool autoCommit = StringUtils.nR(request.Qu("AutoCommit"), false);
						transaction.SetAutoCommit(request, this.Settings, autoCommit);
					}
				}
				else
				{
					flag = StringUtils.nY(value, "SetIsolationLevel");
					if (!flag)
					{
						flag = StringUtils.nY(value, "Begin");
						if (flag)
						{
							flag = (transaction != null);
							if (flag)
							{
								transaction.BeginTransaction(request, this.Settings);
							}
						}
						else
						{
							flag = StringUtils.nY(value, "Commit");
							if (flag)
							{
								flag = (transaction != null);
								if (flag)
								{
									transaction.CommitTransaction(request, this.Settings);
								}
							}
							else
							{
								flag = StringUtils.nY(value, "Rollback");
								if (flag)
								{
									flag = (transaction != null);
									if (flag)
									{
										transaction.RollbackTransaction(request, this.Settings);
									}
								}
								else
								{
									throw new CouchbaseException("Couchbase", "Unsupported transaction verb: " + value);
								}
							}
						}
					}
				}
			}
		}
	}
}
