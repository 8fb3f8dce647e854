using System;

using EvdeFen.Sql;
using System.Data.Common;
using System.Data;

namespace ActiveDirectoryProvider.Settings
{
	/// <summary>
	/// Implementation of multiple resultset along with support of stored procedures.
	/// </summary>
	internal class MultipleResultSet : IResultSet, ISPResultSet, IMultipleResultSet
	{
		/// <summary>
		/// Database command object that created this result.
		/// this data member should be released when the underlying
		/// data reader is closed.
		/// </summary>
		protected internal DbCommand command;


		/// <summary>
		/// Stored procedure result.
		/// </summary>
		private DbDataReader spResult;

		/// <summary>
		/// Member holds the settings that tell when output values are available.
		/// </summary>
		private ResultSetSettings akt;

		/// <summary>
		/// Member holds reference to resultset.
		/// </summary>
		private DataReaderResultSet _rs;

		/// <summary>
		/// Member holds a refernce to the query processor that generated
		/// this result set.
		/// </summary>
		private SqlExecutionContext _processor;

		/// <summary>
		/// Member holds the query parameter meta informations.
		/// </summary>
		private SpParameterInfo[] _spParamInfo;


		private ValueConverter _strTypeTestHandler;

		/// <summary>
		/// rows affected
		/// </summary>
		private int _rowsAffected = -1;

		/// <summary>
		/// Collected output parameter values.
		/// </summary>
		private KeyValueMap<string, object> hm;

		/// <summary>
		/// enable conversion of string data in the result sets
		/// </summary>
		private bool _enableStringToBoolForOleAndOdbc = true;

		/// <summary>
		/// The command runs here, so creating this object executes the statement.
		/// </summary>
		public MultipleResultSet(DbCommand dbCommand, QueryParameterCollection hs, SqlExecutionContext proc)
		{
			this.command = dbCommand;
			this._processor = proc;
			//get the values of output and return parameters
			// the user can retrieve these values only after all the results are read

			akt = proc.GetResultSetSettings();

			bool hasColumns = true;
			int affected = -1;

			DbDataReader openDR = null;

			openDR = command.ExecuteReader();

			// A result with no columns is a non-query, so only the affected count is kept and no
			// row reader is made.
			if (openDR.FieldCount <= 0)
			{
				hasColumns = false;
				affected = openDR.RecordsAffected;
			}

			spResult = openDR;

			if (hasColumns)
			{
				// A null command is passed so that closing the inner result set does not dispose
				// the command this class owns.
				this._rs = new DataReaderResultSet(null, openDR, -1, this._processor);
				_rs.SetConvertValues(_enableStringToBoolForOleAndOdbc);
			}
			else
			{
				this._rowsAffected = affected;
			}

			_spParamInfo = BuildParameterInfo(hs);
			if (proc != null && proc.Connection is ConnectionProvider)
				_strTypeTestHandler = ((ConnectionProvider) proc.Connection).GetValueConverter();
			else
				_strTypeTestHandler = ValueConverter.Default;

			// OUT param or mode none yet been read and 
			// its all OUT param
			if (
				akt.DataAvailableMode != ResultSetSettings.ModeDirect)
			{
				hm = new KeyValueMap<string, object>();
				// preserve all the out param value
				if (akt.DataAvailableMode == ResultSetSettings.ModeBeforeResults &&
					_spParamInfo.Length != 0)
				{
					// collect all the parameter values
					foreach (SpParameterInfo param in _spParamInfo)
						hm.Put(param.GetParameterName(), command.Parameters[param.GetParameterName()].Value);
				}
			}
		}

		/// <summary>
		/// Moves previous element.
		/// </summary>
		/// <returns> true if previous element exist; false otherwise. </returns>
		public bool Previous()
		{
			try
			{
				if (_rs != null)
				{
					return _rs.Previous();
				}
			}
			catch (Exception exp)
			{
				throw new ConnectorException("RealMultipleResultSet", ExceptionMessage.GetMessage(exp));
			}

			return false;
		}

		/// <summary>
		/// Moves next element.
		/// </summary>
		/// <returns> true if next element exist; false otherwise. </returns>
		public bool Next()
		{
			try
			{
				if (_rs != null)
				{
					return _rs.Next();
				}
			}
			catch (Exception exp)
			{
				throw new ConnectorException("RealMultipleResultSet", ExceptionMessage.GetMessage(exp));
			}

			return false;
		}

		/// <summary>
		/// Moves to specified position.
		/// </summary>
		/// <param name="row"> position to move. </param>
		/// <returns> true if it has the specified position; false otherwise </returns>
		public bool Absolute(int row)
		{
			try
			{
				if (_rs != null)
				{
					return _rs.Absolute(row);
				}
			}
			catch (Exception exp)
			{
				throw new ConnectorException("RealMultipleResultSet", ExceptionMessage.GetMessage(exp));
			}
			return false;
		}

		/// <summary>
		/// Closes all underlying resources.
		/// </summary>
		public void Close()
		{
			// The inner result set and spResult share the same reader, so it may be closed twice
			// here.
			if (_rs != null)
			{
				_rs.Close();
			}

			if (spResult != null)
			{
				spResult.Close();
			}

			if (command != null)
			{
				try
				{
					command.Dispose();
				}
				catch (Exception e)
				{
				}
			}
		}

		/// <summary>
		/// Returns result's meta data.
		/// </summary>
		/// <returns> returns columns' metadata. </returns>
		public ColumnInfo[] GetMetadata()
		{
			try
			{
				if (_rs != null)
				{
					return _rs.GetMetadata();
				}
			}
			catch (Exception exp)
			{
				throw new ConnectorException("RealMultipleResultSet", ExceptionMessage.GetMessage(exp));
			}

			return null;
		}

