namespace ft220W;

using EvdeFen.Sql;
using System;
using System.Data;

/// <summary>
/// Provides query evaluation with support for joined tables.
/// </summary>
internal abstract class JoinQueryEvaluationBase : TQE 
{
    // --------------------------------------------------- 
    //  Protected Members
    // --------------------------------------------------- 

    protected internal QueryParserBase Y;
    protected internal osa d;
    /// <summary>
    /// dV sets this field when analysis fails, so failures in dV are rethrown.
    /// </summary>
    protected internal System.Exception cok = null;

    /// <summary>
    /// Gets the metadata of the data source.
    /// </summary>
    public abstract void MM();

    public override EvdeFen.Sql.IQueryEvaluationResult CanExecute(EvdeFen.Sql.SQLQuery q) 
    {
        lock (this) {
            cok = null;
            EvdeFen.Sql.IQueryEvaluationResult result = base.CanExecute(q);
            if (cok != null)
            {
                throw cok;
            }
            return result;
        }
    }

    /// <summary>
    /// Analysis finishes and sets the query information.
    /// </summary>
    protected internal override EvdeFen.Sql.IQueryEvaluationResult dV(EvdeFen.Sql.SqlQueryStatement q)
    {
        try
        {
            this.d = oYo.D(dmy, q.GetTableName());

            foreach (EvdeFen.Sql.SqlJoin join in N.GetQuery().GetSelect().GetJoins())
            {
                string tN = join.GetTableName();
                try
                {
                    // Joined tables whose metadata cannot be loaded are skipped without stopping
                    // the others.
                    d.Q(oYo.D(dmy, tN));
                }
                catch (System.Exception)
                {
                }
            }
            MM();
            Y.j(this.d);
            Y.z(EvdeFen.Sql.StatementType.SELECT);
            Y.D(q.GetTableName());
            Y.t(q);
        } 
        catch (System.Exception ex) 
        {
            cok = ex;
        }
        return base.dV(q);
    }

    /// <summary>
    /// Expression analysis.
    /// </summary>
    protected internal override bool dK(EvdeFen.Sql.SqlExpression expression) 
    {
        if (Y == null)
        {
            return false;
        }
        bool v1 = false;
        try 
        {
            v1 = Y.bZ(expression, null, false);
        } 
        catch (System.Exception) 
        {
            v1 = false;
        }
        if (!v1)
        {
            // An expression the service cannot handle has its remaining WHERE items handed on
            // through j.
            j(EvdeFen.Sql.OperationRank.Where);
        }
        return v1;
    }

    /// <summary>
    /// Sort analysis.
    /// </summary>
    protected internal override bool dZ(EvdeFen.Sql.SqlOrderSpec psb) 
    {
        if (Y == null)
        {
            return false;
        }
        try 
        {
            if (base.dZ(psb))
            {
                return Y.db(psb);
            }
        }
        catch (System.Exception) 
        {
            return false;
        }
        return false;
    }

    /// <summary>
    /// Analysis pseudo column.
    /// </summary>
    protected internal override bool MI(EvdeFen.Sql.SqlColumn ps) 
    {
        if (Y == null)
        {
            return false;
        }
        try 
        {
            if (base.MI(ps))
            {
                return Y.dN(ps);
            }
        } 
        catch (System.Exception) 
        {
            return false;
        }
        return false;
    }

    /// <summary>
    /// Deal with the "remaining conditions".
    /// </summary>
    protected internal void j(EvdeFen.Sql.OperationRank pen) {
        using(dQl<EzC> items = Y.XQ().t())
        {
            while (items.MoveNext()) {
                EzC item = items.get_Current();
                if (item.X == pen) {
                    if (item.u is EvdeFen.Sql.SqlCriteria) {
                        EvdeFen.Sql.SqlCriteria criteria = (EvdeFen.Sql.SqlCriteria) item.u;
                        // For IN lists and IN subqueries only the right side is handed on, not the
                        // whole comparison.
                        if (criteria is EvdeFen.Sql.SqlConditionInSelect || criteria.GetRight() is EvdeFen.Sql.SqlExpressionList) {
                            item.u = criteria.GetRight();
                        }
                    }
                    F(item.u, pen);
                }
            }
        }
    }

    /// <summary>
    /// Initializes a new instance of the JoinQueryEvaluationBase class.
    /// </summary>
    protected JoinQueryEvaluationBase()
    {
    }
}
