using EvdeFen.Sql;
using ft220W;
using rp;
using System;

namespace ft220W
{
    /// <summary>
    /// Base class for Select commands.
    /// </summary>
    internal abstract class SelectCommandBase : TzU, ENJ, Esa, EzB
    {
        /// <summary>
        /// Stores mapping between mirorel:id and index.
        /// </summary>
        protected internal dQh n;

        /// <summary>
        /// Used to keep track of which row is being processed.
        /// </summary>
        protected internal int S;

        /// <summary>
        /// Value of "rows@next" input parameter.
        /// </summary>
        protected internal string cor;

        /// <summary>
        /// If true uses paginator.
        /// </summary>
        protected internal bool h;

        /// <summary>
        /// Used to save cursor of current query.
        /// </summary>
        protected internal TER cos;

        /// <summary>
        /// Granularity of pagination. Requires more storage the lower the value.
        /// </summary>
        protected internal int c;

        /// <summary>
        /// True maximum number of features retrieved per execution.
        /// </summary>
        protected internal int k;

        /// <summary>
        /// New query to continue for pagination.
        /// </summary>
        protected internal string cot;

        /// <summary>
        /// Sets default command properties.
        /// </summary>
        public abstract void Mq();

        /// <summary>
        /// Executes the select query.
        /// This method should not be overridden.
        /// </summary>
        public virtual void hV(ENQ f)
        {
            MU(f);
            Mp();
        }

        /// <summary>
        /// Executes the pre-query logic (sets up system for query).
        /// </summary>
        public virtual void MU(ENQ f)
        {
            // Assign value to required generic variables
            this.dT(f);
            base.t = "/";
            cnp = "get";

            cor = P.hr("rows@next");
            cos = (TER)f.aK("PageProvider");
            c = k = oCm.bC(P.hr("PageSize"), 500);
            h = cos is ToF && O();
        }
        /* To require paging, rows@next input is required */

        /// <summary>
        /// Executes the core query logic.
        /// </summary>
        public virtual void Mp()
        {
            W();
            if (e)
            {
                E(cnq, P, this, a);
            }
        }

        /// <summary>
        /// Runs the query.
        /// </summary>
        protected internal virtual void W()
        {
            string columnAliasFormat;
            if (h)
            {
                if (oCm.Ah(cor))
                {
                    ((ToF)cos).O(k);
                    ((ToF)cos).s(oCm.bC(cot, 0));
                    cos.Mq("foo");
                    e = false;
                    return;
                }
                int[] qf = new int[1];
                cot = oCm.AU(ToF.x(cor, qf));
                // Parse next query from rows@next paging input
            }
            else
            {
                cot = oCm.bj(cor, oCm.bj(cot, "0"));
                // Parse next query from rows@next paging input, or from last executions paging marker, or use 0 to start from beginning
            }

            // Assign cement variables required for paging throttling queries
            if (Y != null)
            {
                Y.pp(c);
                Y.pk(cot);
                Y.Q();
                // Resets paging request iterators to original state for next execution
            }

            Mq();
            columnAliasFormat = oCm.Ah(base.t) ? "" : base.t;
            for (int fk = 0; fk < T.v(); fk++)
            {
                EvdeFen.Sql.ColumnInfo columnInfo = T.R(fk);
                string delim;
                // Grab columns with additional processing requirements and set them here
                if (!oCm.Ah(columnInfo.GetExtraInfo("other:aggregate")))
                {
                    string en = columnAliasFormat + columnInfo.GetExtraInfo("other:aggregate");
                    a.E(columnInfo.GetColumnName(), en);
                }
                delim = columnInfo.GetExtraInfo("other:delimitedxpath");
                if (!oCm.Ah(delim))
                {
                    a.W(columnInfo.GetColumnName(), delim);
                }
                v(columnInfo);
            }

            if (Y != null)
            {
                // Iterate over requested columns to grab columns with additional processing requirements and set them here
                dQw ezt = Y.n().B();
                while (ezt.VI())
                {
                    ColumnValue ezH = Y.n().A((string)ezt.eZ());     // Assumes contrainsKey == true
                    if (ezH.k() != null && oCm.bH(ezH.k().GetExtraInfo("other:mirror"), false))
                    {
                        // Mirror column under its lower-case name to request custom field
                        P.Tf(ezH.k().GetColumnName().ToLower(), ezH.y());
                    }
                }
            }

            P.Tf("usetransformsink", "true");
            P.Tf("transform:tableName", cno);
            // Required for C# query transformation

            a.eI(this.C);
            a.Q(base.t);
            a.u(cnp);
        }

        /// <summary>
        /// Additional column processing optionally executed in Select().
        /// Think aggregate columns where we write as additional scripts but the C# to SQL conversion expects the result in its aggregate format.
        /// </summary>
        public virtual void v(EvdeFen.Sql.ColumnInfo q)
        {
        }

        /// <summary>
        /// Overrideable paging bool -- if overridden and returns false, paging is ignored.
        /// </summary>
        public virtual bool O()
        {
            return true;
        }

        /// <summary>
        /// Executes before reading response from service.
        /// </summary>
        public virtual void i()
        {
        }

        /// <summary>
        /// Executes before features iteration.
        /// </summary>
        public virtual void t(ENI e)
        {
        }

        /// <summary>
        /// Executes before each feature.
        /// </summary>
        public virtual void E(ENI e)
        {
        }

        /// <summary>
        /// Required before each feature, sets data in feature.
        /// </summary>
        public virtual void m(ENI e)
        {
            M.dq();
        }

        /// <summary>
        /// Executes after each feature (even if empty).
        /// </summary>
        public virtual void aM(ENI e)
        {
            S++;
            if (n == null)
            {
                n = (dQh)e.dK();
            }
            E(e);
            t(e);
            m(e);
        }
        /* Set data using M, REQUIRED on each feature */

        /// <summary>
        /// Returns null because no special classpath architecture.
        /// </summary>
        public string Mg()
        {
            return null;
        }

        /// <summary>
        /// Additional mappings held by the command.
        /// </summary>
        protected internal dQh d = new dQh();

        /// <summary>
        /// False once paging signals that no more requests are to be executed.
        /// </summary>
        protected internal bool e = true;
    }
}
