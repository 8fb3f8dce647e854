/*
 * Generates N1QL for Couchbase when enhanced SQL is off. N1qlSqlBuilder is the builder with the
 * "N1QL" dialect, and CreateBuilderFor gives it a cloned N1qlSelectBuilder as its core.
 * N1qlSelectBuilder reports implicit joins, non-equality joins and joins not on a key column, and
 * turns key lookups into USE KEYS and ON KEYS clauses and child arrays into UNNEST. While the FROM
 * clause and join sources are built, it records in usedTables every plain table with a non-empty
 * keyspace alias. GetColumns2 runs last in Translate and ANDs one alias.keyspace term per recorded
 * table onto the existing M condition. keysApplied, set by EmitPreamble, keeps Translate from
 * writing USE KEYS a second time.
 */
using System;
using EvdeFen.Sql;

namespace Couchbase.Provider
{
  internal class N1qlSqlBuilder : SqlBuilder
  {
    private BaseSqlBuilder builder;

    /// <summary>
    /// The base is built with CouchbaseRebuildOptions, and then the options are replaced with those
    /// from the dialect processor.
    /// </summary>
    public N1qlSqlBuilder() : base(new CouchbaseRebuildOptions())
    {
      SetBuildOptions(GetDialectProcessor().GetRebuildOptions());
    }

    /// <summary>
    /// The clone gets the same builder core only when one is held. Otherwise it starts with the
    /// core its constructor sets up.
    /// </summary>
    public override SqlBuilder Clone()
    {
      SqlBuilder clone = new N1qlSqlBuilder();
      if (builder != null)
      {
        clone.SetBuilderCore(builder);
      }
      return clone;
    }

    public override String GetDialect()
    {
      String s = "N1QL";
      return s;
    }
  }


  internal class N1qlSelectBuilder : CouchbaseQueryBuilder
  {
    protected internal ItemList<SqlTable> usedTables;
    protected internal bool keysApplied;
    protected internal bool enhancedSql;

    public N1qlSelectBuilder(SqlBuilder builder, KeyedDictionary<String, TableInfo2> tables, SchemaCache metadata) : base(builder, tables, metadata)
    {
      this.usedTables = new ItemList<SqlTable>();
      this.enhancedSql = false;
    }

    /// <summary>
    /// Always false for this builder. Joins here need a condition, and BuildJoin requires one in
    /// the form of a key equality.
    /// </summary>
    protected internal override bool AllowsUnconditionalJoin()
    {
      bool result = false;

      return result;
    }

    public void SetEnhancedSql2(bool b)
    {
      this.enhancedSql = b;
    }

    /// <summary>
    /// Rebuilds M when any table was recorded. An existing non-empty M is wrapped as "(old) AND
    /// (...)", and each table adds a term made of its quoted alias, ".", and its keyspace alias,
    /// joined with " AND ". For example, old text "a = 1" with one table gives "(a = 1) AND
    /// (&lt;alias&gt;.&lt;keyspace&gt;)". Without an old condition there are no parentheses.
    /// </summary>
    protected internal void GetColumns2()
    {
      if (this.usedTables.Rl() > 0)
      {
        bool hasCondition = ((BaseSqlBuilder)this).M != null && ((BaseSqlBuilder)this).M.N() > 0;
        PathBuilder condition = new PathBuilder();
        if (hasCondition)
        {
          condition.Ml("(");
          condition.Ml(((BaseSqlBuilder)this).M.ToString());
          condition.Ml(") AND (");
        }

        bool first = true;
        using (ListEnumerator<SqlTable> tables = usedTables.U())
        {
          while (tables.MoveNext())
          {
            SqlTable table = tables.Current;
            if (!first)
            {
              condition.Ml(" AND ");
            }

            first = false;
            condition.Ml(CouchbaseContext.Quote(table.GetAlias()));
            condition.Ml(".");
            condition.Ml(GetKeyspaceAlias(table));
          }
        }

        if (hasCondition)
        {
          condition.Ml(")");
        }

        ((BaseSqlBuilder)this).M = condition;
      }
    }

    /// <summary>
    /// A select counts as simple only when it has criteria, is not a join, and reads exactly one
    /// plain table that is not a subquery, nested join, table-valued function or cross apply. Only
    /// simple selects get USE KEYS.
    /// </summary>
    protected internal bool IsSimpleSelect(SqlSelectStatement statement)
    {
      if (statement.GetCriteria() == null)
        return false;
      if (statement.IsJoinQuery())
        return false;
      if (statement.GetTables().Size() > 1)
        return false;

      SqlTable table = statement.GetTable();
      if (table == null)
        return false;

      return table.GetTableValueFunction() == null
        && table.GetQuery() == null
        && table.GetNestedJoin() == null
        && table.GetCrossApply() == null;
    }

