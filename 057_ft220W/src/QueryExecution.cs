using System;
using System.Data.Common;
using System.Data;
using System.Reflection.Emit;
using EvdeFen.Sql;

namespace ft220W {
  internal abstract class QueryExecution {
    protected bool q;
    protected internal Yd M;
    protected internal ILogger I;
    protected internal int B;
    protected internal kz R;
    protected internal dQB<string, object> ahp;
    protected internal pX m;

    public abstract TCh U(IResultSet source, SqlTable table, ColumnInfo[] columns, int[] columnMap, TCB options);
    protected internal abstract string T(SqlTable table, ColumnInfo[] columns, int[] columnMap, TCB options);

    protected internal QueryExecution(Yd dataAccess, ILogger logger, int logLevel) {
      this.M = dataAccess;
      this.I = logger;
      this.B = logLevel;
      this.q = true;
    }

    public void C(kz value) {
      this.R = value;
    }

    public void n(bool value) {
      this.q = value;
    }

    protected internal TCh Y(DbCommand command, DataTable table, IResultSet source, ColumnInfo[] columns, int[] columnMap, TCB options) {
      var result = new TCh();
      int batchSize = options.f;
      int transactionSize = options.K;

      // A positive transaction size is raised to at least the batch size, so no commit lands in
      // the middle of a batch. Example: batch 500 with transaction 200 becomes a transaction of
      // 500.
      if (transactionSize > 0 && transactionSize < batchSize) {
        transactionSize = batchSize;
      }

      ColumnInfo[] sourceColumns = source.GetMetadata();

      // Size checks run only when option bit 2 is set, destination columns exist and the data
      // access layer reports that it supports them.
      bool checkSize = options.G(2) && columns != null && columns.Length > 0 && M.XG().lZ();
      DbTransaction transaction = null;
      DbDataAdapter adapter = M.wY();

      adapter.InsertCommand = command;
      M.NJ(adapter.InsertCommand, options.s);

      // UpdateBatchSize is set only while batching is enabled; otherwise the adapter keeps its
      // default.
      if (q) {
        adapter.UpdateBatchSize = batchSize;
      }

      int parameterCount = 0;

      // Counts the mapped columns: values[] holds one slot per mapped column, in column order, and
      // must line up with the command's parameters.
      for (int col = 0; col < columnMap.Length; col++) {
        if (columnMap[col] != -1) {
          parameterCount++;
        }
      }

      object[] values = new object[parameterCount];

      bool[] warned = null;

      // The duplicate-key map is rebuilt on every call, so duplicates are detected only within a
      // single transfer.
      this.ahp = new dQB<string, object>();

      int rowCount = 0;
      dEB keyBuilder = null;

      bool hasKey = this.HasKeyColumn(columns);

      // Keys are tracked only when the option asks for it, the "RealDB" setting is not TRUE, and
      // at least one destination column is a key.
      if (options.a && !oCm.VU(Tzv.H("RealDB"), "TRUE") && hasKey) {
        keyBuilder = new dEB();
      }

      // The array is sized by columns.Length while the loop runs to columnMap.Length, so the two
      // arrays must be the same length.
      int[] sourceIndexes = new int[columns.Length];

      for (int col = 0; col < columnMap.Length; col++) {
        sourceIndexes[col] = Cv.Q(source.GetMetadata(), columns[col].GetColumnName(), options.U);
      }

      pm[] converters = new pm[columnMap.Length];

      // A converter is looked up for each source/destination type pair; a null converter means the
      // value goes through C(value, column, options) later on.
      for (int col = 0; col < columnMap.Length; col++) {
        if (columnMap[col] != -1) {
          converters[col] = CJ.R(sourceColumns[sourceIndexes[columnMap[col]]], columns[columnMap[col]]);
        }
      }

      // Indexed by source column position. Unsigned columns are read as a widened type so large
      // values do not overflow.
      bool[] isUnsigned = new bool[sourceColumns.Length];

      for (int col = 0; col < sourceColumns.Length; col++) {
        isUnsigned[col] = oCm.bH(sourceColumns[col].GetExtraInfo("isUnsigned"), false);
      }

      try {
        long nextTime = 0L;
        long processTime = 0L;
        long commitTime = 0L;
        long totalNextTime = 0L;
        long totalProcessTime = 0L;
        long totalCommitTime = 0L;
        long now = 0L;
        long last = Tza.E();

        while (source.Next()) {
          now = Tza.E();
          nextTime += now - last;
          last = now;
          rowCount++;

          // Cancellation is checked on rows 1, 101, 201 and so on, to keep polling cheap.
          if (options.M != null && (rowCount - 1) % 100 == 0 && !TIw.W(options.M)) {
            throw new Exception("Operation interrupted.");
          }

          // In transaction mode the transaction opens lazily on the first row, and again after
          // each periodic commit resets it to null.
          if (options.V) {
            if (transaction == null) {
              transaction = this.C();

              if (adapter.InsertCommand != null)
              {
                adapter.InsertCommand.Transaction = transaction;
              }

              if (I != null && B >= Yd.aje) {
                I.Log(Yd.aje, "", YF.O("Started transaction"));
              }
            }
          }
          else {
            // Outside transaction mode the command borrows the connection's current transaction,
            // if it has one.
            if (adapter.InsertCommand.Transaction == null) {
              adapter.InsertCommand.Transaction = M.G();
            }
          }

          dEB parameterLog = null;
          int valueIndex = 0;
          int keyCount = 0;

          for (int col = 0; col < columnMap.Length; col++) {
            if (columnMap[col] != -1) {
              ColumnInfo column = sourceColumns[sourceIndexes[columnMap[col]]];
              object value;

              if (isUnsigned[sourceIndexes[columnMap[col]]]) {
                value = source.GetValue(sourceIndexes[columnMap[col]], Cv.O(column.GetDataType()));
              }
              else if (options.dvd) {
                string columnName = column.GetColumnName();

                if (oCm.VU(columnName, "_cdatasync_active")) {
                  value = true;
                }
                else if (oCm.VU(columnName, "_cdatasync_start")) {
                  int startIndex = Cv.Q(sourceColumns, options.v, options.U);
                  value = source.GetValue(startIndex);
                }
                else if (oCm.VU(columnName, "_cdatasync_end")) {
                  value = null;
                }
                else {
                  value = source.GetValue(sourceIndexes[columnMap[col]], column.GetDataType());
                }
              }
              else {
                value = source.GetValue(sourceIndexes[columnMap[col]], column.GetDataType());
              }

              if (converters[col] != null) {
                value = converters[col].Nc(value, options);
              }
              else {
                try {
                  value = this.C(value, column, options);
                }
                catch (Exception) {
                  if (I != null && B >= Yd.ajc) {
                    I.Log(Yd.ajc, "[" + M.wJ() + "|Q-Id]\t[SQL |Bulk  ] ",
                        YF.O("The value [{0}] for column [{1}] is not suitable for type: [{2}].",
                            (value == null ? "<NULL>" : ("" + value)), column.GetColumnName(), column.GetDataTypeName()),
                        "SQL ", "Bulk  ");
                  }

                  value = DBNull.Value;
                }
              }

              // Type 16 columns that are not keys are compared against the target size divided by
              // options.N. Example: size 100 with N = 2 allows 50 characters.
              if (checkSize && value != null && value != DBNull.Value && column.GetDataType() == 16 && !column.GetIsKey()) {
                ColumnInfo target = columns[columnMap[col]];
                string text = value.ToString();

                if (target.GetColumnSize() != -1 && text.Length > (target.GetColumnSize() / options.N)) {
                  bool truncated;

                  // Truncation happens only when option bit 2 is set. Otherwise the value is kept
                  // and may be rejected by the database.
                  if (options.C(2)) {
                    value = dEU.L(text, 0, target.GetColumnSize() / options.N);
                    truncated = true;
                  }
                  else {
                    truncated = false;
                  }

                  if (I != null) {
                    // The warned[] array is created on first use, and each column is warned about
                    // at most once per transfer.
                    if (warned == null) {
                      warned = new bool[columns.Length];
                    }

                    if (!warned[col]) {
                      warned[col] = true;

                      if (B >= Yd.ajd) {
                        I.Log(Yd.ajd, "[" + M.wJ() + "|Q-Id]\t[SQL |Bulk  ] ",
                            "Warning: The size of data for the column '" + target.GetColumnName() +
                                "' with size '" + text.Length + "' is too large and " +
                                (truncated ? "is" : "may be") + " truncated to '" + target.GetColumnSize() + "'.",
                            "SQL ", "Bulk  ");
                      }
                    }
                  }

                  // With option bit 1 set, an oversized value that was not truncated stops the
                  // transfer.
                  if (!truncated && options.A(1)) {
                    throw new Exception("Warning: The size of string data for the column '" + target.GetColumnName() +
                        "' with size '" + text.Length + "' is too large.");
                  }
                }
              }
              else if (value != null && value != DBNull.Value && column.GetDataType() == 1 && !column.GetIsKey() && value is byte[]) {
                ColumnInfo target = columns[columnMap[col]];
                byte[] bytes = (byte[])value;

                if (target.GetColumnSize() != -1 && bytes.Length > target.GetColumnSize()) {
                  if (I != null) {
                    if (warned == null) {
                      warned = new bool[columns.Length];
                    }

                    if (!warned[col]) {
                      warned[col] = true;

                      if (B >= Yd.ajd)
                      {
                        I.Log(Yd.ajd, "[" + M.wJ() + "|Q-Id]\t[SQL |Bulk  ] ",
                            "Warning: The size of data for the column '" + target.GetColumnName() +
                                "' with size '" + bytes.Length + "' is too large and may be truncated to '" + target.GetColumnSize() + "'.",
                            "SQL ", "Bulk  ");
                      }
                    }
                  }

                  if (options.A(1)) {
                    throw new Exception("Warning: The size of binary data for the column '" + target.GetColumnName() +
                        "' with size '" + bytes.Length + "' is too large.");
                  }
                }
              }

              if (column.GetIsKey() && keyBuilder != null) {
                if (value != null && value != DBNull.Value) {
                  // The key is built from the key values, each followed by a '\0' separator. A
                  // null key part adds nothing, but it still counts toward keyCount.
                  keyBuilder.lT("" + value).lT('\0');
                }

                keyCount++;
              }

              if (I != null && B >= Yd.aje) {
                if (parameterLog == null) {
                  parameterLog = new dEB();
                }
                else {
                  parameterLog.lT(", ");
                }

                parameterLog.lT(YF.O("[Parameter Column:{0}, DataType:{1}, Value:{2}]",
                    column.GetColumnAlias(), column.GetDataType(), (value == null ? "<NULL>" : value)));
              }

              values[valueIndex] = value;
              valueIndex++;
            }
          }

          if (keyBuilder != null && keyBuilder.i() > 0) {
            string key = keyBuilder.ToString();
            keyBuilder.D(0);

            if (this.ahp.ContainsKey(key)) {
              // A duplicate row is left out of rowCount, so batch and transaction boundaries count
              // only the rows actually written.
              rowCount--;

              // The latest values are stored only when the row has non-key columns; the map keeps
              // the last duplicate seen.
              if (values.Length > keyCount) {
                this.ahp.R(key, values.Clone());
              }
              if (I != null && B >= Yd.ajd) {
                I.Log(Yd.ajd, "[" + M.wJ() + "|Q-Id]\t[SQL |Bulk  ] ", "The current row with key = '" + key + "' is a duplicate.", "SQL ", "Bulk  ");
              }

              continue;
            }
            else {
              this.ahp.R(key, null);
            }
          }

          if (options.S) {
            this.Nb(table, values);
          }
          else {
            result.W(this.k(command, values));
          }

          if (options.M != null) {
            TIw.H(options.M, 1L);
          }

          // parameterLog is non-null here only because every row with mapped columns creates it
          // under the same log-level test; a row with no mapped columns would throw.
          if (I != null && B >= Yd.aje) {
            I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[SQL |Bulk  ] ",
                YF.O("Prepared Parameters: {0}.", parameterLog.ToString()),
                "SQL ", "Bulk  ");
          }

          // Batch mode flushes to the table every batchSize written rows; the leftover rows are
          // flushed after the loop ends.
          if (options.S && batchSize > 0 && rowCount % batchSize == 0) {
            long start = Tza.E();
            result.W(this.Z(adapter, transaction, table));
            now = Tza.E();
            commitTime = now - start;
            // Resetting last keeps commit time out of the next row's process time.
            last = now;

            if (I != null) {
              I.Log(2, "[" + M.wJ() + "|Q-Id]\t[SQL |Bulk  ] ", "" + rowCount + " rows are committed. Elapsed time: " +
                  (nextTime + processTime + commitTime) + "ms, Next time: " + nextTime + "ms, Process time: " + processTime + "ms, Commit time: " +
                  commitTime + "ms", "SQL ", "Bulk  ");
            }

            totalNextTime += nextTime;
            totalProcessTime += processTime;
            totalCommitTime += commitTime;
            nextTime = 0L;
            processTime = 0L;
          }

          // The transaction is committed every transactionSize rows. L sets it to null, so the
          // next row opens a new one.
          if (options.V && transactionSize > 0 && rowCount % transactionSize == 0) {
            if (options.S && table.Rows.Count > 0) {
              result.W(this.Z(adapter, transaction, table));
            }

            this.L(ref transaction);

            if (I != null && B >= Yd.aje) {
              I.Log(Yd.aje, "[" + M.wJ() + "|Q-Id]\t[SQL |Bulk  ] ", YF.O("Ended transaction"), "SQL ", "Bulk  ");
            }
          }

          now = Tza.E();
          processTime += now - last;
          last = now;
        }

        // Final flush for the rows after the last full batch; if the table is empty it may write
        // nothing.
        if (options.S) {
          long start = Tza.E();
          result.W(this.Z(adapter, transaction, table));
          now = Tza.E();
          commitTime = now - start;

          if (I != null) {
            I.Log(2, "[" + M.wJ() + "|Q-Id]\t[SQL |Bulk  ] ", "" + rowCount + " rows are committed. Elapsed time: " +
                (nextTime + processTime + commitTime) + "ms, Next time: " + nextTime + "ms, Process time: " + processTime + "ms, Commit time: " +
                commitTime + "ms", "SQL ", "Bulk  ");
          }

          totalNextTime += nextTime;
          totalProcessTime += processTime;
          totalCommitTime += commitTime;
        }

        // Commits whatever is still pending; L does nothing when no transaction is open.
        if (options.V) {
          this.L(ref transaction);
        }

        if (I != null) {
          I.Log(2, "[" + M.wJ() + "|Q-Id]\t[SQL |Bulk  ] ",
              "The transfer is finished. Elapsed time: " + (totalNextTime + totalProcessTime + totalCommitTime) + "ms, Next time: " + totalNextTime +
              "ms, Process time: " + totalProcessTime + "ms, Commit time: " + totalCommitTime + "ms",
              "SQL ", "Bulk  ");
        }
        return result;
      }
      catch (Exception ex) {
        dEB message = new dEB();

        // An error message from the data access layer takes precedence over the generic row
        // message.
        if (!oCm.Ah(M.Q())) {
          message.lT(M.Q()).lT(Environment.NewLine);
        }
        else {
          message.lT("Failed to cache row [").lT(rowCount).lT("] ").lT(oCm.qR(ex)).lT(Environment.NewLine);
        }

        message.lT("StackTrace:\r\n").lT(oCm.qM(ex));

        // The exception is built before the rollback note is added, so a rollback failure is only
        // logged and never reaches the exception text.
        result.q = new Exception(message.ToString(), ex);

        if (options.V) {
          try {
            this.H(ref transaction);
          }
          catch (Exception rollbackEx) {
            message.lT("Failed to rollback transaction ").lT(oCm.qR(rollbackEx)).lT(Environment.NewLine);
          }
        }

        if (I != null) {
          I.Log(0, "[" + M.wJ() + "|Q-Id]\t[SQL |Bulk  ] ", message.ToString(), "SQL ", "Bulk  ");
        }

        throw result.q;
      }
      finally {
        // Runs on both success and failure: the DataTable is disposed and the adapter is handed
        // back to M.
        table.Dispose();
        M.k(adapter);
      }
    }

