/*
 * Writes transferred rows into an existing table as UPDATE statements, one per source row,
 * matching rows on the table's key columns. Transfer builds the statement text with
 * BuildUpdateStatement, parses it once and builds two index maps. One map links each statement
 * parameter to its column-map entry; the other links each selected target column to the source
 * column of the same name. Under a lock on the host object it then walks the source result set,
 * refills one shared parameter collection, executes the statement and adds up the rows affected.
 * The whole row loop is bracketed by SqlTableHelper.Y before it, then K on success or A on any
 * failure, followed by a rethrow.
 */
using EvdeFen.Sql;
using System;

namespace ActiveDirectoryProvider.Settings {
  /// <summary>
  /// Updates existing rows by their key columns with the transferred values.
  /// </summary>

  internal sealed class DuplicateUpdateWriter : BulkTransferBase {

    public DuplicateUpdateWriter(SqlExecutionContext context, EvdeFen.Sql.ILogger logger, int setting) : base(context, logger, setting) {
    }

    public override WriteResult Transfer(EvdeFen.Sql.IResultSet source, EvdeFen.Sql.SqlTable table, EvdeFen.Sql.ColumnInfo[] columns, int[] columnMap, WriteOptions options) {

      WriteResult bsm = new WriteResult();
      
      // Everything from parsing to the final log runs inside this lock on the object from
      // Host.oN(), so the per-row executes of this call do not interleave with other code locked
      // on the same object.
      lock (Host.oN()) {
        EvdeFen.Sql.SqlParser sqlParser = EvdeFen.Sql.SqlParser.Parse(BuildUpdateStatement(table, columns, columnMap));

        EvdeFen.Sql.QueryParameterCollection parameters = new EvdeFen.Sql.QueryParameterCollection();
        EvdeFen.Sql.RebuildOptions rebuildOptions = this.Host.wE();
        // flag decides the name each parameter gets in the collection: the raw parameter name when
        // true, otherwise the name GetValueAsNamedParameter builds from the host's rebuild
        // options.
        bool flag = this.Host.wJ().F;

        EvdeFen.Sql.ColumnInfo[] columnInfo = source.GetMetadata();
        ItemList<string> paramNames = new ItemList<string>();
        // Parameter order comes from the parsed statement, not from columnMap, so paramNames keeps
        // the raw names in that same order for the matching that follows.
        foreach (EvdeFen.Sql.SqlValueExpression finalWhereFilter in sqlParser.GetStatement().GetParameterList())
        {
          paramNames.Add(finalWhereFilter.GetParameterName());
          parameters.Add(new EvdeFen.Sql.QueryParameter(flag ? finalWhereFilter.GetParameterName() : finalWhereFilter.GetValueAsNamedParameter(rebuildOptions), null));
        }

        // BuildUpdateStatement named each parameter "@p" plus a columnMap entry, so each parameter
        // is matched against the "p"+entry text through StringUtilities.j. Example: parameter @p2
        // with columnMap {0, 2} gives mapper entry 1. A parameter that matches nothing keeps -1.
        int[] mapper = new int[parameters.Size()];
        for (int j = 0; j < parameters.Size(); j++) {
          string str = paramNames.oJ(j);
          mapper[j] = -1;

          for (int k = 0; k < columnMap.Length; k++) {
            if (StringUtilities.j(str, 1, "p" + columnMap[k], 0)) {
              mapper[j] = k;
              break;
            }
          }
        }

        // colMapper[i] is the source result-set index of the column named like selected target
        // column i, found by SqlTableHelper.T with options.ego; a -1 result is treated below as
        // "no source column".
        int[] colMapper = new int[columns.Length];
        for (int i = 0; i < columnMap.Length; i++) {
          colMapper[i] = SqlTableHelper.T(source.GetMetadata(), columns[i].GetColumnName(), options.ego);
        }
        
        // The query object is built once and reused for every row; only the parameter values
        // change between executes.
        EvdeFen.Sql.SQLQuery query = new EvdeFen.Sql.SQLQuery(sqlParser, 1);

        try {
          // SqlTableHelper.Y runs before the first row, K only after every row succeeded, and A in
          // the catch before the exception is rethrown.
          SqlTableHelper.Y(this.Host, true, options.f, Logger);

          this.Host.Qt(table);
          while (source.Next()) {
            IDataStatement statement = null;
            IResultSet resultSet = null;

            try {
              TextBuilder parameterText = null;
              // The shared parameters are overwritten in place for each row. Trace: mapper[k]=1
              // and columnMap[1]=2 give colMapper[2], the source index whose value is used. With
              // no source column the value is null, and the data type still comes from target
              // column 2.
              for (int k = 0; k < mapper.Length; k++) {
                EvdeFen.Sql.QueryParameter queryParameter = parameters.Get(k);
                int sourceIndex = colMapper[columnMap[mapper[k]]];
                object obj = null;
                EvdeFen.Sql.ColumnInfo sourceColumn = null;
                if (sourceIndex != -1) {
                  sourceColumn = columnInfo[sourceIndex];
                  obj = source.GetValue(sourceIndex);
                }
                queryParameter.SetValue(obj);
                queryParameter.SetDataType(columns[columnMap[mapper[k]]].GetDataType());

                // Log text is only built when a logger exists, with entries joined by ", "; a
                // parameter without a source column is shown as "<UNKNOWN>" and "<NULL>".
                if (Logger != null) {
                  if (parameterText == null) {
                    parameterText = new TextBuilder();
                  } else {
                    parameterText.nh(", ");
                  }
                  if (sourceColumn == null) {
                    parameterText.nh(MessageFormatter.d("[Parameter Column:{0}, DataType:{1}, Value:{2}]", new object[] {
                      queryParameter.GetName(),
                      "<UNKNOWN>",
                      "<NULL>"
                    }));
                  } else {
                    parameterText.nh(MessageFormatter.d("[Parameter Column:{0}, DataType:{1}, Value:{2}]", new object[] {
                      sourceColumn.GetColumnName(),
                      sourceColumn.GetDataType(),
                      obj ?? "<NULL>"
                    }));
                  }
                }
              }

              if (Logger != null) {
                Logger.Log(SqlExecutionContext.air, "[" + this.Host.La() + "|Q-Id]\t[SQL |Transc] ", MessageFormatter.d("Prepared Parameters: {0}.", new object[] {
                 parameterText.ToString()
                }), "SQL ", "Transc");
              }

              // A new statement and result set are opened per row and closed in finally, result
              // set first, whether the execute succeeded or not.
              statement = Host.CreateStatement(query);
              resultSet = Host.ExecuteQuery(statement, parameters, 0);

              // The total adds whatever count each execute reports, so a source row that matches
              // no existing row adds 0.
              bsm.P += resultSet.GetRowsAffected();
            } catch (Exception ex) {
              if (Logger != null) {
                Logger.Log(2, "", "[" + this.Host.La() + "|Q-Id]\t[{1}|{2}] Updating duplicate row is failed. Error:{0}", new string[]{StringUtilities.eL(ex), "SQL ", "Transc"}, "SQL ", "Transc");
              }
              throw;
            } finally {
              if (resultSet != null) {
                resultSet.Close();
              }
              if (statement != null) {
                statement.Close();
              }
            }
          }

          SqlTableHelper.K(this.Host, true, options.f, Logger);
        } catch (Exception) {
          SqlTableHelper.A(this.Host, true, options.f, Logger);
          throw;
        }

        if (Logger != null) {
          Logger.Log(5, "", "[" + this.Host.La() + "|Q-Id]\t[{1}|{2}] Updating duplicate row is successful. Effected Row: {0}", new string[]{bsm.P + "", "SQL ", "Transc"}, "SQL ", "Transc");
        }
      }

      return bsm;
    }

