using System;
using System.Data;
using System.Data.Common;

using EvdeFen.Sql;

namespace ActiveDirectoryProvider.Settings {

      /// <summary>
      /// A source column paired with a target column, plus bit flags.
      /// </summary>
      internal sealed class ColumnPair {
            public ColumnPair(ColumnInfo source, ColumnInfo target, int flags) {
                  this.SourceColumn = source;
                  this.TargetColumn = target;
                  this.Flags = flags;
            }

            /// <summary>
            /// This tests whether any bit of flag is set. For a flag that uses the sign bit the
            /// result is greater than zero is false.
            /// </summary>
            public bool HasFlag(int flag) {
                  return (this.Flags & flag) > 0;
            }

            public ColumnInfo SourceColumn;
            public ColumnInfo TargetColumn;
            public int Flags;
      }


      /// <summary>
      /// The shared engine for bulk transfers. Subclasses supply the insert SQL, how rows are
      /// cached and how batches are flushed.
      /// </summary>
      internal abstract class BulkTransferBase {
            public abstract WriteResult Transfer(IResultSet src, SqlTable dst, ColumnInfo[] dstColumns, int[] colMappings, WriteOptions options);

            protected internal BulkTransferBase(SqlExecutionContext dataAccess, ILogger logger, int debugLogLevel) {
                  this.Host = dataAccess;
                  this.Logger = logger;
                  this.LogLevel = debugLogLevel;
                  this.BatchEnabled = true;
            }

            protected internal abstract String BuildInsertSql(SqlTable table, ColumnInfo[] columns, int[] colMappings, WriteOptions options);

            public void SetOptions(iw srcInfo) {
                  this.Options = srcInfo;
            }

            public void SetBatchEnabled(bool check) {
                  this.BatchEnabled = check;
            }

