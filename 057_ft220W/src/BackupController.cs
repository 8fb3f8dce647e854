namespace ft220W
{
	using EvdeFen.Sql;
	using System;

	/// <summary>
	///     Used to recover a dirty state
	/// </summary>
	internal abstract class BackupController
	{
		/// <summary>
		///     Returns an instance of the BackupController
		/// </summary>
		/// <param name="database">
		///     Database
		/// </param>
		/// <param name="logger">
		///     Logger
		/// </param>
		public BackupController(Yd database, ILogger logger)
		{
			this.database = database;
			this.logger = logger;
			state = StateClean;
		}

		/// <summary>
		///     Drops the backup table and resets the state
		/// </summary>
		/// <param name="table">
		///     The table whose backup is dropped
		/// </param>
		public void DropBackupTable(SqlTable table)
		{
			// This does nothing unless the state is backed up. If the drop fails, it is logged and
			// the state stays StateBackedUp.
			bool flag = !HasState(StateBackedUp);
			if (!flag)
			{
				bool flag2 = backupTable == null;
				if (flag2)
				{
					// The rename controller never sets backupTable, so the name is derived here
					// from the table.
					backupTable = GetBackupTableName(table);
				}
				try
				{
					Cv.v(database, backupTable);
					state = StateClean;
				}
				catch (Exception ex)
				{
					bool flag3 = logger != null;
					if (flag3)
					{
						logger.Log(2, "", "[" + database.wJ() + "|Q-Id]\t[{2}|{3}] Unable to drop the backup table of '{0}'. Error: {1}", new string[]
						{
							table.GetFullName(),
							oCm.qR(ex),
							"SQL ",
							"Transc"
						}, "SQL ", "Transc");
					}
				}
			}
		}

		public bool HasState(int flag)
		{
			// The constants are distinct bits, so this is true only when the given flag is the
			// current state.
			return (flag & state) > 0;
		}

		public abstract void Backup(SqlTable table);

		public abstract void Restore(SqlTable table);

		protected internal static SqlTable GetBackupTableName(SqlTable table)
		{
			return new SqlTable(table.GetCatalog(), table.GetSchema(), table.GetName() + "_evdefen_backup_table_");
		}

		internal Yd database;

		internal ILogger logger;

		internal int state;

		public static readonly int StateClean = 1;

		public static readonly int StateBackedUp = 2;

		internal SqlTable backupTable;
	}
}