    protected internal virtual DbCommand N(SqlTable table, ColumnInfo[] columns, int[] columnMap, out DataTable dataTable, TCB options) {
      string sql = this.T(table, columns, columnMap, options);

      if (I != null) {
        I.Log(4, "[" + M.wJ() + "|Q-Id]\t[EXEC|Orignl] ",
            "Preparing statement: [" + sql + "].", "EXEC", "Orignl");
      }

      RebuildOptions rebuildOptions = M.TZ();
      DbCommand command = M.XQ().CreateCommand();

      command.CommandText = sql;
      command.UpdatedRowSource = UpdateRowSource.None;

      dataTable = new DataTable();

      bool positional = M.wI().G;

      for (int col = 0; col < columns.Length; col++) {
        if (columnMap[col] != -1) {
          ColumnInfo column = columns[columnMap[col]];
          DbParameter parameter = command.CreateParameter();

          parameter.SourceColumn = column.GetColumnName();
          // Parameters are numbered by destination position col + 1, not by mapped order, so the
          // numbers can skip. They must match the "@p" names produced by T.
          parameter.ParameterName = positional ? ("p" + (col + 1)) :
              new SqlValueExpression("@p" + (col + 1))
                  .GetValueAsNamedParameter(rebuildOptions);

          command.Parameters.Add(parameter);
          dataTable.Columns.Add(new DataColumn(column.GetColumnName(), typeof(object)));
        }
      }

      return command;
    }

