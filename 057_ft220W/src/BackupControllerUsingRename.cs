namespace ft220W
{
	using EvdeFen.Sql;
	using System;

	/// <summary>
	///     A BackupController that renames the table to a backup table
	/// </summary>
	internal sealed class BackupControllerUsingRename : BackupController
	{
		/// <summary>
		///     Creates an instance of the BackupControllerUsingRename
		/// </summary>
		/// <param name="database">
		///     Database
		/// </param>
		/// <param name="logger">
		///     Logger
		/// </param>
		public BackupControllerUsingRename(Yd database, ILogger logger) : base(database, logger)
		{
		}

		/// <summary>
		///     Rename a table to the backup table
		/// </summary>
		/// <param name="table">
		///     An table to copy
		/// </param>
		public override void Backup(SqlTable table)
		{
			// This runs only from the clean state. Calling it again after a backup is a no-op
			// until a restore or drop.
			bool flag = !HasState(StateClean);
			if (!flag)
			{
				SqlTable sqlTable = GetBackupTableName(table);
				try
				{
					// Any earlier backup table is removed first so the rename has a free name. A
					// failure here is logged at a lower level and does not stop the run.
					Cv.v(database, sqlTable);
				}
				catch (Exception ex)
				{
					bool flag2 = logger != null;
					if (flag2)
					{
						logger.Log(5, "", "[" + database.wJ() + "|Q-Id]\t[{2}|{3}] Unable to drop the table '{0}' for backup. Error: {1}", new string[]
						{
							table.GetFullName(),
							oCm.qR(ex),
							"SQL ",
							"Transc"
						}, "SQL ", "Transc");
					}
				}
				try
				{
					// The table is moved aside rather than copied, so after a backup the original
					// name no longer exists until something recreates it.
					Cv.u(database, table, sqlTable);
					state = StateBackedUp;
				}
				catch (Exception ex2)
				{
					bool flag3 = logger != null;
					if (flag3)
					{
						logger.Log(2, "", "[" + database.wJ() + "|Q-Id]\t[{2}|{3}] Unable to rename the table '{0}' for backup. Error: {1}", new string[]
						{
							table.GetFullName(),
							oCm.qR(ex2),
							"SQL ",
							"Transc"
						}, "SQL ", "Transc");
					}
					throw;
				}
			}
		}

		/// <summary>
		///     Deletes the target table and rename the backup table back to the target table
		/// </summary>
		/// <param name="table">
		///     An table to restore
		/// </param>
		public override void Restore(SqlTable table)
		{
			// Restore is a no-op unless a backup was taken.
			bool flag = !HasState(StateBackedUp);
			if (!flag)
			{
				try
				{
					// The current table must be dropped before the backup can take its name. If
					// the drop fails, the run stops and the state stays backed up.
					Cv.v(database, table);
				}
				catch (Exception ex)
				{
					bool flag2 = logger != null;
					if (flag2)
					{
						logger.Log(5, "", "[" + database.wJ() + "|Q-Id]\t[{2}|{3}] Unable to drop the table '{0}' for restoration. Error: {1}", new string[]
						{
							table.GetFullName(),
							oCm.qR(ex),
							"SQL ",
							"Transc"
						}, "SQL ", "Transc");
					}
					throw;
				}
				SqlTable sqlTable = GetBackupTableName(table);
				try
				{
					Cv.u(database, sqlTable, table);
					state = StateClean;
				}
				catch (Exception ex2)
				{
					bool flag3 = logger != null;
					if (flag3)
					{
						logger.Log(2, "", "[" + database.wJ() + "|Q-Id]\t[{2}|{3}] Unable to rename the backup table back to the table '{0}' for restoration. Error: {1}", new string[]
						{
							table.GetFullName(),
							oCm.qR(ex2),
							"SQL ",
							"Transc"
						}, "SQL ", "Transc");
					}
					throw;
				}
			}
		}
	}
}
