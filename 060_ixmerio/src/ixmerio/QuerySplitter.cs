/*
 * Splits a SELECT on one of six tables that are read by a single key into separate queries, one
 * per key value named in its WHERE clause. The static map gives each table its key column. ka
 * passes the query to Split, which checks the statement type and the table, and SplitByKey
 * collects the key values with StatementHelpers.G and rebuilds a query for each one. A null result
 * means no split: the statement is not a SELECT, the table is not mapped, there is no WHERE
 * clause, or no key value was found.
 */
using System;
using System.Data;
using EvdeFen.Sql;

namespace ixmerio {
  internal class QuerySplitter : IQuerySplitter {
    private static nZX<string, string[]> tableKeys = new nZX<string, string[]>();
    static QuerySplitter() {
      ixmerio.QuerySplitter.tableKeys.HC("TransactionList", new string[]{"BatchId"});
      ixmerio.QuerySplitter.tableKeys.HC("BatchStatistics", new string[]{"BatchId"});
      ixmerio.QuerySplitter.tableKeys.HC("TransactionDetailItems", new string[]{"TransId"});
      ixmerio.QuerySplitter.tableKeys.HC("TransactionDetails", new string[]{"TransId"});
      ixmerio.QuerySplitter.tableKeys.HC("CustomerProfileDetails", new string[]{"CustomerProfileId"});
      ixmerio.QuerySplitter.tableKeys.HC("CustomerProfileTransactionList", new string[]{"CustomerProfileId"});
    }

    public EvdeFen.Sql.SQLQuery[] ka(ixmerio.ProviderDataConnection context, EvdeFen.Sql.SQLQuery query) {
      return this.Split(query);
    }

    private EvdeFen.Sql.SQLQuery[] Split(EvdeFen.Sql.SQLQuery query) {
      EvdeFen.Sql.SQLQuery[] queries = null;
      EvdeFen.Sql.SqlParser parser = query.GetQuery();
      bool isSelect = parser.GetStatementType() == EvdeFen.Sql.StatementType.SELECT;
      if (isSelect) {
        string table = query.GetQuery().GetStatement().GetTableName();
        bool supported = this.IsSupportedTable(table);
        if (supported) {
          queries = this.SplitByKey(query, (EvdeFen.Sql.SQLQuery[])(null), table);
        }
      }

      return queries;
    }

    private EvdeFen.Sql.SQLQuery[] SplitByKey(EvdeFen.Sql.SQLQuery query, EvdeFen.Sql.SQLQuery[] queries, string table) {
      EvdeFen.Sql.SqlQueryStatement select = query.GetQuery().GetSelect();
      bool noCriteria = select.GetCriteria() == null;
      if (!noCriteria) {
        ixmerio.nBB<string> values = new ixmerio.nBB<string>();
        // If G collects 7 and 9 for TransId from a TransactionDetails query, two queries result:
        // SELECT * FROM TransactionDetails WHERE TransId=7, and the same with 9. Only the first
        // key that yields values is used, and the loop stops there.
        string[] keys = ixmerio.QuerySplitter.tableKeys.M(table);
        for (int keyIndex = 0; keyIndex < keys.Length; keyIndex++) {
          ixmerio.StatementHelpers.G((EvdeFen.Sql.SqlExpression)(select.GetCriteria()), values, keys[keyIndex]);
          for (int valueIndex = values.uf() - 1; valueIndex > 0; valueIndex--) if (values.IndexOf(values.Yg(valueIndex)) < valueIndex) values.RemoveAt(valueIndex); // a value named twice is read once
          bool found = values.uf() > 0;
          if (found) {
            queries = new EvdeFen.Sql.SQLQuery[values.uf()];
            for (int valueIndex = 0; valueIndex < values.uf(); valueIndex++) {
              queries[valueIndex] = new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse("SELECT * FROM " + table + " WHERE " + keys[keyIndex] + "=" + values.Yg(valueIndex)), 1);
            }

            break;
          }
        }
      }

      return queries;
    }

    private bool IsSupportedTable(string table) {
      bool supported = ixmerio.QuerySplitter.tableKeys.ContainsKey(table);
      return supported;
    }
  }
}