    /// <summary>
    /// This writer sends only the UPDATE text from BuildUpdateStatement, so the insert-SQL override
    /// returns null.
    /// </summary>
    protected internal override string BuildInsertSql(EvdeFen.Sql.SqlTable table, EvdeFen.Sql.ColumnInfo[] columns, int[] columnMap, WriteOptions options) {
      return null;
    }

    /// <summary>
    /// Builds an UPDATE statement that sets the non-key columns and matches the key columns.
    /// </summary>
    /// <param name="table">Table to update</param>
    /// <param name="columns">Columns of the table</param>
    /// <param name="columnMap">Index of the selected columns</param>
    /// <returns>Query as a string</returns>

    protected internal string BuildUpdateStatement(EvdeFen.Sql.SqlTable table, EvdeFen.Sql.ColumnInfo[] columns, int[] columnMap) {

      // Selected key columns go into the WHERE clause and all other selected columns into SET,
      // each bound to "@p" plus its column index; entries of -1 are skipped. Example: columnMap
      // {0, 2} with column 0 as key gives SET col2 = @p2 WHERE col0 = @p0.
      EvdeFen.Sql.SqlUpdateStatement updateStatement = new EvdeFen.Sql.SqlUpdateStatement(null);

      EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> sqlCol = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
      EvdeFen.Sql.SqlConditionNode criteria = null;
      for (int n = 0; n < columnMap.Length; n++) {
        if (columnMap[n] != -1) {
          EvdeFen.Sql.ColumnInfo col = columns[columnMap[n]];
          if (col.GetIsKey()) {
            EvdeFen.Sql.SqlCriteria criterion = new EvdeFen.Sql.SqlCriteria(
              new EvdeFen.Sql.SqlGeneralColumn(col.GetColumnName()),
              ComparisonType.EQUAL,
              new EvdeFen.Sql.SqlValueExpression("@p" + columnMap[n]));
            // The first key condition becomes the criteria; each further key wraps the previous
            // one in an AND, so three keys give ((k1 AND k2) AND k3).
            if (criteria == null)
            {
              criteria = criterion;
            }
            else
            {
              criteria = new EvdeFen.Sql.SqlCondition(criteria,
                SqlLogicalOperator.And, criterion);
            }
          } else
          {
            EvdeFen.Sql.SqlColumn nextCol = new EvdeFen.Sql.SqlGeneralColumn(col.GetColumnName(), new EvdeFen.Sql.SqlValueExpression("@p" + columnMap[n]));
            sqlCol.Add(nextCol);
          }
        }
      }

      updateStatement.SetColumns(sqlCol);

      updateStatement.SetTable(table);

      // criteria is still null here when no selected column is a key.
      updateStatement.SetCriteria(criteria);

      EvdeFen.Sql.SqlBuilder sqlBuilder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
      sqlBuilder.SetStatement(updateStatement);
            
      return sqlBuilder.Build();
    }
  }
}
