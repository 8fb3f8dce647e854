using System;
using System.Collections;
using EvdeFen.Sql;
using bj220w;

namespace bj220w
{
  /// <summary>
  /// An expression tree analyzer.
  /// </summary>
  internal class ExpressionAnalyzer : Njj
  {

    /// <summary>
    /// The list of all available columns.
    /// </summary>
    private NjK<string, NOO> availableColumns;

    /// <summary>
    /// The set of all columns used in the query.
    /// </summary>
    private VBA<IExpressionNode> queryColumns;

    /// <summary>
    /// The external result objects.
    /// </summary>
    private VBA<IExpressionNode> externalResults = new VBA<IExpressionNode>();

    /// <summary>
    /// The external result objects owned by an outer query.
    /// </summary>
    private VBA<IExpressionNode> outerResults = new VBA<IExpressionNode>();

    /// <summary>
    /// Represents whether result objects owned by an outer query are collected.
    /// </summary>
    private bool collectOuterResults = false;

    /// <summary>
    /// Represents whether the query is handled by the EvdeFen data engine.
    /// </summary>
    private bool handledByEngine = false;

    /// <summary>
    /// The number of columns used in the query on the remote data source.
    /// </summary>
    private int remoteColumnCount = 0;

    /// <summary>
    /// Query tables indexed by number.
    /// </summary>
    private NjI<int, VBA<EvdeFen.Sql.SqlTable>> queryTables = new NjI<int, VBA<EvdeFen.Sql.SqlTable>>();

    /// <summary>
    /// Server query controllers indexed by server query statements.
    /// </summary>
    private NjI<EvdeFen.Sql.SqlQueryStatement, Nju> serverControllers = new NjI<EvdeFen.Sql.SqlQueryStatement, Nju>();

    /// <summary>
    /// Number of rows to skip.
    /// </summary>
    private int skipCount = 0;

    /// <summary>
    /// The maximum number of rows to return.
    /// </summary>
    private int maxRows = 0;

    /// <summary>
    /// Servers for subqueries. Servers are associated with subquery tables.
    /// </summary>
    private NOh subqueryServers;

    /// <summary>
    /// The OData qualifier related to query tables.
    /// </summary>
    private NjI<EvdeFen.Sql.SqlTable, string> odataQueries = new NjI<EvdeFen.Sql.SqlTable, string>();

    /// <summary>
    /// The list of all column references.
    /// </summary>
    private VBA<QueryColumnNode> columnReferences;

    /// <summary>
    /// The column list specified by the user.
    /// </summary>
    private EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> targetColumns;

    /// <summary>
    /// The database connection.
    /// </summary>
    private NOV connection;

    /// <summary>
    /// Creates a new instance of ExpressionAnalyzer with the given database connection.
    /// </summary>
    /// <param name="databaseConnection">A database connection.</param>
    public ExpressionAnalyzer(NOV databaseConnection)
    {
      connection = databaseConnection;
    }

    /// <summary>
    /// Initializes references to indicate which columns will be added to the response table.
    /// </summary>
    /// <param name="markUnused">A boolean value that describes whether columns not used on the remote data source are marked.</param>
    private void InitializeReferences(bool markUnused)
    {
      VBA<QueryColumnNode> references = new VBA<QueryColumnNode>();
      System.Collections.Generic.HashSet<string> remoteKeys = markUnused ? new System.Collections.Generic.HashSet<string>() : null;
      int index = 0;
      // The index walks the sorted query columns. InitializeReferences treats the first
      // remoteColumnCount entries as the remote ones, so remoteKeys is filled only from those.
      using (SnapshotEnumerator<IExpressionNode> columnEnum = queryColumns.X()) while (columnEnum.MoveNext())
      {
        IExpressionNode column = columnEnum.Current;
        VBA<QueryColumnNode> found = CollectColumns(column);
        references.Q(found);

        if (!markUnused)
        {
          continue;
        }
        else
        {
          using(SnapshotEnumerator<QueryColumnNode> foundEnum = found.X()) while (foundEnum.MoveNext())
          {
		    QueryColumnNode reference = foundEnum.Current;
			EvdeFen.Sql.SqlExpression expression = reference.qn();
			if (!(expression is EvdeFen.Sql.SqlColumn))
			{
				continue;
			}

			// The key is the table name joined directly to the column name and lowercased. For
			// example, "Issues" and "Key" give "issueskey".
			string key = reference.qs().GetName() + reference.qP();
			key = key.ToLower();

			if (index < remoteColumnCount)
			{
				remoteKeys.Add(key);
			}
			else
			{
				// A later column whose expression is classified NyR.L is marked with MY(true) only
				// when no remote column has the same key.
				if (connection.Au().S(expression) == NyR.L)
				{
					if (!(remoteKeys.Contains(key)))
					{
						reference.MY(true);
					}
				}
			}
		  }
        }

        index++;
      }

      // Only the first external and the first outer result are walked. qc puts the root at index
      // 0, and its subtree already contains the flattened entries that follow it.
      VBA<QueryColumnNode> external = new VBA<QueryColumnNode>();
      // The first result object is the root; its subtree holds the others.
      using (SnapshotEnumerator<IExpressionNode> resultEnum = externalResults.X())
      {
        if (resultEnum.MoveNext())
        {
          IExpressionNode root = resultEnum.Current;
          external.Q(CollectColumns(root));
        }
      }

      using (SnapshotEnumerator<IExpressionNode> resultEnum = outerResults.X())
      {
        if (resultEnum.MoveNext())
        {
          IExpressionNode root = resultEnum.Current;
          external.Q(CollectColumns(root));
        }
      }

      using(SnapshotEnumerator<QueryColumnNode> externalEnum = external.X()) while (externalEnum.MoveNext())
      {
        QueryColumnNode reference = externalEnum.Current;
        references.Add(reference);
      }

      // cj(this) is called for every reference with MB set, except SubqueryNode references.
      using(SnapshotEnumerator<QueryColumnNode> referenceEnum = references.X()) while (referenceEnum.MoveNext())
      {
        QueryColumnNode reference = referenceEnum.Current;
        if (reference.MB() && !(reference is SubqueryNode))
        {
          reference.cj(this);
        }
      }

      columnReferences = references;
    }

    /// <summary>
    /// Flattens the given expression list into its leaf expressions.
    /// </summary>
    /// <param name="expressions">a collection of expressions.</param>
    private VBA<IExpressionNode> Flatten(VBA<VZR> expressions)
    {
      VBA<IExpressionNode> flattened = new VBA<IExpressionNode>();
      using (SnapshotEnumerator<VZR> expressionEnum = expressions.X()) while (expressionEnum.MoveNext())
      {
        IExpressionNode expression = expressionEnum.Current;
	    // VZg nodes are kept whole without descending into them. Other nodes are replaced by their
	    // leaves, in depth-first order.
	    if (expression is VZg)
        {
          flattened.Add(expression);
        }
        else
        {
          VBA<VZR> children = expression.Mg();
          if (children == null || children.cR() == 0)
          {
            flattened.Add(expression);
          }
          else
          {
            flattened.Q(Flatten(children));
          }
        }
      }

      return flattened;
    }

    /// <summary>
    /// Determine whether a expression tree participates in the query schema.
    /// </summary>
    /// <param name="node">an expression.</param>
    private bool IsSchemaExpression(IExpressionNode node)
    {
      // Mv is followed to the topmost node; only that root decides whether the tree is a schema
      // expression.
      while (node.Mv() != null)
      {
        node = node.Mv();
      }

      bool isSchema = node is CorrelatedSubquery;
      return isSchema;
    }

