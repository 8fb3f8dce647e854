/*
 * Tracks one synchronized field across the Left, Right and Metabase table roles, keeping for each
 * role its mapped columns and the data row they belong to. Synchronize compares Left and Right
 * against the values stored in the Metabase row to see whether anything changed, stops early when
 * nothing changed, when stream change-detection fields already agree, or when updates to the
 * target side are disabled, and otherwise copies the determining role's first column value into
 * the other roles through the converter. Writing a value marks the Metabase row modified so that
 * the new state gets stored. Change-detection results are cached per row, and column write
 * failures are logged and raised as ColumnUpdateErrorOccurred instead of stopping synchronization.
 * The Metabase role's row and columns must be added before Synchronize or HasColumnChanged is
 * called, because those read them directly.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Common;
using Syrilix.Diagnostics;

namespace Syrilix.Data.Synchronization.Base
{
	using global::System;

	internal class SynchronizationColumn
	{

		/// <summary>
		/// Name of the metabase key column. HasColumnChanged matches it ignoring case,
		/// IsMetabaseDetermining matches it exactly, and MarkColumnAsToBeSkipped uses it as a row
		/// indexer.
		/// </summary>
		private const string METABASE_ID = "Metabase_ID";
		private readonly IDataColumnConverter _converter;
		private readonly IDataColumnComparer _comparer;
		/// <summary>
		/// This is a list, so the same role can be added twice; only whether it contains a role is
		/// ever checked.
		/// </summary>
		private readonly IList<TableRole> _disabledRoles = new List<TableRole>();
		/// <summary>
		/// Columns per role, kept in the order they were added. The first column of a role is the
		/// one whose value is read, compared and copied.
		/// </summary>
		private readonly IDictionary<TableRole, IList<DataColumn>> _columns = new Dictionary<TableRole, IList<DataColumn>>();
		/// <summary>
		/// Holds one row per role. Adding a new column for a role replaces the row stored for that
		/// role.
		/// </summary>
		private readonly IDictionary<TableRole, DataRow> _rows = new Dictionary<TableRole, DataRow>();
		/// <summary>
		/// Caches change-detection comparisons, keyed by row instance. Entries are never removed,
		/// so a result stays fixed for the lifetime of this object.
		/// </summary>
		private readonly IDictionary<DataRow, bool> _hasChangeDetectionColumnChanged = new Dictionary<DataRow, bool>();

		public SynchronizationColumn(IDataColumnConverter converter, IDataColumnComparer comparer)
		{
			_converter = converter;
			_comparer = comparer;
		}

		public IConflictResolutionStrategy ConflictResolution { get; set; }

		/// <summary>
		/// AddColumn always sets the row and the columns together, so this also equals the number
		/// of roles that have columns.
		/// </summary>
		public int RoleCount => _rows.Count;

		public void DisableForUpdate(TableRole role)
		{
			_disabledRoles.Add(role);
		}

		/// <summary>
		/// If the same column is added again for a role, nothing happens and the stored row stays
		/// the same. A new column replaces the role's row with the one passed in.
		/// </summary>
		public void AddColumn(TableRole role, DataRow row, DataColumn column)
		{
			if (ColumnExists(role, column))
			{
				return;
			}
			AddColumn(role, column);
			_rows[role] = row;
		}

		private void AddColumn(TableRole role, DataColumn column)
		{
			if (!_columns.ContainsKey(role))
			{
				_columns.Add(role, new List<DataColumn>());
			}
			_columns[role].Add(column);
		}

		private bool ColumnExists(TableRole role, DataColumn column)
		{
			return _columns.ContainsKey(role)
				   && _columns[role].Contains(column);
		}

		public event EventHandler ColumnUpdateErrorOccurred;

		/// <summary>
		/// Produces text such as "(Left : Name = 'a') - (Right : right_Name = 'b')", trimming the
		/// trailing ", " after each role and the final " - ".
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			foreach (TableRole role in _columns.Keys)
			{
				IList<DataColumn> columns = _columns[role];
				DataRow row = _rows[role];
				sb.AppendFormat("({0} : ", role);
				foreach (DataColumn column in columns)
				{
					sb.AppendFormat("{0} = '{1}', ", column.ColumnName, row[column]);
				}
				sb.Length -= 2; // erasing ", "
				sb.AppendFormat(") - ");
			}
			sb.Length -= 3; // erasing " - "
			return sb.ToString();
		}

		/// <summary>
		/// Any failure in conversion or assignment is wrapped in a ColumnUpdateException. After a
		/// successful write the Metabase row is marked Modified, even when the write went to Left
		/// or Right, so the metabase gets saved. Columns flagged DoesNotAffectRowState are the
		/// exception.
		/// </summary>
		private void WriteColumn(DataRow targetRow, DataColumn targetColumn, DataColumn sourceColumn, object sourceValue)
		{
			try
			{
				targetRow[targetColumn] = _converter.Convert(sourceColumn, targetColumn, sourceValue);
			}
			catch (Exception ex)
			{
				throw CreateColumnUpdateException(ex, targetColumn, sourceValue);
			}
			DataRow metabaseRow = _rows[TableRole.Metabase];
			if (metabaseRow.RowState == DataRowState.Unchanged
				&& !targetColumn.HasFlag("DoesNotAffectRowState"))
			{
				metabaseRow.SetModified();
			}
		}

		/// <summary>
		/// Refuses read-only targets before touching anything. It logs why an unchanged
		/// non-metabase row is about to change, writes the converted value, and for flagged columns
		/// puts the row back to Unchanged afterwards.
		/// </summary>
		private void UpdateColumn(DataColumn sourceColumn, DataRow sourceRow, DataColumn targetColumn, DataRow targetRow)
		{
			DataRowState originalRowState = targetRow.RowState;
			bool doesNotAffectRowState = targetColumn.HasFlag("DoesNotAffectRowState");

			object sourceValue = sourceRow[sourceColumn];
			object targetValue = targetRow[targetColumn];
			if (targetColumn.ReadOnly)
			{
				throw new ReadOnlyFieldMappedException("The field '" + targetColumn.ColumnName
													   + "' in table '" + targetColumn.Table.TableName
													   + "' is defined to be read only, although it has been mapped to field '"
													   + sourceColumn.ColumnName
													   + "' of table '" + sourceColumn.Table.TableName
													   + "'. Please check your mapping definition."
				);
			}

			// The debug logging happens only on the first change that turns an unchanged Left or
			// Right row into one needing an update. It has no effect on the value that is written.
			if (targetRow.RowState == DataRowState.Unchanged
				&& !doesNotAffectRowState
				&& !IsMetabaseRow(targetRow))
			{
				string changeDetectionColumnName = targetRow.Table.GetChangeDetectionField();
				// Stream values are not printed; for them the log shows the table's
				// change-detection field instead.
				if (targetColumn.DataType == typeof(IStreamSource) && !string.IsNullOrEmpty(changeDetectionColumnName))
				{
					object newCodField = FormatValue(targetRow[changeDetectionColumnName]);
					Logger.Write(Syrilix.Diagnostics.LoggingLevel.Debug,
						"The Field '{0}' of row with key '{1}' in table '{2}' is considered out of date, since the associated change-detection field '{3}' has been changed to '{4}'.",
						targetColumn.ColumnName, targetRow.Id(), targetRow.Table.TableName,	
						changeDetectionColumnName, newCodField ?? "(null)");
				}
				else
				{
					object newValue = FormatValue(sourceValue);
					object oldValue = FormatValue(targetValue);
					Logger.Write(Syrilix.Diagnostics.LoggingLevel.Debug,
						"The Field '{0}' of row with key '{1}' in table '{2}' is out of date: Current value '{3}' New Value '{4}'.",
						targetColumn.ColumnName, targetRow.Id(), targetRow.Table.TableName, oldValue ?? "(null)", newValue ?? "(null)");
				}
				Logger.Write(Syrilix.Diagnostics.LoggingLevel.Debug, "Marking row with key {0} in table '{1}' with update request.",	
					targetRow.Id(), targetRow.Table.TableName);
			}

			WriteColumn(targetRow, targetColumn, sourceColumn, sourceValue);

			// Calling AcceptChanges here is safe only because the row was Unchanged before, so the
			// one write just made is the only pending change. This stops a flagged column from
			// asking for a row update.
			if (doesNotAffectRowState && originalRowState == DataRowState.Unchanged)
			{
				targetRow.AcceptChanges();
			}
		}

		/// <summary>
		/// Only strings of 50 or more characters are shortened. For example, a 120-character string
		/// becomes its first 10 characters, "...", its last 10 characters and " (120 characters)".
		/// </summary>
		private static object FormatValue(object value)
		{
			string stringValue = value as string;
			if (stringValue == null)
			{
				return value;
			}
			if (stringValue.Length < 50)
			{
				return value;
			}
			return FormatStringValue(stringValue);
		}

		private static object FormatStringValue(string stringValue)
		{
			int originalLength = stringValue.Length;
			string firstChars = stringValue.Substring(0, 10);
			string lastChars = stringValue.Substring(originalLength - 10);
			firstChars = FormatControlCharacters(firstChars);
			lastChars = FormatControlCharacters(lastChars);

			return string.Format("{0}...{1} ({2} characters)", firstChars, lastChars, originalLength);
		}

		/// <summary>
		/// Makes line breaks and tabs visible so that a logged value stays on one line.
		/// </summary>
		private static string FormatControlCharacters(string value)
		{
			return value.Replace("\n", "<lf>")
						.Replace("\r", "<cr>")
						.Replace("\t", "<tab>")					;
		}

		/// <summary>
		/// Checks whether the row is the same instance as the Metabase row, not whether the values
		/// are equal.
		/// </summary>
		private bool IsMetabaseRow(DataRow row)
		{
			if (!_rows.ContainsKey(TableRole.Metabase))
			{
				return false;
			}
			return ReferenceEquals(_rows[TableRole.Metabase], row);
		}

		/// <summary>
		/// For a NoNullAllowedException, the message is rebuilt from the first "Column '…'" match.
		/// For example, "Column 'Name'" gives "The field 'Column 'Name'' is mandatory, but it is
		/// empty!". A note saying the update will be omitted is then added.
		/// </summary>
		private static ColumnUpdateException CreateColumnUpdateException(Exception ex, DataColumn column, object value)
		{
			string innerMessage = ex.Message;
			if (ex is NoNullAllowedException)
			{
				Match m = Regex.Match(ex.Message, "Column '[^']*'");
				if (m.Success)
				{
					innerMessage = "The field '" + m.Value + "' is mandatory, but it is empty!";
				}
			}


			return ErrorHandling.CreateException<ColumnUpdateException>(ex,
				innerMessage + string.Format(" The update of column '{0}' in table '{1}' with the new value '{2}' will be omitted.", column.ColumnName, column.Table.TableName, value)
			);
		}

		/// <summary>
		/// Returns null for a role that has no columns. Otherwise it wraps the role's first column
		/// and its row.
		/// </summary>
		public SynchronizationValue GetValue(TableRole role)
		{
			if (!_columns.ContainsKey(role))
			{
				return null;
			}
			return new SynchronizationValue(_comparer, 
				_columns[role].First(), _rows[role]);
		}

		/// <summary>
		/// Runs its steps in a fixed order: check the preconditions, check for change against the
		/// metabase, check the change-detection fields, check the disabled target, then check the
		/// change-prohibited marks. The change-prohibited check sits outside the try block, so its
		/// exception reaches the caller.
		/// </summary>
		public void Synchronize(TableRole determiningRole)
		{
			if (!_rows.ContainsKey(determiningRole))
			{
				throw new InvalidOperationException(string.Format("No data row exists for role '{0}'!", determiningRole));
			}
			if (!_columns.ContainsKey(determiningRole))
			{
				throw new InvalidOperationException(string.Format("No data column exists for role '{0}'!", determiningRole));
			}
			if (!HasChangedAccordingToMetabase())
			{
				return;
			}
			if (AreChangeDetectionFieldsEqual())
			{
				return;
			}

			if (TargetUpdateIsDisabled(determiningRole))
			{
				// Marks the first row in the dictionary's enumeration as skipped, not necessarily
				// the target row.
				DataRowSkipMark.SetSkipped(_rows.First().Value, "due to disabled update operations");
				return;
			}
			CheckChangeProhibited();

			try
			{
				// When Left and Right already agree, only the metabase needs the new value. If
				// either side has no columns, AreColumnsEqual counts them as equal, so this branch
				// is taken as well.
				if (AreColumnsEqual(TableRole.Left, TableRole.Right) && determiningRole != TableRole.Metabase)
				{
					UpdateColumn(determiningRole, TableRole.Metabase);
					return;
				}
				// The helper skips the determining role itself, so only the other roles are
				// written.
				foreach (TableRole role in _columns.Keys)
				{
					UpdateColumn(determiningRole, role);
				}
			}
			catch (ColumnUpdateException ex)
			{
				// this happens if field mapping contains mistakes or fields are null, although mandatory... do not stop synchronization
				Logger.LogException(ex);
				// The event fires after logging. Roles updated before the failure keep their new
				// values, because there is no rollback.
				ColumnUpdateErrorOccurred?.Invoke(this, new EventArgs());
			}
		}

		/// <summary>
		/// Returns true only if all of these hold: both sides exist, both rows have Original
		/// versions, both first columns are stream columns, both tables name a change-detection
		/// field, those fields have the same data type, and their original values compare equal. If
		/// any check fails the result is false and synchronization continues.
		/// </summary>
		private bool AreChangeDetectionFieldsEqual()
		{
			if (!_rows.ContainsKey(TableRole.Left) || !_rows.ContainsKey(TableRole.Right) ||
				!_columns.ContainsKey(TableRole.Left) || !_columns.ContainsKey(TableRole.Right))
			{
				return false;
			}
			DataRow leftRow = _rows[TableRole.Left];
			DataRow rightRow = _rows[TableRole.Right];
			if (!leftRow.HasVersion(DataRowVersion.Original) || !rightRow.HasVersion(DataRowVersion.Original))
			{
				return false;
			}
			DataColumn leftCodColumn = _columns[TableRole.Left].First();
			DataColumn rightCodColumn = _columns[TableRole.Right].First();
			if (leftCodColumn.DataType != typeof(IStreamSource) ||
				rightCodColumn.DataType != typeof(IStreamSource))
			{
				return false;
			}
			string leftChangeDetectionColumnName = _rows[TableRole.Left].Table.GetChangeDetectionField();
			string rightChangeDetectionColumnName = _rows[TableRole.Right].Table.GetChangeDetectionField();
			if (string.IsNullOrEmpty(leftChangeDetectionColumnName) || string.IsNullOrEmpty(rightChangeDetectionColumnName))
			{
				return false;
			}
			DataColumn leftChangeDetectionColumn = _rows[TableRole.Left].Table.Columns[leftChangeDetectionColumnName];
			DataColumn rightChangeDetectionColumn = _rows[TableRole.Right].Table.Columns[rightChangeDetectionColumnName];
			if (leftChangeDetectionColumn.DataType != rightChangeDetectionColumn.DataType)
			{
				return false;
			}
			return _comparer
				.AreEqual(leftChangeDetectionColumn, leftRow[leftChangeDetectionColumn, DataRowVersion.Original],
					rightChangeDetectionColumn, rightRow[rightChangeDetectionColumn, DataRowVersion.Original]);
		}

		/// <summary>
		/// Throws when a side whose value differs from the metabase is marked change-prohibited.
		/// The comparison ignores a Metabase_ID column.
		/// </summary>
		public void CheckChangeProhibited()
		{
			CheckChangeProhibited(TableRole.Left);
			CheckChangeProhibited(TableRole.Right);
		}

		private void CheckChangeProhibited(TableRole tableRole)
		{
			if (!_rows.ContainsKey(tableRole))
			{
				return;
			}

			DataRow row = _rows[tableRole];

			if (!HasColumnChanged(tableRole, true))
			{
				return;
			}

			if (ChangeProhibitedMark.IsChangeProhibited(row))
			{
				throw ErrorHandling.CreateException(Base.Properties.Messages.ChangeProhibitedViolationMessage, row.Id(), row.Table.TableName);
			}
		}

		/// <summary>
		/// The target is Right when Left determines, and Left in every other case, including when
		/// Metabase determines. If any target column carries the DoesNotAffectRowState flag,
		/// updates count as allowed even when the role is disabled.
		/// </summary>
		private bool TargetUpdateIsDisabled(TableRole determiningRole)
		{
			TableRole targetRole = TableRole.Left;
			if (determiningRole == TableRole.Left)
			{
				targetRole = TableRole.Right;
			}
			if (_columns.ContainsKey(targetRole))
			{
				if (_columns[targetRole].Any(x => x.HasFlag("DoesNotAffectRowState")))
				{
					return false;
				}
			}
			return _disabledRoles.Contains(targetRole);
		}

		/// <summary>
		/// The value always comes from the source role's first column.
		/// </summary>
		private void UpdateColumn(TableRole sourceRole, DataColumn targetColumn, DataRow targetRow)
		{
			DataRow sourceRow = _rows[sourceRole];
			DataColumn sourceColumn = _columns[sourceRole].First();
			UpdateColumn(sourceColumn, sourceRow, targetColumn, targetRow);
		}

		/// <summary>
		/// Every column of the target role receives the same source value.
		/// </summary>
		private void UpdateColumn(TableRole sourceRole, TableRole targetRole)
		{
			if (sourceRole == targetRole)
			{
				return;
			}
			if (!_columns.ContainsKey(targetRole))
			{
				return;
			}
			var targetRow = _rows[targetRole];
			foreach (DataColumn targetColumn in _columns[targetRole])
			{
				UpdateColumn(sourceRole, targetColumn, targetRow);
			}
		}

		/// <summary>
		/// Only Left and Right are checked; the Metabase values are what they are compared against.
		/// </summary>
		private bool HasChangedAccordingToMetabase()
		{
			return HasColumnChanged(TableRole.Left) || HasColumnChanged(TableRole.Right);
		}

		/// <summary>
		/// A role with no columns counts as equal.
		/// </summary>
		private bool AreColumnsEqual(TableRole role1, TableRole role2)
		{
			if (!_columns.ContainsKey(role1))
			{
				return true;
			}
			if (!_columns.ContainsKey(role2))
			{
				return true;
			}
			var column1 = _columns[role1].First();
			var column2 = _columns[role2].First();
			var row1 = _rows[role1];
			var row2 = _rows[role2];

			return _comparer.AreEqual(column1, row1[column1], column2, row2[column2]);
		}

		public bool HasColumnChanged(TableRole role)
		{
			return HasColumnChanged(role, false);
		}

		/// <summary>
		/// Only the first column that is not skipped decides the result, because the loop returns
		/// on it. With ignoreMetabaseId, a Metabase_ID column (in any case) is passed over and the
		/// next column is checked instead.
		/// </summary>
		private bool HasColumnChanged(TableRole role, bool ignoreMetabaseId)
		{
			if (!_columns.ContainsKey(role))
			{
				return false;
			}
			IList<DataColumn> columns = _columns[role];
			DataRow row = _rows[role];
			foreach (DataColumn remoteColumn in columns)
			{
				if (!ignoreMetabaseId || !StringExtender.EqualsIgnoreCase(remoteColumn.ColumnName, METABASE_ID))
				{
					return HasColumnChanged(row, role, remoteColumn);
				}
			}
			return false;
		}

		private bool HasColumnChanged(DataRow dataRow, TableRole role, DataColumn dataColumn)
		{
			// For example, Right column "Name" is looked up as metabase column "right_Name", while
			// Left column "Name" is looked up as "Name".
			DataColumn metabaseColumn = GetMetabaseColumn(role, dataColumn.ColumnName);
			string metabaseFieldPrefix = GetMetabaseFieldPrefix(role);
			return HasColumnChanged(dataRow, metabaseColumn, dataColumn, metabaseFieldPrefix);
		}

		/// <summary>
		/// Gives no change when there is no matching metabase column. A Detached Metabase row
		/// always counts as changed. Stream columns are judged by their change-detection field
		/// rather than by their content.
		/// </summary>
		private bool HasColumnChanged(DataRow dataRow, DataColumn metabaseColumn,
			DataColumn dataColumn, string prefix)
		{
			if (metabaseColumn == null)
			{
				return false;
			}
			DataRow metabaseRow = _rows[TableRole.Metabase];
			if (metabaseRow.RowState == DataRowState.Detached)
			{
				return true;
			}
			if (dataColumn.DataType == typeof(IStreamSource))
			{
				return HasChangeDetectionColumnChanged(dataRow, metabaseRow, prefix);
			}
			if (!_comparer.AreEqual(dataColumn, dataRow[dataColumn], metabaseColumn, metabaseRow[metabaseColumn]))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// If the first Metabase column is Metabase_ID, or is a key column for this side, it is
		/// returned whatever the data column is called. Otherwise the column is matched by the
		/// prefixed name, ignoring case.
		/// </summary>
		private DataColumn GetMetabaseColumn(TableRole role, string dataColumnName)
		{
			string metabaseFieldPrefix = GetMetabaseFieldPrefix(role);

			IList<DataColumn> metabaseFields = _columns[TableRole.Metabase];

			DataColumn metabaseId = metabaseFields.First();
			if (IsMetabaseDetermining(role, metabaseId))
			{
				return metabaseId;
			}

			string metabaseColumnName = metabaseFieldPrefix + dataColumnName;
			return metabaseFields.FirstOrDefault(x => StringExtender.EqualsIgnoreCase(x.ColumnName, metabaseColumnName));
		}

		/// <summary>
		/// Unlike HasColumnChanged, this compares Metabase_ID with exact case.
		/// </summary>
		private bool IsMetabaseDetermining(TableRole role, DataColumn metabaseColumn)
		{
			return IsKeySynchronization(role, metabaseColumn) || metabaseColumn.ColumnName == METABASE_ID;
		}

		/// <summary>
		/// A table without a change-detection field counts as changed, and that result is not
		/// cached. Only actual comparisons are stored per row.
		/// </summary>
		private bool HasChangeDetectionColumnChanged(DataRow dataRow,
			DataRow metabaseRow, string changeDetectionColumnPrefix)
		{
			if (_hasChangeDetectionColumnChanged.ContainsKey(dataRow))
			{
				return _hasChangeDetectionColumnChanged[dataRow];
			}
			string changeDetectionColumnName = dataRow.Table.GetChangeDetectionField();
			if (string.IsNullOrEmpty(changeDetectionColumnName))
			{
				return true;
			}
			var metabaseChangeDetectionColumn = metabaseRow.Table.Columns[changeDetectionColumnPrefix + changeDetectionColumnName];
			var changeDetectionColumn = dataRow.Table.Columns[changeDetectionColumnName];
			var columnHasBeenChanged = HasChangeDetectionColumnChanged(dataRow, metabaseRow,
				metabaseChangeDetectionColumn, changeDetectionColumn);
			_hasChangeDetectionColumnChanged[dataRow] = columnHasBeenChanged;
			return columnHasBeenChanged;
		}

		private static string GetMetabaseFieldPrefix(TableRole role)
		{
			return role == TableRole.Right ? "right_" : string.Empty;
		}

		/// <summary>
		/// Compares Original versions, so edits made during this run do not count. If either row
		/// has no Original version, for example a newly added row, it counts as changed.
		/// </summary>
		private bool HasChangeDetectionColumnChanged(DataRow dataRow, DataRow metabaseRow,
			DataColumn metabaseColumn, DataColumn changeDetectionColumn)
		{

			if (!dataRow.HasVersion(DataRowVersion.Original) || !metabaseRow.HasVersion(DataRowVersion.Original))
			{
				return true;
			}

			object valuePbcCode = dataRow[changeDetectionColumn, DataRowVersion.Original];
			object valueMetabaseCod = metabaseRow[metabaseColumn, DataRowVersion.Original];

			bool hasChanged = !_comparer.AreEqual(changeDetectionColumn,
				valuePbcCode, metabaseColumn, valueMetabaseCod);

			if (hasChanged)
			{
				Logger.Write(Syrilix.Diagnostics.LoggingLevel.Trace, "The change-detection field '{0}' on table '{1}' has been changed from '{2}' to '{3}'",
					changeDetectionColumn.ColumnName, dataRow.Table.TableName, valueMetabaseCod, valuePbcCode);
			}
			return hasChanged;
		}

		/// <summary>
		/// Prefix match with exact case: "LeftKey…" applies only to Left and "RightKey…" only to
		/// Right.
		/// </summary>
		private bool IsKeySynchronization(TableRole role, DataColumn metabaseColumn)
		{
			return (metabaseColumn.ColumnName.StartsWith("LeftKey") && role == TableRole.Left)
				   || (metabaseColumn.ColumnName.StartsWith("RightKey") && role == TableRole.Right);
		}

		/// <summary>
		/// Returns the single role that has a column in its table's primary key. It returns
		/// Unspecified when no role has one, or as soon as a second match appears, even a second
		/// key column in the same role.
		/// </summary>
		public TableRole GetPrimaryKeyRole()
		{
			TableRole role = TableRole.Unspecified;
			foreach (var currRole in _columns.Keys)
			{
				DataRow row = _rows[currRole];
				if (row == null)
				{
					continue;
				}
				foreach (DataColumn column in _columns[currRole])
				{
					if (row.Table.PrimaryKey.Contains(column))
					{
						if (role != TableRole.Unspecified)
						{
							return TableRole.Unspecified;
						}
						role = currRole;
					}
				}
			}
			return role;
		}

		/// <summary>
		/// Returns null for an unknown role; otherwise returns the role's first column.
		/// </summary>
		public DataColumn GetColumn(TableRole role)
		{
			if (!_columns.ContainsKey(role) || _columns[role] == null)
			{
				return null;
			}
			return _columns[role].First();
		}

		/// <summary>
		/// Uses the dictionary indexer, so an unregistered role throws KeyNotFoundException.
		/// </summary>
		public DataRow GetRow(TableRole role)
		{
			return _rows[role];
		}

		/// <summary>
		/// Registers the metabase row's id for skipping on read-back under both the plain column
		/// name and the "right_" name, for whichever of them exist in the metabase table.
		/// </summary>
		public void MarkColumnAsToBeSkipped(string columnName)
		{
			var metabaseRow = GetRow(TableRole.Metabase);
			var metabaseTable = metabaseRow.Table;
			var metabaseId = metabaseRow[METABASE_ID].ToString();
			if (metabaseTable.Columns.Contains(columnName))
			{
				metabaseTable.Columns[columnName].AddRowToBeSkippedOnReadBack(metabaseId);
			}
			if (metabaseTable.Columns.Contains("right_" + columnName))
			{
				metabaseTable.Columns["right_" + columnName].AddRowToBeSkippedOnReadBack(metabaseId);
			}
		}

	}
}
