using EvdeFen.Sql;


namespace ActiveDirectoryProvider.Settings
{
	/// <summary>
	/// Represents a wrapper around a result set.
	/// </summary>
	internal class ResultSetWrapper : IResultSet
	{
		/// <summary>
		/// Member holds reference to a resultset.
		/// </summary>
		private IResultSet _rs;

		/// <summary>
		/// Member holds the union action performed with preceding result set.
		/// </summary>	
		private int _fuctionCode = -1;

		/// <summary>
		/// Initailizes an instance of ResultSetWrapper
		/// </summary>
		/// <param name="funccode"> function code </param>
		/// <param name="result"> intial resultset </param>
		public ResultSetWrapper(int funccode, IResultSet result)
		{
			this._fuctionCode = funccode;
			this._rs = result;
		}

		/// <summary>
		/// Reads the previous element.
		/// </summary>
		/// <returns> true if there is a previous element; false otherwise. </returns>
		public bool Previous()
		{
			// A wrapper without a result set acts as empty: moves return false, values return null
			// and metadata is an empty array.
			if (_rs == null)
			{
				return false;
			}

			return _rs.Previous();
		}

		/// <summary>
		/// Reads next element.
		/// </summary>
		/// <returns> true if there is next element available; false otherwise. </returns>
		public bool Next()
		{
			if (_rs == null)
			{
				return false;
			}

			return _rs.Next();
		}

		/// <summary>
		/// Moves to the specified position.
		/// </summary>
		/// <param name="row"> position of the row to be moved. </param>
		/// <returns> true if there is row in specified position; false otherwise. </returns>
		public bool Absolute(int row)
		{
			if (_rs == null)
			{
				return false;
			}

			return _rs.Absolute(row);
		}

		/// <summary>
		/// Closes and releases all the resources used by this result set.
		/// </summary>
		public void Close()
		{
			if (_rs != null)
			{
				_rs.Close();
			}
		}

		/// <summary>
		/// Gets this resultset's meta data.
		/// </summary>
		/// <returns> resulset's meta data. </returns>
		public ColumnInfo[] GetMetadata()
		{
			if (_rs == null)
			{
				return new ColumnInfo[0];
			}

			return _rs.GetMetadata();
		}

		/// <summary>
		/// Gets value for specified column.
		/// </summary>
		/// <param name="column"> column index starts with <Code>0</Code></param>
		/// <returns> value part </returns>
		public object GetValue(int column)
		{
			if (_rs == null)
			{
				return null;
			}

			return _rs.GetValue(column);
		}

		/// <summary>
		/// Gets value for specified column.
		/// </summary>
		/// <param name="column"> column index starts with <Code>0</Code></param>
		/// <returns> value part </returns>
		public object GetValue(int column, int targetType)
		{
			if (_rs == null)
			{
				return null;
			}

			return _rs.GetValue(column, targetType);
		}

		/// <summary>
		/// Gets number of columns available in this resultset.
		/// </summary>
		/// <returns> number of columns </returns>
		public int GetColumnCount()
		{
			if (_rs == null)
			{
				return 0;
			}

			return _rs.GetColumnCount();
		}

		/// <summary>
		/// Gets the function code given at construction.
		/// </summary>
		/// <returns> the function code. </returns>
		public int GetRowsAffected()
		{
			// This returns the function code from construction, not the wrapped result set's
			// affected count.
			return _fuctionCode;
		}

		public void AddNextPageWatcher(INextPageWatcher watcher)
		{
			if (_rs != null)
				_rs.AddNextPageWatcher(watcher);
		}
	}
}