    /// <summary>
    /// Finds a column with the specified name in the target column list.
    /// </summary>
    /// <param name="alias">the name of a column.</param>
    private bool IsTargetColumn(string alias)
    {
      if (targetColumns != null)
      {
        using(EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> columnEnum = targetColumns.GetEnumerator()) while (columnEnum.MoveNext())
        {
          EvdeFen.Sql.SqlColumn column = columnEnum.Current;
          if (NameHelper.X(alias, column.GetAlias()))
          {
            return true;
          }
        }

      }

      return false;
    }

    /// <summary>
    /// Resolves the column references of the given expression tree into database columns.
    /// </summary>
    /// <param name="analyzed">a value indicating whether the table alias is applied to the column metadata.</param>
    /// <param name="qualified">a value indicating whether columns are matched by table alias.</param>
    /// <param name="columnsByName">column metadata indexed by name.</param>
    /// <param name="columnInfos">database metadata.</param>
    /// <param name="node">an object being decomposed into columns.</param>
    /// <param name="table">a table associated to a server query.</param>
    /// <param name="offset">the ordinal offset of the columns.</param>
    private VBA<QueryColumnNode> ResolveColumns(bool analyzed, bool qualified, NjI<string, VBA<EvdeFen.Sql.ColumnInfo>> columnsByName, EvdeFen.Sql.ColumnInfo[] columnInfos, IExpressionNode node, EvdeFen.Sql.SqlTable table, int offset)
    {
      // Children are resolved first, and each wildcard child is replaced in its parent through eM,
      // one call per expanded column. A non-null list is returned only when this node is a "*"
      // reference on the given table; all other paths return null.
      VBA<VZR> children = node.Mg();
      VBA<QueryColumnNode> expanded = null;
      if (children != null)
      {
        using(SnapshotEnumerator<VZR> childEnum = children.X()) while (childEnum.MoveNext())
        {
          VZR child = childEnum.Current;
          expanded = ResolveColumns(analyzed, qualified, columnsByName, columnInfos, child, table, offset);
          if (expanded != null)
          {
            using(SnapshotEnumerator<QueryColumnNode> expandedEnum = expanded.X()) while (expandedEnum.MoveNext())
            {
              QueryColumnNode column = expandedEnum.Current;
              node.eM(child, column);
            }
            expanded = null;
          }
        }
      }

      if (node is QueryColumnNode)
      {
        QueryColumnNode reference = (QueryColumnNode)node;
        bool bySchema = IsSchemaExpression(node);
        // Schema expressions are matched on table name, all others on table alias. A reference for
        // a different table returns null here, so it is neither resolved nor reported as unknown
        // for this table.
        string referenceTable = bySchema ? reference.qs().GetName() : reference.qs().GetAlias();
        string tableName = bySchema ? table.GetName() : table.GetAlias();
        if (!NameHelper.X(referenceTable, tableName))
        {
          return null;
        }

        bool resolved = false;
        if (NameHelper.X(reference.qP(), "*"))
        {
          expanded = new VBA<QueryColumnNode>();
          resolved = true;
          foreach (EvdeFen.Sql.ColumnInfo info in columnInfos)
          {
            // When qualified, the wildcard expands only to metadata whose table alias equals this
            // table's alias.
            if (qualified && !(NameHelper.X(info.GetTableAlias(), table.GetAlias())))
            {
              continue;
            }

            // Columns the user listed explicitly, matched by alias, are left out of the expansion
            // so they do not appear twice.
            if (IsTargetColumn(info.GetColumnAlias()))
            {
              continue;
            }

            QueryColumnNode copy = reference.qI();
            expanded.Add(copy);
            // The ordinal is shifted by offset. For example, offset 10 and metadata ordinal 3 give
            // 13.
            int ordinal = offset + info.GetOrdinal();
            copy.eI(ordinal, ApplyTableAlias(analyzed, info, table.GetAlias()));
          }
        }
        else
        {
          EvdeFen.Sql.ColumnInfo match = null;

          // References with Ml are first matched on column alias against the metadata array; the
          // first hit wins.
          if (((VZR)reference).Ml())
          {
            foreach (EvdeFen.Sql.ColumnInfo info in columnInfos)
            {
              if (NameHelper.X(info.GetColumnAlias(), reference.MA()))
              {
                match = info;
                break;
              }
            }

          }


          if (match == null)
          {
            // Lookup key is the column name, plus "::" and the table alias when qualified,
            // lowercased. For example, "Summary" on alias "i" gives "summary::i". columnsByName
            // must use the same key form.
            string key = qualified ? reference.qP() + "::" + reference.qs().GetAlias() : reference.qP();
            key = key.ToLower();
            if (columnsByName.ContainsKey(key))
            {
              VBA<EvdeFen.Sql.ColumnInfo> candidates = columnsByName.F(key);
              // With more than one candidate, SelectBinder.X is called with the first candidate's alias; if
              // it returns, the first candidate is used.
              if (candidates.cR() > 1)
              {
                SelectBinder.X(candidates.uH(0).GetColumnAlias(), null);
              }

              match = candidates.uH(0);
            }
          }

          if (match != null)
          {
            resolved = true;
            int ordinal = offset + match.GetOrdinal();
            reference.eI(ordinal, ApplyTableAlias(analyzed, match, table.GetAlias()));
          }
        }

        // A reference on a matching table that stays unresolved throws, unless MP is set. The
        // message uses "table.column", or just the column when NameHelper.V holds for the table part.
        if (!resolved && !((VZR)reference).MP())
        {
          string name = node.MH();
          name = NameHelper.V(name) ? node.Mo() : name + "." + node.Mo();
          throw new System.Exception("Column or function '" + name + "' is not recognized");
        }
      }

      return expanded;
    }

    /// <summary>
    /// Updates the table alias of the given column metadata.
    /// </summary>
    /// <param name="analyzed">a value indicating whether the table alias is applied.</param>
    /// <param name="info">column metadata.</param>
    /// <param name="tableAlias">the alias of a query table.</param>
    private EvdeFen.Sql.ColumnInfo ApplyTableAlias(bool analyzed, EvdeFen.Sql.ColumnInfo info, string tableAlias)
    {
      if (!analyzed)
      {
        return info;
      }

      // Table aliases with this prefix keep their metadata unchanged.
      if (tableAlias != null && tableAlias.StartsWith("mq1234567890"))
      {
        return info;
      }

      // When an internal table name exists, all extra info is copied as name/value pairs and one
      // more InternalTableName entry with an empty value is appended. Otherwise null extra info is
      // passed.
      string internalTable = info.GetExtraInfo("InternalTableName");

      VBA<string> extraInfo = null;
      if (internalTable != null && internalTable.Length > 0)
      {
        extraInfo = new VBA<string>();
        string[] names = info.ListExtraInfoNames();
        foreach (string name in names)
        {
          extraInfo.Add(name);
          extraInfo.Add(info.GetExtraInfo(name));
        }

        extraInfo.Add("InternalTableName");
        extraInfo.Add("");
      }

      // A new metadata object is built, so the input info is never modified; only the table alias
      // and extra info differ from it.
      EvdeFen.Sql.ColumnInfo result = new EvdeFen.Sql.MetaInfo(info.GetOrdinal(), info.GetCatalogName(), info.GetSchemaName(), info.GetTableName(), tableAlias, info.GetColumnName()
, info.GetColumnAlias(), info.GetDataType(), info.GetBinaryDataType(), info.GetColumnSize(), info.GetPrecision(), info.GetScale(), info.GetIsDbGenerated(), info.GetIsOwnedByDB(), info.GetIsHidden(), info.GetIsNullable(), info.GetIsReadonly(), info.GetIsKey(), info.GetIsAutoIncrement(), info.GetDescription(), info.GetReference(), extraInfo);
      return result;
    }

