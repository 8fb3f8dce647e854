/*
 * Streams the rows of a CSV read to the caller in batches of at most X rows. With paging off, the
 * first call starts an iterator over MELMETRO.CSVV3OPS.CSVREAD and stores it in the StateStore
 * under "ITERATOR" plus the aggregate key. Later calls resume from that stored iterator. With
 * EnablePaging, the read is called directly with this object as the callback, and FireItem pushes
 * each item. Before a read starts, column names and types, the URI, the table name and an optional
 * row limit are written onto cyy.
 */
using EvdeFen.Sql;
using System;
using MelmeTro;

namespace dwo220E
{
    class RowStreamOperation : FileOperationBase, MIRORELOperation, MIRORELCallback
    {
        public void Exec(MIRORELContext context)
        {
            a(context);
            String aggregateKey = Vn.Or(cyy.GetAttr("@AggregateKey"), "");
            Boolean enablePaging = Vn.Oc(cyy.GetAttr("EnablePaging"), false);

            OgQ stateStore = (OgQ)cyx.GetObject("StateStore");
            String iteratorKey = "ITERATOR" + aggregateKey;
            PagedReadState state = (PagedReadState)stateStore.Yd(iteratorKey);
            // A stored iterator is resumed only when paging is off. With paging on, any stored
            // state is ignored and a fresh read begins.
            if (state != null && !enablePaging)
            {
                S(state.u, stateStore, iteratorKey);
            }
            else
            {
                // pushrowsnext is "TRUE" in iterator mode and "FALSE" in paging mode.
                cyy.SetAttr("pushrowsnext", enablePaging ? "FALSE" : "TRUE");
                SqlStatement statement = y.GetStatement();
                ColumnInfo[] columns = au.m(g, g.GetCatalogName(), Vn.Or(cyx.GetInput("SchemaName"), g.GetSchemaName()), statement.GetTableName());

                String uriInput = cyx.GetInput("URI");

                String uri = (uriInput != null ? uriInput : columns[0].GetExtraInfo("other:uri"));
                foreach (ColumnInfo column in columns)
                {
                    // colname# and datatype# are set once per column, in the order au.m returned
                    // them.
                    cyy.SetAttr("colname#", column.GetColumnName());
                    cyy.SetAttr("datatype#", OEO.E(column.GetDataType()));
                }
                cyy.SetAttr("ColumnsFromRSD", Vn.cu(HasSchemaColumns(statement)));
                cyy.SetAttr("URI", uri);
                cyy.SetAttr("query:table", statement.GetTable().GetName());
                // The limit is set only when there is a SELECT without criteria. It is Limit plus
                // Offset, with a negative offset counted as 0. For example, LIMIT 10 OFFSET 5
                // gives "15", while an offset of -1 gives "10".
                if (!(y == null || y.GetSelect() == null || y.GetSelect().GetCriteria() != null))
                {
                    cyy.SetAttr("limit", "" + (y.GetSelect().GetLimit() + Math.Max(y.GetSelect().GetOffset(), 0)));
                }
                if (enablePaging)
                {
                    cyx.Call("MELMETRO.CSVV3OPS.CSVREAD", cyy, this);
                    return;
                }
                PagedReadState newState = new PagedReadState();
                newState.u = cyx.Iterate("MELMETRO.CSVV3OPS.CSVREAD", cyy);
                // The queue holds five batches of X rows, with overflow policy 1. The timeout
                // comes from the Timeout input, with 120 passed to Vn.OJ.
                newState.u.SetQueueSize(X * 5);
                newState.u.SetOverflowPolicy(1);
                newState.u.SetTimeout(Vn.OJ(cyx.GetInput("Timeout"), 120));
                stateStore.MV(iteratorKey, newState);
                S(newState.u, stateStore, iteratorKey);
            }
        }
        /// <summary>
        /// Pushes at most X items from the iterator and stops early when it runs dry. On a
        /// MIRORELException, the stored state under key is removed so the next call starts a new
        /// read, and the exception is rethrown.
        /// </summary>
        public void S(MIRORELIterator iterator, OgQ store, String key)
        {
            int count = 0;
            try
            {
                while (count < X && iterator.HasNext())
                {
                    count++;
                    iterator.Push(cyx);
                }
            }
            catch (MIRORELException ex)
            {
                store.YH(key);
                throw ex;
            }
        }
        public void FireItem(MIRORELItem item)
        {
            cyx.PushItem();
        }
        /// <summary>
        /// Returns true when SchemaDataAccess reports at least one column for the statement's
        /// table. Any exception counts as no columns.
        /// </summary>
        private Boolean HasSchemaColumns(SqlStatement statement)
        {
            SchemaDataAccess provider = new SchemaDataAccess(g, null);
            try
            {
                EvdeFen.Sql.ColumnInfo[] columns = provider.GetColumns(null, null, statement.GetTableName());
                return columns.Length > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public String Info()
        {
            String ret = null;
            return ret;
        }
    }
}
