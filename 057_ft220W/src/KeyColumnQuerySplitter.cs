namespace ft220W;

using System;
using System.Data;

using EvdeFen.Sql;

/// <summary>
/// Splits queries on the values of key columns into separate queries.
/// </summary>
internal abstract class KeyColumnQuerySplitter : TEB 
{
    // --------------------------------------------------- 
    //  Public Properties
    // --------------------------------------------------- 
    protected internal dQB<string, string[]> Y = new dQB<string, string[]>();

    // --------------------------------------------------- 
    //  Protected Members
    // --------------------------------------------------- 

    protected internal dQB<string, ColumnValue> d = new dQB<string, ColumnValue>();

    /// <summary>
    /// Control the number of transformation elements. Less than 0 means no limits.
    /// </summary>
    protected internal int con = -1;

    protected internal EvdeFen.Sql.IDataConnection com;
    protected internal string x = null;
    private dQC<SQLQuery> v = new dQC<SQLQuery>();

    /// <summary>
    /// Returns null when there is nothing to split, including when Va() holds or the query is not a
    /// SELECT.
    /// </summary>
    public EvdeFen.Sql.SQLQuery[] To(oXN dataConnection, SQLQuery query) {
        if (dataConnection.Va())
        {
            return null;
        }
        com = dataConnection;
        SqlParser parser = query.GetQuery();
        SQLQuery[] queries = null;
        if (parser.GetStatementType() == EvdeFen.Sql.StatementType.SELECT) 
        {
            x = parser.GetStatement().GetTableName().ToLower();
            // Runs on a clone so the gathering in d leaves the caller's parse tree untouched.
            j((SqlParser) parser.Clone());
            MS();
            R(query);
            if (v.cw() > 0) {
                // Each element holds a copy of the query with the key's IN replaced.
                queries = v.Q(typeof(SQLQuery));
                v.Clear();
            }
            // Cleared after each call so key columns from one query never affect the next.
            Y.Clear();
            this.d.Clear();
        }
        return queries;
    }

    private void R(SQLQuery sqlQuery)
    {
        SqlParser parser = sqlQuery.GetQuery();

        if (B(x)) {
            SqlConditionNode sqlConditionNode = parser.GetSelect().GetCriteria();
            if (sqlConditionNode != null) {
                foreach (String tKey in Y.A(x)) {
                    dQC<string> values = new dQC<string>();
                    if (con > 0)
                    {
                        oYo.i((SqlExpression)sqlConditionNode, values, tKey, con);
                    }
                    else
                    {
                        oYo.G(sqlConditionNode, values, tKey);
                    }
                    if (values.cw() > 0) {
						dQl<string> iterator = values.t(); try{while (iterator.MoveNext()){
                            string tValue = iterator.get_Current();
                            try {
                                KeyConditionModifier modifier = new KeyConditionModifier(tKey, tValue, con);
                                SqlParser virtualClone = parser.CloneInternal();
                                modifier.Modify(virtualClone);
                                v.Add(new SQLQuery(virtualClone, 1));
                            } catch (System.Exception se) {
                                throw new ENT("", oCm.qR(se));
                            }
                        }}finally{if(iterator!=null)((System.IDisposable)iterator).Dispose();};
                        // Only the first key column that yields values is split on.
                        break;
                    }
                }
            }
        }
    }

    private bool B(string tName)
    {
        return Y.ContainsKey((object)tName);
    }

    private void j(SqlParser parser)  {
        KeyConditionModifier modifier = new KeyConditionModifier(d);
        try {
            modifier.Modify(parser);
        } catch (System.Exception me) {
            throw new ENT("", oCm.qR(me));
        }
    }

    /// <summary>
    /// Get from 'IN'.
    /// </summary>
    public abstract void MS();

    /// <summary>
    /// Initializes a new instance of the KeyColumnQuerySplitter class.
    /// </summary>
    protected KeyColumnQuerySplitter() {
    }
}