    /// <summary>
    /// Groups the column references by the tables they belong to.
    /// </summary>
    /// <param name="table">the query table.</param>
    /// <param name="tables">a table list that receives the tables of the query.</param>
    private NjI<EvdeFen.Sql.SqlTable, VBA<QueryColumnNode>> GroupReferencesByTable(EvdeFen.Sql.SqlTable table, VBA<EvdeFen.Sql.SqlTable> tables)
    {
      // For a plain table, the group is the unique references for its alias.
      NjI<EvdeFen.Sql.SqlTable, VBA<QueryColumnNode>> grouped = new NjI<EvdeFen.Sql.SqlTable, VBA<QueryColumnNode>>();
      if (!table.IsNestedJoinTable())
      {
        VBA<QueryColumnNode> references = MM(table.GetAlias());

        grouped.eZ(table, references);
        tables.Add(table);
      }
      else
      {
        // For a nested join, all unique references are handed out to the joined tables in order. A
        // reference leaves the pool once claimed, so it lands in at most one table. References
        // matching no table are dropped.
        VBA<QueryColumnNode> remaining = MM(null);

        VBA<EvdeFen.Sql.SqlTable> joinedTables = SelectBinder.N(table);
        using(SnapshotEnumerator<EvdeFen.Sql.SqlTable> tableEnum = joinedTables.X()) while (tableEnum.MoveNext())
        {
          EvdeFen.Sql.SqlTable joinedTable = tableEnum.Current;
          string alias = joinedTable.GetAlias();
          VBA<QueryColumnNode> references = new VBA<QueryColumnNode>();
          grouped.eZ(joinedTable, references);
          tables.Add(joinedTable);

          // The index advances only when nothing was removed, because RemoveAt shifts the next
          // item into the current slot.
          for (int index = 0; index < remaining.cR(); )
          {
            QueryColumnNode reference = remaining.uH(index);
            if (TextHelper.Q(alias, reference.MH()))
            {
              remaining.RemoveAt(index);
              references.Add(reference);
            }
            else
            {
              index++;
            }
          }
        }

      }

      return grouped;
    }

    /// <summary>
    /// Sets a value indicating whether the query is handled by the EvdeFen data engine or not.
    /// </summary>
    /// <param name="handled">A boolean value that describes whether the query is handled by the EvdeFen data engine or not.</param>
    public void MD(bool handled)
    {
      handledByEngine = handled;
      return;
    }

    /// <summary>
    /// Retrieves a value indicating whether the query is handled by the EvdeFen data engine or not.
    /// </summary>
    public bool qu()
    {
      bool handled = handledByEngine;
      return handled;
    }

    /// <summary>
    /// Sets references to an important local data.
    /// </summary>
    /// <param name="columns">the available columns for use in the query.</param>
    /// <param name="collectOuter">a boolean value that describes whether result objects of an outer query are collected.</param>
    public void en(NjK<string, NOO> columns, bool collectOuter)
    {
      availableColumns = columns;
      collectOuterResults = collectOuter;
    }

    /// <summary>
    /// Decompose all pseude columns in the given expression list to expressions that refer to database tables.
    /// </summary>
    /// <param name="columns">a list of database expressions.</param>
    /// <param name="analyzed">indicating whether the table alias is applied to the column metadata.</param>
    /// <param name="qualified">indicating whether columns are matched by table alias.</param>
    /// <param name="tables">the query tables.</param>
    /// <param name="columnsByName">column metadata indexed by name.</param>
    /// <param name="columnInfos">array of aggregated database column metadata.</param>
    /// <param name="offset">the ordinal offset of the columns.</param>
    private void ExpandColumns(VBA<IExpressionNode> columns, bool analyzed, bool qualified, VBA<EvdeFen.Sql.SqlTable> tables, NjI<string, VBA<EvdeFen.Sql.ColumnInfo>> columnsByName, EvdeFen.Sql.ColumnInfo[] columnInfos, int offset)
    {
      // A resolved "*" is replaced in place by its expansion, and index skips the inserted items.
      // For example, "*" becoming 5 columns removes 1 and inserts 5, so index and
      // remoteColumnCount both grow by 4.
      for (int index = 0; index < columns.cR(); index++)
      {
        IExpressionNode column = columns.uH(index);
        using(SnapshotEnumerator<EvdeFen.Sql.SqlTable> tableEnum = tables.X()) while (tableEnum.MoveNext())
        {
          EvdeFen.Sql.SqlTable table = tableEnum.Current;
          VBA<QueryColumnNode> expanded = ResolveColumns(analyzed, qualified, columnsByName, columnInfos, column, table, offset);
          if (expanded != null && expanded.cR() > 0)
          {
            columns.RemoveAt(index);
            int position = index;
            using(SnapshotEnumerator<QueryColumnNode> expandedEnum = expanded.X()) while (expandedEnum.MoveNext())
            {
              QueryColumnNode item = expandedEnum.Current;
              columns.J(position++, item);
            }
            int added = -1 + expanded.cR();
            index += added;
            remoteColumnCount += added;
          }
        }
      }

      // External results, outer results and server controller columns are resolved against each
      // table so their references get ordinals too. Their return values are not spliced into any
      // list.
      using(SnapshotEnumerator<EvdeFen.Sql.SqlTable> tableEnum = tables.X()) while (tableEnum.MoveNext())
      {
        EvdeFen.Sql.SqlTable table = tableEnum.Current;
        using(SnapshotEnumerator<IExpressionNode> resultEnum = externalResults.X())
        {
          if (resultEnum.MoveNext())
          {
            IExpressionNode result = resultEnum.Current;
            ResolveColumns(analyzed, qualified, columnsByName, columnInfos, result, table, offset);
          }
        }

        using(SnapshotEnumerator<IExpressionNode> resultEnum = outerResults.X())
        {
          if (resultEnum.MoveNext())
          {
            IExpressionNode result = resultEnum.Current;
            ResolveColumns(analyzed, qualified, columnsByName, columnInfos, result, table, offset);
          }
        }

        foreach (Nju controller in serverControllers.Values)
        {
          using(SnapshotEnumerator<OuterColumnReference> serverColumnEnum = controller.J().X()) while (serverColumnEnum.MoveNext())
          {
            OuterColumnReference serverColumn = serverColumnEnum.Current;
            ResolveColumns(analyzed, qualified, columnsByName, columnInfos, serverColumn, table, offset);
          }
        }
      }

      // The reference list is rebuilt after expansion so it includes the newly inserted column
      // copies; unused marking is not repeated.
      InitializeReferences(false);
      return;
    }

    /// <summary>
    /// Deinitializes all references to expressions, tables and columns.
    /// </summary>
    public void qf()
    {
      if (queryColumns != null)
      {
        using(SnapshotEnumerator<IExpressionNode> columnEnum = queryColumns.X()) while (columnEnum.MoveNext())
        {
          IExpressionNode column = columnEnum.Current;
          column.Ms();
        }

      }

      if (externalResults != null)
      {
        using(SnapshotEnumerator<IExpressionNode> resultEnum = externalResults.X()) while (resultEnum.MoveNext())
        {
          IExpressionNode result = resultEnum.Current;
          result.Ms();
        }

      }

      if (outerResults != null)
      {
        using(SnapshotEnumerator<IExpressionNode> resultEnum = outerResults.X()) while (resultEnum.MoveNext())
        {
          IExpressionNode result = resultEnum.Current;
          result.Ms();
        }
      }

      return;
    }

