using ft220W;
using rp;

namespace ft220W
{
    /// <summary>
    /// Base class for GetDatabases command.
    /// </summary>
    internal abstract class GetDatabasesCommandBase : TzU, ENJ, Esa
    {
        protected internal dQC<RequestSettings> w = new dQC<RequestSettings>();

        // Stuff we need to hold onto
        /// <summary>
        /// Iterate over retrieved Databases, construct XML response.
        /// </summary>
        public abstract void Ml();

        /// <summary>
        /// Iterate over returns and add respective key value pairs to XML response.
        /// </summary>
        public abstract void aM(ENI p0);

        /// <summary>
        /// Executes the query logic for GetDatabases.
        /// This method should not be overridden.
        /// </summary>
        public virtual void hV(ENQ e)
        {
            if (!oYo.EB(e))
            {
                return;
            }
            R(e);
            Me();
            R();
        }

        /// <summary>
        /// Executes the pre-query logic (sets up system for query).
        /// </summary>
        public virtual void R(ENQ e)
        {
            base.dT(e);
            // Assign values to required generic variables and generate database table
            cnp = "get";
            t = "/";
        }

        /// <summary>
        /// Executes the core query logic.
        /// </summary>
        public virtual void Me()
        {
            Ml();
            a.eI(this.C);
            a.Q(t);
            a.u(cnp);
            E(cnq, P, this, a);
        }

        /// <summary>
        /// Iterate over retrieved Databases, construct XML response.
        /// </summary>
        public virtual void R()
        {
            // Parse collections into XML response
            using (dQl<RequestSettings> queue = w.t())
            {
                while (queue.MoveNext())
                {
                    RequestSettings metadata = queue.get_Current();
                    if (oCm.Ah(metadata.E()))
                    {
                        metadata.Q(i.GetSchemaName());
                    }
                    if (oCm.Ah(metadata.H()))
                    {
                        metadata.x(i.GetCatalogName());
                    }
                    M.TI("BaseCatalogName", metadata.H());
                    M.TI("BaseSchemaName", metadata.E());
                    M.TI("TableName", metadata.R());
                    M.TI("Description", metadata.x());
                    M.TI("TableType", "TABLE");
                    dQw extrainfo = metadata.P().v();
                    while (extrainfo.VI())
                    {
                        string key = (string)extrainfo.eZ();
                        M.TI(key, (string)metadata.P().Q(key));
                    }
                    M.dq();
                }
            }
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
