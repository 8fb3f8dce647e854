using System;
using System.Data;
using System.Data.Common;

using EvdeFen.Sql;

namespace ActiveDirectoryProvider.Settings
{
	/// <summary>
	/// Represents a result set for real database query.
	/// </summary>
	internal class DataReaderResultSet : IResultSet, IMultipleResultSet
	{
		/// <summary>
		/// Member holds a reference to the underlying data reader.
		/// </summary>
		private IDataReader _dataReader;

		/// <summary>
		/// Member holds array of column metadatas.
		/// </summary>
		private ColumnInfo[] _metaDatas;

		/// <summary>
		/// Member holds the query processor. this variable is used to
		/// access all properties of a query processor.
		/// </summary>
		private SqlExecutionContext _queryProcessor;

		/// <summary>
		/// Member holds the converter used for string values.
		/// </summary>
		private ValueConverter _strTypeTestHandler;

		/// <summary>
		/// Number of rows affected by the execution of the operation.
		/// </summary>
		private int _rowsAffected = -1;

		/// <summary>
		/// Internally use to manage the row index.
		/// </summary>
		private int rowidx = -1;

		/// <summary>
		/// Member indicates whether the driver converts the string data that is sent from the actual server
		/// according to the column's data type.
		/// </summary>
		private bool _doModifyBoolToStringData = true;

		/// <summary>
		/// Member holds an array of integer that represents the types 
		/// whose conversion errors are ignored.
		/// </summary>
		private int[] ig;

		/// <summary>
		/// Member holds a reference to the SQL statement generated for the executed query.
		/// </summary>
		private SqlStatement resulset;

		/// <summary>
		/// Member holds the reference to database command object that created this results.
		/// this data member should be disposed/destroyed/closed when 
		/// the data reader, if any, is closed.
		/// </summary>
		private DbCommand dbCommand;

		/// <summary>
		/// Initializes an instance of Results without a statement.
		/// </summary>
		/// <param name="cmd"></param>
		/// <param name="dataReader"></param>
		/// <param name="rows"></param>
		/// <param name="proc"></param>
		public DataReaderResultSet(DbCommand cmd, IDataReader dataReader, int rows, SqlExecutionContext proc)
			: this(cmd, dataReader, null, rows, proc)
		{
		}

		/// <summary>
		/// Initializes an instance of Results.
		/// </summary>
		/// <param name="cmd">Database command object that created the result.</param>
		/// <param name="dataReader">Instance for underlying resultset, usually ADO.NET implementations</param>
		/// <param name="stmt">SQL statement generated for the executed query.</param>
		/// <param name="rows">Number of rows affected by the execution of SQL statement.</param>
		/// <param name="proc">Query processor that called the backend for query execution.</param>
		public DataReaderResultSet(DbCommand cmd, IDataReader dataReader, SqlStatement stmt, int rows, SqlExecutionContext proc)
		{
			// The reader and command are only held here; Close releases both, so a caller must not
			// close them separately while this result set is in use.
			this._dataReader = dataReader;
			this._rowsAffected = rows;
			this.rowidx = -1;
			this._queryProcessor = proc;

			// check if all data marshaling exception has been setup to be
			// ignored.
			ig = null;

			this.resulset = stmt;
			this._metaDatas = null;
			dbCommand = cmd;

			// Without a query processor there is no connection to ask for a converter or for
			// ignored types, so ig stays null and no conversion error is ignored.
			if (_queryProcessor != null)
			{
				// initialize the string test for valid stream string
				if (_queryProcessor.Connection is ConnectionProvider)
					_strTypeTestHandler = ((ConnectionProvider)_queryProcessor.Connection).GetValueConverter();
				else
					_strTypeTestHandler = ValueConverter.Default;

				// The property is a comma-separated list of type names, for example "date,int";
				// each entry becomes a type code in ig, in the same order.
				string s = (string) _queryProcessor.Connection.GetConnectionProperty("ignoretypeerrors");

				if (!StringUtilities.IsNullOrEmpty(s))
				{
					string[] st = StringUtilities.Split(s, ',');
					ig = new int[st.Length];
					for (int i = 0; i < st.Length; i++)
					{
						string tt = st[i];
						// A single "*" anywhere in the list replaces ig with an empty array, which
						// IsTypeErrorIgnored reads as "ignore every type"; returning here skips
						// the remaining entries.
						if (tt.Equals("*"))
						{
							ig = new int[0];
							return;
						}
						ig[i] = DateTimeConstants.ParseTypeCode(tt);
					}
				}
			}
			else
			{
				_strTypeTestHandler = ValueConverter.Default;
			}
		}

