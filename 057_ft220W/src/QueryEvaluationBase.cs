namespace ft220W;

using EvdeFen.Sql;
using System;
using System.Data;
using System.Data.Common;

/// <summary>
/// Provides query evaluation for the data source.
/// </summary>
internal abstract class QueryEvaluationBase : TQQ 
{
    // --------------------------------------------------- 
    //  Protected Members
    // --------------------------------------------------- 

    protected internal QueryParserBase Y;
    protected internal osa coi;
    /// <summary>
    /// Holds an error from dl; base.CanExecute swallows none of it because it is rethrown below.
    /// </summary>
    protected internal System.Exception coj = null;
    public abstract void G();

    public override EvdeFen.Sql.IQueryEvaluationResult CanExecute(EvdeFen.Sql.SQLQuery query) 
    {
        // The lock guards coj and Y, which each call overwrites.
        lock (this) {
            coj = null;
            EvdeFen.Sql.IQueryEvaluationResult result = base.CanExecute(query);
            if (coj != null)
            {
                throw coj;
            }
            return result;
        }
    }

    /// <summary>
    /// Analysis finishes and sets the query information.
    /// </summary>
    protected internal override EvdeFen.Sql.IQueryEvaluationResult dl(EvdeFen.Sql.SqlQueryStatement q)
    {
        try 
        {
            coi = oYo.D(dme, q.GetTableName());
            G();
            Y.j(coi);
            Y.z(EvdeFen.Sql.StatementType.SELECT);
            Y.D(q.GetTableName());
            Y.t(q);
        } 
        catch (System.Exception e) 
        {
            // Kept so CanExecute can rethrow it once base evaluation is done.
            coj = e;
        }
        return base.dl(q);
    }

    /// <summary>
    /// Expression analysis.
    /// </summary>
    protected internal override bool de(EvdeFen.Sql.SqlExpression expression)
    {
        if (Y == null)
        {
            return false;
        }
        try 
        {
            // Any failure in the analysis counts as "cannot execute" rather than an error.
            return Y.bZ(expression, null, false);
        } 
        catch (System.Exception) 
        {
            return false;
        }
    }

    /// <summary>
    /// Initializes a new instance of the QueryEvaluationBase class.
    /// </summary>
    protected QueryEvaluationBase()
    {
    }
}
