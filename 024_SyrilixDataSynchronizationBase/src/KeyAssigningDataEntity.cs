/*
 * Wraps a data entity and passes every member and call through to it, except that Read also sets a
 * primary key on the filled DataTable. Read records the configured key, lets the inner entity fill
 * the table, then stores the key the table has at that point as the original key. If a replication
 * key is configured, that column alone becomes the key and must exist and be GUID compatible.
 * Otherwise the configured columns become the key, and duplicate or empty key values raise
 * exceptions that explain the problem.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Syrilix.CloudConnector.Common;
using Syrilix.Data.Synchronization.Base.Properties;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Data.Synchronization.Base
{
	internal class KeyAssigningDataEntity : IDataEntity, IProgressIndicator
	{
		private const int MAXIMUM_ROWS_FOR_PRIMARY_KEY_ANALYSIS = 10000;

		private readonly IDataEntity _innerEntity;

		private readonly string[] _key;

		private readonly string _replicationKey;

		public int ElementsProcessed => _innerEntity.ElementsProcessed;

		public string DisplayName => _innerEntity.DisplayName;

		public EntityDirection Direction => _innerEntity.Direction;

		public string ConnectionString => _innerEntity.ConnectionString;

		public IEnumerable<string> MandatoryColumns => _innerEntity.MandatoryColumns;

		public KeyAssigningDataEntity(IDataEntity innerEntity, string[] key, string replicationKey)
		{
			_innerEntity = innerEntity;
			_key = key;
			_replicationKey = replicationKey;
		}

		public void Read(DataTable table, int count)
		{
			table.SetConnectionDefinitionPrimaryKey(_key);
			_innerEntity.Read(table, count);
			// Runs after the inner read so the original key is whatever the inner entity set on
			// the table.
			SetOriginalPrimaryKey(table);
			AssignPrimaryKey(table);
		}

		public IEntityStatistics Write(DataTable table)
		{
			return _innerEntity.Write(table);
		}

		public void TestConnection()
		{
			_innerEntity.TestConnection();
		}

		private void AssignPrimaryKey(DataTable table)
		{
			List<DataColumn> key = new List<DataColumn>();
			// A replication key takes precedence and the configured key columns are ignored.
			if (AssignReplicationKey(table))
			{
				return;
			}
			// With no configured key the table keeps the key from the inner read, and the
			// empty-value check is skipped.
			if (_key.Length == 0)
			{
				return;
			}
			if (table.PrimaryKey.Length != 0)
			{
				DataColumn[] primaryKey = table.PrimaryKey;
				foreach (DataColumn column in primaryKey)
				{
					// The columns of the existing key are flagged as mandatory before the key is
					// replaced.
					column.ExtendedProperties.Add("CloudConnector.MetabaseMandatoryField", true);
				}
			}
			string[] keyNames = _key;
			foreach (string keyName in keyNames)
			{
				if (!table.Columns.Contains(keyName))
				{
					throw new InvalidKeyFieldException(string.Format(Messages.UnknownKeyFieldErrorMessage, keyName, DisplayName));
				}
				key.Add(table.Columns[keyName]);
			}
			try
			{
				// Setting PrimaryKey enforces uniqueness, so duplicate key values fail here.
				table.PrimaryKey = key.ToArray();
			}
			catch (Exception ex)
			{
				// Only failures raised from System.Data are turned into key messages; others
				// propagate unchanged.
				if (ex.Source != "System.Data")
				{
					throw;
				}
				// The search below compares every pair of rows, so above 10000 rows only a general
				// message is given; exactly 10000 rows are still searched.
				if (table.Rows.Count > 10000)
				{
					throw new ArgumentException($"The primary key '{string.Join(",", key)}' is not unique. Please make sure to define a unique primary key for synchronization.", ex);
				}
				foreach (DataRow item in table.Rows.Cast<DataRow>())
				{
					foreach (DataRow second in table.Rows.Cast<DataRow>())
					{
						// Skips comparing a row with itself; the first matching pair names the
						// duplicated values.
						if (!item.Equals(second) && IsPrimaryKeyEqual(key, item, second))
						{
							string primaryKeyString = GetPrimaryKeyString(key, item);
							throw new ArgumentException($"The primary key '{string.Join(",", key)}' is not unique. There are two or more rows with value '{primaryKeyString}'. Please make sure to define a unique primary key for synchronization.", ex);
						}
					}
				}
				// If no duplicate pair is found, the original exception is rethrown.
				throw;
			}
			CheckEmptyPrimaryKey(table);
		}

		private static void CheckEmptyPrimaryKey(DataTable table)
		{
			List<DataRow> rows = table.Rows.Cast<DataRow>().ToList();
			DataColumn[] primaryKey = table.PrimaryKey;
			for (int i = 0; i < primaryKey.Length; i++)
			{
				DataColumn primaryKeyColumn = primaryKey[i];
				// Rejects DBNull and values whose text is empty or whitespace, e.g. "" or "  "; 0
				// passes.
				if (rows.Any((DataRow x) => IsNullOrWhiteSpace(x[primaryKeyColumn])))
				{
					throw new ArgumentOutOfRangeException(primaryKeyColumn.ColumnName, "A column that is part of the primary key can not be empty. Please ensure that all columns that are part of the primary key contain a non-empty value.");
				}
			}
		}

		private static bool IsNullOrWhiteSpace(object value)
		{
			return value == DBNull.Value || string.IsNullOrWhiteSpace(value.ToString());
		}

		private static bool IsPrimaryKeyEqual(IEnumerable<DataColumn> key, DataRow firstRow, DataRow secondRow)
		{
			foreach (DataColumn item in key)
			{
				// Null is treated as DBNull so that Equals can be called on both values.
				object value = (firstRow[item] != null) ? firstRow[item] : DBNull.Value;
				object value2 = (secondRow[item] != null) ? secondRow[item] : DBNull.Value;
				if (!value.Equals(value2))
				{
					return false;
				}
			}
			return true;
		}

		private static string GetPrimaryKeyString(IEnumerable<DataColumn> key, DataRow row)
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (DataColumn item in key)
			{
				stringBuilder.Append("'");
				stringBuilder.Append(row[item]);
				stringBuilder.Append("'");
				stringBuilder.Append(", ");
			}
			// Removes the trailing separator, e.g. values 5 and A give "'5', 'A'".
			return stringBuilder.ToString().TrimEnd(',', ' ');
		}

		private bool AssignReplicationKey(DataTable table)
		{
			if (string.IsNullOrEmpty(_replicationKey))
			{
				return false;
			}
			if (!table.Columns.Contains(_replicationKey))
			{
				throw new KeyNotFoundException("The replication key column '" + _replicationKey + "' is not found on table '" + table.TableName + "'. Please check your entity configuration.");
			}
			if (!table.Columns[_replicationKey].IsGuidCompatible())
			{
				throw new InvalidKeyFieldException("Provided replication key column '" + _replicationKey + "' on table '" + table.TableName + "' is not guid compatible. Please check your configuration.");
			}
			// Marks the column and makes it the only key; this path skips the empty-value check.
			table.Columns[_replicationKey].ExtendedProperties.Add("isReplicationKey", true);
			table.PrimaryKey = new DataColumn[1]
			{
				table.Columns[_replicationKey]
			};
			return true;
		}

		private static void SetOriginalPrimaryKey(DataTable table)
		{
			// Gives an empty array when the inner read set no key.
			table.SetConnectionOriginalPrimaryKey(table.PrimaryKey.Select((DataColumn key) => key.ColumnName).ToArray());
		}
	}
}