    /// <summary>
    /// Passes the query columns to the server query controller of the connection.
    /// </summary>
    /// <param name="columns">the columns used in the query.</param>
    private void ApplyRequiredColumns(VBA<IExpressionNode> columns)
    {
      Nju controller = connection.Ac();
      if (controller != null)
      {
        controller.p(columns);
      }

      return;
    }

    /// <summary>
    /// Transforms the query columns into database columns.
    /// </summary>
    /// <param name="analyzed">A boolean value that describes whether the table alias is applied to the column metadata.</param>
    /// <param name="qualified">A boolean value that describes whether columns are matched by table alias.</param>
    /// <param name="tables">The query tables.</param>
    /// <param name="columnsByName">Column metadata indexed by name.</param>
    /// <param name="columnInfos">The database metadata.</param>
    /// <param name="offset">The ordinal offset of the columns.</param>
    public void c(bool analyzed, bool qualified, VBA<EvdeFen.Sql.SqlTable> tables, NjI<string, VBA<EvdeFen.Sql.ColumnInfo>> columnsByName, EvdeFen.Sql.ColumnInfo[] columnInfos, int offset)
    {
      ExpandColumns(this.qc(), analyzed, qualified, tables, columnsByName, columnInfos, offset);
      return;
    }

    /// <summary>
    /// Retrieves the database connection associated with the Analyzer object.
    /// </summary>
    public NOV qA()
    {
      return connection;
    }

    /// <summary>
    /// Traverses the expression tree recursively to detect columns and external result objects.
    /// </summary>
    /// <param name="node">a subtree node.</param>
    private VBA<QueryColumnNode> CollectColumns(IExpressionNode node)
    {
      VBA<QueryColumnNode> columns = new VBA<QueryColumnNode>();
      VBA<VZR> children = node.Mg();
      if (children != null)
      {
        using(SnapshotEnumerator<VZR> childEnum = children.X()) while (childEnum.MoveNext())
        {
          VZR child = childEnum.Current;
          columns.Q(CollectColumns(child));
        }

      }

      if (node is QueryColumnNode)
      {
        columns.Add((QueryColumnNode)node);
      }

      return columns;
    }

    /// <summary>
    /// Appends the qualified name, alias and cross apply of the given table.
    /// </summary>
    /// <param name="builder">the query being built.</param>
    /// <param name="table">a query table.</param>
    private TextBuilder AppendTable(TextBuilder builder, EvdeFen.Sql.SqlTable table)
    {
      bool qualified = false;
      if (table.GetCatalog() != null)
      {
        builder = NjB.r(builder, table.GetCatalog());
        qualified = true;
      }

      if (table.GetSchema() != null)
      {
        if (qualified)
        {
          builder.WH(".");
        }
        builder = NjB.r(builder, table.GetSchema());
        qualified = true;
      }

      if (table.GetName() != null)
      {
        if (qualified)
        {
          builder.WH(".");
        }
        builder = NjB.r(builder, table.GetName());
      }

      string alias = table.GetAlias();
      if (!NameHelper.V(alias))
      {
        builder.WH(" AS ");
        builder = NjB.r(builder, alias);
      }

      EvdeFen.Sql.SqlCrossApply crossApply = table.GetCrossApply();
      if (crossApply != null)
      {
        EvdeFen.Sql.SqlBuilder sqlBuilder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
        builder.WH(sqlBuilder.BuildCrossApply(crossApply));
      }

      return builder;
    }

    /// <summary>
    /// Builds the query conditions for the given tables.
    /// </summary>
    /// <param name="tables">the query tables.</param>
    /// <param name="odataQuery">the OData query of the table.</param>
    private string[] BuildQueryConditions(VBA<EvdeFen.Sql.SqlTable> tables, string odataQuery)
    {
      return subqueryServers.p(this.qc(), tables, odataQuery);
    }

    /// <summary>
    /// Prepares the subqueries of the specified table.
    /// </summary>
    /// <param name="table">a query table.</param>
    public void MW(EvdeFen.Sql.SqlTable table)
    {
      VBA<EvdeFen.Sql.SqlTable> tables = new VBA<EvdeFen.Sql.SqlTable>();
      tables.Add(table);
      subqueryServers.O(this.qc(), tables);
    }

    /// <summary>
    /// Returns a list of all unique columns reachable from the root table.
    /// </summary>
    public VBA<IExpressionNode> qc()
    {
      // The result is computed once and cached in queryColumns. Later calls, including those from
      // MM, c, MW and es, return the same list.
      if (queryColumns != null)
      {
        return queryColumns;
      }

      IExpressionNode externalRoot = null;
      IExpressionNode outerRoot = null;

      System.Collections.Generic.HashSet<IExpressionNode> roots = new System.Collections.Generic.HashSet<IExpressionNode>();
      foreach (NOO source in availableColumns.Values)
      {
        using(SnapshotEnumerator<QueryColumnNode> referenceEnum = source.As().X()) while (referenceEnum.MoveNext())
        {
          QueryColumnNode reference = referenceEnum.Current;
          IExpressionNode root = reference;
          while (root.Mv() != null)
          {
            root = root.Mv();
          }

          // A root with Mx becomes the external root, and a later one replaces an earlier one.
          // Outer roots are taken only when collectOuterResults is set, and likewise the last one
          // wins.
          if (root.Mx())
          {
            externalRoot = root;
          }
          else
          {
            if (collectOuterResults && root.Mq() && !(root.MM()))
            {
              outerRoot = root;
            }
            else
            {
              // Many references share one root, and the set keeps each root once.
              if (roots.Contains(root))
              {
                continue;
              }

              roots.Add(root);
            }
          }
        }

      }

      if (externalRoot != null)
      {
        // The root is inserted at index 0, ahead of its flattened leaves. InitializeReferences and
        // ExpandColumns read only that first entry.
        externalResults = Flatten(externalRoot.Mg());
        externalResults.Insert(0, externalRoot);
      }

      if (outerRoot != null)
      {
        outerResults = Flatten(outerRoot.Mg());
        outerResults.Insert(0, outerRoot);
      }

      VBA<IExpressionNode> columns = new VBA<IExpressionNode>();
      foreach (IExpressionNode root in roots)
      {
        columns.Add(root);
      }

      IExpressionNode[] sorted = columns.G(typeof(IExpressionNode));
      // Od orders by Mf ascending, and Array.Sort is not stable, so ties may come out in any
      // order.
      System.Array.Sort(sorted, new ExpressionAnalyzer.Od());

      // Columns with MM, Mq or Me set are not counted as remote.
      remoteColumnCount = 0;
      foreach (IExpressionNode column in sorted)
      {
          if (column.MM() || column.Mq() || column.Me())
          {
            continue;
          }

          remoteColumnCount++;
      }

      columns.Clear();
      columns.Q(sorted);
      queryColumns = columns;
      // queryColumns must be assigned before this call because InitializeReferences iterates it.
      // The connection's controller receives the final list last.
      InitializeReferences(true);
      ApplyRequiredColumns(columns);
      return columns;
    }

    /// <summary>
    /// Retrieves the number of columns used in the query on the remote data source.
    /// </summary>
    public int qD()
    {
      return remoteColumnCount;
    }

    /// <summary>
    /// Retrieves the number of rows to skip from previous result.
    /// </summary>
    public int qW()
    {
      return skipCount;
    }