    protected internal virtual void Nb(DataTable table, object[] values) {
      table.Rows.Add(values);
    }

    /// <summary>
    /// Writes the buffered rows through the adapter. The rows are cleared even when the update
    /// fails, so a failed batch is not retried.
    /// </summary>
    protected internal virtual TCh Z(DbDataAdapter adapter, DbTransaction transaction, DataTable table) {
      TCh result = new TCh();

      try {
        result.Q = adapter.Update(table);
      }
      catch (Exception) {
        throw;
      }
      finally {
        table.Rows.Clear();
      }

      return result;
    }

    protected internal DbTransaction C() {
      return M.XQ().BeginTransaction();
    }

    /// <summary>
    /// Commits, disposes and clears the caller's reference; calling it with null only resets.
    /// </summary>
    protected internal void L(ref DbTransaction transaction) {
      if (transaction != null) {
        transaction.Commit();
        transaction.Dispose();
      }

      transaction = null;
    }

    /// <summary>
    /// Counterpart to L that rolls back instead of committing.
    /// </summary>
    protected internal void H(ref DbTransaction transaction) {
      if (transaction != null) {
        transaction.Rollback();
        transaction.Dispose();
      }

      transaction = null;
    }

    protected internal object C(object value, ColumnInfo column, TCB options) {
      int flags = 0;

      // Option bit 4 and the presence of a bulk copier each add a conversion flag.
      if (options.C(4)) {
        flags = Yd.aja;
      }

      if (m != null) {
        flags |= Yd.ajb;
      }

      return M.Ur(value, column.GetDataType(), flags);
    }

    /// <summary>
    /// Parameter indexes follow the order of values[], which must match the order in which N added
    /// the parameters.
    /// </summary>
    protected internal TCh k(DbCommand command, object[] values) {
      for (int idx = 0; idx < values.Length; idx++) {
        command.Parameters[idx].Value = values[idx];
      }

      TCh result = new TCh();

      result.Q = command.ExecuteNonQuery();

      return result;
    }

    protected internal dQB<string, object> n() {
      return this.ahp;
    }

    private bool HasKeyColumn(ColumnInfo[] columns) {
      if (columns != null) {
        for (int idx = 0; idx < columns.Length; idx++) {
          if (columns[idx].GetIsKey()) {
            return true;
          }
        }
      }

      return false;
    }
  }
}