    /// <summary>
    /// When collection paths are used, each key is split at the index position and only the first
    /// part is kept. If any key fails to split, the result is null and no USE KEYS is written. An
    /// inexact match returns the keys unchanged, and the caller rejects them through its own
    /// validity check.
    /// </summary>
    protected internal String[] GetKeyValues(KeyIndexAnalyzer analyzer)
    {
      SqlExpression exp = analyzer.GetRemainder();
      bool valid = analyzer.IsExactMatch() && (exp == null || exp is SqlConditionNode);
      String[] keys = analyzer.GetKeys();

      if (valid && UseCollectionPaths)
      {
        int position = analyzer.GetIndexPosition();

        int k;
        for (k = 0; k < keys.Length; ++k)
        {
          String[] values = CouchbaseContext.SplitPath(keys[k], position);
          if (values == null)
          {
            return null;
          }

          keys[k] = values[0];
        }
      }

      return keys;
    }

    /// <summary>
    /// Writes " USE KEYS [k1,k2,...]" into K when the analysis of exp is an exact key match whose
    /// remainder is null or a condition node. With removeKeyCriteria, that remainder is passed to
    /// Oa. When no keys can be used and removeFromStatement is set, the whole expression is passed
    /// to Oa instead.
    /// </summary>
    protected internal void WriteUseKeys(SqlExpression exp, bool removeFromStatement, bool removeKeyCriteria)
    {
      if (exp == null)
      {
        return;
      }

      KeyIndexAnalyzer analyzer = new KeyIndexAnalyzer(this.Metadata, this.TableMetadata);
      analyzer.Analyze(bqf, exp);
      SqlExpression criteria = analyzer.GetRemainder();
      bool valid = analyzer.IsExactMatch() && (criteria == null || criteria is SqlConditionNode);

      String[] keys = GetKeyValues(analyzer);
      if (valid && keys != null)
      {
        if (removeKeyCriteria)
        {
          Oa((SqlConditionNode)criteria);
        }

        K.Ml(" USE KEYS [");
        int count = 0;
        foreach (String key in keys)
        {
          if (count > 0)
          {
            K.Ml(",");
          }

          // Each key is written through StringUtils.z with true, and the commas between keys are
          // added separately.
          StringUtils.z(key, true, K);
          count++;
        }

        K.Ml("]");
      }
      else
      {
        if (removeFromStatement && exp is SqlConditionNode)
        {
          Oa((SqlConditionNode)exp);
        }
      }
    }

    /// <summary>
    /// Implicit joins are reported before the base translation. USE KEYS is written here only if
    /// EmitPreamble did not already handle it. GetColumns2 must run after the base translation,
    /// because the base work fills usedTables.
    /// </summary>
    public override void Translate(SqlQueryStatement statement)
    {
      if (statement is SqlSelectStatement)
      {
        SqlSelectStatement selectStatement = (SqlSelectStatement)statement;
        if (selectStatement.GetTables().Size() > 1)
        {
          ReportIssue("Implicit joins are not supported when querying without Support Enhanced SQL", selectStatement);
        }
      }

      base.Translate(statement);

      if (!keysApplied && statement is SqlSelectStatement && IsSimpleSelect((SqlSelectStatement)statement))
      {
        WriteUseKeys(statement.GetCriteria(), false, true);
      }

      GetColumns2();
    }

    /// <summary>
    /// Key criteria are removed from the statement only when collection paths are off. Errors that
    /// are not CouchbaseException are wrapped into one. keysApplied is set even when no keys could
    /// be written, which stops Translate from trying again.
    /// </summary>
    protected internal override void EmitPreamble()
    {
      if (bqf is SqlSelectStatement && IsSimpleSelect((SqlSelectStatement)bqf))
      {
        try
        {
          WriteUseKeys(bqf.GetCriteria(), false, !UseCollectionPaths);
        }
        catch (CouchbaseException)
        {
          throw;
        }
        catch (Exception e)
        {
          throw new CouchbaseException("Couchbase", "Error during USE KEYS processing: " + StringUtils.mp(e));
        }

        keysApplied = true;
      }
    }