    /// <summary>
    /// Sets the number of rows to skip from previous result.
    /// </summary>
    /// <param name="count">The number of rows to skip.</param>
    public void MH(int count)
    {
      skipCount = count;
      return;
    }

    /// <summary>
    /// Retrieves the maximum number of rows to return.
    /// </summary>
    public int qH()
    {
      return maxRows;
    }

    /// <summary>
    /// Sets the maximum number of rows to return.
    /// </summary>
    /// <param name="count">The maximum number of rows to return.</param>
    public void MA(int count)
    {
      maxRows = count;
      return;
    }

    /// <summary>
    /// Gets external result objects.
    /// </summary>
    public VBA<IExpressionNode> qM()
    {
      return externalResults;
    }

    /// <summary>
    /// Gets external result objects that are owned by an outer query.
    /// </summary>
    public VBA<IExpressionNode> qq()
    {
      return outerResults;
    }

    /// <summary>
    /// Gets the specified query table.
    /// </summary>
    public VBA<EvdeFen.Sql.SqlTable> Mc(int index)
    {
      return queryTables.F(index);
    }

    /// <summary>
    /// Initializes query tables.
    /// </summary>
    /// <param name="index">Table index.</param>
    /// <param name="tables">Query tables.</param>
    public void el(int index, VBA<EvdeFen.Sql.SqlTable> tables)
    {
      if (queryTables == null)
        queryTables = new NjI<int, VBA<EvdeFen.Sql.SqlTable>>();
      queryTables.eZ(index, tables);
      return;
    }

    /// <summary>
    /// Prepares subqueries.
    /// </summary>
    /// <param name="tableCount">The total number of tables in the query.</param>
    /// <param name="parallelQueries">Parallel queries</param>
    public void es(int tableCount, int parallelQueries)
    {
      // Created only once. Later calls are ignored even when the counts differ. Mf, Mq, eP and the
      // condition builder all depend on it.
      if (subqueryServers == null)
      {
        subqueryServers = new NOh(tableCount, parallelQueries, connection);
        subqueryServers.h(this.qc(), queryTables.F(0), null);
      }
      return;
    }

    /// <summary>
    /// Determines whether the specified table is a type of subquery tables.
    /// </summary>
    /// <param name="table">a database table</param>
    public bool Mf(EvdeFen.Sql.SqlTable table)
    {
      return subqueryServers.i(table);
    }

    /// <summary>
    /// Modifies the OData query condition and columns for the specified table.
    /// </summary>
    /// <param name="table">a database table</param>
    /// <param name="odataQuery">an OData query</param>
    public void eY(EvdeFen.Sql.SqlTable table, string odataQuery)
    {
      // A null OData query leaves any earlier entry for the table in place.
      if (odataQuery != null)
      {
        odataQueries.eZ(table, odataQuery);
      }
      return;
    }

    /// <summary>
    /// Determines whether the specified table has its OData query and removes it.
    /// </summary>
    /// <param name="table">a database table</param>
    public bool Mj(EvdeFen.Sql.SqlTable table)
    {
      // Returns true at most once per stored entry, because the entry is removed.
      if (!odataQueries.ContainsKey(table))
      {
        return false;
      }

      odataQueries.d(table);
      return true;
    }

    /// <summary>
    /// Retrieves the OData query parameters for the specified table.
    /// </summary>
    /// <param name="table">a database table</param>
    public EvdeFen.Sql.QueryParameterCollection Mq(EvdeFen.Sql.SqlTable table)
    {
      return subqueryServers.y(table);
    }

    /// <summary>
    /// Retrieves the resultset that associated to the specified table.
    /// </summary>
    /// <param name="table">a query table</param>
    /// <param name="index">resultset index</param>
    public NOE eP(EvdeFen.Sql.SqlTable table, int index)
    {
      return subqueryServers.U(table, index, null);
    }