            /// <summary>
            /// Reads every row from rs, converts and checks each value, drops rows with duplicate
            /// keys, and writes rows either one by one or in cached batches. When options.f is set
            /// it also manages transactions. Any failure rolls back the open transaction and is
            /// thrown again with row context.
            /// </summary>
            protected internal WriteResult TransferRows(DbCommand cmd, DataTable cachedRows, IResultSet rs, ColumnInfo[] dstColumns, int[] colMappings, WriteOptions options) {
                  WriteResult returnValue = new WriteResult();

                  int maxRows = options.b;
                  int commitsAt = options.R;

                  // A nonzero commit interval smaller than the batch size is raised to the batch
                  // size so a transaction never ends partway through a cached batch. Example:
                  // batch 500, commit every 200 becomes commit every 500. Zero or negative values
                  // are left as they are.
                  if (commitsAt > 0 && commitsAt < maxRows) {
                        commitsAt = maxRows;
                  }

                  ColumnInfo[] srcColumns = rs.GetMetadata();
                  bool checkValues = options.A(2) && dstColumns != null && dstColumns.Length > 0 && this.Host.oF().Da();
                  DbTransaction tx = this.Host.Lc();
                  DbDataAdapter da = this.Host.wD();
                  da.InsertCommand = cmd;
                  this.Host.tM(da.InsertCommand, options.M);

                  if (this.BatchEnabled) {
                        da.UpdateBatchSize = maxRows;
                  }

                  int count = 0;

                  int pCount = 0;

                  for (int i = 0; i < colMappings.Length; ++i) {
                        if (colMappings[i] != -1) {
                              ++pCount;
                        }
                  }

                  // There is one parameter slot per mapped column, and the slots are filled in
                  // mapping order. That order must match the parameters added in
                  // CreateInsertCommand.
                  Object[] pValues = new Object[pCount];

                  bool[] truncateChecks = null;

                  this.SeenKeys = new KeyValueMap<String, Object>();

                  TextBuilder keyStrBuilder = null;

                  bool hasKeyColumns = HasKeyColumns(dstColumns);

                  // Duplicate keys are only tracked when the option is on, the build flag is not
                  // "TRUE", and the destination has key columns.
                  if (((options.h && !StringUtilities.UX(ProviderInfo.GetBuildInfo("RealDB"), "TRUE")) && hasKeyColumns)) {
                        keyStrBuilder = new TextBuilder();
                  }

                  // mappings is sized to the destination column count but indexed by mapping
                  // position, so colMappings must not be longer than dstColumns.
                  var mappings = new int[dstColumns.Length];

                  // Each mapping position is resolved to a source column index by matching
                  // destination column names.
                  for (int i = 0; i < colMappings.Length; ++i) {
                        mappings[i] = SqlTableHelper.T(rs.GetMetadata(), dstColumns[i].GetColumnName(), options.ego);
                  }

                  Hs[] converters = new Hs[colMappings.Length];

                  for (int i = 0; i < colMappings.Length; ++i) {
                        if (colMappings[i] != -1) {
                              converters[i] = ig.s(srcColumns[mappings[colMappings[i]]], dstColumns[colMappings[i]]);
                        }
                  }

                  bool[] isUnsignedColumn = new bool[srcColumns.Length];

                  for (int i = 0; i < srcColumns.Length; ++i) {
                        isUnsignedColumn[i] = StringUtilities.Uo(srcColumns[i].GetExtraInfo("isUnsigned"), false);
                  }

                  try {
                        // total stat
                        long unitTemp = 0;
                        long unitProc = 0;
                        long unitCommit = 0;

                        long totalTemp = 0;
                        long totalProc = 0;
                        long totalCommit = 0;

                        long tick1 = ArrayCopier.j(), tick2 = 0;

                        while (rs.Next()) {
                              tick2 = ArrayCopier.j();
                              unitTemp += (tick2 - tick1);
                              tick1 = tick2;

                              // increment count for rows that were fetched
                              count++;

                              // The interruption check runs on rows 1, 101, 201 and so on, so an
                              // abort is noticed up to 99 rows late.
                              if (options.Q != null && (count - 1) % 100 == 0 && !BulkProgress.k(options.Q)) {
                                    // job aborted by user
                                    throw new Exception("Operation interrupted.");
                              }

                              if (options.f) {
                                    // tx may already hold a host transaction that was open before
                                    // the loop. A new one is started only when none is active.
                                    if (tx == null) {
                                          // only first time
                                          tx = this.StartTransaction();
                                    }

                                    if (da.InsertCommand != null) {
                                          // Rebinding the command on every row lets it follow the
                                          // new transaction started after each interval commit.
                                          da.InsertCommand.Transaction = tx;
                                    }

                                    if (this.Logger != null && this.LogLevel >= SqlExecutionContext.air) {
                                          this.Logger.Log(SqlExecutionContext.air, "", MessageFormatter.d("Started transaction", new object[0]));
                                    }
                              }

                              TextBuilder strBuilder = null;

                              int pValueIndex = 0;
                              int keyValueIndex = 0;
                              bool hasKeyValue = false;

                              if (keyStrBuilder != null) {
                                    keyStrBuilder.V(0);
                              }

                              for (int i = 0; i < colMappings.Length; ++i) {
                                    if (colMappings[i] != -1) {
                                          ColumnInfo srcColumn = srcColumns[mappings[colMappings[i]]];
                                          Object value = null;

                                          // Columns flagged as unsigned are read with a mapped
                                          // data type, presumably so large unsigned values still
                                          // fit.
                                          if (isUnsignedColumn[mappings[colMappings[i]]]) {
                                                value = rs.GetValue(mappings[colMappings[i]], SqlTableHelper.W(srcColumn.GetDataType()));
                                          } else {
                                                value = rs.GetValue(mappings[colMappings[i]], srcColumn.GetDataType());
                                          }

                                          if (converters[i] != null) {
                                                value = converters[i].tw(value, options);
                                          } else {
                                                try {
                                                      value = ConvertValue(value, srcColumn, options);
                                                } catch (Exception) {
                                                      if (this.Logger != null && this.LogLevel >= SqlExecutionContext.aiq) {
                                                            this.Logger.Log(SqlExecutionContext.aiq, "[" + this.Host.La() + "|Q-Id]\t[SQL |Bulk  ] ", MessageFormatter.d("The value [{0}] for column [{1}] is not suitable for type: [{2}].",
                                                            new object[] { (value == null ? "<NULL>" : String.Concat(value)), srcColumn.GetColumnName(), srcColumn.GetDataTypeName() }),
                                                            "SQL ", "Bulk  ");
                                                      }

                                                      value = DBNull.Value;
                                                }
                                          }

                                          // data truncated error
                                          if (checkValues && value != null && value != DBNull.Value) {
                                                if (srcColumn.GetDataType() == 16
                                                      || srcColumn.GetDataType() == 23
                                                ) {
                                                      if (!srcColumn.GetIsKey()) {
                                                            ColumnInfo destColumn = dstColumns[colMappings[i]];

                                                            String strVal = value.ToString();

                                                            // The column size is divided by options.e before
                                                            // comparing it with the string length. Example: size
                                                            // 100 with options.e of 2 allows 50 characters. If
                                                            // truncation is enabled the value is cut to that
                                                            // length; otherwise it may throw.
                                                            if (destColumn.GetColumnSize() != -1 && strVal.Length > destColumn.GetColumnSize() / options.e) {
                                                                  // truncate
                                                                  bool truncated = false;

                                                                  if (options.k(2)) {
                                                                        value = SubstringUtil.P(strVal, 0, destColumn.GetColumnSize() / options.e);
                                                                        truncated = true;
                                                                  }

                                                                  if (this.Logger != null) {
                                                                        if (truncateChecks == null) {
                                                                              truncateChecks = new bool [dstColumns.Length];
                                                                        }

                                                                        // Each column's oversize warning is logged only once
                                                                        // per transfer, so long runs do not flood the log.
                                                                        if (truncateChecks[i] == false) {
                                                                              truncateChecks[i] = true;

                                                                              if (this.LogLevel >= SqlExecutionContext.w) {
                                                                                    this.Logger.Log(SqlExecutionContext.w, "[" + this.Host.La() + "|Q-Id]\t[SQL |Bulk  ] ", "Warning: The size of data for the column '" + destColumn.GetColumnName() + "' with size '" + strVal.Length + "' is too large and " + (truncated ? "is" : "may be") + " truncated to '" + destColumn.GetColumnSize() + "'.", "SQL ", "Bulk  ");
                                                                              }
                                                                        }
                                                                  }

                                                                  // An error is raised only when the value was not
                                                                  // truncated and strict mode is on. A value that was
                                                                  // truncated always passes.
                                                                  if (!truncated && options.T(1)) {
                                                                        throw new Exception("Warning: The size of string data for the column '" + destColumn.GetColumnName() + "' with size '" + strVal.Length + "' is too large.");
                                                                  }
                                                            }
                                                      }
                                                }
                                          }

                                          // check on longer binary value

                                          if (value != null && value != DBNull.Value && srcColumn.GetDataType() == 1 && !srcColumn.GetIsKey()) {
                                                if (value is byte[]) {
                                                      ColumnInfo destColumn = dstColumns[colMappings[i]];

                                                      byte[] bytes = (byte[])value;

                                                      // Binary values are measured in bytes against the
                                                      // full column size, with no division by options.e.
                                                      // They are never cut here, only reported or
                                                      // rejected.
                                                      if (bytes.Length > destColumn.GetColumnSize()) {
                                                            if (this.Logger != null) {
                                                                  if (truncateChecks == null) {
                                                                        truncateChecks = new bool[dstColumns.Length];
                                                                  }

                                                                  if (truncateChecks[i] == false) {
                                                                        truncateChecks[i] = true;

                                                                        if (this.LogLevel >= SqlExecutionContext.w) {
                                                                              this.Logger.Log(SqlExecutionContext.w, "[" + this.Host.La() + "|Q-Id]\t[SQL |Bulk  ] ", "Warning: The size of data for the column '" + destColumn.GetColumnName() + "' with size '" + bytes.Length + "' is too large and may be truncated to '" + destColumn.GetColumnSize() + "'.", "SQL ", "Bulk  ");
                                                                        }
                                                                  }
                                                            }

                                                            if (options.T(1)) {
                                                                  throw new Exception("Warning: The size of binary data for the column '" + destColumn.GetColumnName() + "' with size '" + bytes.Length + "' is too large.");
                                                            }
                                                      }
                                                }
                                          }

                                          if (srcColumn.GetIsKey() && keyStrBuilder != null) {
                                                if (value != null && value != DBNull.Value) {
                                                      hasKeyValue = true;

                                                      if (value is DateTime) {
                                                            keyStrBuilder.nh(((DateTime)value).Ticks).nh('\0');
                                                      } else {
                                                            keyStrBuilder.nh("" + value).nh('\0');
                                                      }
                                                } else {
                                                      keyStrBuilder.nh('\u0001').nh('\0');
                                                }

                                                ++keyValueIndex;
                                          }

                                          if (this.Logger != null && this.LogLevel >= SqlExecutionContext.air) {
                                                if (strBuilder == null) {
                                                      strBuilder = new TextBuilder();
                                                } else {
                                                      strBuilder.nh(", ");
                                                }

                                                strBuilder.nh(MessageFormatter.d("[Parameter Column:{0}, DataType:{1}, Value:{2}]",
                                                      new object[] { srcColumn.GetColumnAlias(), srcColumn.GetDataType(), (value == null ? "<NULL>" : value) }));
                                          }

                                          pValues[pValueIndex] = value;
                                          ++pValueIndex;
                                    }
                              }

                              // Key values are joined with a '\0' after each one, so keys (1,"23")
                              // and (12,"3") give different strings. A null key value adds a
                              // marker in its place, so keys (null,"a") and ("a",null) differ; rows
                              // whose key values are all null are not checked. The builder is reset
                              // for each row.
                              if (keyStrBuilder != null && hasKeyValue) {
                                    String keyStr = keyStrBuilder.ToString();
                                    keyStrBuilder.V(0);

                                    if (this.SeenKeys.ContainsKey(keyStr)) {
                                          // duplicate
                                          --count;

                                          // The dictionary entry is replaced with a copy of the
                                          // row values because pValues is reused for every row. It
                                          // is only replaced when the row has more values than key
                                          // values.
                                          if (pValues.Length > keyValueIndex) {
                                                this.SeenKeys.A(keyStr, pValues.Clone());
                                          }

                                          if (this.Logger != null && this.LogLevel >= SqlExecutionContext.w) {
                                                this.Logger.Log(SqlExecutionContext.w, "[" + this.Host.La() + "|Q-Id]\t[SQL |Bulk  ] ", "The current row with key = '" + keyStr + "' is a duplicate.", "SQL ", "Bulk  ");
                                          }

                                          continue; // skip this row
                                    } else {
                                          // A null value marks a key that has been seen only once.
                                          // GetSeenKeys exposes this map after the transfer.
                                          this.SeenKeys.A(keyStr, null);
                                    }
                              }

                              if (options.r) {
                                    this.AddRow(cachedRows, pValues);
                              } else {
                                    returnValue.X(this.ExecuteBatch(cmd, pValues));
                              }

                              if (options.Q != null) {
                                    BulkProgress.T(options.Q, 1L);
                              }

                              if (this.Logger != null && this.LogLevel >= SqlExecutionContext.air) {
                                    this.Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[SQL |Bulk  ] ", MessageFormatter.d("Prepared Parameters: {0}.",
                                    new object[] { strBuilder.ToString() }),
                                    "SQL ", "Bulk  ");
                              }

                              // commit
                              {
                                    if (options.r) {
                                          if (maxRows > 0) {
                                                // Cached rows are flushed every maxRows counted
                                                // rows. A maxRows of zero or less never flushes
                                                // here, so every row waits for the flush after the
                                                // loop.
                                                if (count % maxRows == 0) {
                                                      long tick3 = ArrayCopier.j();
                                                      returnValue.X(this.CommitBatch(da, tx, cachedRows));
                                                      tick2 = ArrayCopier.j();

                                                      unitCommit = tick2 - tick3;
                                                      tick1 = tick2;

                                                      if (this.Logger != null) {
                                                            this.Logger.Log(2, "[" + this.Host.La() + "|Q-Id]\t[SQL |Bulk  ] ", (count) + " rows are committed. Elapsed time: " + (unitTemp + unitProc + unitCommit) + "ms, Next time: " + unitTemp + "ms, Process time: " + unitProc + "ms, Commit time: " + unitCommit + "ms", "SQL ", "Bulk  ");
                                                      }

                                                      totalTemp += unitTemp;
                                                      totalProc += unitProc;
                                                      totalCommit += unitCommit;

                                                      unitTemp = 0;
                                                      unitProc = 0;
                                                }
                                          }
                                    }

                                    if (options.f && commitsAt > 0) {
                                          // Committing ends the transaction. The next row starts a
                                          // new one because tx comes back from the host, and the
                                          // transaction branch starts one when tx is null.
                                          if (count % commitsAt == 0) {
                                                this.CommitTransaction(ref tx);

                                                if (this.Logger != null && this.LogLevel >= SqlExecutionContext.air) {
                                                      this.Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[SQL |Bulk  ] ", MessageFormatter.d("Ended transaction", new object[0]), "SQL ", "Bulk  ");
                                                }
                                          }
                                    }
                              }

                              tick2 = ArrayCopier.j();
                              unitProc += (tick2 - tick1);
                              tick1 = tick2;
                        } // loop

