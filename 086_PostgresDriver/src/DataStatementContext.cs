/*
 * Adapts an IDataStatement to ISessionContext, giving an id, the parsed query and a per-query
 * timeout watcher that StartTimeout creates and StopTimeout discards.
 */
namespace PostgresDriver
{
	internal class DataStatementContext : ISessionContext
	{
		/// <summary>
		/// Each instance takes the next value of this counter for its default id, so ids run qc0,
		/// qc1 and so on; the static Empty instance also uses one.
		/// </summary>
		private static int nextId = 0;

		/// <summary>
		/// Statement id used when no statement is set. </summary>
		private string defaultId = "qc" + nextId++;

		internal static DataStatementContext Empty = new DataStatementContext(null);

		private QueryTimeoutWatcher timeoutWatcher;

		internal EvdeFen.Sql.IDataStatement statement;

		internal DataStatementContext(EvdeFen.Sql.IDataStatement d)
		{
			statement = d;
		}

		public string GetStatementId()
		{
			string id = statement == null ? defaultId : statement.GetUserStatementId();
			return id;
		}

		public bool StartTimeout(EvdeFen.Sql.IDataAccess acc)
		{
			bool b;
			// No watcher starts unless both objects are present and the timeout is positive.
			if (acc != null && statement != null && statement.GetTimeout() > 0)
			{
				timeoutWatcher = new QueryTimeoutWatcher();
				timeoutWatcher.Start(statement, acc);
				b = true;
			}
			else
			{
				b = false;
			}
			return b;
		}

		public bool StopTimeout()
		{
			bool t = false;
			if (timeoutWatcher != null)
			{
				t = timeoutWatcher.Stop();
				timeoutWatcher = null;
			}
			return t;
		}

		public EvdeFen.Sql.SqlParser GetParser()
		{
			EvdeFen.Sql.SqlParser mySqlStatement = statement == null ? null : statement.GetQuery().GetQuery();
			return mySqlStatement;
		}

		public ISessionContext Clone()
		{
			// The copy shares the statement but gets its own default id and no running watcher.
			ISessionContext stmt = new DataStatementContext(statement);
			return stmt;
		}
	}
}
