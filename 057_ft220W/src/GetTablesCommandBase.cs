using ft220W;
using rp;

namespace ft220W
{
    /// <summary>
    /// Base class for GetTables command.
    /// </summary>
    internal abstract class GetTablesCommandBase : TzU, ENJ, Esa, EzB
    {
        /// <summary>
        /// True if we are overriding the default table definitions with user defined definitions.
        /// </summary>
        protected internal bool g;

        /// <summary>
        /// Perform initialization, used as per usual for throwables and wildcard paths.
        /// </summary>
        public abstract void Mq();

        /// <summary>
        /// Execute feature logic for each feature in response.
        /// </summary>
        public abstract void aM(ENI p0);

        /// <summary>
        /// Returns null because no special classpath architecture.
        /// </summary>
        public string Mg()
        {
            return null;
        }

        /// <summary>
        /// Executes the query logic for GetTables.
        /// This method should not be overridden.
        /// </summary>
        public virtual void hV(ENQ e)
        {
            MU(e);
            Mp();
        }

        /// <summary>
        /// Executes the pre-query logic (sets up system for query).
        /// </summary>
        public virtual void MU(ENQ e)
        {
            base.dT(e);
            g = oCm.bH(i.GetConnectionProperty("IncludeCustomFields"), true);
            // Assign value to required generic variables
            cnp = "get";
            t = "/";
        }

        /// <summary>
        /// Executes the core query logic.
        /// </summary>
        public virtual void Mp()
        {
            Mq();
            this.k();
            if (g)
            {
                a.eI(this.C);
                a.Q(t);
                a.u(cnp);
                E(cnq, base.P, this, a);
            }
            j();
        }

        /// <summary>
        /// Iterate over bundled user supplied table definitions.
        /// </summary>
        public virtual void k()
        {
            string customSchemaText = (string)Mo().Q(cno.ToLower());
            if (!oCm.Ah(customSchemaText))
            {
                try
                {
                    oNp parser = new oNp(i, null);
                    foreach (ENI tableFeature in parser.P(parser.E(customSchemaText)))
                    {
                        string tableFeatureType = tableFeature.hr("info:type");
                        if (tableFeatureType != null)
                        {
                            if (dEU.R(tableFeatureType, "data") || dEU.R(tableFeatureType, "input"))
                            {
                                Eaa tableDefinition = new Eaa(tableFeature.hr("info:name"), cno, i.GetSchemaName(), i.GetCatalogName());
                                P(tableFeature, tableDefinition);
                                Y.Add(tableDefinition);
                            }
                        }
                    }
                }
                catch(System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// Iterate over user defined Columns with extended attributes.
        /// </summary>
        public virtual Eaa P(ENI e, Eaa f)
        {
            f.g = oCm.bH(e.hr("info:iskey"), false);
            f.coa = oCm.bj(e.hr("info:datatype"), "string");
            f.r = oCm.bj(e.hr("info:description"), "");
            f.V = oCm.bH(e.hr("info:filterable"), false);
            f.b = oCm.bj(e.hr("other:internalname"), "");
            f.cob = oCm.bj(e.hr("other:filtername"), "");
            f.coc = oCm.bj(e.hr("other:aggregate"), "");
            f.coe = oCm.bC(e.hr("info:columnsize"), -1);
            f.cnx = oCm.bH(e.hr("info:isreadonly"), false);
            f.l = oCm.bH(e.hr("info:required"), false);
            f.c = oCm.bj(e.hr("info:references"), "");
            f.T = oCm.bj(e.hr("info:values"), "");
            f.cny = oCm.VU(e.hr("info:type"), "input");
            f.q = oCm.bj(e.hr("info:precision"), "");
            f.cod = oCm.bj(e.hr("info:scale"), "");
            foreach (string key in e.hw("other:*"))
            {
                f.v(key, e.hr(key));
            }
            return f;
        }

        /// <summary>
        /// Initialize user supplied table definitions.
        /// </summary>
        public virtual dQh Mo()
        {
            return new dQh();
        }

        /// <summary>
        /// Iterate over supplied table and column definitions to construct final XML response.
        /// </summary>
        public virtual void j()
        {
            using (dQl<Eaa> queue = Y.t())
            {
                while (queue.MoveNext())
                {
                    Eaa definitions = queue.get_Current();
                    if (oCm.Ah(definitions.O()))
                    {
                        definitions.y(cno);
                    }
                    if (oCm.Ah(definitions.i()))
                    {
                        definitions.O(i.GetSchemaName());
                    }
                    if (oCm.Ah(definitions.t()))
                    {
                        definitions.G(i.GetCatalogName());
                    }
                    M.TI("TableName", definitions.O());
                    M.TI("BaseSchemaName", definitions.i());
                    M.TI("BaseCatalogName", definitions.t());
                    M.TI("IsKey", definitions.B() + "");
                    M.TI("IsReadOnly", definitions.F() + "");
                    M.TI("IsRequired", definitions.E() + "");
                    M.TI("IsHidden", definitions.PU() + "");
                    M.TI("ColumnName", definitions.m());
                    M.TI("DataTypeName", definitions.A());
                    M.TI("IsPseudoColumn", definitions.C() + "");
                    M.TI("other:internalname", definitions.D());
                    M.TI("other:filterable", definitions.H() + "");
                    M.TI("other:filtername", definitions.L());
                    M.TI("other:aggregate", definitions.PY());
                    M.TI("Description", definitions.PP());
                    M.TI("Values", definitions.P());
                    M.TI("References", definitions.G());
                    M.TI("NumericPrecision", definitions.Pq());
                    M.TI("NumericScale", definitions.PB());
                    if (definitions.PJ() > -1)
                    {
                        M.TI("ColumnSize", definitions.PJ() + "");
                    }
                    dQw extrainfo = definitions.Pw().v();
                    while (extrainfo.VI())
                    {
                        string key = (string)extrainfo.eZ();
                        M.TI(key, (string)definitions.Pw().Q(key));
                    }
                    M.dq();
                }
            }
        }

        /// <summary>
        /// Collected table definitions.
        /// </summary>
        protected internal dQC<Eaa> Y = new dQC<Eaa>();
    }
}