		/// <summary>
		/// set the property to enable/disable the conversion of string data according to the column's data type
		/// </summary>
		/// <param name="doModifyStrToBoolData"></param>
		public void SetConvertValues(bool doModifyStrToBoolData)
		{
			_doModifyBoolToStringData = doModifyStrToBoolData;
		}

		/// <summary>
		/// Reads previous row from the result set.
		/// </summary>
		/// <returns> true if previous row can be retrieved. </returns>
		public bool Previous()
		{
			// Backward movement is not supported; callers get false after the not-supported
			// report.
			ErrorMessages.NotSupported("RealDbQueryResultSet", "Moving previous is not supported by current cursor.");
			return false;
		}

		/// <summary>
		/// Reads next row from the result set.
		/// </summary>
		/// <returns> true if next row exists. </returns>
		public bool Next()
		{
			try
			{
				// A null reader behaves as an empty result: Next returns false and rowidx stays at
				// -1.
				bool block0 = _dataReader != null && _dataReader.Read();
				if (block0)
				{
					rowidx++;
				}
				return block0;
			}
			catch (Exception ex)
			{
				throw new ConnectorException("RealDbQueryResultSet", ExceptionMessage.GetMessage(ex), ex);
			}
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		/// <param name="row"> </param>
		/// <returns> </returns>
		public bool Absolute(int row)
		{
			throw new ConnectorException("RealDbQueryResultSet", ErrorMessages.Format("Moving absolute is not supported by current cursor."));
		}

		/// <summary>
		/// Releses all the resources occupied by this object.
		/// </summary>
		public void Close()
		{
			try
			{
				// The reader reference is cleared even if Close throws, so a second Close does not
				// touch it again.
				if (_dataReader != null)
				{
					_dataReader.Close();
				}
			}
			finally
			{
				_dataReader = null;
			}

			// Errors from disposing the command are swallowed so that closing a result set never
			// fails after the reader is released.
			try
			{
				if (dbCommand != null)
				{
					dbCommand.Dispose();
				}
			}
			catch (Exception ex)
			{
			}
			dbCommand = null;
		}

		/// <summary>
		/// Returns metadata for this result.
		/// </summary>
		/// <returns> columns meta info. </returns>
		public ColumnInfo[] GetMetadata()
		{
			// Metadata is built once and cached; NextResult clears the cache so the next result
			// set reads its own columns.
			if (_metaDatas == null)
			{
				ItemList<MetaInfo> colinfos;
				// immediate query
				if (_dataReader == null)
				{
					// With no reader there are no columns, so an empty array is cached.
					colinfos = new ItemList<MetaInfo>();

				}
				else if (_queryProcessor == null)
				{
					colinfos = ReadMetadata(_dataReader, resulset);

				}
				else
				{
					colinfos = _queryProcessor.GetColumnMetadata(_dataReader, resulset);
				}

				_metaDatas = (ColumnInfo[]) colinfos.ToArray(typeof(MetaInfo));
			}
			return _metaDatas;
		}

		/// <summary>
		/// Gets value associated with specified column.
		/// </summary>
		/// <param name="column"> column number. </param>
		/// <returns> value part. </returns>
		public object GetValue(int column)
		{
			return GetValueInternal(column);
		}

		/// <summary>
		/// Gets value associated with specified column.
		/// </summary>
		/// <param name="column"> column number. </param>
		/// <returns> value part. </returns>
		public object GetValue(int column, int targetType)
		{
			return GetValueInternal(column, targetType);
		}

		/// <summary>
		/// Gets number of columns available on this resultset.
		/// </summary>
		/// <returns> number of columns. </returns>
		public int GetColumnCount()
		{
			int count = 0;
			try
			{
				// Any failure to read metadata is reported as zero columns rather than an
				// exception.
				count = GetMetadata().Length;
			}
			catch (Exception exception)
			{
			}

			return count;
		}

		/// <summary>
		/// Gets number of rows affected by the execution of the operation.
		/// </summary>
		/// <returns> number of affected rows. </returns>
		public int GetRowsAffected()
		{
			return _rowsAffected;
		}

		public void AddNextPageWatcher(INextPageWatcher watcher)
		{
			
		}

		/// <summary>
		/// Gets the value for column designated by the specified column index.
		/// </summary>
		/// <param name="Column"> Column index starts at 0 </param>
		/// <returns> the value for specified column </returns>
		private object GetValueInternal(int Column)
		{
			// -99 means no target type: the value comes back without conversion and the scale is
			// not needed.
			return GetValueInternal(Column, -99, 0);
		}

		/// <summary>
		/// Gets the value for column designated by the specified column index.
		/// </summary>
		/// <param name="Column"> Column index starts at 0 </param>
		/// <returns> the value for specified column </returns>
		/// <param name="targetType"> column type </param>
		private object GetValueInternal(int Column, int targetType)
		{
			int paramScale = 0;
			ColumnInfo[] result = GetMetadata();
			// Scale is only looked up for target types 7, 8 and 15, and only when the index is
			// inside the metadata; otherwise 0 is passed on.
			if (Column > -1 && result != null && Column < result.Length && (targetType == 7 || targetType == 8 || targetType == 15))
			{
				paramScale = result[Column].GetScale();
			}
			return GetValueInternal(Column, targetType, paramScale);
		}

		/// <summary>
		/// Gets the value for column designated by the specified column index.
		/// </summary>
		/// <param name="Column"> Column index starts at 0 </param>
		/// <returns> the value for specified column </returns>
		/// <param name="targetType"> column type </param>
		private object GetValueInternal(int Column, int targetType, int paramScale)
		{
			object o = GetRawValue(Column, targetType);

			// DateTime values are wrapped so that time columns (type 17) and date columns (type 5)
			// keep their kind; other columns keep the default kind.
			if (o is DateTime)
			{
				DateTimeValue dm = new DateTimeValue((DateTime) o);
				// enable correct conversion if source datatype is time
				ColumnInfo col = GetMetadata()[Column];
				if (col.GetDataType() == 17)
				{
					dm.SetKind(2);
				}
				else if (col.GetDataType() == 5)
				{
					dm.SetKind(1);
				}

				o = dm;
			}
			else if (o is TimeSpan)
			{
				TimeSpan ts = (TimeSpan) o;
				// an explicit cast to (new DateTimeValue()) is required, to yield
				// a correct conversion value in string representation
				DateTimeValue dm = new DateTimeValue(ts.Ticks + DateTimeConstants.TicksOffset, false, false);
				dm.SetKind((int) 2);
				o = dm;
			}

			// Offsets are reduced to UTC, so the original offset is lost.
			if (o is DateTimeOffset)
			{
				DateTimeOffset dto = (DateTimeOffset) (o);
				o = new DateTimeValue(dto.UtcDateTime);
			}

			object ret;
			try
			{
				// Values that already match the requested type are returned as they are; all
				// others go through a format-then-parse round trip with the default converter.
				if (targetType == 16 || targetType == 23)
					ret = _strTypeTestHandler.FormatValue(o);
				else if (targetType == 1)
					ret = o;
				else if (targetType == -99)
					ret = o;
				else if ((targetType == 17 || targetType == 5 || targetType == 6) &&
				         (o is DateTimeValue || o is DateTime || o is DateValue))
					ret = o;
				else if (targetType == 17 && o is TimeValue)
					ret = o;
				else if (o is Guid)
					ret = o;
				else if (targetType == 1002)
					ret = o;
				else if (targetType == 7 && o is decimal)
					ret = o;
				else
				{
					string valStr = ValueConverter.Default.FormatValue(o);
					ret = ValueConverter.Default.ParseValue(valStr, targetType, paramScale);
				}
			}
			catch (Exception exp)
			{
				// values of types unsupported by the driver may fail to convert;
				// such errors can be configured to be ignored.
				if (IsTypeErrorIgnored(targetType))
				{
					if (_queryProcessor.Connection != null)
					{
						ILogger logger = _queryProcessor.Connection.GetLogger();
						if (logger != null)
						{
							logger.Log(LogLevel.GC_INTERNAL, "", ExceptionMessage.GetMessage(exp));
						}
					}

					return null;
				}
				else
				{
					// Rethrowing with "throw;" keeps the original stack trace.
					throw;
				}
			}

			return ret;
		}

		/// <summary>
		/// Gets raw value from data reader.
		/// </summary>
		/// <param name="column"> </param>
		/// <returns> </returns>
		private object GetRawValue(int column, int c)
		{
			try
			{
				// A database null always comes back as null, before any marker or boolean
				// handling.
				if (_dataReader.IsDBNull(column))
				{
					return null;
				}

				object o;

				// get data
				if (_queryProcessor == null)
				{
					o = _dataReader.GetValue(column);
				}
				else
				{
					o = _queryProcessor.ReadValue(_dataReader, column, c);
				}

				string ws = o is string ? (string) o : null;

				// These marker strings always map to booleans, even when value conversion is
				// turned off.
				if (ws != null && ws.Equals("__0_false__"))
				{
					return false;
				}

				if (ws != null && ws.Equals("__1_true__"))
				{
					return true;
				}

				// With conversion disabled, strings are returned as read and no boolean or typed
				// parsing is applied.
				if (!_doModifyBoolToStringData)
				{
					return o;
				}

				// cast to boolean if represented as string column
				if (o != null && GetMetadata() != null)
				{
					ColumnInfo ci = GetMetadata()[column];
					// For boolean columns (type 3) only "true", "1" and the true marker count as
					// true; any other string, including "True", becomes false.
					if (ci.GetDataType() == 3)
					{
						if (ws != null)
						{
							if (ws == "true" || ws == "1" || ws == "__1_true__")
							{
								o = true;
							}
							else
							{
								o = false;
							}
						}
						else
						{
							o = Convert.ToBoolean(o);
						}
					}
					else if (o is string && c != 16)
					{
						return _strTypeTestHandler.ParseValue((o as string), ci.GetDataType(), ci.GetScale());
					}
				}


				return o;
			}
			catch (Exception exp)
			{
				if (_queryProcessor != null)
				{
					_queryProcessor.Log(SqlExecutionContext.DebugLevel, "RealDbQueryResultSet.getObjectInternal is failed.. Error: {0}, Trace: {1}", new string[] {ExceptionMessage.GetMessage(exp), StringUtilities.GetStackTrace(exp)});
				}

				// The column index is added to the message so a failing value can be traced to its
				// column.
				throw new ConnectorException("RealDbQueryResultSet", ExceptionMessage.GetMessage(exp) + " ColumnIndex: " + column + ".", exp);
			}
		}

		/// <summary>
		/// Returns whether the conversion exception for the specified type should be thrown.
		/// </summary>
		/// <param name="type"> </param>
		/// <returns> if exception should be thrown <Code>false</Code>; 
		///         sholud be ignored <Code>true</Code> </returns>
		private bool IsTypeErrorIgnored(int type)
		{
			// nothing has been set
			if (ig == null)
				return false;

			// all data marhsaling exception should be ignored.
			if (ig.Length == 0)
			{
				return true;
			}
			// if type exist in ig, then return true 
			foreach (int datatype in ig)
			{
				if (datatype == type)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Gets column metadata from ADO.NET result set.
		/// </summary>
		/// <param name="dataReader"> ADO.NET buffered result. </param>
		/// <returns> columns meta info. </returns>
		private static ItemList<MetaInfo> ReadMetadata(IDataReader dataReader, SqlStatement stmt)
		{
			// One schema row is expected for each field, in field order; the row index is used as
			// the ordinal.
			DataTable schema = dataReader.GetSchemaTable();
			int numColumns = dataReader.FieldCount;
			ItemList<MetaInfo> metaDatas = new ItemList<MetaInfo>();
			// for each column in result set create MetaInfo
			for (int i = 0; i < numColumns; i++)
			{
				// get column schema information
				int ordinal = i;
				DataRow worker = schema.Rows[ordinal];
				Type columnDataType = (Type) (worker["DataType"]);

				string BaseCatalogName = null;
				// Not every provider supplies BaseCatalogName, so a failure here leaves it null.
				try
				{
					BaseCatalogName = worker["BaseCatalogName"] as string;
				}
				catch (Exception exception)
				{
					// eat, not greatly supported across all providers
				}
				string BaseSchemaName = worker["BaseSchemaName"] as string;
				string BaseTableName = null;

				
				// The table name is taken from the parsed statement only when its column count
				// matches the reader's; otherwise the schema table is used.
				if (stmt != null && stmt.GetColumns() != null && stmt.GetColumns().Size() == numColumns)
				{
					
					SqlTable t = SqlExecutionContext.GetColumnTable(stmt, i);
					if (t != null)
						BaseTableName = t.GetName();
				}
				if (BaseTableName == null)
				{
					try
					{
						BaseTableName = worker["BaseTableName"] as string;
					}
					catch
					{
						try
						{
							BaseTableName = worker["TableName"] as string;
						}
						catch
						{
						}
					}
				}
				string columnName = worker["ColumnName"] as string;
				bool isKey = false;
				if (schema.Columns.IndexOf("IsKey") > -1)
					isKey = SqlExecutionContext.ToBoolean(worker["IsKey"],false);
				int BaseTypeCode = (int) ConnectionHelper.GetDbType(columnDataType);
				string BaseTypeName = ConnectionHelper.GetTypeName((DbType) BaseTypeCode);


				// When the reader reports native type names, these five override the type code
				// worked out from the .NET type.
				if (dataReader is TypeNameReader)
				{
					string nativeType = ((TypeNameReader) dataReader).GetDataTypeName(ordinal);


					if (StringUtilities.EqualsIgnoreCase("tinyint", nativeType))
					{
						BaseTypeName = nativeType;
						BaseTypeCode = 2;
					}
					else if (StringUtilities.EqualsIgnoreCase("integer", nativeType))
					{
						BaseTypeName = nativeType;
						BaseTypeCode = 11;
					}
					else if (StringUtilities.EqualsIgnoreCase("bigint", nativeType))
					{
						BaseTypeName = nativeType;
						BaseTypeCode = 12;
					}
					else if (StringUtilities.EqualsIgnoreCase("double", nativeType))
					{
						BaseTypeName = nativeType;
						BaseTypeCode = 8;
					}
					else if (StringUtilities.EqualsIgnoreCase("decimal", nativeType))
					{
						BaseTypeName = nativeType;
						BaseTypeCode = 7;
					}
				}
				ItemList<string> CustomProperties = new ItemList<string>();
				CustomProperties.Add("SystemDataType");
				CustomProperties.Add(BaseTypeName);

				// Missing schema columns fall back to defaults; for example a column with no
				// IsNullable entry is nullable unless it is a key.
				metaDatas.Add(new MetaInfo(schema.Columns.IndexOf("Ordinal") > -1 ? SqlExecutionContext.ToInt32(worker["Ordinal"], ordinal) : ordinal, 
					BaseCatalogName, 
					BaseSchemaName, 
					BaseTableName, 
					BaseTableName, 
					columnName, 
					columnName, 
					BaseTypeCode, 
					0, 
					schema.Columns.IndexOf("ColumnSize") > -1 ? SqlExecutionContext.ToInt32(worker["ColumnSize"], 0) : 0, 
					schema.Columns.IndexOf("NumericPrecision") > -1 ? SqlExecutionContext.ToInt32(worker["NumericPrecision"], 0) : 0, 
					schema.Columns.IndexOf("NumericScale") > -1 ? SqlExecutionContext.ToInt32(worker["NumericScale"], 0) : 0,
					false,
					false,
					false, 
					schema.Columns.IndexOf("IsNullable") > -1 ? SqlExecutionContext.ToBoolean(worker["IsNullable"], !isKey) : !isKey, 
					schema.Columns.IndexOf("IsReadOnly") > -1 ? SqlExecutionContext.ToBoolean(worker["IsReadOnly"],false) : false,
					isKey, 
					schema.Columns.IndexOf("IsAutoIncrement") > -1 ? SqlExecutionContext.ToBoolean(worker["IsAutoIncrement"],false) : false,
					null,
					null,
					CustomProperties));
			}
			return metaDatas;
		}

		#region IMultipleResultSet Members

		public bool NextResult()
		{
			if (_dataReader == null)
				return false;

			// Cached metadata, row index and affected count belong to the previous result and are
			// reset before moving on.
			ResetState();

			return _dataReader.NextResult();
		}

		public bool IsSPResult()
		{
			return false;
		}

		private void ResetState()
		{
			this._metaDatas = null;
			rowidx = -1;
			this._rowsAffected = -1;
		}

		#endregion
	}
}
