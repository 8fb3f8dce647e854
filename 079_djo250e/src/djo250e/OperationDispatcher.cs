/*
 * Routes a stored-procedure operation by the operationName value in the context. CallProcedure
 * resolves the called procedure from the parsed query and runs it. The two listing operations walk
 * every schema of the connection and emit one metadata row per procedure or per parameter, using
 * the storage type to decide which procedures exist.
 */
using System;
using EvdeFen.Sql;

namespace djo250e
{
    internal class OperationDispatcher : IOperation
    {
        public OperationDispatcher() : base()
        {
        }

        public String Ir()
        {
            return null;
        }

        public void sC(OperationContext results)
        {
            ID conn = (ID)results.pD("connection");
            // The storage type read from the ConnectionType property decides, in
            // ProcedureCatalog.GetProcedures, which procedures are listed.
            StorageSource type = ynE.u(conn.GetConnectionProperty("ConnectionType"));
            String operationName = results.bj("operationName");


            // A null or unrecognised operation name does nothing.
            if (operationName != null)
            {
                switch (operationName)
                {
                    case "CallProcedure":
                        CallProcedure(results, conn);
                        break;
                    case "ListProcedures":
                        ListProcedures(results, conn, type);
                        break;
                    case "ListProcedureParams":
                        ListProcedureParams(results, conn, type);
                        break;
                }
            }
        }

        /// <summary>
        /// Maps the query's table reference to a procedure description through rQ and runs the
        /// single matching procedure; GetProcedure recomputes the storage type itself and throws
        /// when zero or several procedures match.
        /// </summary>
        protected internal void CallProcedure(OperationContext results, ID conn)
        {
            SqlParser parser = (SqlParser)results.pD("query");
            SqlTable table = rQ.jB(parser);
            SpInfo procInfo = rQ.d(conn, table.GetCatalog(), table.GetSchema(), table.GetName());
            GQM proc = ProcedureCatalog.GetProcedure(conn, procInfo);
            proc.lAl(results);
        }

        protected internal void ListProcedures(OperationContext results, ID conn, StorageSource type)
        {
            try
            {
                foreach (SchemaInfo schInfo in conn.GetSchemas(null))
                {
                    using (QzT<GQM> procs = ProcedureCatalog.GetProcedures(conn, schInfo, type).k())
                    {
                        while (procs.MoveNext())
                        {
                            ProcedureCatalog.AddProcedureMetadata(results, procs.Current.rV());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure while listing is rethrown wrapped by yw.P.
                throw yw.P(e);
            }
        }

        protected internal void ListProcedureParams(OperationContext results, ID conn, StorageSource type)
        {
            try
            {
                foreach (SchemaInfo schInfo in conn.GetSchemas(null))
                {
                    using (QzT<GQM> procs = ProcedureCatalog.GetProcedures(conn, schInfo, type).k())
                    {
                        while (procs.MoveNext())
                        {
                            // Emits every parameter of each procedure; rj() returns them in the
                            // order the procedure added them.
                            ProcedureCatalog.AddProcedureParamsMetadata(results, procs.Current.rj());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw yw.P(e);
            }
        }
    }
}
