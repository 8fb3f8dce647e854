/*
 * Builds and looks up the procedures a connection offers and writes their metadata rows.
 * GetProcedures creates fresh instances for a schema, Filter narrows them by name, and
 * GetProcedure combines both to find the one instance to run.
 */
using System;
using EvdeFen.Sql;

namespace djo250e
{
    internal class ProcedureCatalog
    {

        /// <summary>
        /// Returns new instances on every call, each bound to the given connection and schema, with
        /// DeleteFile always first in the list.
        /// </summary>
        public static jjh<GQM> GetProcedures(ID conn, SchemaInfo info, StorageSource type)
        {
            jjh<GQM> procs = new jjh<GQM>();
            procs.Add(new DeleteFileProcedure(conn, info));
            // Connection types StorageSourceRegistry.o and StorageSourceRegistry.k only get DeleteFile.
            if (!ReferenceEquals(type, StorageSourceRegistry.o) && !ReferenceEquals(type, StorageSourceRegistry.k))
            {
                procs.Add(new Gyj(conn, info));
                procs.Add(new Gyy(conn, info));
            }
            return procs;
        }

        /// <summary>
        /// When jY holds for procname every procedure is kept; otherwise only those whose name
        /// passes TextUtil.au against it, in their original order.
        /// </summary>
        public static jjh<GQM> Filter(jjh<GQM> procs, String procname)
        {
            jjh<GQM> procsFiltered = new jjh<GQM>();
            using (QzT<GQM> items = procs.k())
            {
                while (items.MoveNext())
                {
                    GQM proc = items.Current;
                    if (!TextUtil.jY(procname) && !TextUtil.au(proc.rV().GetProcedureName(), procname))
                        continue;

                    procsFiltered.Add(proc);
                }
            }
            return procsFiltered;
        }

        public static GQM GetProcedure(ID conn, SpInfo info)
        {
            SchemaInfo schemInfo = rQ.P(conn, info.GetCatalogName(), info.GetSchemaName());
            StorageSource type = ynE.u(conn.GetConnectionProperty("ConnectionType"));
            jjh<GQM> procs = Filter(GetProcedures(conn, schemInfo, type), info.GetProcedureName());

            // Exactly one match is required: an unknown name gives zero, and any case where au
            // lets two names through is rejected too.
            if (procs.Yn() != 1)
            {
                throw yw.N(new ErrorRecord("Could not get SP instance."));
            }

            return procs.oV(0);
        }

        /// <summary>
        /// Writes one row per procedure, with Qb closing the row after its four columns.
        /// </summary>
        public static void AddProcedureMetadata(OperationContext results, SpInfo currentProc)
        {
            results.Cs("BaseCatalogName", currentProc.GetCatalogName());
            results.Cs("BaseSchemaName", currentProc.GetSchemaName());
            results.Cs("ProcedureName", currentProc.GetProcedureName());
            results.Cs("Description", currentProc.GetDescription());
            results.Qb();
        }

        public static void AddProcedureParamsMetadata(OperationContext results, SpParameterInfo[] currentProcParams)
        {
            foreach (SpParameterInfo param in currentProcParams)
            {
                // A parameter's extra-info columns are written before the fixed columns, and each
                // parameter ends its own row with Qb.
                foreach (string extraInfo in param.ListExtraInfoNames())
                {
                    results.Cs(extraInfo, param.GetExtraInfo(extraInfo));
                }
                results.Cs("BaseCatalogName", param.GetCatalogName());
                results.Cs("BaseSchemaName", param.GetSchemaName());
                results.Cs("ProcedureName", param.GetProcedureName());
                results.Cs("ParameterName", param.GetParameterName());
                results.Cs("Direction", zC.u(param.GetParamType()));
                results.Cs("IsNullable", TextUtil.jr(param.GetIsNullable()));
                results.Cs("IsRequired", TextUtil.jr(param.GetIsRequired()));
                results.Cs("DataTypeName", param.GetDataTypeName());
                results.Cs("Description", param.GetDescription());
                results.Cs("Ordinal", TextUtil.jv(param.GetOrdinal()));
                results.Qb();
            }
        }
    }
}