    /// <summary>
    /// Analyzes the given select statement and returns an array of select statements with actual column lists required for server query.
    /// </summary>
    /// <param name="distinct">whether the query selects distinct rows</param>
    /// <param name="table">a database table</param>
    /// <param name="metadata">the database metadata</param>
    /// <remarks>
    /// You should call this.qc() before calling this method. After calling this.qc(), you must call this.qf() if a subsequent query will be performed.
    /// </remarks>
    public EvdeFen.Sql.SqlParser[] gj(bool distinct, EvdeFen.Sql.SqlTable table, Xp metadata)
    {
      // Pass-through branch. The table-valued function must carry exactly one argument that
      // evaluates to a string; that string is sent as the native query unparsed, and no column
      // analysis is done.
      if (SelectBinder.r(table) && this.qA().AD().m())
      {
        EvdeFen.Sql.SqlTableValueFunction function = table.GetTableValueFunction();
        EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> values = function.GetValues();
        if (values == null || values.Size() != 1)
        {
          throw new System.Exception("The native query cannot be spotted from the SELECT statement with table-valued function");
        }

        TextBuilder nativeQuery = new TextBuilder();
        EvdeFen.Sql.SqlValue value = values.Get(0).Evaluate();
        if (value == null || value.GetValueType() != EvdeFen.Sql.SqlValueType.STRING)
        {
          throw new System.Exception("Cannot extract the native query");
        }

        nativeQuery.WH(value.GetValueAsString("Unknown native query"));
        string queryText = nativeQuery.ToString();
        EvdeFen.Sql.SqlPassThroughStatement passThrough = new EvdeFen.Sql.SqlPassThroughStatement(new EvdeFen.Sql.SqlTokenizer(queryText));
        return new EvdeFen.Sql.SqlParser[] { new EvdeFen.Sql.SqlParser(queryText, passThrough, EvdeFen.Sql.StatementType.UNPARSED) };
      }

      // Every later step walks this list, so it fixes the order in which tables contribute columns
      // to the SELECT list.
      VBA<EvdeFen.Sql.SqlTable> tables = new VBA<EvdeFen.Sql.SqlTable>();
      NjI<EvdeFen.Sql.SqlTable, VBA<QueryColumnNode>> referencesByTable = GroupReferencesByTable(table, tables);

      TextBuilder query = new TextBuilder();
      query.WH("SELECT ");
      if (distinct)
      {
        query.WH("DISTINCT ");
      }

      // True only when no table has any column reference at all. The first wildcard table then
      // gets a minimal key-based column list in place of "*".
      bool noReferences = true;
      using (SnapshotEnumerator<EvdeFen.Sql.SqlTable> tableEnum = tables.X()) while (tableEnum.MoveNext())
      {
        EvdeFen.Sql.SqlTable current = tableEnum.Current;
        if (referencesByTable.F(current).cR() > 0)
        {
          noReferences = false;
          break;
        }
      }

      bool hasColumns = false;
      using (SnapshotEnumerator<EvdeFen.Sql.SqlTable> tableEnum = tables.X()) while(tableEnum.MoveNext())
      {
        EvdeFen.Sql.SqlTable current = tableEnum.Current;
        VBA<QueryColumnNode> references = referencesByTable.F(current);
        // A table with no references, or with any reference whose alias is "*", is selected with a
        // wildcard rather than column by column.
        bool useWildcard = references.cR() == 0;
        bool hasSpecial = false;
        using(SnapshotEnumerator<QueryColumnNode> referenceEnum = references.X()) while (referenceEnum.MoveNext())
        {
          QueryColumnNode reference = referenceEnum.Current;
          useWildcard = useWildcard || NameHelper.X(reference.MA(), "*");
          // Server functions and pseudo-columns (MP or Ml) cannot be covered by "*", so they are
          // still listed after the wildcard.
          hasSpecial = hasSpecial || ((VZR)reference).MP() || ((VZR)reference).Ml();
        }

        if (useWildcard)
        {
          EvdeFen.Sql.SqlBuilder builder = EvdeFen.Sql.SqlBuilder.CreateBuilder();
          EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();

          if (references.cR() > 0 || noReferences)
          {
            // The wildcard is qualified with the table only when the grouping holds entries;
            // otherwise it is emitted unqualified.
            columns.Add(new EvdeFen.Sql.SqlWildcardColumn(referencesByTable.N() > 0 ? current : null));
          }

          // Only the first table can reach this, because noReferences is cleared at the end of the
          // first wildcard table. Subquery tables are excluded, and Mf needs es to have created
          // subqueryServers first. Selection order is key columns, else the first column whose
          // IsPseudoColumn extra info is not "true", else the first column.
          if (noReferences && references.cR() == 0 && !(Mf(table)))
          {
            EvdeFen.Sql.ColumnInfo[] infos = metadata.GetColumns(current.GetCatalog(), current.GetSchema(), current.GetName());
            if (infos.Length > 0)
            {
              EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> selected = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
              foreach (EvdeFen.Sql.ColumnInfo info in infos)
              {
                if(info.GetIsKey()) {
                  selected.Add(new EvdeFen.Sql.SqlGeneralColumn(current, info.GetColumnName()));
                }
              }
              if(selected.Size() == 0) {
                foreach (EvdeFen.Sql.ColumnInfo info in infos)
                {
                  if(!NameHelper.X(info.GetExtraInfo("IsPseudoColumn"), "true"))
                  {
                    selected.Add(new EvdeFen.Sql.SqlGeneralColumn(current, info.GetColumnName()));
                    break;
                  }
                }
              }
              if(selected.Size() == 0) {
                selected.Add(new EvdeFen.Sql.SqlGeneralColumn(current, infos[0].GetColumnName()));
              }
              columns.Clear();
              columns.AddAll(selected);
            }
          }

          if (columns.Size() > 0)
          {
            if (hasColumns)
            {
              query.WH(", ");
            }
            query.WH(builder.BuildColumns(columns));
            hasColumns = true;
          }
          // Cleared so that later tables in a join fall back to a plain wildcard instead of
          // repeating the key-column selection.
          noReferences = false;
        }

        // With a wildcard, plain columns are skipped because "*" already returns them; only MP or
        // Ml references are appended.
        if (!useWildcard || hasSpecial)
        {
          using (SnapshotEnumerator<QueryColumnNode> referenceEnum = references.X()) while (referenceEnum.MoveNext())
          {
            QueryColumnNode reference = referenceEnum.Current;
            if (useWildcard && !(((VZR)reference).MP() || ((VZR)reference).Ml()))
            {
              continue;
            }

            // MI writes the reference into the builder and returns it. A separator goes in only
            // after an earlier column.
            query = reference.MI(hasColumns ? query.WH(", ") : query);
            hasColumns = true;
          }

        }

        // The pivot becomes a marker formula column. Its parameters are the value column, then the
        // pivot column for UNPIVOT only, then the list columns rebound to this table. gs later
        // expects this formula as the last SELECT column.
        if (current.GetPivot() != null)
        {
          EvdeFen.Sql.SqlPivot pivot = current.GetPivot();
          EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> parameters = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression>();
          parameters.Add(pivot.GetValueColumn());
          if (pivot.GetType() == EvdeFen.Sql.PIVOTType.UNPIVOT)
          {
            parameters.Add(pivot.GetPivotColumn());
          }

          EvdeFen.Sql.SqlExpression[] pivotColumns = pivot.GetColumnList();
          foreach (EvdeFen.Sql.SqlExpression item in pivotColumns)
          {
            if (item is EvdeFen.Sql.SqlColumn)
            {
              // Rebinding keeps each column's name and alias but ties it to the current query
              // table.
              parameters.Add(BindColumnToTable((EvdeFen.Sql.SqlColumn)item, current));
            }
          }

          string functionName = pivot.GetType() == EvdeFen.Sql.PIVOTType.PIVOT ? "_@@@PIVOT@@@_" : "_@@@UNPIVOT@@@_";
          string alias = current.GetAlias();
          EvdeFen.Sql.SqlFormulaColumn formula = NameHelper.V(alias) ? new EvdeFen.Sql.SqlFormulaColumn(functionName, parameters) : new EvdeFen.Sql.SqlFormulaColumn(functionName, alias, parameters);
          EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> formulaColumns = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
          formulaColumns.Add(formula);
          query.WH(", ").WH(EvdeFen.Sql.SqlBuilder.CreateBuilder().BuildColumns(formulaColumns));
        }
      }

      query.WH(" FROM ");
      if (table.IsNestedJoinTable())
      {
        query.WH(EvdeFen.Sql.SqlBuilder.CreateBuilder().BuildTable(table.GetNestedJoin()));
      }
      else
      {
        if (table.IsFunctionValueTable())
        {
          query.WH(EvdeFen.Sql.SqlBuilder.CreateBuilder().BuildTableValueFunction(table.GetTableValueFunction()));
        }
        else
        {
          query = AppendTable(query, table);
        }
      }

      // One statement is produced per condition string, each starting from the same SELECT ...
      // FROM text. An empty condition array yields an empty result.
      string[] conditions = BuildQueryConditions(tables, odataQueries.F(table));
      EvdeFen.Sql.SqlParser[] parsers = new EvdeFen.Sql.SqlParser[conditions.Length];
      int index = 0;
      foreach (string condition in conditions)
      {
        TextBuilder fullQuery = new TextBuilder(query.ToString());
        fullQuery.WH(" ").WH(condition);

        EvdeFen.Sql.SqlParser parser = EvdeFen.Sql.SqlParser.Parse(fullQuery.ToString());
        if (metadata != null)
        {
          // Normalization runs only when metadata is given; otherwise the parser is returned as
          // parsed.
          EvdeFen.Sql.SqlParser.Normalize(parser, metadata, metadata.Bc());
        }

        parsers[index] = parser;
        index++;
      }


      return parsers;
    }

    /// <summary>
    /// Rebinds the given column to the specified table.
    /// </summary>
    /// <param name="column">A database column.</param>
    /// <param name="table">A query table.</param>
    private EvdeFen.Sql.SqlExpression BindColumnToTable(EvdeFen.Sql.SqlColumn column, EvdeFen.Sql.SqlTable table)
    {
      if (column is EvdeFen.Sql.SqlGeneralColumn)
      {
        // A wildcard is rebuilt as a wildcard on the new table; other general columns keep their
        // name, alias, value expression and alias flag. Non-general columns are returned
        // unchanged.
        if(column is EvdeFen.Sql.SqlWildcardColumn) {
          column = new EvdeFen.Sql.SqlWildcardColumn(table);
        }
        else {
          column = new EvdeFen.Sql.SqlGeneralColumn(table, column.GetColumnName(), column.GetAlias(), column.GetValueExpr(), column.HasAlias());
        }
      }

      return column;
    }

