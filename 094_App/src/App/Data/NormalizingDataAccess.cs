/*
 * Wraps another IDataAccess so that a SELECT mixing plain columns with functions from the
 * connection's DbOptions.ServerSideFunctions list is split before the statement is created. Those
 * function columns move into a derived table over the same table and criteria, and the outer query
 * reads them back by alias. The constructor loads the function list and the normalization options,
 * and CreateStatement runs the rewriter, normalizes only when it changed something, then always
 * delegates to the base.
 */
namespace App.Data
{
  using EvdeFen.Sql;
  internal class NormalizingDataAccess : ProxyIDataAccess
  {
    private readonly NormalizationOption normalizationOption;

    private readonly IDataConnection connection;

    /// <summary>
    /// Static, so every instance shares it: each constructor overwrites it, and the nested
    /// rewriter, which holds no instance reference, reads whatever was loaded last.
    /// </summary>
    private static string[] serverSideFunctions;

    public NormalizingDataAccess(IDataConnection connection, IDataAccess access) : base(connection, access)
    {
      this.connection = connection;
      NormalizingDataAccess.serverSideFunctions = ((NativeDataConnection)connection).Eu(DbOptions.ServerSideFunctions);
      string[] array = ((NativeDataConnection)connection).Eu(DbOptions.NormalizationOptions);
      this.normalizationOption = NormalizationOption.BuildNormalizationOption(array);
    }

    public override IDataStatement CreateStatement(SQLQuery query)
    {
      // A null query, a null inner statement or an unchanged statement skips normalization and
      // goes straight to the base.
      if (query != null && query.GetQuery() != null && new NormalizingDataAccess.FunctionColumnRewriter().Modify(query.GetQuery()))
      {
        SqlParser.Normalize(query.GetQuery(), this.connection, this.normalizationOption);
      }
      return base.CreateStatement(query);
    }

    private sealed class FunctionColumnRewriter : SqlModifier
    {
      protected override bool Modify(SqlStatement statement)
      {
        if (statement is SqlSelectStatement)
        {
          SqlSelectStatement sqlSelectStatement = (SqlSelectStatement)statement;

          if (sqlSelectStatement.GetColumns() == null || sqlSelectStatement.GetColumns().Size() == 0)
          {
            return false;
          }

          SqlCollection<SqlColumn> sqlCollection = new SqlCollection<SqlColumn>();

          SqlCollection<SqlColumn> sqlCollection2 = sqlSelectStatement.GetColumns();

          foreach (SqlColumn current in sqlCollection2)
          {
            if (current is SqlFormulaColumn && KeywordValidator.OH(NormalizingDataAccess.serverSideFunctions, current.GetColumnName().ToLower()))
            {
              sqlCollection.Add(current);
            }
          }
          // No split when no column matches, when every column matches so nothing plain is left,
          // or when the statement has a GROUP BY.
          if (sqlCollection.Size() == 0 || sqlCollection.Size() == sqlCollection2.Size() || sqlSelectStatement.GetGroupBy().Size() > 0)
          {
            return false;
          }
          SqlSelectStatement sqlSelectStatement2 = new SqlSelectStatement(sqlSelectStatement.GetDialectProcessor());
          sqlSelectStatement2.SetTable(sqlSelectStatement.GetTable());
          sqlSelectStatement2.SetColumns(sqlCollection);

          sqlSelectStatement2.SetCriteria(sqlSelectStatement.GetCriteria());
          // Example: SELECT a, f(b) AS v FROM t WHERE c keeps t and adds the derived table (SELECT
          // f(b) AS v FROM t WHERE c) named EVDEFEN_FUNCTIONS, read back as EVDEFEN_FUNCTIONS.v.
          SqlTable sqlTable = new SqlTable(sqlSelectStatement2, "EVDEFEN_FUNCTIONS");

          sqlSelectStatement.GetTables().Add(sqlTable);
          // Plain columns without a table get the outer table, so they stay tied to it once a
          // second table sits in FROM.
          for (int i = 0; i < sqlCollection2.Size(); i++)
          {
            SqlColumn sqlColumn = sqlCollection2.Get(i);
            if (sqlColumn is SqlGeneralColumn)
            {
              sqlCollection2.Set(i, new SqlGeneralColumn((sqlColumn.GetTable() == null) ? sqlSelectStatement.GetTable() : sqlColumn.GetTable(), sqlColumn.GetColumnName()));
            }
          }
          // Each function column is removed and its alias reference appended, so function columns
          // end up after all other select columns.
          foreach (SqlColumn current in sqlCollection)
          {
            sqlCollection2.Remove(current);

            sqlCollection2.Add(new SqlGeneralColumn(sqlTable, current.GetAlias()));
          }
          return true;
        }
        return false;
      }
    }
  }
}