                        // This sends whatever is left in the cache after the last full batch. It
                        // runs even when the cache is empty, for example when the row count is an
                        // exact multiple of maxRows or there were no rows.
                        if (options.r) {
                              // flush memory

                              long tick3 = ArrayCopier.j();
                              returnValue.X(this.CommitBatch(da, tx, cachedRows));
                              tick2 = ArrayCopier.j();

                              unitCommit = tick2 - tick3;

                              if (this.Logger != null) {
                                    this.Logger.Log(2, "[" + this.Host.La() + "|Q-Id]\t[SQL |Bulk  ] ", (count) + " rows are committed. Elapsed time: " + (unitTemp + unitProc + unitCommit) + "ms, Next time: " + unitTemp + "ms, Process time: " + unitProc + "ms, Commit time: " + unitCommit + "ms", "SQL ", "Bulk  ");
                              }

                              totalTemp += unitTemp;
                              totalProc += unitProc;
                              totalCommit += unitCommit;
                        }

                        // The last transaction is committed after the final flush so that the rows
                        // flushed there are included in it.
                        if (options.f) {
                              this.CommitTransaction(ref tx);
                        }

                        if (this.Logger != null) {
                              this.Logger.Log(2, "[" + this.Host.La() + "|Q-Id]\t[SQL |Bulk  ] ", "The transfer is finished. Elapsed time: " + (totalTemp + totalProc + totalCommit) + "ms, Next time: " + totalTemp + "ms, Process time: " + totalProc + "ms, Commit time: " + totalCommit + "ms", "SQL ", "Bulk  ");
                        }
                  } catch (Exception ex) {
                        TextBuilder strBuilder = new TextBuilder();

                        if (!StringUtilities.og(this.Host.N())) {
                              strBuilder.nh(this.Host.N()).nh(Environment.NewLine);
                        } else {
                              strBuilder.nh("Failed to cache row [").nh(count).nh("] ").nh(StringUtilities.eL(ex)).nh(Environment.NewLine);
                        }

                        strBuilder.nh("StackTrace:\r\n").nh(StringUtilities.eX(ex));

                        // The exception is created before any rollback is attempted. A rollback
                        // failure is added only to the logged text, not to the exception that is
                        // thrown.
                        returnValue.J = new Exception(strBuilder.ToString(), ex);

                        if (options.f) {
                              try {
                                    this.RollbackTransaction(ref tx);
                              } catch (Exception ex2) {
                                    strBuilder.nh("Failed to rollback transaction ").nh(StringUtilities.eL(ex2)).nh(Environment.NewLine);
                              }
                        }

                        if (this.Logger != null) {
                              this.Logger.Log(0, "[" + this.Host.La() + "|Q-Id]\t[SQL |Bulk  ] ", strBuilder.ToString(), "SQL ", "Bulk  ");
                        }

                        throw returnValue.J;
                  } finally {
                        // cachedRows is disposed here on success and on failure alike, so a caller
                        // must not reuse the table it passed in.
                        cachedRows.Dispose();

                        this.Host.X(da);
                  }