    /// <summary>
    /// Constructs a list of unique column references for the given table.
    /// </summary>
    /// <param name="tableAlias">the alias of a server query table.</param>
    public VBA<QueryColumnNode> MM(string tableAlias)
    {
      // qc is called for its side effect of building columnReferences.
      this.qc();
      object marker = new object();
      NjI<string, object> seen = new NjI<string, object>();
      VBA<QueryColumnNode> unique = new VBA<QueryColumnNode>();
      using (SnapshotEnumerator<QueryColumnNode> referenceEnum = columnReferences.X()) while (referenceEnum.MoveNext())
      {
        QueryColumnNode reference = referenceEnum.Current;
        NVV.y(!(reference.qs() == null));
        // With a null tableAlias, all references pass except NNI ones, which must have a null
        // table alias.
        if ((tableAlias != null || reference is NNI) && !NameHelper.X(reference.qs().GetAlias(), tableAlias))
        {
          continue;
        }

        if (((VZR)reference).MP())
        {
          // For MP references, Me without Mx is skipped. Otherwise at least one of Mu, Mc, Mq, MM
          // or Mx is required, or the query is refused.
          if (reference.Me() && !(reference.Mx()))
          {
            continue;
          }

          if (!(reference.Mu() || reference.Mc() || reference.Mq() || reference.MM() || reference.Mx()))
          {
            throw new System.Exception("Query cannot be executed since there are no results for server function or pseudo-column value: " + reference.Mo());
          }
        }

        // The dedup key is the uppercased column name, plus "->" and the table alias when no table
        // filter is given. An Ml alias is appended the same way. For example, "summary" on alias
        // "i" with function alias "cnt" gives "SUMMARY->I->CNT".
        string key = reference.qP();
        if (key != null)
        {
          string alias = reference.qs().GetAlias();
          if (tableAlias == null && alias != null)
          {
            key += "->" + alias;
          }

          key = key.ToUpper();
        }

        if (((VZR)reference).Ml())
        {
          string functionAlias = reference.MA();
          if (functionAlias != null)
          {
            functionAlias = functionAlias.ToUpper();

            if (key != null)
            {
              key += "->" + functionAlias;
            }
            else
            {
              key = functionAlias;
            }
          }
        }

        // The first reference for a key wins, and later duplicates are dropped.
        if (!(seen.ContainsKey(key)))
        {
          seen.eZ(key, marker);
          unique.Add(reference);
        }
      }

      return unique;
    }

    /// <summary>
    /// Rewrites a server query on a pivoted or unpivoted table.
    /// </summary>
    /// <param name="statement">A server query candidate.</param>
    /// <param name="table">A query table.</param>
    /// <param name="pivotColumnNames">Pivot columns specified by the user.</param>
    /// <remarks>
    /// 1. Columns that do not exist in the source table are removed from the server query.
    /// 2. If the server query contains PIVOT, the value column is aggregated into
    /// "_@@@PIVOT_AGGREGATION@@@_" by nested grouping subqueries.
    /// 3. If the server query contains PIVOT, the outer pivot column is made to point to
    /// the aggregated column.
    /// </remarks>
    public EvdeFen.Sql.SqlQueryStatement gs(EvdeFen.Sql.SqlQueryStatement statement, EvdeFen.Sql.SqlTable table, string[] pivotColumnNames)
    {
      if (table.GetPivot() != null && statement is EvdeFen.Sql.SqlSelectStatement)
      {
        EvdeFen.Sql.SqlPivot pivot = table.GetPivot();
        string alias = NameHelper.V(table.GetAlias()) ? "" : table.GetAlias();

        // PIVOT requires the value column to be a formula whose name SelectBinder.L accepts. Anything else
        // is rejected before the statement is touched.
        if (pivot.GetType() == EvdeFen.Sql.PIVOTType.PIVOT && !((pivot.GetValueColumn() is EvdeFen.Sql.SqlFormulaColumn) && SelectBinder.L(pivot.GetValueColumn().GetColumnName())))
        {
          throw new System.Exception("Wrong pivot column specified.");
        }

        EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> extraColumns = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();

        // Names the user listed that are neither the PIVOT's pivot column nor a column of the
        // known set become extra columns on the table alias. For UNPIVOT the known set is the
        // column list; for PIVOT it is the columns inside the aggregate.
        if (pivotColumnNames != null)
        {
          EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> knownColumns = pivot.GetType() == EvdeFen.Sql.PIVOTType.UNPIVOT ? ExtractColumns(pivot.GetColumnList()) : CollectAggregateColumns(pivot.GetValueColumn(), null);
          foreach (string name in pivotColumnNames)
          {
            if (pivot.GetType() == EvdeFen.Sql.PIVOTType.PIVOT && NameHelper.X(name, pivot.GetPivotColumn().GetColumnName()))
            {
              continue;
            }
            else
            {
              bool known = false;
              using(EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> knownEnum = knownColumns.GetEnumerator()) while (knownEnum.MoveNext())
              {
                EvdeFen.Sql.SqlColumn column = knownEnum.Current;
                if (NameHelper.X(name, column.GetColumnName()))
                {
                  known = true;
                  break;
                }
              }
              if (!(known))
              {
                EvdeFen.Sql.SqlTable aliasTable = new EvdeFen.Sql.SqlTable(alias);
                extraColumns.Add(new EvdeFen.Sql.SqlGeneralColumn(aliasTable, name, name));
              }
            }
          }
        }

        // For PIVOT, the pivot list columns and the extra columns are dropped from the statement;
        // the extras are prepended again below, so they appear once. For UNPIVOT, the pivot and
        // value columns are dropped instead.
        EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> excludedColumns = pivot.GetType() == EvdeFen.Sql.PIVOTType.PIVOT ? ExtractColumns(pivot.GetColumnList()) : null;
        EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();

        using(EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> columnEnum = statement.GetColumns().GetEnumerator()) while (columnEnum.MoveNext())
        {
          EvdeFen.Sql.SqlColumn column = columnEnum.Current;
          // Wildcards are removed because the rewritten statement must name its columns explicitly
          // for the grouping below.
          if (column is EvdeFen.Sql.SqlWildcardColumn || NameHelper.X(column.GetColumnName(), "*"))
          {
            continue;
          }

          if (excludedColumns != null)
          {
            bool excluded = false;
            using(EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> excludedEnum = excludedColumns.GetEnumerator()) while (excludedEnum.MoveNext())
            {
              EvdeFen.Sql.SqlColumn other = excludedEnum.Current;
              if (HaveSameName(column, other))
              {
                excluded = true;
                break;
              }
            }

            using(EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> extraEnum = extraColumns.GetEnumerator()) while (extraEnum.MoveNext())
            {
              EvdeFen.Sql.SqlColumn other = extraEnum.Current;
              if (HaveSameName(column, other))
              {
                excluded = true;
                break;
              }
            }

            if (!(excluded))
            {
              columns.Add(column);
            }
          }
          else
          {
            if (HaveSameName(column, pivot.GetPivotColumn()) || HaveSameName(column, pivot.GetValueColumn()))
            {
              continue;
            }

            columns.Add(column);
          }
        }

        // Inserting at position 0 while walking backwards keeps the extras in their original
        // order. For example, extras [X, Y] before [A, P] give [X, Y, A, P].
        for (int index = extraColumns.Size() - 1; index >= 0; index--)
        {
          columns.Add(0, extraColumns.Get(index));
        }

        statement.SetColumns(columns);

        EvdeFen.Sql.SqlTable source = new EvdeFen.Sql.SqlTable(table.GetCatalog(), table.GetSchema(), table.GetName(), alias, table.GetJoin(), table.GetNestedJoin(), table.GetQuery(), table.GetTableValueFunction(), table.GetCrossApply(), null);
        if (pivot.GetType() == EvdeFen.Sql.PIVOTType.PIVOT)
        {
          EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> innerColumns = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
          EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> innerGroupBy = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression>();

          // Everything except the last column is treated as a grouping column. The last one is the
          // pivot formula appended by gj and is cast as such further down.
          for (int index = columns.Size() - 2; index >= 0; index--)
          {
            EvdeFen.Sql.SqlColumn column = columns.Get(index);
            innerColumns.Add(0, column);
            innerGroupBy.Add(column);
          }
          // Example: for columns [A, B, PIVOTF], the inner query selects A, B, pivot and value
          // grouped by A, B and pivot. The outer query selects A, B and the aggregation grouped by
          // A and B.
          innerGroupBy.Add(pivot.GetPivotColumn());

          innerColumns.Add(pivot.GetPivotColumn());
          innerColumns.Add(pivot.GetValueColumn());

          EvdeFen.Sql.SqlSelectStatement inner = new EvdeFen.Sql.SqlSelectStatement(statement.GetDialectProcessor());
          inner.SetColumns(innerColumns);
          inner.SetTable(source);
          inner.SetGroupByClause(innerGroupBy, false);

          source = new EvdeFen.Sql.SqlTable(inner, alias);

          EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> outerColumns = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
          EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> outerGroupBy = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression>();

          for (int index = 0; index < columns.Size() - 1; index++)
          {
            // Clones keep the outer query from sharing column objects with the inner one.
            EvdeFen.Sql.SqlColumn column = (EvdeFen.Sql.SqlColumn)columns.Get(index).Clone();
            outerColumns.Add(column);
            outerGroupBy.Add(column);
          }

          string aggregationName = "_@@@PIVOT_AGGREGATION@@@_";
          bool isCount = NameHelper.X(pivot.GetValueColumn().GetColumnName(), NVh.U);
          // A value column named NVh.U gets the count alias, so the count case stays
          // distinguishable. The function name is the same in both cases.
          string aggregationAlias = isCount ? "_@@@PIVOT_COUNT_AGGREGATION@@@_" : "_@@@PIVOT_AGGREGATION@@@_";

          EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> pairParameters = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression>();
          string valueAlias = pivot.GetValueColumn().GetAlias();
          pairParameters.Add(pivot.GetPivotColumn());
          pairParameters.Add(new EvdeFen.Sql.SqlGeneralColumn(valueAlias));
          // The pair ties each pivot value to the value column's alias from the inner query, and
          // the aggregation collects these pairs per group.
          EvdeFen.Sql.SqlFormulaColumn pair = new EvdeFen.Sql.SqlFormulaColumn(VZT.K, pairParameters);

          EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> aggregationParameters = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression>();
          aggregationParameters.Add(pair);
          EvdeFen.Sql.SqlFormulaColumn aggregation = new EvdeFen.Sql.SqlFormulaColumn(aggregationName, aggregationAlias, aggregationParameters);

          outerColumns.Add(aggregation);

          EvdeFen.Sql.SqlSelectStatement outer = new EvdeFen.Sql.SqlSelectStatement(statement.GetDialectProcessor());
          outer.SetColumns(outerColumns);
          outer.SetTable(source);
          outer.SetGroupByClause(outerGroupBy, false);

          outer = new Nuq(outer,false, true);

          source = new EvdeFen.Sql.SqlTable(outer, alias);

          EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> pivotParameters = ((EvdeFen.Sql.SqlFormulaColumn)columns.Get(columns.Size() - 1)).GetParameters();
          // The marker formula's first parameter, originally the value column, is redirected to
          // the aggregated column of the outer query.
          pivotParameters.Set(0, new EvdeFen.Sql.SqlGeneralColumn(aggregationAlias));
        }

        statement.SetTable(source);

        return new Nuq((EvdeFen.Sql.SqlSelectStatement)statement,false, true);
      }

      return null;
    }