		/// <summary>
		/// Returns value for specified column.
		/// </summary>
		/// <param name="column"> columns index starts from <Code>0</Code>. </param>
		/// <returns> column value. </returns>
		public object GetValue(int column)
		{
			// After the last result _rs is null, so reading a value then throws instead of
			// returning null.
			return _rs.GetValue(column);
		}

		/// <summary>
		/// Returns value for specified column.
		/// </summary>
		/// <param name="column"> columns index starts from <Code>0</Code>. </param>
		/// <returns> column value. </returns>
		public object GetValue(int column, int targetType)
		{
			return _rs.GetValue(column, targetType);
		}

		/// <summary>
		/// Returns number of columns available in this result set.
		/// </summary>
		public int GetColumnCount()
		{
			if (_rs != null)
			{
				return _rs.GetColumnCount();
			}
			return 0;
		}

		/// <summary>
		/// Gets number of rows affected by the execution of the operation.
		/// </summary>
		/// <returns> number of affected rows. </returns>
		public int GetRowsAffected()
		{
			if (_rs != null)
			{
				return _rs.GetRowsAffected();
			}

			return _rowsAffected;
		}

		public void AddNextPageWatcher(INextPageWatcher watcher)
		{
			
		}

		#region IMultipleResultSet Members

		public bool NextResult()
		{
			// if has more results read by the user then value..
			if (akt.DataAvailableMode == ResultSetSettings.ModeOnFirstNextResult &&
				_spParamInfo.Length != 0 && hm.GetCount() == 0)
			{
				// collect all the parameter values
				foreach (SpParameterInfo param in _spParamInfo)
					hm.Put(param.GetParameterName(), command.Parameters[param.GetParameterName()].Value);
			}

			if (spResult != null && spResult.NextResult())
			{
				this._rs = new DataReaderResultSet(null, spResult, -1, _processor);
				_rs.SetConvertValues(_enableStringToBoolForOleAndOdbc);
			}
			else
			{
				this._rs = null;
				// After the last result, values for after-results mode are read, because output
				// parameters are only filled once the reader is done.
				if (akt.CloseReaderAtEnd && spResult != null)
				{
					spResult.Close();
				}

				if (akt.DataAvailableMode == ResultSetSettings.ModeAfterResults &&
					_spParamInfo.Length != 0)
				{
					foreach (SpParameterInfo param in _spParamInfo)
						hm.Put(param.GetParameterName(), command.Parameters[param.GetParameterName()].Value);
				}
			}

			return this._rs != null;
		}

		public bool IsSPResult()
		{
			if (this._rs != null && this._rs is ISPResultSet)
			{
				return true;
			}
			return false;
		}

		public SpParameterInfo[] GetOutputParameters()
		{
			return _spParamInfo;
		}

		public object GetOutputValue(string parameterName, int targetType)
		{
			object paramValue = null;

			// In direct mode the value is read from the command at call time; in other modes hm
			// holds whatever was copied at the configured point, and a name not yet copied is
			// looked up in hm only.
			if (akt.DataAvailableMode == ResultSetSettings.ModeDirect)
				paramValue = command.Parameters[parameterName].Value;
			else
				paramValue = hm.Get(parameterName);

			return ConvertOutput(paramValue, targetType);
		}

		public object GetReturnValue(int targetType)
		{
			object paramValue = null;
			// If more than one parameter is a return value, the last one wins; with none the value
			// converts from null.
			foreach (DbParameter param in command.Parameters)
			{
				if (param.Direction == ParameterDirection.ReturnValue)
					paramValue = param.Value;
			}

			return ConvertOutput(paramValue, targetType);
		}

		private SpParameterInfo[] BuildParameterInfo(QueryParameterCollection qpc)
		{
			ItemList<SpParameterInfo> vec = new ItemList<SpParameterInfo>();

			if (qpc != null)
			{
				for (int i = 0; i < qpc.Size(); i++)
				{
					QueryParameter qp = qpc.Get(i);

					if (qp.GetDirection() != 0)
					{
						// Direction 0 is skipped, and direction 3 is kept only for the parameter
						// named RETURN_VALUE in any case.
						if (qp.GetDirection() != 3 ||
							StringUtilities.EqualsIgnoreCase(qp.GetName(), "RETURN_VALUE"))
						{
							string _paramName = qp.GetName();
							int targetType = qp.GetDataType();

							vec.Add(new SpParameterInfo( 
								i + 1, 
								_paramName, 
								null, 
								null, 
								null, 
								_paramName, 
								qp.GetDirection(), 
								targetType, 
								2000, 
								2000, 
								DefaultAliases.GetDefaultScale(targetType), 
								true, 
								false, 
								SqlExecutionContext.IsSignedType(targetType), 
								null, 
								null));
						}
					}
				}
			}

			if (vec.GetCount() <= 0)
			{
				return new SpParameterInfo[0];
			}

			return (SpParameterInfo[]) vec.ToArray(typeof (SpParameterInfo));
		}

		#endregion

		protected internal object ConvertOutput(object t, int targetType)
		{
			if (t is DateTime)
			{
				t = (object) (new DateTimeValue((DateTime) t));
			}

			// Types 16 and 23 are formatted as text; other types except -99 are formatted and then
			// parsed with the type's default scale.
			if (targetType == 16 || targetType == 23)
				return _strTypeTestHandler.FormatValue(t);

			if (targetType == -99)
			{
				// if no target type is requested then return the object as-is
				return t;
			}
			else
			{
				string ret = _strTypeTestHandler.FormatValue(t);
				return _strTypeTestHandler.ParseValue(ret, targetType, DefaultAliases.GetDefaultScale(targetType));
			}
		}
	}
}
