/*
 * Implements an ADO.NET command for the Google Search provider. It keeps command text, type,
 * timeout, transaction and parameters, and builds a provider statement (_adoStatement) only when
 * execution or Prepare needs one. Each execution first runs VerifyConnectionPresentAndOpen, which
 * creates, re-creates or rebinds the statement. DeriveParameters then turns the parameters into a
 * reused QueryParameterCollection, and the result is either wrapped in a GoogleSearchDataReader or
 * drained for a row count. Stored-procedure results write output values back through
 * OnSPOutputResultFetched. The Begin/End async methods share one pending flag guarded by
 * SyncObject, so only one async request can be outstanding per command.
 */
using System;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.Collections.Generic;
using System.Threading;
using EvdeFen.Sql;
using App.Sorting;

namespace System.Data.CData.GoogleSearch {
    [Designer("System.Data.CData.GoogleSearch.GoogleSearchCommandDesigner, System.Data.CData.GoogleSearch.Designer, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
    public class GoogleSearchCommand : ProviderCommandBase, IDbCommand, IDisposable, ICloneable {
		#region Constructors and Destructor
/// <summary>
/// The chained constructor assigns CommandText unconditionally, so the text here ends up null
/// rather than the field's empty-string default.
/// </summary>
public GoogleSearchCommand() : this(null, null) {}

		public GoogleSearchCommand(string commandText) : this(commandText, null) {}

		/// <summary>
		/// Copies the settings and adds each parameter's Clone() result to this command's own
		/// collection. The statement and parser cache are not copied, so the copy builds its own
		/// statement on first use.
		/// </summary>
		public GoogleSearchCommand(GoogleSearchCommand cmd) : this(cmd.CommandText, cmd.Connection) {
			CommandTimeout = cmd.CommandTimeout;
			CommandType = cmd.CommandType;
			DesignTimeVisible = cmd.DesignTimeVisible;
			Transaction = cmd.Transaction;
			UpdatedRowSource = cmd.UpdatedRowSource;
			foreach (GoogleSearchParameter p in cmd.Parameters) {
				Parameters.Add(p.Clone());
			}
		}

		public GoogleSearchCommand(string commandText, GoogleSearchConnection connection) : this(commandText, connection, null) {}

		/// <summary>
		/// Every other constructor chains here. The parser cache compares keys ordinally, so texts
		/// that differ only in letter case are cached separately.
		/// </summary>
		public GoogleSearchCommand(string commandText, GoogleSearchConnection connection, GoogleSearchTransaction transaction) {
    _sqlParsers = new Dictionary<string, SqlParser>(StringComparer.Ordinal);
			Connection = connection;
			CommandText = commandText;
			Transaction = transaction;
		}
		#endregion

		#region Properties
    internal UpdateRowSource updatedRowSource = UpdateRowSource.None;
		private GoogleSearchTransaction transaction = null;
		private GoogleSearchParameterCollection parameters = new GoogleSearchParameterCollection();
		private bool _designTimeVisible = true;
		private string _commandText = "";
		/// <summary>
		/// The 60-second default reaches the statement through SetTimeout each time a statement is
		/// created.
		/// </summary>
		private int _commandTimeout = 60;
		/// <summary>
		/// Stored as an int and cast back by the CommandType property. This int is what the
		/// statement factories receive.
		/// </summary>
		private int _commandType = (int)CommandType.Text;
		/// <summary>
		/// Guards only _pendingAsyncRequest. Dispose locks on the command instance instead.
		/// </summary>
		private object SyncObject = new object();
		/// <summary>
		/// Set by a Begin* call and cleared by the matching End* call. Any Begin* made while it is
		/// set throws.
		/// </summary>
		private bool _pendingAsyncRequest = false;
    /// <summary>
    /// DeriveParameters reuses this object on every execution: it resizes it and overwrites slots
    /// rather than returning a fresh collection.
    /// </summary>
    private QueryParameterCollection _parameterCache = new QueryParameterCollection();
    /// <summary>
    /// The empty setter discards any assigned value, and the getter always returns the fixed
    /// string.
    /// </summary>
    [DefaultValue("CData ADO.NET Provider for Google Search 2022 - www.provider.example")]
    [ParenthesizePropertyName(true)]
    [Description("Information about the component. Click to visit the product web page.")]
    [Editor(typeof(GoogleSearch.AboutGoogleSearchConnectionTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public string About { get{ return  "CData ADO.NET Provider for Google Search 2022 [Build 8257]" ; } set{}}
     
    public override string CommandText { get{ return _commandText;} set{_commandText = value;}}
    /// <summary>
    /// Setting through the base DbConnection casts the value. A non-null connection of another type
    /// throws InvalidCastException.
    /// </summary>
    protected override DbConnection DbConnection { get{ return providergooglesearchConnection;} set{providergooglesearchConnection = (GoogleSearchConnection) value;}}
    public GoogleSearchConnection Connection { get{ return providergooglesearchConnection;} set{providergooglesearchConnection = value;}}
    /// <summary>
    /// A change also reaches an already created statement, so it applies to the next execution
    /// without re-preparing.
    /// </summary>
    public override int CommandTimeout { get{ return _commandTimeout;} set{ _commandTimeout = value; if(_adoStatement != null){_adoStatement.SetTimeout(_commandTimeout);}}}
    public override CommandType CommandType { get{ return (CommandType)_commandType;} set{_commandType = (int) value;}}
    protected override DbParameterCollection DbParameterCollection { get{ return (DbParameterCollection) Parameters;}}
    public GoogleSearchParameterCollection Parameters { get{ return parameters;}}
    [Browsable(false)]
    [DefaultValue(true)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignOnly(true)]
    public override bool DesignTimeVisible { get{ return _designTimeVisible;} set{_designTimeVisible = value;}}
    /// <summary>
    /// Same cast rule as DbConnection: a non-null transaction of another type throws
    /// InvalidCastException.
    /// </summary>
    protected override DbTransaction DbTransaction { get{ return (DbTransaction) Transaction;} set{Transaction = (GoogleSearchTransaction) value;}}
    public GoogleSearchTransaction Transaction { get{ return transaction;} set{transaction = value;}}
    public override UpdateRowSource UpdatedRowSource { get{ return updatedRowSource;} set{updatedRowSource = value;}}
    #endregion

		#region Methods
    /// <summary>
    /// Does nothing until a statement exists, that is before the first execution or before a
    /// Prepare on an open connection.
    /// </summary>
    public override void Cancel() {
      if (null != _adoStatement) {
        _adoStatement.Cancel();
      }
    }

    protected override DbParameter CreateDbParameter() {
      return new GoogleSearchParameter();
    }

    public new GoogleSearchParameter CreateParameter() {
      return new GoogleSearchParameter();
    }

    public override int ExecuteNonQuery() {
      return ExecuteNonQuery(CommandBehavior.Default);
    }

    /// <summary>
    /// Runs the command with SingleRow behavior and returns column 0 of the first row. It returns
    /// null, not DBNull, when no row comes back. The reader is disposed whether or not Read
    /// succeeds.
    /// </summary>
    public override object ExecuteScalar() {
      VerifyConnectionPresentAndOpen();
      GoogleSearchDataReader reader = (GoogleSearchDataReader) ExecuteReader(CommandBehavior.SingleRow);
      
      try {
        if (reader.Read()) {
          return reader.GetValue(0);
        } else {
          return null;
        }
      } finally {
        if (reader != null) {
          reader.Dispose();
        }
      }
    }

    public IAsyncResult BeginExecuteNonQuery() {
      return BeginExecuteNonQuery(CommandBehavior.Default, null, null);
    }

    public IAsyncResult BeginExecuteNonQuery(AsyncCallback callback, object state) {
      return BeginExecuteNonQuery(CommandBehavior.Default, callback, state);
    }

    /// <summary>
    /// The pending flag is cleared before EndInvoke blocks for the result. EndInvoke rethrows any
    /// exception that ExecuteNonQuery raised on the worker thread. The IAsyncResult must come from
    /// the latest BeginExecuteNonQuery, whose delegate is held in _nonQueryEvent.
    /// </summary>
    public int EndExecuteNonQuery(IAsyncResult asyncResult) {
      bool lockTaken = false;
      try {
        System.Threading.Monitor.Enter(SyncObject, ref lockTaken);
        _pendingAsyncRequest = false;
      }
      finally {
        if (lockTaken)
          System.Threading.Monitor.Exit(SyncObject);
      }
      return _nonQueryEvent.EndInvoke(asyncResult);
    }

    /// <summary>
    /// Routes the base class's reader requests to the provider-specific implementation below.
    /// </summary>
    protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) {
      return ExecuteDataReader(behavior);
    }

    /// <summary>
    /// Executes with the derived parameters and wraps the result set in a reader named after the
    /// parsed statement's alias, or AliasDefaults.DefaultAlias when nothing was parsed. Statements
    /// the provider treats as non-queries report 1 record affected, whatever the real count is.
    /// </summary>
    private GoogleSearchDataReader ExecuteDataReader(CommandBehavior behavior) {
      VerifyConnectionPresentAndOpen();
      GoogleSearchDataReader reader = null;
      try {
        EventHandler eventHandler = null;
        // Only with CloseConnection does closing the reader run OnDataReaderClosed. Otherwise
        // eventHandler stays null, and adding a null delegate to Closed below changes nothing.
        if (0 != ((int)(behavior & CommandBehavior.CloseConnection))) {
          eventHandler = new EventHandler(OnDataReaderClosed);
        }
        _adoStatement.SetBehavior(DataTypeMapper.ConvertBehavior(behavior));
        string table = null;
        if(null == _adoStatement.GetParsedStatement()) {
          table = AliasDefaults.DefaultAlias;
        } else {
          table = _adoStatement.GetParsedStatement().GetAlias();
        }

        reader = new GoogleSearchDataReader(_adoStatement.ExecuteReader(DeriveParameters()), table, DataTypeMapper.ConvertBehavior(behavior));
        if(_adoStatement.IsExecuteNonQuery()) {
          reader.SetRecordsAffected(1);
        }

        reader.SetSPOutputResultFetchedHandler(new EventHandler(OnSPOutputResultFetched));

        reader.Closed += eventHandler;
        // Reads the page size from the live client connection, which
        // VerifyConnectionPresentAndOpen has tried to open or initialize.
        reader.SetPagesize(Connection.GetClientConnection().GetPageSize());
        reader.FetchMetadata();

      } catch (Exception e) {
        // An exception whose InnerException is a DbException is rethrown unchanged. Every other
        // exception, including a DbException thrown directly, is wrapped with code 500 and the
        // original message.
        if (e.InnerException is DbException) {
          throw;
        }

        throw ExceptionFactory.CreateWithInner(500, MessageFormatter.Format("Could not execute the specified command: {0}", new object[]{e.Message}), e);
      }
      return reader;
    }

    /// <summary>
    /// Returns the rows-affected count taken from the first result, before any further results are
    /// consumed. Returns 0 when the statement yields no result set.
    /// </summary>
    private int ExecuteNonQuery(CommandBehavior behavior) {
      VerifyConnectionPresentAndOpen();

      IResultSet iResultSet = null;
      try {
        _adoStatement.SetBehavior(DataTypeMapper.ConvertBehavior(behavior));
        iResultSet = _adoStatement.ExecuteReader(DeriveParameters());
        if(iResultSet != null) {
          int c = iResultSet.GetRowsAffected();

          // Consume all the results if multiple result sets are being returned
          if (iResultSet is IMultipleResultSet) {
            IMultipleResultSet multiResult = (IMultipleResultSet) iResultSet;
            do {
              // Only results flagged as stored-procedure results update the output parameters. The
              // loop continues until NextResult returns false.
              if(multiResult.IsSPResult()) {
                OnSPOutputResultFetched(multiResult, new EventArgs());
              }
            } while (multiResult.NextResult());
          } else if(iResultSet is ISPResultSet) {
            OnSPOutputResultFetched(iResultSet, new EventArgs());
          }

          return c;
        } else {
          return 0;
        }
      } catch (Exception e) {
        if (e.InnerException is DbException) {
          throw;
        }

        throw ExceptionFactory.CreateWithInner(500, MessageFormatter.Format("Could not execute the specified command: {0}", new object[]{e.Message}), e);
      } finally {
        if (iResultSet != null) {
          iResultSet.Close();
        }
        if (_adoStatement.GetSpParser() == null) {
          _adoStatement.CleanUpStatement(); 
        }
      }
    }
    #endregion

		#region Dependent Methods for desired Async support
/// <summary>
/// Checks and sets the pending flag under SyncObject, then starts ExecuteNonQuery through the
/// delegate's BeginInvoke. A call while another async request from this command is pending throws
/// code 500.
/// </summary>
private IAsyncResult BeginExecuteNonQuery(CommandBehavior behavior, AsyncCallback callback, object state) {
      bool lockTaken = false;
      try {
        System.Threading.Monitor.Enter(SyncObject, ref lockTaken);
        if (_pendingAsyncRequest) {
          throw ExceptionFactory.Create(500, MessageFormatter.Format("The command execution cannot proceed due to a pending asynchronous operation already in progress.", new object[]{""}));
        }
        _pendingAsyncRequest = true;
      }
      finally {
        if (lockTaken)
          System.Threading.Monitor.Exit(SyncObject);
      }
			NonQueryEventHandler e = new NonQueryEventHandler(ExecuteNonQuery);
			// Stored so EndExecuteNonQuery can call EndInvoke on the same delegate instance.
			_nonQueryEvent = e;
			// Delegate BeginInvoke works only on .NET Framework. On .NET Core and later runtimes
			// it throws PlatformNotSupportedException.
			return e.BeginInvoke(behavior, callback, state);
		}
		
		private NonQueryEventHandler _nonQueryEvent;
		private delegate int NonQueryEventHandler(CommandBehavior behavior);
		#endregion
		#region Extended Methods 
/// <summary>
/// Closes this command's previous reader if it is still open, then records the new reader in
/// CurrentReader. The cast throws if the base returns a reader of another type.
/// </summary>
public new GoogleSearchDataReader ExecuteReader() {
			if (null != CurrentReader && !CurrentReader.IsClosed) CurrentReader.Close();
			return (GoogleSearchDataReader) (CurrentReader = base.ExecuteReader());
		}

		public new GoogleSearchDataReader ExecuteReader(CommandBehavior behavior) {
			if (null != CurrentReader && !CurrentReader.IsClosed) CurrentReader.Close();
			return (GoogleSearchDataReader) (CurrentReader = base.ExecuteReader(behavior));
		}

		public IAsyncResult BeginExecuteReader(CommandBehavior behavior) {
			return BeginExecuteReader(null, null, behavior);
		}
		public IAsyncResult BeginExecuteReader() {
			return BeginExecuteReader(null, null, CommandBehavior.Default);
		}

		public IAsyncResult BeginExecuteReader(AsyncCallback callback, object state) {
			return BeginExecuteReader(callback, state, CommandBehavior.Default);
		}

		/// <summary>
		/// Shares the pending flag with BeginExecuteNonQuery, so an async reader and an async
		/// non-query cannot overlap on one command. The worker runs the public
		/// ExecuteReader(behavior), so CurrentReader is set on that thread.
		/// </summary>
		public IAsyncResult BeginExecuteReader(AsyncCallback callback, object state, CommandBehavior behavior) {
			bool lockTaken = false;
			try {
				System.Threading.Monitor.Enter(SyncObject, ref lockTaken);
				if (_pendingAsyncRequest) {
					throw ExceptionFactory.Create(500, MessageFormatter.Format("The command execution cannot proceed due to a pending asynchronous operation already in progress.", new object[]{""}));
				}
				_pendingAsyncRequest = true;
			}
			finally {
				if (lockTaken)
					System.Threading.Monitor.Exit(SyncObject);
			}
			ReaderQueryEventHandler e = new ReaderQueryEventHandler(ExecuteReader);
			_readerQueryEvent = e;
			return e.BeginInvoke(behavior, callback, state);
		}

		/// <summary>
		/// Clears the pending flag before waiting for the reader. Exceptions from the worker are
		/// rethrown by EndInvoke.
		/// </summary>
		public GoogleSearchDataReader EndExecuteReader(IAsyncResult asyncResult) {
			bool lockTaken = false;
			try {
				System.Threading.Monitor.Enter(SyncObject, ref lockTaken);
				_pendingAsyncRequest = false;
			}
			finally {
				if (lockTaken) System.Threading.Monitor.Exit(SyncObject);
			}
			return _readerQueryEvent.EndInvoke(asyncResult);
		}
		private ReaderQueryEventHandler _readerQueryEvent;
		private delegate GoogleSearchDataReader ReaderQueryEventHandler(CommandBehavior behavior);

		/// <summary>
		/// Returns silently when there is no open connection, leaving _adoStatement null or as it
		/// was. Otherwise it creates the statement, or re-creates it when CommandText differs
		/// ordinally from the text the existing statement was built from, and then prepares it. A
		/// null CommandText keeps any existing statement.
		/// </summary>
		public override void Prepare() {
			if (Connection == null || Connection.State != ConnectionState.Open) {
				return;
			}

			if (_adoStatement == null) {
				_adoStatement = providergooglesearchConnection.CreatePreparedStatement(_commandType, _commandText);
				_adoStatement.SetTimeout(_commandTimeout);
			} else if (_commandText != null && !_commandText.Equals(_adoStatement.GetSQL2SPParser().GetOriginal())) {
				_adoStatement.CleanUpStatement();
        _adoStatement = providergooglesearchConnection.CreatePreparedStatement(_commandType, _commandText);
				_adoStatement.SetTimeout(_commandTimeout);
			}
			_adoStatement.PrepareStatement();
		}

		public void BuildParameters() {}

    /// <summary>
    /// Walks the chain of data-access objects linked by GetNext, starting at the client connection,
    /// and appends the warnings of each link that supports them. Returns an empty list when there
    /// is no client connection. Connection itself must be non-null.
    /// </summary>
    public System.Collections.Generic.List<SQLWarning> GetWarnings() {
      List<SQLWarning> warnings = new List<SQLWarning>();
  		DataConnection da = Connection.GetClientConnection();
			if (da != null) {
				IDataAccess it = da.GetDataAccess();
				while (it != null) {
          if (it is IWarningsSupport) {
            List<SQLWarning> itemWarnings = ((IWarningsSupport) it).GetWarnings();
            if (itemWarnings != null) {
              warnings.AddRange(itemWarnings);
            }
          }
					it = it.GetNext();
				}
			}
      return warnings;
		}

    /// <summary>
    /// Walks the same GetNext chain as GetWarnings and clears warnings on each link that supports
    /// them.
    /// </summary>
    public void ClearWarnings() {
  		DataConnection da = Connection.GetClientConnection();
			if (da != null) {
				IDataAccess it = da.GetDataAccess();
				while (it != null) {
          if (it is IWarningsSupport) {
            ((IWarningsSupport) it).ClearWarnings();
          }
					it = it.GetNext();
				}
			}
		}
		
		internal override SqlParser GetSqlParser(string commandText) {
			string cacheKey = commandText;
			SqlParser parser;
			// Parsed statements are cached per command text, and keys compare exactly. The cache
			// lives until Dispose sets it to null.
			if(_sqlParsers.TryGetValue(cacheKey, out parser)) {
				return parser;
			}
			// Parsing happens only on a cache miss. For example, two calls with the same text
			// parse once and return the same parser. A null commandText makes the dictionary throw
			// ArgumentNullException.
			_sqlParsers.Add(cacheKey, SqlParser.Parse(commandText));
			return _sqlParsers[cacheKey];
		}

    /// <summary>
    /// Rebuilds Parameters from metadata. For stored procedures, the procedure-parameter schema
    /// rows for CommandText give the names, types and directions. For text commands, the statement
    /// is prepared and each parameter found in the parsed SQL is added once, with its original
    /// value. Other command types leave the collection untouched. The empty-text check runs before
    /// the try, so only later failures are wrapped.
    /// </summary>
    internal void FillDeriveParameters() {
      String tableName = CommandText;
      if (String.IsNullOrEmpty(tableName))
        throw ExceptionFactory.Create(500, MessageFormatter.Format("{0} property has not been initialized", new Object[]{"CommandText"}));
      try {
        if (_commandType == (int) CommandType.StoredProcedure) {
          parameters.Clear();

          DataTable dataTable = Connection.GetSchema(SchemaCollectionNames.ProcedureParameters, new String[]{tableName});

          foreach(DataRow schemaRow in dataTable.Rows) {
            String parameterName = schemaRow["PARAMETER_NAME"] as String;
            DbType dbType = DataTypeMapper.ToDbType(schemaRow["PROVIDER_TYPE"] as Type);

            GoogleSearchParameter p = new GoogleSearchParameter(parameterName, dbType);
            String parameterMode = schemaRow["PARAMETER_MODE"] as String;
            // The comparison ignores case: "out" gives Output and "InOut" gives InputOutput. A
            // null mode or any other value stays Input.
            ParameterDirection dir = ParameterDirection.Input;
            if (parameterMode != null) {
              StringComparison comparisonType = StringComparison.InvariantCultureIgnoreCase;
              if (parameterMode.Equals("OUT", comparisonType)) {
                dir = ParameterDirection.Output;
              } else if (parameterMode.Equals("INOUT", comparisonType)) {
                dir = ParameterDirection.InputOutput;
              }
            }
            p.Direction = dir;
            parameters.Add(p);
          }
        } else if (_commandType == (int) CommandType.Text) {
          // Prepare returns early on a closed connection, leaving _adoStatement possibly null. The
          // collection is then only cleared.
          Prepare();
          parameters.Clear();
          if (_adoStatement != null && _adoStatement.GetSQL2SPParser() != null 
              && _adoStatement.GetSQL2SPParser().GetStatement() != null) {
            SqlStatement stmt = (SqlStatement)_adoStatement.GetSQL2SPParser().GetStatement();
            List<QueryParameter> parametersAdded = new List<QueryParameter>();
            SqlUtilities.CollectParameters(stmt, parametersAdded);

            foreach(QueryParameter p in parametersAdded) {
              // Repeated names are skipped, so SQL that uses the same named parameter twice yields
              // one entry.
              if(!parameters.Contains(p.GetName())) {
                parameters.Add(new GoogleSearchParameter(p.GetName(), p.GetOriginalValue(), DataTypeMapper.FromDataType(p.GetDataType())));
              }
            }
          }
        }
      }
      catch (Exception ex) {
        throw ExceptionFactory.Wrap(ex);
      }
    }
    /// <summary>
    /// Converts the parameters, in order, into _parameterCache, one QueryParameter per parameter,
    /// reusing existing entries. It returns the shared cache object itself, so its contents change
    /// on the next call.
    /// </summary>
    internal override QueryParameterCollection DeriveParameters() {

			GoogleSearchParameterCollection collection = Parameters;
			// Applies only to procedure statements whose first user parameter name starts with
			// "?". map[i] holds the index of the first user parameter that CompareNames (offset 1
			// on the user name, 0 on the declared name) matches to declared parameter i, or -1.
			// The new collection follows the declared order, leaves out declared parameters with
			// no match and drops user parameters that match none.
			if (_adoStatement is ProcedureStatement && parameters.Count > 0 && parameters[0].GetName().StartsWith("?")) {
				ProcedureInfo spParams = ((ProcedureStatement) _adoStatement).GetProcedureInfo();
				int cnt = spParams.GetParameters().GetCount();
				int[] map = new int[cnt];
				for (int i=0;i<cnt;i++) {
					SpParameterInfo spParam = ((IndexedCollection<SpParameterInfo>) spParams).Get(i);
					map[i] = -1;
					for (int j=0;j<parameters.Count;j++) {
						GoogleSearchParameter p = parameters[j];
						if (FeatureChecker.CompareNames(p.GetName(), 1, spParam.GetParameterName(), 0)) {
							map[i] = j;
							break;
						}
					}
				}
				collection = new GoogleSearchParameterCollection();
				for (int i=0;i<cnt;i++) {
					if (map[i] >= 0) {
						collection.Add(parameters[map[i]]);
					}
				}
			}
			
			// After resizing, each slot is either null, to be filled below, or holds a
			// QueryParameter from an earlier execution that is overwritten in place.
			_parameterCache.SetSize(collection.Count);
			int j2 = 0;
			string datetimeFormat = getDatetimeFormat();
			foreach(GoogleSearchParameter parameter in collection) {
				int paramdirection;

				// Direction codes passed to the statement: Input is 0, Output is 1 and InputOutput
				// is 2. ReturnValue falls to the default and also becomes 1.
				switch(parameter.Direction) {
					case ParameterDirection.Input:
						paramdirection = 0;
						break;
					case ParameterDirection.InputOutput:
						paramdirection = 2;
						break;
					case ParameterDirection.Output:
						paramdirection = 1;
						break;
					default:
						paramdirection = 1;
						break;
				}

				object val = parameter.Value;
				// Adjusts DateTime values to the connection's CacheToLocalTimeMode. With the mode
				// on, Local or Unspecified values go to UTC; ToUniversalTime treats Unspecified as
				// local. With it off, UTC values become local time. Without a Connection, the
				// value is left as is.
				if (parameter.Value is DateTime) {
					DateTime vdt = (DateTime)parameter.Value;
					if (Connection != null) {
						bool cachetolocaltimemode = Connection.GetClientConnection().Options.CacheToLocalTimeMode;
						if (cachetolocaltimemode && vdt.Kind != DateTimeKind.Utc) {
							vdt = vdt.ToUniversalTime();
						} else if(!cachetolocaltimemode && vdt.Kind == DateTimeKind.Utc) {
							vdt = vdt.ToLocalTime();
						}
					}
					
					val = new DateTimeValue(vdt);
				} else if (parameter.Value is TimeSpan) {
					TimeSpan ts = (TimeSpan)parameter.Value;
					DateTime dt = new DateTime(ts.Ticks + TimeSpanOffsets.BaseTicks);
					val = new DateTimeValue(dt);
					((DateTimeValue)val).SetFormatMode(2);
				} else if (parameter.Value == DBNull.Value) {
					val = null;
				}
				
				// An explicit DateTime, Date or Time DbType overrides the format mode. For
				// example, a TimeSpan parameter with DbType.DateTime ends up with mode 0 instead
				// of 2.
				if (val is DateTimeValue) {
					if (DbType.DateTime == parameter.DbType) {
						((DateTimeValue)val).SetFormatMode(0);
					} else if (DbType.Date == parameter.DbType) {
						((DateTimeValue)val).SetFormatMode(1);
					} else if (DbType.Time == parameter.DbType) {
						((DateTimeValue)val).SetFormatMode(2);
					}
				}
				
				// Uses the explicit DbType unless it is Object, in which case the type comes from
				// val's runtime type after conversion. A DateTime parameter left as Object is
				// therefore typed from DateTimeValue. Null values stay Object.
				int type = (int) DbType.Object;
				if (null != val) {
					type = (int)parameter.DbType != (int)DbType.Object ? (int) parameter.DbType : (int) DataTypeMapper.ToDbType(val.GetType());
				}

				QueryParameter queryParameter = _parameterCache.Get(j2);
				if(queryParameter == null) {
					// LOB values carry parameter.Size along with the value.
					if (val is LobValue) {
						queryParameter = new QueryParameter(parameter.GetParameterName(), type, paramdirection, (LobValue) val, parameter.Size);
					} else {
						queryParameter = new QueryParameter(parameter.GetParameterName(), type, paramdirection, val);
					}
					_parameterCache.Set(j2, queryParameter);
				} else {
					queryParameter = _parameterCache.Get(j2);
					queryParameter.SetName(parameter.GetParameterName());
					queryParameter.SetDataType(type);
					queryParameter.SetDirection(paramdirection);
					if (val is LobValue) {
						queryParameter.SetValue((LobValue) val, parameter.Size);
					} else {
						queryParameter.SetValue(val);
					}
				}
				// When the connection has a source datetime format, it is set on every parameter,
				// not only on date values.
				if(datetimeFormat != null) {
					queryParameter.SetDatetimeFormat(datetimeFormat);
				}
				j2++;
			}
			return _parameterCache;
		}
		#endregion

		#region Cloneable Methods 
		/// <summary>
		/// Returns a new command built by the copy constructor, with cloned parameters and no
		/// shared statement.
		/// </summary>
		object System.ICloneable.Clone() {
			return new GoogleSearchCommand(this);
		}
		#endregion

		#region IDisposable Methods 
		/// <summary>
		/// Locks on the instance rather than SyncObject. Errors from statement cleanup are
		/// swallowed, so base.Dispose is always reached. Afterwards Parameters returns null and the
		/// parser cache is gone.
		/// </summary>
		protected override void Dispose(bool disposing) {
      if (disposing) {
        bool _lockTaken = false;
        try {
          Monitor.Enter(this, ref _lockTaken);
          // Cleanup the prepared and callable statement.
          if (_adoStatement != null) {
            try {
              _adoStatement.CleanUpStatement();
            }
            catch {}
            _adoStatement = null;
          }
          _sqlParsers = null;
          parameters = null;
          _parameterCache = null;
        } finally {
          if (_lockTaken) {
            Monitor.Exit(this);
          }
        }
      }
			base.Dispose(disposing);
		}
		#endregion

		#region Private and Other methods 
    /// <summary>
    /// Throws code 240 when Connection is null. Otherwise it makes sure _adoStatement exists and
    /// matches CommandText. The statement is bound to the live client connection's prepare request,
    /// or to the shared DEFAULT_CONNECTION when the client connection is missing or closed. If the
    /// chosen data access is still not open, the connection is either opened or only initialized,
    /// depending on the statement's request state, and the statement is rebound to it.
    /// </summary>
    private void VerifyConnectionPresentAndOpen() {
      if (Connection == null) {
        throw ExceptionFactory.FromCode(240);
      }
      DataConnection dataAccess = Connection.GetClientConnection();
      StatementFactory request;
      if (dataAccess == null || !dataAccess.IsOpen()) {
        dataAccess = DEFAULT_CONNECTION;
        request = dataAccess.GetStatementFactory();
      } else {
        request = Connection.GetPrepareRequest();
      }

      if (_adoStatement == null) {
        _adoStatement = request.GetPreparedStatement(dataAccess, _commandType, _commandText);
        _adoStatement.SetTimeout(_commandTimeout);
      }  else if (_commandText != null && !_commandText.Equals(_adoStatement.GetSQL2SPParser().GetOriginal())) {
        _adoStatement.CleanUpStatement();
        _adoStatement = request.GetPreparedStatement(dataAccess, _commandType, _commandText);
        _adoStatement.SetTimeout(_commandTimeout);
      } else if ((object)_adoStatement.GetDataAccess() != (object)dataAccess) {
        _adoStatement.SetDataAccess(dataAccess);
      }

      // Open the connection is not already
      int requeststate = _adoStatement.GetRequestState();
      // Checks whichever data access was chosen above, which is DEFAULT_CONNECTION whenever the
      // client connection was absent or closed.
      if (!dataAccess.IsOpen())
      {
        // Open runs when the 2 bit is set in the request state, and Initialize runs otherwise.
        if ((requeststate & 2) > 0)
        {
          Connection.Open();
        }
        else
        {
          Connection.Initialize();
        }
        _adoStatement.SetDataAccess(Connection.GetClientConnection());
        _adoStatement.SetSQL2SPParser(_adoStatement.GetSQL2SPParser());
        _adoStatement.SetParsedStatement(_adoStatement.GetPreparedParsedStatement());
        _adoStatement.EnsureInputStreamsStaysOpen();
      }

      // The 4 bit of the request state triggers license validation, whether or not the connection
      // was opened just above.
      if((requeststate & 4) > 0)
      {
        Connection.ValidateLicense();
      }
    }

		private void OnDataReaderClosed(Object sender, EventArgs e) {
			// Called when the datareader is closed, in order to close any outstanding statements.
			if (null != _adoStatement) {
				_adoStatement.CleanUpStatement();
			}
			// Closing the connection here gives CommandBehavior.CloseConnection its effect, since
			// this handler is attached only for that behavior.
			if (null != Connection) {
				Connection.Close();
			}

		}

		/// <summary>
		/// Copies output values from a stored-procedure result into each Output, InputOutput or
		/// ReturnValue parameter, looked up by parameter name and DbType. A value that is itself a
		/// result set is replaced by a reader named after the parameter, with its metadata fetched.
		/// A failure on one parameter leaves its value as it stood and moves on to the next.
		/// </summary>
		private void OnSPOutputResultFetched(Object sender, EventArgs e) {
			ISPResultSet resultSet = (ISPResultSet)sender;
			if (parameters != null) {
				foreach(GoogleSearchParameter p in parameters) {
					if (p.Direction == ParameterDirection.Output || p.Direction == ParameterDirection.InputOutput || p.Direction == ParameterDirection.ReturnValue) {
						try {
							p.Value = resultSet.GetOutputValue(p.GetParameterName(), (int)p.DbType);
							if (p.Value is IResultSet) {
								GoogleSearchDataReader reader = new GoogleSearchDataReader((IResultSet)p.Value, p.GetParameterName(), DataTypeMapper.ConvertBehavior(CommandBehavior.Default));
								reader.FetchMetadata();
								p.Value = reader;
							}
						} catch(Exception) {
							//ignore, this wasn't a defined output parameter
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns null when there is no Connection or when the option is unset. A Connection
		/// without a client connection fails here.
		/// </summary>
		private string getDatetimeFormat() {
			if (Connection == null) {
				return null;
			}

			return Connection.GetClientConnection().GetOption(global::EvdeFen.Sql.DbOptions.SourceDatetimeStringFormat, null);
		}

    /// <summary>
    /// Static and shared by all commands in the process. It is built from an offline connection
    /// string and serves as the data access whenever the real client connection is missing or
    /// closed.
    /// </summary>
    private static ConnectionDescriptor DEFAULT_CONNECTION = new ConnectionDescriptor(ConnectionDefaults.connStr_Offline_stmt);
		#endregion
    
    private GoogleSearchConnection providergooglesearchConnection;
    /// <summary>
    /// Created lazily by Prepare or VerifyConnectionPresentAndOpen. It is null before that and
    /// after Dispose.
    /// </summary>
    private AdoStatement _adoStatement;
    /// <summary>
    /// Created empty in the main constructor and set to null by Dispose.
    /// </summary>
    private Dictionary<string, SqlParser> _sqlParsers;
	}
}
