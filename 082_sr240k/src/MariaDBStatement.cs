using EvdeFen.Sql;
using System;

namespace sr240k
	{
	internal class MariaDBStatement : IDataStatement
	{
		private SQLQuery query;
               /// <summary>
               /// 4 selects the procedure batch and the MariaDBProcedureResultSet reader, 18 selects the BinlogDownloadStatement reader, and
               /// any other value selects the text batch.
               /// </summary>
               private int commandType;
		private MariaDBProtocolConnection connection;
		private ConnectionLog connectionSettings;
		private MariaDBResultSet reader;
		private QueryCommand batch;
		private QueryCommand textBatch;
		private StoredProcedureCommand procedureBatch;
		private ServerPreparedStatement preparedResult;

		private qZV sqlText = new qZV();
		private StatementType statementType = StatementType.UNKNOWN;
		private int timeout = -1;
		private qSD<string, object> stateStore = new qSD<string, object>();

		/// <summary>
		/// Initializes a new instance of the MariaDBStatement type.
		/// </summary>
		public MariaDBStatement(string sql, int commandType, MariaDBProtocolConnection connection)
		{
		    this.sqlText.d(sql);
               this.commandType = commandType;
			this.connection = connection;
			// A null connection leaves the settings null, and batch creation later dereferences
			// the connection.
			connectionSettings = connection == null ? null : connection.Fu();
		}

		/// <summary>
		/// Initializes a new instance of the MariaDBStatement type.
		/// </summary>
		public MariaDBStatement(MariaDBProtocolConnection connection, SQLQuery query)
		{
			this.query = query;
			this.connection = connection;
			connectionSettings = connection == null ? null : connection.Fu();
		}

		/// <summary>
		/// Set the SQL text and command type to execute.
		/// </summary>
		public void O(string sql, int commandType)
			{
			this.sqlText.d(sql);
			this.commandType = commandType;
		}

		/// <summary>
		/// Returns the connection associated with this command.
		/// </summary>
		public IDataConnection GetConnection()
		{
		    IDataConnection result = this.connection.FJ();
		    return result;
		}

		/// <summary>
		/// Returns the user statement ID.
		/// </summary>
		public string GetUserStatementId()
		{
		    string result = "0";
		    return result;
		}

		/// <summary>
		/// Returns the prepared statement result information.
		/// </summary>
		public PreparedResult w()
		{
		    PreparedResult result = this.preparedResult;
		    return result;
		}

		/// <summary>
		/// Gets an SqlQuery representation of the IDataStatement.
		/// </summary>
		/// <returns></returns>
		public SQLQuery GetQuery()
		{
		    SQLQuery result = this.query;
		    return result;
		}

		/// <summary>
		/// Sets the value of an SqlQuery representation of the IDataStatement.
		/// </summary>
		/// <param name="value"></param>
		public void SetQuery(SQLQuery value)
		{
		}

		/// <summary>
		/// Gets the QueryParameterCollection of the Statement object.
		/// </summary>
		/// <returns></returns>
		public QueryParameterCollection GetQueryParameters()
		{
		    QueryParameterCollection result = null;
		    return result;
		}

		/// <summary>
		/// Sets a QueryParameterCollection of the Statement object.
		/// </summary>
		/// <param name="value"></param>
		public void SetQueryParameters(QueryParameterCollection value)
		{
		}
		/// <summary>
		/// Closes the command execution.
		/// </summary>
		public void Close()
		{
			// A non-null preparedResult implies a batch exists, because S runs ExecuteBatch, which
			// creates one first.
			if (this.preparedResult != null)
				this.batch.n(this.preparedResult.n());

			if (this.reader != null)
				this.reader.M();

			if (this.connection != null)
				{
				this.connection.cF().Reset();
				// When Fb is true the connection is released and cleared, so a second Close skips
				// this block.
				if (this.connection.Fb())
					{
						this.connection.J();
						this.connection = null;
					}
				else
					{
						this.connection.cT();
						if (this.connection.FK())
							this.connection.d(false);
					}
				}
			// Clearing the prepared result keeps a later Close from passing it to the batch again.
			this.preparedResult = null;
		}
		/// <summary>
		/// Returns the current connection.
		/// </summary>
		public MariaDBProtocolConnection n()
		{
		    MariaDBProtocolConnection result = this.connection;
		    return result;
		}

		/// <summary>
		/// Returns a DataReader to read the data of the query execution result.
		/// </summary>
		public MariaDBResultSet R()
			{
			return this.M(false);
		}
		/// <summary>
		/// Returns a DataReader to read the data of the query execution result.
		/// </summary>
		public MariaDBResultSet M(bool flag)
		{
			// The reader type depends on commandType and must be chosen before the reader settings
			// are applied.
			if (this.commandType == 4)
				{
				this.reader = new MariaDBProcedureResultSet(null, this.connection);
				}
			else if (this.commandType == 18)
				{
				// This reads the parameters from the current batch, so a batch must already exist
				// when commandType is 18.
				this.reader = new BinlogDownloadStatement(null, this.connection, this.batch.dhd);
				}
			else
				{
				this.reader = new MariaDBResultSet(null, this.connection);
				}

			// The reader takes its settings from the connection before execution, so they are in
			// place when the batch fills it.
			this.reader.e(this.n().u());
			this.reader.b(this.n().Q());
			this.reader.M(this.n().Fi());
			this.ExecuteBatch(false, flag);
			MariaDBResultSet result = this.reader;
			return result;
		}

		/// <summary>
		/// Adds a parameter to the current batch.
		/// </summary>
		/// <param name="batchArgs"></param>
		public void x(BatchExecutor batchArgs)
			{
			EnsureBatch();
			this.batch.e(batchArgs);
		}

		/// <summary>
		/// Returns the prepared result.
		/// </summary>
		public PreparedResult S()
			{
			// Unlike M, this reader is created with this statement as its owner.
			this.reader = new MariaDBResultSet(this, this.connection);
			this.reader.e(this.n().u());
			this.reader.b(this.n().Q());
			this.reader.M(this.n().Fi());
			// This only prepares the batch; the metadata is read from the reader afterward, so
			// ExecuteBatch must finish first.
			this.ExecuteBatch(true, false);
			this.preparedResult = new ServerPreparedStatement(EvdeFen.Sql.InfoUtilities.ConvertToMetaInfos(this.reader.GetMetadata()), null, this.reader.H());
			PreparedResult result = this.preparedResult;
			return result;
		}
		/// <summary>
		/// Executes an SQL statements and returns the count of rows affected.
		/// </summary>
		public int L()
			{
			MariaDBResultSet result = this.R();
			// When K is false the row count is 0, not the reader's value.
			if (result.K())
				return result.GetRowsAffected();
			else
				return 0;
		}
		/// <summary>
		/// Adds a parameter to the current batch.
		/// </summary>
		public void w(string name, int type, string value)
		{
		    // Kind 1 marks a parameter with a value and a type; w(string) uses kind 2 with type -1
		    // and no value.
		    this.AddBatchParameter(1, type, name, value);
		}

		/// <summary>
		/// Adds a parameter to the current batch.
		/// </summary>
		public void w(string name)
		{
		    this.AddBatchParameter(2, -1, name, null);
		}

		/// <summary>
		/// Ignore the current batch.
		/// </summary>
		public void f()
		{
			if (this.batch != null)
				this.batch.w();
		}

		/// <summary>
		/// Sets the current statement type.
		/// </summary>
		public void R(StatementType type)
		{
			this.statementType = type;
		}

		/// <summary>
		/// Returns the supported context variables.
		/// </summary>
		public string[] GetContextVariableNames()
		{
		    string[] result = null;
		    return result;
		}

		/// <summary>
		/// Returns the value of the status variable.
		/// </summary>
		public string GetContextVariableValue(string name)
		{
		    string result = null;
		    return result;
		}

		/// <summary>
		/// Sets the value of the context variable.
		/// </summary>
		public void SetContextVariable(string name, string value)
		{
		}

		private void AddBatchParameter(int kind, int type, string name, string value)
			{
			this.EnsureBatch();
			this.batch.Dk(kind, type, name, value);
		}

		/// <summary>
		/// Adds a parameter to the current batch.
		/// </summary>
		public void v(string value)
			{
			this.EnsureBatch();
			this.batch.w(value);
		}

		private void EnsureBatch()
			{
			// The batch type is fixed when the batch is first created, so changing commandType
			// later through O does not replace it.
			if (this.batch == null)
				{
					if (this.commandType == 4)
					{
						this.procedureBatch = new StoredProcedureCommand();
						this.procedureBatch.S(this.connection.i(), this.sqlText.C(), this.connectionSettings);
						this.batch = this.procedureBatch;
					}
				else
					{
						this.textBatch = new QueryCommand();
						this.textBatch.S(this.connection.i(), this.sqlText.C(), this.connectionSettings);
						this.batch = this.textBatch;
					}
			}
		}

		/// <summary>
		/// Executes the batch.
		/// </summary>
		private void ExecuteBatch(bool prepareOnly, bool flag)
			{
			this.EnsureBatch();
			try
				{
					// The reader is closed before execution unless Fb is true; any failure is
					// wrapped as a statement error.
					if (!this.connection.Fb())
					this.reader.Close();
			}
			catch (Exception ex)
				{
					throw new YS("Statement", qnL.O(ex));
				}

			if (this.statementType == StatementType.SELECT)
				{
					// SELECT statements call d(true) on the connection before execution; Close
					// calls d(false) when FK is true.
					this.connection.d(true);
			}

			if (prepareOnly)
				{
					this.batch.i(this.reader);
			}
			else
				{
					this.batch.f(this.reader, flag);
			}
		}

		/// <summary>
		/// Returns the SQL statement of this prepared statement.
		/// </summary>
		public string v()
		{
		    string result = this.sqlText.C();
		    return result;
		}
		/// <summary>
		/// Gets the timeout of the command.
		/// </summary>
		public int GetTimeout()
		{
		    int result = this.timeout;
		    return result;
		}

		/// <summary>
		/// Sets the timeout of the command.
		/// </summary>
		public void SetTimeout(int timeout)
			{
			this.timeout = timeout;
			// The timeout is also passed straight to the connection, so it affects more than this
			// command.
			this.connection.C(timeout);
		}
		/// <summary>
		/// Gets if query pass-trough is turned on.
		/// </summary>
		public bool GetQueryPassThrough()
		{
		    bool result = true;
		    return result;
		}

		/// <summary>
		/// Turns on/off the query pass-trough.
		/// </summary>
		public void SetQueryPassThrough(bool value)
		{
		}

		public qSD<string, object> GetStateStore()
			{
			qSD<string, object> result = this.stateStore;
			return result;
		}
	}
	}
