namespace ft220W
{
	using EvdeFen.Sql;
	using System;

	/// <summary>
	///     A BackupController that uses backup table
	/// </summary>
	internal sealed class BackupControllerUsingBackupTable : BackupController
	{
		/// <summary>
		///     Creates an instance of the BackupControllerUsingBackupTable
		/// </summary>
		/// <param name="database">
		///     Database
		/// </param>
		/// <param name="logger">
		///     Logger
		/// </param>
		public BackupControllerUsingBackupTable(Yd database, ILogger logger) : base(database, logger)
		{
		}

		/// <summary>
		///     Copies a table to a new table
		/// </summary>
		/// <param name="table">
		///     The table to copy
		/// </param>
		public override void Backup(SqlTable table)
		{
			// This runs only from the clean state. The original table stays in place and its rows
			// are copied to the backup.
			bool flag = !HasState(StateClean);
			if (!flag)
			{
				backupTable = GetBackupTableName(table);
				try
				{
					// The table actually created is kept, because database.X may return a table
					// other than the requested name.
					backupTable = database.X(table, backupTable, true, null);
				}
				catch (Exception ex)
				{
					bool flag2 = logger != null;
					if (flag2)
					{
						logger.Log(2, "", "[" + database.wJ() + "|Q-Id]\t[{2}|{3}] Unable to create the backup table of the '{0}' for backup. Error: {1}", new string[]
						{
							table.GetFullName(),
							oCm.qR(ex),
							"SQL ",
							"Transc"
						}, "SQL ", "Transc");
					}
					throw;
				}
				try
				{
					// The state becomes backed up only after the rows are copied. A failed copy
					// leaves the state clean with a partly filled backup table.
					Cv.E(database, table, backupTable);
					state = StateBackedUp;
				}
				catch (Exception ex2)
				{
					bool flag3 = logger != null;
					if (flag3)
					{
						logger.Log(2, "", "[" + database.wJ() + "|Q-Id]\t[{2}|{3}] Unable to merge the original table '{0}' to the backup table for backup. Error: {1}", new string[]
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
		///     Clears the target table and merges the backup table back into it
		/// </summary>
		/// <param name="table">
		///     An SqlTable to restore
		/// </param>
		public override void Restore(SqlTable table)
		{
			bool flag = !HasState(StateBackedUp);
			if (!flag)
			{
				try
				{
					// The original is emptied rather than dropped, so its schema is kept for the
					// merge back.
					Cv.s(database, table);
				}
				catch (Exception ex)
				{
					bool flag2 = logger != null;
					if (flag2)
					{
						logger.Log(2, "", "[" + database.wJ() + "|Q-Id]\t[{2}|{3}] Unable to clear rows of the original table '{0}'. Error: {1}", new string[]
						{
							table.GetFullName(),
							oCm.qR(ex),
							"SQL ",
							"Transc"
						}, "SQL ", "Transc");
					}
					throw;
				}
				try
				{
					Cv.E(database, backupTable, table);
					// DropBackupTable resets the state itself, and a failed drop is only logged.
					// Setting the state clean afterward makes the restore count as done either
					// way.
					DropBackupTable(table);
					state = StateClean;
				}
				catch (Exception ex2)
				{
					bool flag3 = logger != null;
					if (flag3)
					{
						logger.Log(2, "", "[" + database.wJ() + "|Q-Id]\t[{2}|{3}] Unable to merge the backup table back to the original table '{0}' for restoration. Error: {1}", new string[]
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