    /// <summary>
    /// searchable and isDatabase are not used, so every array child is written as " UNNEST
    /// &lt;quoted databaseAlias&gt;.&lt;tableAlias&gt; AS &lt;quoted name&gt;".
    /// </summary>
    protected internal override String BuildArrayJoin(String name, String tableAlias, String databaseAlias, bool searchable, bool isDatabase)
    {
      String result;
      result = " UNNEST " + CouchbaseContext.Quote(databaseAlias) + "." + tableAlias + " AS " + CouchbaseContext.Quote(name);
      return result;
    }

    /// <summary>
    /// A table with no path uses the root document id. A child table follows ParentPath up to the
    /// root, collecting aliases innermost first, then writes them outermost first. For example, a
    /// chain c→b→root gives CONCAT(META(root).id, '$', TOSTRING(UNNEST_POSITION(b)), '$',
    /// TOSTRING(UNNEST_POSITION(c))).
    /// </summary>
    protected internal override String GetKeyExpression(String name)
    {
      String calculatedKey = this.Metadata.GetPath(name);
      String result;
      if (StringUtils.Oj(calculatedKey))
      {
        result = "META(" + CouchbaseContext.Quote(AliasMap.GetEntry("").Alias) + ").id";
      }
      else
      {
        ItemList<String> keyComponents = new ItemList<String>();
        while (!StringUtils.Oj(calculatedKey))
        {
          keyComponents.Add(AliasMap.GetEntry(calculatedKey).Alias);
          calculatedKey = AliasMap.GetEntry(calculatedKey).ParentPath;
        }

        PathBuilder keyComponentsClause = new PathBuilder();
        keyComponentsClause.Ml("CONCAT(META(").Ml(CouchbaseContext.Quote(AliasMap.GetEntry("").Alias)).Ml(").id");

        for (int i = keyComponents.Rl() - 1; i >= 0; i--)
        {
          keyComponentsClause.Ml(", '").Ml('$').Ml("', TOSTRING(UNNEST_POSITION(")
            .Ml(CouchbaseContext.Quote(keyComponents.TK(i))).Ml("))");
        }

        keyComponentsClause.Ml(")");
        result = keyComponentsClause.ToString();
      }

      return result;
    }

    /// <summary>
    /// Without an AliasMap the value expression is empty. Otherwise it is the quoted alias mapped
    /// to the table's path.
    /// </summary>
    protected internal override String GetValueExpression(String name)
    {
      String result;

      if (AliasMap != null)
      {
        String calculatedTableAlias = this.Metadata.GetPath(name);
        result = CouchbaseContext.Quote(AliasMap.GetEntry(calculatedTableAlias).Alias);
      }
      else
      {
        result = "";
      }

      return result;
    }

    /// <summary>
    /// After the base FROM clause is built, the first table that Analysis.J accepts is chosen. If
    /// none is found, one is built from Analysis.U() and Analysis.X(). It is recorded in usedTables
    /// only when its keyspace alias is not empty.
    /// </summary>
    protected internal override void BuildFromClause()
    {
      base.BuildFromClause();

      SqlTable keyTable = null;
      using (ListEnumerator<SqlTable> iterator = Analysis.N().U())
      {
        while (iterator.MoveNext())
        {
          SqlTable candidate = iterator.Current;
          if (Analysis.J(candidate))
          {
            keyTable = candidate;
            break;
          }
        }
      }

      if (keyTable == null)
      {
        keyTable = new SqlTable(Analysis.U(), Analysis.X());
      }

      String alias = GetKeyspaceAlias(keyTable);
      if (!alias.Equals(""))
      {
        usedTables.Add(keyTable);
      }
    }

    /// <summary>
    /// Maps function paths to N1QL names. Two parts must start with "default" and become "default:"
    /// plus the quoted function name. Three parts become "default:" plus quoted bucket, scope and
    /// function joined with ".". More than three parts are rejected.
    /// </summary>
    protected internal override String JoinDocumentPath(String[] parts)
    {
      if (parts.Length == 2 && !StringUtils.nY(parts[0], "default"))
      {
        throw new CouchbaseException("Couchbase", "Global user-defined function names must be of the form `function` or `default" + base.DocumentMarker + "function`");
      }

      if (parts.Length > 3)
      {
        throw new CouchbaseException("Couchbase", "Scoped user-defined function names must be of the form `bucket" + base.DocumentMarker + "scope" + base.DocumentMarker + "function`");
      }

      String result;
      if (parts.Length == 2)
      {
        result = "default:" + CouchbaseContext.Quote(parts[1]);
      }
      else
      {
        result = "default:" + CouchbaseContext.Quote(parts[0]) + "." + CouchbaseContext.Quote(parts[1]) + "." + CouchbaseContext.Quote(parts[2]);
      }

      return result;
    }