                  return returnValue;
            }

            protected internal virtual DbCommand CreateInsertCommand(SqlTable dst, ColumnInfo[] dstColumns, int[] colMappings, out DataTable cachedRows, WriteOptions options) {
                  String sql = this.BuildInsertSql(dst, dstColumns, colMappings, options);

                  if (this.Logger != null) {
                        this.Logger.Log(4, "[" + this.Host.La() + "|Q-Id]\t[EXEC|Orignl] ", "Preparing statement: [" + sql + "].", "EXEC", "Orignl");
                  }

                  RebuildOptions options1 = this.Host.wE();

                  DbCommand cmd = this.Host.oN().CreateCommand();
                  cmd.CommandText = sql;
                  cmd.UpdatedRowSource = UpdateRowSource.None;

                  cachedRows = new DataTable();

                  bool usePrepare = this.Host.wJ().F;

                  for (int i = 0; i < dstColumns.Length; ++i) {
                        if (colMappings[i] != -1) {
                              ColumnInfo param = dstColumns[colMappings[i]];
                              DbParameter p = cmd.CreateParameter();
                              p.SourceColumn = param.GetColumnName();

                              p.DbType = (DbType)param.GetDataType();

                              // Parameter names use i+1 from the mapping position, not a running
                              // count, so the numbers have gaps where a column is unmapped. This
                              // matches the names in BuildInsertSql.
                              p.ParameterName = usePrepare ? "p" + (i + 1) : new SqlValueExpression("@p" + (i + 1)).GetValueAsNamedParameter(options1);

                              cmd.Parameters.Add(p);
                              cachedRows.Columns.Add(new DataColumn(param.GetColumnName(), typeof(Object)));
                        }
                  }

                  if (this.Host.wJ().F) {
                        cmd.Prepare();
                  }

                  return cmd;
            }

            protected internal virtual void AddRow(DataTable cachedRows, Object[] pValues) {
                  cachedRows.Rows.Add(pValues);
            }

            protected internal virtual WriteResult CommitBatch(DbDataAdapter da, DbTransaction tx, DataTable cachedRows) {
                  WriteResult returnValue = new WriteResult();

                  try {
                        // The adapter sends all cached rows using the batch size set in
                        // TransferRows. The cache is cleared even if sending fails.
                        returnValue.P = da.Update(cachedRows);
                  } catch (Exception) {
                        throw;
                  } finally {
                        cachedRows.Rows.Clear();
                  }

                  return returnValue;
            }

            protected internal DbTransaction StartTransaction() {
                  this.Host.BeginTransaction();
                  return this.Host.Lc();
            }

            /// <summary>
            /// tx is refreshed from the host after committing, so the caller's reference never
            /// points to a finished transaction.
            /// </summary>
            protected internal void CommitTransaction(ref DbTransaction tx) {
                  this.Host.CommitTransaction();
                  tx = this.Host.Lc();
            }

            protected internal void RollbackTransaction(ref DbTransaction tx) {
                  this.Host.RollbackTransaction();
                  tx = this.Host.Lc();
            }

            protected internal Object ConvertValue(Object value, ColumnInfo destInfo, WriteOptions options) {
                  int flags = 0;

                  if (options.k(4)) {
                        flags = SqlExecutionContext.Q;
                  }

                  // When a bulk copier is active, conversion is given an extra flag.
                  if (this.BulkCopier != null) {
                        flags |= SqlExecutionContext.aip;
                  }

                  return this.Host.cQ(value, destInfo.GetDataType(), flags);
            }

            /// <summary>
            /// Writes a single row directly. Parameters are assigned by position, so pValues must
            /// be in the command's parameter order.
            /// </summary>
            protected internal WriteResult ExecuteBatch(DbCommand cmd, Object[] pValues) {
                  for (int i = 0; i < pValues.Length; ++i) {
                        cmd.Parameters[i].Value = pValues[i];
                  }

                  WriteResult returnValue = new WriteResult();
                  returnValue.P = cmd.ExecuteNonQuery();

                  return returnValue;
            }

            protected internal KeyValueMap<String, Object> GetSeenKeys() {
                  return this.SeenKeys;
            }

            private bool HasKeyColumns(ColumnInfo[] columns) {
                  if (columns != null) {
                        for (int i = 0; i < columns.Length; i++) {
                              if (columns[i].GetIsKey()) {
                                    return true;
                              }
                        }
                  }

                  return false;
            }

            // method fields

            protected internal SqlExecutionContext Host;

            protected internal ILogger Logger;

            protected internal int LogLevel;

            protected internal iw Options;

            protected internal KeyValueMap<String, Object> SeenKeys;

            // options

            protected bool BatchEnabled;

            protected internal Ht BulkCopier;
      }



      /// <summary>
      /// Loads the rows into a staging table, then merges that table into the destination. The
      /// staging table is dropped whether the transfer succeeds or fails.
      /// </summary>
      internal class TempTableTransfer : BulkTransferBase {

            internal static char[] NameDelimiters;

            public TempTableTransfer(SqlExecutionContext dataAccess, ILogger logger, int debugLogLevel) : base(dataAccess, logger, debugLogLevel) {
            }

            public override WriteResult Transfer(IResultSet src, SqlTable dst, ColumnInfo[] dstColumns, int[] colMappings, WriteOptions options) {
                  WriteResult returnValue = null;
                  DbCommand cmdInfo = null;

                  SqlTable tmpTable = null;

                  try {
                        if (this.Logger != null) {
                              this.Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] ", "Begin to transfer rows into the table {0}.", 
                              new string[] { dst.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
                        }

                        // The transfer holds a lock on the connection so that no other transfer
                        // can use it while the staging table exists.
                        lock (this.Host.oN()) {
                              String suffix = options.egt;

                              if (StringUtilities.og(suffix)) {
                                    suffix = "evdefen_d_temp";
                              }

                              // The staging table name includes the schema when there is one, so
                              // tables with the same name in different schemas get different
                              // staging tables. Example: schema s, table t, suffix x gives s_t_x.
                              if (StringUtilities.og(dst.GetSchema())) {
                                    tmpTable = new SqlTable(dst.GetCatalog(), dst.GetSchema(), dst.GetName() + "_" + suffix);
                              } else {
                                    tmpTable = new SqlTable(dst.GetCatalog(), dst.GetSchema(), dst.GetSchema() + "_" + dst.GetName() + "_" + suffix);
                              }

                              tmpTable = this.Host.tB(tmpTable, true);

                              if (options.d) {
                                    // create the temporary table by source

                                    try {
                                          SqlTableHelper.Y(this.Host, true, options.f, this.Logger);

                                          tmpTable = this.RecreateTable(tmpTable, src.GetMetadata(), options);

                                          SqlTableHelper.K(this.Host, true, options.f, this.Logger);
                                    } catch (Exception) {
                                          SqlTableHelper.A(this.Host, true, options.f, this.Logger);
                                          throw;
                                    }

                                    if (this.Logger != null) {
                                          this.Logger.Log(SqlExecutionContext.w, "[" + this.Host.La() + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] ", "The temporary table {0} was created by source metadata. ", 
                                          new string[] { tmpTable.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
                                    }

                                    DataTable cachedRows;

                                    // A staging table built from the source metadata has the same
                                    // columns as the source, so the mapping is one to one.
                                    cmdInfo = this.CreateInsertCommand(tmpTable, src.GetMetadata(), this.IdentityMappings(src.GetMetadata()), out cachedRows, options);

                                    WriteOptions newOptions = options.A();

                                    // A negative commit interval becomes 500 batches' worth of
                                    // rows. Example: batch 100 gives a commit every 50,000 rows.
                                    if (newOptions.R < 0) {
                                          newOptions.R = newOptions.b * 500;
                                    }

                                    this.BulkCopier = this.Host.Qr(options);

                                    if (this.BulkCopier != null) {
                                          this.BulkCopier.Qf(tmpTable);
                                          this.BulkCopier.Qu(src.GetMetadata());

                                          if (this.Logger != null) {
                                                this.Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] ", "Use the BulkCopy mode to insert data to temporary table {0}", 
                                                new string[] { this.BulkCopier.wS(), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
                                          }
                                    }

                                    try {
                                          SqlTableHelper.Y(this.Host, false, options.f, this.Logger);

                                          try {
                                                this.Host.Qt(tmpTable);
                                                returnValue = this.TransferRows(cmdInfo, cachedRows, src, src.GetMetadata(), this.IdentityMappings(src.GetMetadata()), newOptions);
                                          } finally {
                                                this.Host.Qc(tmpTable);
                                          }

                                          SqlTableHelper.K(this.Host, false, options.f, this.Logger);
                                    } catch (Exception) {
                                          SqlTableHelper.A(this.Host, true, options.f, this.Logger);
                                          throw;
                                    }
                              } else {
                                    // create the temporary table by destination

                                    try {
                                          SqlTableHelper.Y(this.Host, true, options.f, this.Logger);
                                          tmpTable = this.Host.v(dst, tmpTable, true, options);
                                          SqlTableHelper.K(this.Host, true, options.f, this.Logger);
                                    } catch (Exception) {
                                          SqlTableHelper.A(this.Host, true, options.f, this.Logger);
                                          throw;
                                    }

                                    if (this.Logger != null) {
                                          this.Logger.Log(SqlExecutionContext.w, "[" + this.Host.La() + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] ", "The temporary table {0} was created by destination metadata. ", 
                                          new string[] { tmpTable.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
                                    }

                                    DataTable cachedRows;

                                    cmdInfo = this.CreateInsertCommand(tmpTable, dstColumns, colMappings, out cachedRows, options);

                                    WriteOptions newOptions = options.A();

                                    if (newOptions.R < 0) {
                                          newOptions.R = newOptions.b * 500;
                                    }

                                    this.BulkCopier = this.Host.Qr(options);

                                    if (this.BulkCopier != null) {
                                          this.BulkCopier.Qf(tmpTable);
                                          this.BulkCopier.Qu(SqlTableHelper.e(dstColumns, colMappings));

                                          if (this.Logger != null) {
                                                this.Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] ", "Use the BulkCopy mode to insert data to temporary table {0}", 
                                                new string[] { this.BulkCopier.wS(), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
                                          }
                                    }

                                    try {
                                          SqlTableHelper.Y(this.Host, false, options.f, this.Logger);

                                          try {
                                                this.Host.Qt(tmpTable);
                                                returnValue = this.TransferRows(cmdInfo, cachedRows, src, dstColumns, colMappings, newOptions);
                                          } finally {
                                                this.Host.Qc(tmpTable);
                                          }

                                          SqlTableHelper.K(this.Host, false, options.f, this.Logger);
                                    } catch (Exception) {
                                          SqlTableHelper.A(this.Host, true, options.f, this.Logger);
                                          throw;
                                    }
                              }

                              if (this.Logger != null) {
                                    this.Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[{2}|{3}] [Temporary Table Mode] ", "{0} row(s) is inserted into the temporary table {1}", 
                                    new string[] { (returnValue == null ? "0" : "" + returnValue.P),
                                    tmpTable.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
                              }

                              try {
                                    SqlTableHelper.Y(this.Host, false, options.f, this.Logger);
                                    this.MergeTable(tmpTable, dst, options);
                                    SqlTableHelper.K(this.Host, false, options.f, this.Logger);
                              } catch (Exception) {
                                    SqlTableHelper.A(this.Host, false, options.f, this.Logger);
                                    throw;
                              }

                              if (this.Logger != null) {
                                    this.Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[{2}|{3}] [Temporary Table Mode] ", "Merge rows from table {0} to {1}", 
                                    new string[] { tmpTable.GetFullName('[', ']'), dst.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
                              }
                        }

                        if (this.Logger != null) {
                              this.Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[{2}|{3}] [Temporary Table Mode] ", "{0} row(s) is inserted/updated into the table {1}.", 
                              new string[] { (returnValue == null ? "0" : "" + returnValue.P),
                              dst.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
                        }
                  } catch (Exception ex) {
                        if (this.Logger != null) {
                              this.Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[SQL |Bulk  ] [Temporary Table Mode] ", "Unable to transfer rows. " + StringUtilities.eL(ex), 
                              "SQL ", "Bulk  ");
                        }

                        throw;
                  } finally {
                        // The drop runs in a nested try so that a failure to drop is only logged
                        // and never hides the original exception.
                        if (tmpTable != null) {
                              // always drop
                              try {
                                    try {
                                          SqlTableHelper.Y(this.Host, true, options.f, this.Logger);
                                          SqlTableHelper.d(this.Host, tmpTable);
                                          SqlTableHelper.K(this.Host, true, options.f, this.Logger);
                                    } catch (Exception) {
                                          SqlTableHelper.A(this.Host, true, options.f, this.Logger);
                                          throw;
                                    }

                                    if (this.Logger != null) {
                                          this.Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] ", "The temporary table {0} is deleted.", 
                                          new string[] { tmpTable.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
                                    }
                              } catch (Exception ex2) {
                                    if (this.Logger != null) {
                                          this.Logger.Log(SqlExecutionContext.w, "[" + this.Host.La() + "|Q-Id]\t[{2}|{3}] [Temporary Table Mode] ", "Unable to delete the temporary table: {0}. Error: {1}", 
                                          new string[] { tmpTable.GetFullName('[', ']'), StringUtilities.eL(ex2),
                                          "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
                                    }
                              }
                        }

                        if (cmdInfo != null) {
                              cmdInfo.Dispose();
                        }
                  }

                  if (returnValue == null) {
                        returnValue = new WriteResult();
                  }

                  return returnValue;
            }

            protected internal override String BuildInsertSql(SqlTable table, ColumnInfo[] columns, int[] colMappings, WriteOptions options) {
                  SqlCollection<SqlColumn> nameValues = new SqlCollection<SqlColumn>();

                  for (int i = 0; i < columns.Length; ++i) {
                        if (colMappings[i] != -1) {
                              nameValues.Add(new SqlGeneralColumn(columns[colMappings[i]].GetColumnName(), new SqlValueExpression("@p" + (i + 1))));
                        }
                  }

                  var stmt = new SqlInsertStatement((Dialect)null);
                  stmt.SetTable(table);
                  stmt.SetColumns(nameValues);

                  return this.Host.hZ(stmt);
            }

            /// <summary>
            /// When a bulk copier is active, the cached rows are sent through it. The count
            /// reported is the cache size, not a count from the server. The cache is cleared either
            /// way.
            /// </summary>
            protected internal override WriteResult CommitBatch(DbDataAdapter da, DbTransaction tx, DataTable cachedRows) {
                  if (this.BulkCopier == null) {
                        return base.CommitBatch(da, tx, cachedRows);
                  }

                  try {
                        WriteResult returnValue = new WriteResult();
                        this.BulkCopier.Qv(tx);
                        this.BulkCopier.QJ(cachedRows);

                        returnValue.P = cachedRows.Rows.Count;

                        return returnValue;
                  } finally {
                        cachedRows.Rows.Clear();
                  }
            }

            protected internal override void AddRow(DataTable cachedRows, Object[] pValues) {
                  cachedRows.Rows.Add(pValues);
            }

            protected internal virtual void MergeTable(SqlTable src, SqlTable dst, WriteOptions options) {
                  if (options.j) {
                        this.Host.cp(src, dst, options);
                  } else {
                        this.Host.ch(src, dst, options);
                  }
            }

            /// <summary>
            /// Any existing staging table is dropped first. A failed drop is only logged, so the
            /// create step may then fail if the table still exists.
            /// </summary>
            private SqlTable RecreateTable(SqlTable table, ColumnInfo[] columns, WriteOptions options) {
                  // drop

                  try {
                        if (SqlTableHelper.A(this.Host, table)) {
                              SqlTableHelper.d(this.Host, table);
                        }

                        if (this.Logger != null) {
                              this.Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] ", "The temporary table {0} was dropped.", 
                              new string[] { table.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
                        }
                  } catch (Exception) {
                        if (this.Logger != null) {
                              this.Logger.Log(SqlExecutionContext.w, "[" + this.Host.La() + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] ", "Unable to drop the temporary table {0}.", 
                              new string[] { table.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
                        }
                  }

                  // create

                  SqlTableHelper.U(this.Host, table, columns, this.Host.Qp(false), null, options);

                  if (this.Logger != null) {
                        this.Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[{1}|{2}] [Temporary Table Mode] ", "The temporary table {0} was created.", 
                        new string[] { table.GetFullName('[', ']'), "SQL ", "Bulk  " }, "SQL ", "Bulk  ");
                  }

                  return table;
            }

            /// <summary>
            /// Builds the mapping 0, 1, 2 and so on, so that each column maps to itself.
            /// </summary>
            private int[] IdentityMappings(ColumnInfo[] columns) {
                  int[] colMappings = new int[columns.Length];

                  for (int i = 0; i < columns.Length; i++) {
                        colMappings[i] = i;
                  }

                  return colMappings;
            }
      }



      /// <summary>
      /// Change-tracking variant. Staged rows are applied with either a single operation or two
      /// separate ones, depending on options.egy.
      /// </summary>
      internal sealed class CdcTransfer : TempTableTransfer {
            public CdcTransfer(SqlExecutionContext dataAccess, ILogger logger, int debugLogLevel) : base(dataAccess, logger, debugLogLevel) {
            }

            protected internal override void MergeTable(SqlTable src, SqlTable dst, WriteOptions options) {
                  if (options.o) {
                        ColumnInfo[] metadata = this.Host.GetColumns(src.GetCatalog(), src.GetSchema(), src.GetName(), null);

                        String keyColumnName = null;

                        foreach (ColumnInfo column in metadata) {
                              // Any column, key or not, is accepted when the host flag is set. The
                              // name check uses the same comparison as elsewhere.
                              if (column.GetIsKey() || this.Host.aiz.r) {
                                    if (StringUtilities.UX(column.GetColumnName(), options.g)) {
                                          keyColumnName = column.GetColumnName();
                                          break;
                                    }
                              }
                        }

                        // Changes cannot be applied without the key column, so the transfer stops
                        // here, before anything is written to the destination.
                        if (keyColumnName == null) {
                              throw new ConnectorException("[CDC Destination]", "Cannot find the column: " + options.g);
                        }

                        if (options.egy) {
                              this.Host.T(src, metadata, keyColumnName, dst, options);
                        } else {
                              this.Host.R(src, metadata, keyColumnName, dst, options);
                              this.Host.M(src, metadata, keyColumnName, dst, options);
                        }

                        return;
                  }

                  // conventional database

                  if (options.egy) {
                        this.Host.ch(src, dst, options);
                  } else {
                        this.Host.j(src, dst, options);
                        this.Host.e(src, dst, options);
                  }
            }
      }



      /// <summary>
      /// Writes rows straight into the destination through a command supplied by the host, with no
      /// staging table.
      /// </summary>
      internal sealed class UpsertTransfer : BulkTransferBase {
            public UpsertTransfer(SqlExecutionContext dataAccess, ILogger logger, int debugLogLevel) : base(dataAccess, logger, debugLogLevel) {
            }

            public override WriteResult Transfer(IResultSet src, SqlTable dst, ColumnInfo[] dstColumns, int[] colMappings, WriteOptions options) {
                  WriteResult returnValue;
                  DbCommand cmdInfo = null;

                  try {
                        lock (this.Host.oN()) {
                              DataTable cachedRows;

                              cmdInfo = this.CreateInsertCommand(dst, dstColumns, colMappings, out cachedRows, options);

                              WriteOptions newOptions = options.A();

                              // A negative commit interval becomes zero. That turns off interval
                              // commits, so only the final commit runs.
                              if (newOptions.R < 0) {
                                    newOptions.R = 0;
                              }

                              try {
                                    SqlTableHelper.Y(this.Host, false, options.f, this.Logger);

                                    try {
                                          this.Host.Qt(dst);
                                          returnValue = this.TransferRows(cmdInfo, cachedRows, src, dstColumns, colMappings, newOptions);
                                    } finally {
                                          this.Host.Qc(dst);
                                    }

                                    SqlTableHelper.K(this.Host, false, options.f, this.Logger);
                              } catch (Exception) {
                                    SqlTableHelper.A(this.Host, true, options.f, this.Logger);
                                    throw;
                              }
                        }
                  } finally {
                        if (cmdInfo != null) {
                              cmdInfo.Dispose();
                        }
                  }

                  if (returnValue == null) {
                        returnValue = new WriteResult();
                  }

                  return returnValue;
            }

            /// <summary>
            /// The upsert command comes from the host instead, so no insert SQL is built here.
            /// </summary>
            protected internal override String BuildInsertSql(SqlTable table, ColumnInfo[] columns, int[] colMappings, WriteOptions options) {
                  return null;
            }

            protected internal override DbCommand CreateInsertCommand(SqlTable dst, ColumnInfo[] dstColumns, int[] colMappings, out DataTable cachedRows, WriteOptions options) {
                  if (this.Logger != null) {
                        this.Logger.Log(4, "[" + this.Host.La() + "|Q-Id]\t[SQL |Transc] ", "Preparing upsert statement.", "SQL ", "Transc");
                  }

                  return this.Host.J(dst, dstColumns, colMappings, out cachedRows);
            }

            protected internal override void AddRow(DataTable cachedRows, Object[] pValues) {
                  this.Host.tG(cachedRows, pValues);
            }
      }
}
