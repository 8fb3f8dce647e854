using System;
using EvdeFen.Sql;

namespace djo250e
{
    /// <summary>
    /// Represents a procedure inside a system.
    /// </summary>
    internal abstract class ProcedureBase : GQM
    {
        public readonly ID mConnection;

        public readonly SpInfo mInfo;

        public abstract void lAl(OperationContext ps);

        /// <summary>
        /// Instantiates a procedure inside the system.
        /// </summary>
        /// <param name="conn">The connection being used to call this procedure.</param>
        /// <param name="schema">The schema this procedure belongs to.</param>
        /// <param name="name">The name of the procedure.</param>
        /// <param name="description">The description of the procedure</param>
        public ProcedureBase(ID conn, SchemaInfo schema, String name, String description) : this(conn, schema.GetCatalogName(), schema.GetSchemaName(), name, description)
        {

        }

        /// <summary>
        /// Instantiates a procedure inside the system.
        /// </summary>
        /// <param name="conn">The connection being used to call this procedure.</param>
        /// <param name="catalog">The catalog this procedure belongs to.</param>
        /// <param name="schema">The schema this procedure belongs to.</param>
        /// <param name="name">The name of the procedure.</param>
        /// <param name="description">The description of the procedure</param>
        public ProcedureBase(ID conn, String catalog, String schema, String name, String description)
        {
            this.mConnection = conn;
            this.mInfo = new SpInfo(catalog, schema, name, null, description, null);
        }

        /// <summary>
        /// Ordinals are the parameter's position here, so the order of AddParameter calls fixes
        /// each ordinal.
        /// </summary>
        private readonly jjh<SpParameterInfo> mParams = new jjh<SpParameterInfo>();

        public SpParameterInfo AddParameter(SpParameterInfo info)
        {
            this.mParams.Add(info);
            return info;
        }
        public SpParameterInfo AddParameter(String name, String kind, Boolean isNullable, Boolean isRequired, String dataType, String description)
        {
            SpParameterInfo p = AddParameter(name, kind, isNullable, isRequired, dataType, description, null);
            return p;
        }
        public SpParameterInfo AddParameter(String name, String kind, Boolean isNullable, Boolean isRequired, String dataType, String description, jjh<String> allowedValues)
        {
            SpParameterInfo info = zC.c(this.mInfo.GetCatalogName(), this.mInfo.GetSchemaName(), this.mInfo.GetProcedureName(), name, kind, isNullable, isRequired, false, dataType, null, null, description, mParams.Yn(), allowedValues);
            SpParameterInfo p = this.AddParameter(info);
            return p;
        }
        /// <summary>
        /// Success and Details are result columns that report the outcome instead of throwing.
        /// </summary>
        public SpParameterInfo AddSuccessParameter()
        {
            SpParameterInfo p = this.AddParameter("Success", "RESULT_COLUMN", false, true, "bool", "Boolean indicating if the procedure was executed successfully. If false, the output parameter 'Details' will contain the failure details.");
            return p;
        }
        public SpParameterInfo AddDetailsParameter()
        {
            return this.AddParameter("Details", "RESULT_COLUMN", true, true, "string", "Details of execution failure. NULL if success=true.");
        }

        public SpInfo rV()
        {
            return mInfo;
        }

        public SpParameterInfo[] rj()
        {
            return this.mParams.g();
        }
    }
}
