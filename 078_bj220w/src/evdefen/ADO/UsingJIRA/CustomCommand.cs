/*
 * Runs SQL DELETE statements and custom commands against the REST service through the shared
 * Upsert request setup. Execute calls Prepare, which populates settings and turns the request into
 * a delete on the root path, and then Run. Run either reads the table named in a sub-select and
 * passes its reader to DeleteResults, or calls the subclass's Delete. It then sends the request
 * when a requester exists. Affected rows are reported from executor results, from the affectedRows
 * list, or from the bDeleted flag, checked in that order. CustomCommand populates settings, adds
 * table-specific details and starts an empty result column set.
 */
using EvdeFen.Sql;
using System;

namespace EvdeFen.ADO.UsingJIRA {

	internal abstract class DeleteCommand : Upsert, ICustomCommand, IRowHandler, ITableTypeProvider {

		protected internal SqlExecutor sqlExecutor;

		protected internal string selectTableName;

		protected internal RowCollection<PropertyBag> resultRows = new RowCollection<PropertyBag>();

		protected internal ColumnInfo[] keyColumns = null;

		protected internal bool bDeleted = false;

		public abstract void Delete();

		/// <summary>
		/// Prepare must come first: Run reads requestMethod and requestXPath, which Prepare sets
		/// after Populate.
		/// </summary>
		public virtual void Execute(ServerConnection connection) {
			Prepare(connection);
			Run();
		}

		public virtual void Prepare(ServerConnection connection) {
			Populate(connection);
			requestMethod = "delete";
			requestXPath = "/";
		}

		public virtual void Run() {
			ResultReader reader;

			if (parsedStatement.GetDelete().GetSelect() != null) {
				selectTableName = parsedStatement.GetDelete().GetSelect().GetTableName();
				sqlExecutor = dataConnection.CreateExecutor();
				try {
					// An empty table name gives DeleteResults a null reader instead of running a
					// select.
					reader = Util.IsNullOrEmpty(selectTableName) ? null : sqlExecutor.Select(new SqlTable(selectTableName));
				} catch (Exception ex) {
					throw new SqlError(ExceptionHelper.GetMessage(ex));
				}
				DeleteResults(reader);
			} else {
				Delete();
			}

			if (requester != null) {
				operationSettings.SetUrl(requestUrl);
				operationSettings.SetXPath(requestXPath);
				operationSettings.SetMethod(requestMethod);
				SendRequest(requester, Settings, this, operationSettings);
			}

			// The checks run in order, so executor results win over the affectedRows list. A
			// single row is reported only when neither applies and bDeleted is set.
			if (sqlExecutor != null) {
				Helper.WriteDeleteResults(keyColumns, sqlExecutor, resultRows);
			} else if (affectedRows.Size() > 0) {
				ResultInfo.SetRowsAffected(serverConnection, affectedRows.Size());
				ResultInfo.SetAffectedRows(serverConnection, affectedRows);
			} else if (bDeleted) {
				ResultInfo.SetRowsAffected(serverConnection, 1);
			}
		}

		public virtual void DeleteResults(ResultReader reader) {
			throw new DataError("Generic Delete", "You must override this method.");
		}

		public virtual void DeleteRow(PropertyBag row) {
			throw new DataError("Generic Delete", "You must override this method.");
		}

		/// <summary>
		/// With an executor, each row read from the sub-select is deleted. Otherwise the row only
		/// counts toward the connection's affected rows.
		/// </summary>
		public virtual void ProcessRow(PropertyBag row) {
			if (sqlExecutor != null) {
				DeleteRow(row);
			} else {
				OnRowDeleted(row);
			}
		}

		public virtual void OnRowDeleted(PropertyBag row) {
			serverConnection.IncrementRowsAffected();
		}

		public string GetKeyword() {
			return null;
		}
	}

	internal abstract class CustomCommand : Upsert, ITableTypeProvider {

		public virtual void Execute(ServerConnection connection) {
			Populate(connection);
			TableSpecificInfo();
			// The result column map starts empty, so the command reports no result columns.
			Helper.InitResultColumns(connection, new OrderedMap<string, ResultColumn>(), new object());
		}

		public override void CreateHandlers() {}

		public virtual void TableSpecificInfo() {}

		public string GetKeyword() {
			return "";
		}
	}
}