    /// <summary>
    /// Returns a collection of available database columns parse-out from the given expression array.
    /// </summary>
    /// <param name="expressions">A database expression list.</param>
    private EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> ExtractColumns(EvdeFen.Sql.SqlExpression[] expressions)
    {
      EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
      foreach (EvdeFen.Sql.SqlExpression expression in expressions)
      {
        if (expression is EvdeFen.Sql.SqlColumn)
        {
          columns.Add((EvdeFen.Sql.SqlColumn)expression);
        }
      }
      return columns;
    }

    /// <summary>
    /// Parses out available database columns in the given aggregate column and adds to the target collection.
    /// </summary>
    /// <param name="aggregate">The aggregated database column.</param>
    /// <param name="columns">The existing database column collection.</param>
    private EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> CollectAggregateColumns(EvdeFen.Sql.SqlColumn aggregate, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns)
    {
      string name = aggregate.GetColumnName();

      // Only a formula accepted by SelectBinder.L is an aggregate here; anything else throws.
      if (!(aggregate is EvdeFen.Sql.SqlFormulaColumn) || !(SelectBinder.L(name)))
      {
        throw new System.Exception("Incorrect column " + name + ". Aggregate function expected.");
      }

      if (columns == null)
      {
        columns = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
      }

      // General column parameters are collected and nested formulas are walked recursively; other
      // parameter kinds add nothing.
      using(EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlExpression> parameterEnum = ((EvdeFen.Sql.SqlFormulaColumn)aggregate).GetParameters().GetEnumerator()) while (parameterEnum.MoveNext())
      {
        EvdeFen.Sql.SqlExpression parameter = parameterEnum.Current;
        if (parameter is EvdeFen.Sql.SqlGeneralColumn)
        {
          columns.Add((EvdeFen.Sql.SqlGeneralColumn)parameter);
        }
        else
        {
          if (parameter is EvdeFen.Sql.SqlFormulaColumn)
          {
            columns = CollectAggregateColumns((EvdeFen.Sql.SqlFormulaColumn)parameter, columns);
          }
        }
      }

      return columns;
    }

    /// <summary>
    /// Determines whether the both columns have the same column name.
    /// </summary>
    /// <param name="first">A database column</param>
    /// <param name="second">A database column</param>
    private bool HaveSameName(EvdeFen.Sql.SqlColumn first, EvdeFen.Sql.SqlColumn second)
    {
      return NameHelper.X(first.GetColumnName(), second.GetColumnName());
    }

    /// <summary>
    /// Sets the specified column list.
    /// </summary>
    /// <param name="columns">A column list.</param>
    public void Ms(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns)
    {
      targetColumns = columns;
    }

    /// <summary>
    /// Sets the specified server query controller.
    /// </summary>
    /// <param name="statement">A statement that indicates a server query</param>
    /// <param name="controller">A server query controller.</param>
    public void ek(EvdeFen.Sql.SqlQueryStatement statement, Nju controller)
    {
      serverControllers.eZ(statement, controller);
    }

    /// <summary>
    /// Retrieves the server query controller associated with the specified server query candidate.
    /// </summary>
    /// <param name="statement">A statement that indicates a server query</param>
    public Nju MR(EvdeFen.Sql.SqlQueryStatement statement)
    {
      return serverControllers.F(statement);
    }

    /// <summary>
    /// A comparer that orders expressions by their ordering priority.
    /// </summary>
    public sealed class Od : System.Collections.Generic.IComparer<IExpressionNode>
    {

      /// <summary>
      /// Compares the two expression based on their ordering priority.
      /// </summary>
      /// <param name="first">an expression.</param>
      /// <param name="second">another expression.</param>
      public int Compare(IExpressionNode first, IExpressionNode second)
      {
        // Negative, zero or positive by Mf difference, which puts lower Mf values first.
        int difference = first.Mf() - second.Mf();
        return difference;
      }
      
      public Od() {
      }
    }

  }

}
