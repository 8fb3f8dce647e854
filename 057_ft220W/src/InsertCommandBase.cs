namespace ft220W;

using System;
using System.Xml;
using EvdeFen.Sql;

/// <summary>
/// Provide insert action for generic data access.
/// </summary>
internal abstract class InsertCommandBase : TzU, Esa, ENJ, EzF 
{
    // --------------------------------------------------- 
    //  Protected Members
    // --------------------------------------------------- 

    protected internal oYk c;
    protected internal string M;
    protected internal EvdeFen.Sql.ColumnInfo[] o;
    protected internal dQT<ENI> coo = new dQT<ENI>();
    protected internal bool W = false;

    public abstract void SY();

    #region IExecutionQuery

    /// <summary>
    /// Instance IExecutionQuery -> Implementation.
    /// </summary>
    public virtual void hV(ENQ query) {
        dS(query);
        SX();
    }

    public virtual void dS(ENQ query) {
        this.dT(query);
        t = "/";
        cnp = "post";
    }

    /// <summary>
    /// Implementation.
    /// </summary>
    public virtual void SX() {
        SqlStatement statement = E(g);
        if (statement != null) 
        {
            //Support 「insert into table select column from table」
            M = statement.GetTableName();
            c = i.XN();
            oYB tableMetaData;
            try {
                // An INSERT with no table name gets null metadata instead of a lookup.
                tableMetaData = !oCm.Ah(M) ? c.P(new SqlTable(M)) : null;
            } catch (System.Exception e1) {
                throw new oCR(Tmg.Q(e1));
            }
            dq(tableMetaData);//core
        } else {
            // Plain INSERT ... VALUES takes the SY path instead of the metadata path.
            SY();//core->Xml
        }

        if (cnq != null) {
            a.eI(this.C);
            a.Q(t);
            a.u(cnp);
            this.E(cnq, P, (ENJ) this, a);
        }

        // Which count is reported depends on the path: metadata-based inserts use oYo.m, the
        // others report I's count, or 1 when W is set.
        if (c != null) {
            oYo.m(o, c, coo);
        } else if (I.cw() > 0) {
            AffectedRowsOp.D(base.M, I.cw());
            AffectedRowsOp.j(base.M, I);
        } else if (W) {
            AffectedRowsOp.D(base.M, 1);
        }
    }

    /// <summary>
    /// transform 'insert' stat. to 'select' stat..
    /// </summary>
    public virtual SqlStatement E(SqlParser stat) {
        if (stat.GetStatement() is SqlInsertStatement) {
            return stat.GetInsert().GetSelect();
        }
        return null;
    }

    /// <summary>
    /// Get metadata of all the data source.
    /// </summary>
    public virtual void dq(oYB infoSchema) {
        // Subclasses that accept INSERT ... SELECT must override this.
        throw new ENT("Generic Insert", "You must override this method.");
    }

    /// <summary>
    /// Action when data access from database.
    /// </summary>
    public virtual void dp(ENI resultSet) {
        throw new ENT("Generic Insert", "You must override this method.");
    }

    public virtual void aM(ENI resultSet) {
        // Which handler runs follows the path SX took: c is set only on the INSERT ... SELECT
        // path.
        if (c != null) {
            this.dp(resultSet);
        } else {
            this.@do(resultSet);
        }
    }

    /// <summary>
    /// Action when data access from XML.
    /// </summary>
    public virtual void @do(ENI resultSet) {
        base.M.dq();
    }

    public string Mg() {
        return null;
    }

    #endregion

    /// <summary>
    /// Initializes a new instance of the InsertCommandBase class.
    /// </summary>
    protected InsertCommandBase()
    {
    }
}
