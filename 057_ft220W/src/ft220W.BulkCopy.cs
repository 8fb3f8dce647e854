/*
 * Moves rows from an IResultSet into a SQL table through QueryExecution subclasses that share one
 * flow. Under a lock on M.XQ(), each builds a command and DataTable with N, adjusts a negative K
 * on the object from options.k(), brackets the transfer Y with M.rS and M.rM, disposes the
 * command, and returns a TCh that is never null. TempTableQueryExecution first fills a named
 * staging table, merges it into the target through UI and then drops it; CT keeps that flow but
 * picks among four merge call sequences. CR inserts straight into the target. Both CR and the
 * staging path route Z through the bulk-copy object m when M.Tc returns one, while Cd prepares its
 * command and DataTable through M.g.
 */
using System;
using System.Data.Common;
using System.Data;
using System.Reflection.Emit;
using EvdeFen.Sql;

namespace ft220W {
  /// <summary>
  /// Stages rows in a separate table and then merges them into the destination; U tries to drop the
  /// staging table in its finally block whenever a staging name was built.
  /// </summary>
  internal class TempTableQueryExecution : QueryExecution {
    public TempTableQueryExecution(Yd dataAccess, ILogger logger, int logLevel) : base(dataAccess, logger, logLevel) {
    }

    /// <summary>
    /// Builds a staging name, creates and fills the staging table, merges it into table through UI,
    /// and drops it. The staging layout comes from the source metadata when options.x is set,
    /// otherwise from the destination. Errors are logged and rethrown, while a failed drop is only
    /// logged, so it does not replace the original exception or a successful result.
    /// </summary>
    public override TCh U(IResultSet source, SqlTable table, ColumnInfo[] columns, int[] columnMap, TCB options) {
      TCh result = null;
      DbCommand command = null;
      SqlTable tempTable = null;

      try {
        if (I != null) {
          I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] ",
              "Begin to transfer rows into the table {0}.",
              new string[] { table.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
        }

        // Creation, loading and merge all happen while holding the object from M.XQ(); the drop in
        // the finally block runs after this lock is released.
        lock (M.XQ()) {
          string suffix = options.duv;

          // An empty suffix falls back to "evdefen_d_temp". Example: table T with no schema gives
          // "T_evdefen_d_temp".
          if (oCm.Ah(suffix)) {
            suffix = "evdefen_d_temp";
          }

          // With a schema, the schema name is folded into the staging name, so dbo.Orders with
          // suffix tmp becomes dbo_Orders_tmp in schema dbo; the target's catalog and schema are
          // kept either way.
          if (oCm.Ah(table.GetSchema())) {
            tempTable = new SqlTable(table.GetCatalog(), table.GetSchema(), table.GetName() + "_" + suffix);
          }
          else {
            tempTable = new SqlTable(table.GetCatalog(), table.GetSchema(), table.GetSchema() + "_" + table.GetName() + "_" + suffix);
          }

          // From here on the name returned by M.Na is the one used for create, load, merge and
          // drop.
          tempTable = M.Na(tempTable, true);

          DataTable sourceData;
          TCB sourceOptions;

          if (options.x) {
            // Drops any leftover table of the same name and creates one shaped like the source
            // columns.
            tempTable = this.CreateTemporaryTable(tempTable, source.GetMetadata(), options);

            if (I != null) {
              I.Log(Yd.ajd, "[" + M.wJ() + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] ",
                  "The temporary table {0} was created by source metadata. ",
                  new string[] { tempTable.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
            }

            // Source metadata serves as both the column list and, through an identity map, the
            // column mapping, so each source column lands in the staging column at the same
            // position.
            command = this.N(tempTable, source.GetMetadata(), this.CreateIdentityMap(source.GetMetadata()), out sourceData, options);
            // The K adjustment below is applied to the object returned by options.k(), and that
            // object, not options, is passed to Y.
            sourceOptions = options.k();

            // A negative K becomes f times 500, so f = 4 gives K = 2000; CR and Cd replace a
            // negative K with 0 instead.
            if (sourceOptions.K < 0) {
              sourceOptions.K = sourceOptions.f * 500;
            }

            // Storing M.Tc's result in the shared field m switches Z to bulk copy for this
            // transfer; when M.Tc returns null, Z falls back to base.Z.
            m = M.Tc(options);

            if (m != null) {
              m.u(tempTable);
              m.a(source.GetMetadata());

              if (I != null) {
                I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] ",
                    "Use the BulkCopy mode to insert data to temporary table {0}",
                    new string[] { m.X(), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
              }
            }

            try {
              // The finally block makes M.rM run even when Y throws, so the M.rS/M.rM pair stays
              // balanced.
              M.rS(tempTable);
              result = this.Y(command, sourceData, source, source.GetMetadata(), this.CreateIdentityMap(source.GetMetadata()), sourceOptions);
            }
            finally {
              M.rM(tempTable);
            }
          }
          else {
            // M.X builds the staging table from the destination table's definition, and its return
            // value replaces the computed name.
            tempTable = M.X(table, tempTable, true, options);

            if (I != null) {
              I.Log(Yd.ajd, "[" + M.wJ() + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] ",
                  "The temporary table {0} was created by destination metadata. ",
                  new string[] { tempTable.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
            }

            DataTable destinationData;
            // Unlike the source-metadata branch, the caller's columns and columnMap are passed on
            // unchanged to N and later to Y.
            command = this.N(tempTable, columns, columnMap, out destinationData, options);

            TCB destinationOptions = options.k();

            if (destinationOptions.K < 0) {
              destinationOptions.K = destinationOptions.f * 500;
            }

            m = M.Tc(options);

            if (m != null) {
              m.u(tempTable);
              // The bulk-copy object gets its column list from Cv.j over columns and columnMap
              // rather than the raw source metadata.
              m.a(Cv.j(columns, columnMap));

              if (I != null) {
                I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] ",
                    "Use the BulkCopy mode to insert data to temporary table {0}",
                    new string[] { m.X(), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
              }
            }

            try {
              M.rS(tempTable);
              result = this.Y(command, destinationData, source, columns, columnMap, destinationOptions);
            }
            finally {
              M.rM(tempTable);
            }
          }

          // A null result is logged as 0 rows.
          if (I != null) {
            I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[{2}|{3}] [Temporary Table Mode] ",
                "{0} row(s) is inserted into the temporary table {1}",
                new string[] { (result == null ? "0" : "" + result.Q), tempTable.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
          }

          // The merge runs only after the load finished and M.rM ran; if it throws, the catch
          // below logs and rethrows and the staging table is still dropped.
          this.UI(tempTable, table, options);

          if (I != null) {
            I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[{2}|{3}] [Temporary Table Mode] ",
                "Merge rows from table {0} to {1}",
                new string[] { tempTable.GetFullName('[', ']'), table.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
          }
        }

        if (I != null) {
          I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[{2}|{3}] [Temporary Table Mode] ",
              "{0} row(s) is inserted/updated into the table {1}.",
              new string[] { (result == null ? "0" : "" + result.Q), table.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
        }
      }
      catch (Exception ex) {
        // Logging and then rethrowing with a bare throw keeps the original exception and stack
        // trace; the finally block below still cleans up.
        if (I != null) {
          I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[SQL |Bulk  ] [Temporary Table Mode] ",
              "Unable to transfer rows. " + oCm.qR(ex), "SQL ", "Bulk  ");
        }

        throw;
      }
      finally {
        // tempTable is non-null once the name has been built, so a failure in creation, load or
        // merge still leads to a drop attempt; drop errors are logged at Yd.ajd and swallowed.
        if (tempTable != null) {
          try {
            Cv.v(M, tempTable);

            if (I != null) {
              I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] ",
                  "The temporary table {0} is deleted.",
                  new string[] { tempTable.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
            }
          }
          catch (Exception dropEx) {
            if (I != null) {
              I.Log(Yd.ajd, "[" + M.wJ() + "|Q-Id]\t[{2}|{3}] [Temporary Table Mode] ",
                  "Unable to delete the temporary table: {0}. Error: {1}",
                  new string[] { tempTable.GetFullName('[', ']'), oCm.qR(dropEx), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
            }
          }
        }

        if (command != null) {
          command.Dispose();
        }
      }

      // Callers get a TCh even when Y returned null.
      if (result == null) {
        result = new TCh();
      }

      return result;
    }

    protected internal override string T(SqlTable table, ColumnInfo[] columns, int[] columnMap, TCB options) {
      SqlCollection<SqlColumn> sqlColumns = new SqlCollection<SqlColumn>();

      for (int col = 0; col < columns.Length; col++) {
        if (columnMap[col] != -1) {
          sqlColumns.Add(new SqlGeneralColumn(columns[columnMap[col]].GetColumnName(), new SqlValueExpression("@p" + (col + 1))));
        }
      }

      SqlInsertStatement statement = new SqlInsertStatement(null);

      statement.SetTable(table);
      statement.SetColumns(sqlColumns);

      return M.rh(statement);
    }

    /// <summary>
    /// When a bulk-copy object m is set, the batch in table goes through it within the given
    /// transaction instead of the adapter; the reported count is the batch's row count taken before
    /// clearing.
    /// </summary>
    protected internal override TCh Z(DbDataAdapter adapter, DbTransaction transaction, DataTable table) {
      if (m == null) {
        return base.Z(adapter, transaction, table);
      }

      try {
        TCh result = new TCh();

        m.c(transaction);
        m.T(table);

        result.Q = table.Rows.Count;

        return result;
      }
      finally {
        // Clearing in finally empties the batch even if the bulk copy fails, so the next batch
        // starts empty.
        table.Rows.Clear();
      }
    }

    /// <summary>
    /// Rows are appended as given to the DataTable; Cd routes them through M.NT instead.
    /// </summary>
    protected internal override void Nb(DataTable table, object[] values) {
      table.Rows.Add(values);
    }

    /// <summary>
    /// Merges staging into destination, calling M.UN when options.dvd is set and M.Ub otherwise.
    /// With options.V set the call runs inside a transaction that is committed on success and
    /// rolled back on failure; a rollback failure is logged at Yd.ajc and the original exception is
    /// rethrown.
    /// </summary>
    protected internal virtual void UI(SqlTable tempTable, SqlTable table, TCB options) {
      bool useTransaction = options.V;

      if (useTransaction) {
        M.BeginTransaction();
      }

      try {
        if (options.dvd) {
          M.UN(tempTable, table, options);
        }
        else {
          M.Ub(tempTable, table, options);
        }

        if (useTransaction) {
          M.CommitTransaction();
        }
      }
      catch (Exception) {
        if (useTransaction) {
          try {
            M.RollbackTransaction();
          }
          catch (Exception rollbackEx) {
            if (I != null) {
              I.Log(Yd.ajc, "[" + M.wJ() + "|Q-Id]\t[SQL |Bulk  ] ",
                  "Unable to rollback transaction. Error: " + oCm.qR(rollbackEx), "SQL ", "Bulk  ");
            }
          }
        }

        throw;
      }
    }

    /// <summary>
    /// Drops any existing table of that name before creating it with Cv.e; a failed existence check
    /// or drop is logged and ignored so creation is still attempted, and a failed creation
    /// propagates to U.
    /// </summary>
    private SqlTable CreateTemporaryTable(SqlTable tempTable, ColumnInfo[] columns, TCB options) {
      try {
        if (Cv.R(M, tempTable)) {
          Cv.v(M, tempTable);
        }

        if (I != null) {
          I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] ",
              "The temporary table {0} was dropped.",
              new string[] { tempTable.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
        }
      }
      catch (Exception) {
        if (I != null) {
          I.Log(Yd.ajd, "[" + M.wJ() + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] ",
              "Unable to drop the temporary table {0}.",
              new string[] { tempTable.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
        }
      }

      Cv.e(M, tempTable, columns, M.rp(false), null, options);

      if (I != null) {
        I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] ",
            "The temporary table {0} was created.",
            new string[] { tempTable.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
      }

      return tempTable;
    }

    /// <summary>
    /// Maps each column to its own position, so 3 columns give {0, 1, 2}; U uses it when the
    /// staging table mirrors the source.
    /// </summary>
    private int[] CreateIdentityMap(ColumnInfo[] columns) {
      int[] map = new int[columns.Length];

      for (int idx = 0; idx < columns.Length; idx++) {
        map[idx] = idx;
      }

      return map;
    }
  }

  /// <summary>
  /// Reuses the staged load of its base class and replaces only the merge step.
  /// </summary>
  internal sealed class CT : TempTableQueryExecution {
    public CT(Yd dataAccess, ILogger logger, int logLevel) : base(dataAccess, logger, logLevel) {
    }

    /// <summary>
    /// Picks the merge by two flags: L with duy calls M.u; L without duy calls M.y then M.C; duy
    /// alone calls M.Ub; neither calls M.R then M.P. Paired calls run in that order and, with
    /// options.V set, share one transaction, so a failure in the second also triggers a rollback
    /// covering the first.
    /// </summary>
    protected internal override void UI(SqlTable tempTable, SqlTable table, TCB options) {
      bool useTransaction = options.V;

      if (useTransaction) {
        M.BeginTransaction();
      }

      try {
        if (options.L) {
          if (options.duy) {
            M.u(tempTable, table, options);
          }
          else {
            M.y(tempTable, table, options);
            M.C(tempTable, table, options);
          }
        }
        else if (options.duy) {
          M.Ub(tempTable, table, options);
        }
        else {
          M.R(tempTable, table, options);
          M.P(tempTable, table, options);
        }

        if (useTransaction) {
          M.CommitTransaction();
        }
      }
      catch (Exception) {
        if (useTransaction) {
          try {
            M.RollbackTransaction();
          }
          catch (Exception rollbackEx) {
            if (I != null) {
              I.Log(Yd.ajc, "[" + M.wJ() + "|Q-Id]\t[SQL |Bulk  ] ",
                  "Unable to rollback transaction. Error: " + oCm.qR(rollbackEx), "SQL ", "Bulk  ");
            }
          }
        }

        throw;
      }
    }
  }

  /// <summary>
  /// Writes directly into table without staging; it never sets m, its command and DataTable come
  /// from M.g, and rows are added through M.NT.
  /// </summary>
  internal sealed class Cd : QueryExecution {
    public Cd(Yd dataAccess, ILogger logger, int logLevel) : base(dataAccess, logger, logLevel) {
    }

    public override TCh U(IResultSet source, SqlTable table, ColumnInfo[] columns, int[] columnMap, TCB options) {
      TCh result;
      DbCommand command = null;

      try {
        lock (M.XQ()) {
          DataTable dataTable;
          command = this.N(table, columns, columnMap, out dataTable, options);

          TCB copyOptions = options.k();

          // A negative K becomes 0 here, not f times 500 as in the staging path.
          if (copyOptions.K < 0) {
            copyOptions.K = 0;
          }

          try {
            M.rS(table);
            result = this.Y(command, dataTable, source, columns, columnMap, copyOptions);
          }
          finally {
            M.rM(table);
          }
        }
      }
      finally {
        if (command != null) {
          command.Dispose();
        }
      }

      if (result == null) {
        result = new TCh();
      }

      return result;
    }

    /// <summary>
    /// Returns no statement text; this class's N does not call T and takes its command from M.g.
    /// </summary>
    protected internal override string T(SqlTable table, ColumnInfo[] columns, int[] columnMap, TCB options) {
      return null;
    }

    /// <summary>
    /// Logs at level 4 and hands command and DataTable preparation to M.g, which fills dataTable
    /// through the out parameter.
    /// </summary>
    protected internal override DbCommand N(SqlTable table, ColumnInfo[] columns, int[] columnMap, out DataTable dataTable, TCB options) {
      if (I != null) {
        I.Log(4, "[" + M.wJ() + "|Q-Id]\t[SQL |Transc] ", "Preparing upsert statement.", "SQL ", "Transc");
      }

      return M.g(table, columns, columnMap, out dataTable);
    }

    protected internal override void Nb(DataTable table, object[] values) {
      M.NT(table, values);
    }
  }

  /// <summary>
  /// Inserts rows straight into table, using the bulk-copy object from M.Tc when one is available
  /// and base.Z otherwise; no staging table is involved.
  /// </summary>
  internal sealed class CR : QueryExecution {
    public CR(Yd dataAccess, ILogger logger, int logLevel) : base(dataAccess, logger, logLevel) {
    }

    public override TCh U(IResultSet source, SqlTable table, ColumnInfo[] columns, int[] columnMap, TCB options) {
      TCh result;
      DbCommand command = null;

      try {
        lock (M.XQ()) {
          DataTable dataTable;
          command = this.N(table, columns, columnMap, out dataTable, options);

          TCB copyOptions = options.k();

          // A negative K becomes 0, as in Cd.
          if (copyOptions.K < 0) {
            copyOptions.K = 0;
          }

          // Setting m here is what makes Z below choose bulk copy for this transfer.
          m = M.Tc(options);

          if (m != null) {
            m.u(table);
            m.a(Cv.j(columns, columnMap));

            if (I != null) {
              I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[{1}|{2}] [Insert Mode] ",
                  "Use the BulkCopy mode to insert data to table {0}",
                  new string[] { m.X(), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
            }
          }

          try {
            M.rS(table);
            result = this.Y(command, dataTable, source, columns, columnMap, copyOptions);
          }
          finally {
            M.rM(table);
          }
        }
      }
      finally {
        if (command != null) {
          command.Dispose();
        }
      }

      if (result == null) {
        result = new TCh();
      }

      return result;
    }

    protected internal override string T(SqlTable table, ColumnInfo[] columns, int[] columnMap, TCB options) {
      SqlCollection<SqlColumn> sqlColumns = new SqlCollection<SqlColumn>();

      for (int col = 0; col < columns.Length; col++) {
        if (columnMap[col] != -1) {
          sqlColumns.Add(new SqlGeneralColumn(columns[columnMap[col]].GetColumnName(), new SqlValueExpression("@p" + (col + 1))));
        }
      }

      SqlInsertStatement statement = new SqlInsertStatement(null);

      statement.SetTable(table);
      statement.SetColumns(sqlColumns);

      return M.rh(statement);
    }

    /// <summary>
    /// Matches the staging class's Z: bulk copy when m is set, otherwise base.Z, and the batch is
    /// cleared in finally.
    /// </summary>
    protected internal override TCh Z(DbDataAdapter adapter, DbTransaction transaction, DataTable table) {
      if (m == null) {
        return base.Z(adapter, transaction, table);
      }

      try {
        TCh result = new TCh();

        m.c(transaction);
        m.T(table);

        result.Q = table.Rows.Count;

        return result;
      }
      finally {
        table.Rows.Clear();
      }
    }

    protected internal override void Nb(DataTable table, object[] values) {
      table.Rows.Add(values);
    }
  }
}
