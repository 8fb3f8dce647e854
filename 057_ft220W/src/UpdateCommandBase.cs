using ft220W;
using rp;

namespace ft220W
{
    /// <summary>
    /// Base class for update commands.
    /// </summary>
    internal abstract class UpdateCommandBase : TzU, ENJ, Esa, EzF
    {
        protected internal oYk e;

        protected internal string M;

        protected internal EvdeFen.Sql.ColumnInfo[] F;

        protected internal bool b;

        protected internal dQT<ENI> I = new dQT<ENI>();

        // Stuff we need to hold onto
        /// <summary>
        /// Executes the database update query when the update has no select.
        /// </summary>
        public abstract void SY();

        /// <summary>
        /// Executes the update query.
        /// This method should not be overridden.
        /// </summary>
        public virtual void hV(ENQ e)
        {
            dS(e);
            SX();
        }

        /// <summary>
        /// Executes the pre-query logic (sets up system for query).
        /// </summary>
        public virtual void dS(ENQ e)
        {
            this.dT(e);
            // Assign values to required generic variables and generate update table
            cnp = "patch";
            t = "/";
        }

        /// <summary>
        /// Executes the core query logic.
        /// </summary>
        public virtual void SX()
        {
            if (g.GetUpdate().GetSelect() != null)
            {
                M = g.GetUpdate().GetSelect().GetTableName();
                e = i.XN();
                oYB table;
                try
                {
                    table = oCm.Ah(M) ? null : e.P(new EvdeFen.Sql.SqlTable(M));
                }
                catch (System.Exception ex)
                {
                    throw new oCR(oCm.qR(ex));
                }
                dq(table);
            }
            else
            {
                SY();
            }
            if (oCm.Ah(this.C))
            {
                return;
            }
            if (cnq != null)
            {
                a.eI(this.C);
                a.Q(t);
                a.u(cnp);
                E(cnq, P, this, a);
            }
            if (e != null)
            {
                oYo.m(F, e, I);
            }
            else if (base.I.cw() > 0)
            {
                AffectedRowsOp.D(base.M, base.I.cw());
                AffectedRowsOp.j(base.M, base.I);
            }
            else if (b)
            {
                AffectedRowsOp.D(base.M, 1);
            }
        }

        /// <summary>
        /// Throw meaningful ENT if execution fails.
        /// </summary>
        public virtual void dq(oYB urn)
        {
            throw new ENT("Generic Update", "You must override this method.");
        }

        /// <summary>
        /// Throw meaningful ENT if execution fails.
        /// </summary>
        public virtual void dp(ENI o)
        {
            throw new ENT("Generic Update", "You must override this method.");
        }

        /// <summary>
        /// Execute feature logic for each feature in response.
        /// </summary>
        public virtual void aM(ENI e)
        {
            if (this.e != null)
            {
                dp(e);
            }
            else
            {
                @do(e);
            }
        }

        /// <summary>
        /// Feature logic for each iteration.
        /// </summary>
        public virtual void @do(ENI v)
        {
            base.M.dq();
        }

        /// <summary>
        /// Returns null because no special classpath architecture.
        /// </summary>
        public string Mg()
        {
            return null;
        }
    }
}
