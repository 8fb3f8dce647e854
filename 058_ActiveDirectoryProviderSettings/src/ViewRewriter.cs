/*
 * Walks a parsed SQL statement and passes each plain table, and each general column's table,
 * through the ExpandNestedQuery of every view source in list order, each source getting the
 * previous one's result. In normal mode the expanded tables replace the originals. When
 * constructed with bDoModify true, tables are left as they were and the rewriter only records
 * whether any expansion happened. LocalViewSourceBase uses that record to reject views built on
 * other views.
 */
using EvdeFen.Sql;

namespace ActiveDirectoryProvider.Settings
{
    internal sealed class ViewRewriter : SqlModifier
    {
        private ItemList<ViewSourceBase> sources;
        private bool modified;
        private bool bDoModify;
        private bool nestedModified;
        private bool forceParse;

        public ViewRewriter(bool bDoModify, bool forceParse)
        {
            this.bDoModify = bDoModify;
            this.forceParse = forceParse;
        }
        public bool Rewrite(ItemList<ViewSourceBase> sources, SqlParser sqlParser)
        {
            this.sources = sources;
            // Rewrite returns true when at least one table reference was expanded during this
            // walk.
            this.modified = false;
            this.Modify(sqlParser);
            return this.modified;
        }
        public bool WasNestedModified()
        {
            return this.nestedModified;
        }
        protected override SqlTable Visit(SqlTable table)
        {
            // Nested joins and nested queries are not offered to the view sources; they are handed
            // to the base visitor instead.
            if (table.IsNestedJoinTable() || table.IsNestedQueryTable())
            {
                return base.Visit(table);
            }
            SqlTable result = table;
            using (ItemEnumerator<ViewSourceBase> enumerator = this.sources.P())
            {
                while (enumerator.MoveNext())
                {
                     result = enumerator.Current.ExpandNestedQuery(result, forceParse);
                }
            }
            // LocalViewSourceBase.ExpandNestedQuery returns its argument unchanged when nothing
            // matches, so a different object here means an expansion happened.
            if (result != table)
            {
                modified = true;
            }
            if (bDoModify)
            {
                this.nestedModified = this.modified;
                return table;
            }
            return result;
        }
        protected override SqlColumn Visit(SqlColumn column)
        {
            if (column is SqlGeneralColumn)
            {
                SqlTable table = null;
                // A column without its own table is resolved against the statement's main table.
                if (column.GetTable() == null)
                {
                    table = _statement.GetTable();
                }
                else
                {
                    table = column.GetTable();
                }
                if (table != null)
                {
                    SqlTable table2 = table;
                    using (ItemEnumerator<ViewSourceBase> enumerator = this.sources.P())
                    {
                        while (enumerator.MoveNext())
                        {
                            table = enumerator.Current.ExpandNestedQuery(table, forceParse);
                        }
                    }
                    // When the table became a nested query, the column is re-pointed at a bare
                    // table named by the table's alias, and wildcard columns stay wildcards. For
                    // example, in "SELECT u.name FROM Users u", the column is rebound to a table
                    // named "u".
                    if ((table2 != table) && table.IsNestedQueryTable())
                    {
                        if (column is SqlWildcardColumn)
                        {
                            return new SqlWildcardColumn(new SqlTable(table.GetAlias()));
                        }
                        return new SqlGeneralColumn(new SqlTable(table.GetAlias()), column.GetColumnName(), column.GetAlias(), column.GetValueExpr(), column.HasAlias());
                    }
                }
            }
            return base.Visit(column);
        }
    }
}
