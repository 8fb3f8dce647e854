using ft220W;
using rp;
using System.Collections.Generic;

namespace ft220W
{
    /// <summary>
    /// Base class for GetViews command.
    /// </summary>
    internal abstract class GetViewsCommandBase : TzU, ENJ, Esa, EzB
    {
        protected internal IList<RequestSettings> c = new dQC<RequestSettings>();

        // Stuff we need to hold onto
        /// <summary>
        /// Perform initialization, used as per usual for throwables and wildcard paths.
        /// </summary>
        public abstract void Mq();

        /// <summary>
        /// Execute feature logic for each feature in response.
        /// </summary>
        public abstract void aM(ENI p0);

        /// <summary>
        /// Executes the query logic for GetViews.
        /// This method should not be overridden.
        /// </summary>
        public virtual void hV(ENQ e)
        {
            if (!oYo.Ev(e))
            {
                return;
            }
            MU(e);
            Mp();
            v();
        }

        /// <summary>
        /// Executes the pre-query logic (sets up system for query).
        /// </summary>
        public virtual void MU(ENQ e)
        {
            base.dT(e);
            // Assign values to required generic variables and generate views table
            cnp = "get";
            t = "/";
        }

        /// <summary>
        /// Executes the core query logic.
        /// </summary>
        public virtual void Mp()
        {
            Mq();
            a.eI(this.C);
            a.Q(t);
            a.u(cnp);
            E(cnq, P, this, a);
        }

        /// <summary>
        /// Returns null because no special classpath architecture.
        /// </summary>
        public string Mg()
        {
            return null;
        }

        /// <summary>
        /// Iterate over retrieved Views, construct XML response.
        /// </summary>
        public virtual void v()
        {
            // Parse collections into XML response
            using (IEnumerator<RequestSettings> enumerator = c.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    RequestSettings metadata = enumerator.Current;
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
                    M.TI("TableType", "VIEW");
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
    }
}