    /// <summary>
    /// True only for a column that resolves to the join table and that the table metadata marks as
    /// a key column. Unknown metadata gives false.
    /// </summary>
    private bool IsSimpleJoinCondition(SqlTable joinTable, SqlExpression cond)
    {
      if (!(cond is SqlGeneralColumn))
      {
        return false;
      }

      SqlGeneralColumn genCol = (SqlGeneralColumn)cond;
      SqlTable t2 = ResolveTable(genCol.GetTable());
      if (!t2.GetName().Equals(joinTable.GetName()))
      {
        return false;
      }

      TableInfo2 tableDef = GetTableMeta(joinTable);
      if (tableDef == null)
      {
        return false;
      }

      ColumnInfo ci = tableDef.m(genCol.GetColumnName());
      return CouchbaseContext.IsKeyColumn(ci);
    }

    /// <summary>
    /// Plain tables with a non-empty keyspace alias are recorded for GetColumns2. The same table
    /// can be recorded more than once when both the FROM clause and a join reach it.
    /// </summary>
    protected internal override String GetTableSource(SqlTable table)
    {
      if (table.GetQuery() == null && table.GetNestedJoin() == null && table.GetTableValueFunction() == null)
      {
        String name = GetKeyspaceAlias(table);
        if (!name.Equals(""))
        {
          usedTables.Add(table);
        }
      }

      String result = base.GetTableSource(table);
      return result;
    }

    /// <summary>
    /// Accepts only "a = b" where one side is a key column of the joined plain table. The other
    /// side becomes the ON KEYS expression, giving " &lt;join type&gt; &lt;source&gt; ON KEYS
    /// &lt;expr&gt;". Any other shape is reported and returns "", so that join is dropped from the
    /// output.
    /// </summary>
    public override String BuildJoin(SqlJoin join)
    {
      SqlConditionNode cond = join.GetCondition();
      if (!(cond is SqlCriteria))
      {
        ReportIssue("Non-trivial join conditions are not supported when querying without Support Enhanced SQL", join);
        return "";
      }

      SqlCriteria criteria = (SqlCriteria)cond;

      SqlTable joinTable = join.GetTable();
      if (joinTable.IsFunctionValueTable() || joinTable.IsNestedJoinTable() || joinTable.IsNestedQueryTable())
      {
        ReportIssue("Joins on complex tables are not supported when querying without Support Enhanced SQL", join);
        return "";
      }

      if (criteria.GetOperator() != ComparisonType.EQUAL)
      {
        ReportIssue("Joins can only have equality conditions when querying without Support Enhanced SQL", join);
        return "";
      }

      SqlExpression left = criteria.GetLeft();
      SqlExpression right = criteria.GetRight();
      SqlExpression primaryKey;
      if (IsSimpleJoinCondition(joinTable, left))
      {
        primaryKey = right;
      }
      else if (IsSimpleJoinCondition(joinTable, right))
      {
        primaryKey = left;
      }
      else
      {
        ReportIssue("Joins not involving a primary key are not supported when querying without Support Enhanced SQL", join);
        return "";
      }

      PathBuilder tableClause = new PathBuilder();
      tableClause.Ml(" ").Ml(join.GetJoinTypeAsString());
      tableClause.Ml(" ").Ml(GetTableSource(joinTable));

      tableClause.Ml(" ON KEYS ").Ml(mq(primaryKey));
      return tableClause.ToString();
    }

    public override SqlBuilder CreateBuilder(Dialect dialect)
    {
      SqlBuilder b = CreateBuilderFor("");
      return b;
    }

    /// <summary>
    /// product is not used, and neither is dialect in CreateBuilder. Each new N1qlSqlBuilder gets a
    /// fresh cloned core.
    /// </summary>
    public override SqlBuilder CreateBuilderFor(String product)
    {
      SqlBuilder builder = new N1qlSqlBuilder();
      builder.SetBuilderCore(CreateClone());
      SqlBuilder result = builder;
      return result;
    }

    protected internal void CopyStateTo(N1qlSelectBuilder p)
    {
      CopyOptionsTo(p);
      p.enhancedSql = enhancedSql;
    }

    /// <summary>
    /// The clone copies the options and enhancedSql only. usedTables and keysApplied start fresh in
    /// the clone, so state from one statement does not carry over.
    /// </summary>
    protected internal N1qlSelectBuilder CreateClone()
    {
      N1qlSelectBuilder d = new N1qlSelectBuilder(bqe, TableMetadata, this.Metadata);
      CopyStateTo(d);
      N1qlSelectBuilder clone = d;
      return clone;
    }
  }
}
