/*
 * Exposes a DeleteFile stored procedure with one input, Path, and the standard Success and Details
 * result columns. When called, it resolves the path against the connection's base location, asks
 * the connection's file store to delete that entry and reports the outcome through the two result
 * columns.
 */
using System;
using EvdeFen.Sql;

namespace djo250e
{
    internal class DeleteFileProcedure : ProcedureBase
    {
        private readonly SpParameterInfo mPathParam;
        private readonly SpParameterInfo mSuccessParam;
        private readonly SpParameterInfo mDetailsParam;

        /// <summary>
        /// Parameters are registered in order Path, Success, Details; ProcedureBase numbers each
        /// one by how many were added before it.
        /// </summary>
        public DeleteFileProcedure(ID conn, SchemaInfo schema) : base(conn, schema, "DeleteFile", "Delete a file from a local or cloud storage.")
        {
            this.mPathParam = AddParameter("Path", "IN", false, true, "string", "The full path of the file to delete. Relative to the path provided in the URI connection property.");
            this.mSuccessParam = AddSuccessParameter();
            this.mDetailsParam = AddDetailsParameter();
        }

        /// <summary>
        /// Reads Path through GyQ, resolves it with getPath, wraps it in a StorageEntry for the
        /// store's source and passes it to the store's Vj, whose boolean becomes Success.
        /// </summary>
        public override void lAl(OperationContext p_ps)
        {
            GyQ _polymorphic = new GyQ(p_ps, mConnection, this);

            ynO _fileManager = GyQ.M(p_ps, mConnection);
            // For connection type StorageSourceRegistry.o, mConnection.t is called with the procedure name before
            // the path is read.
            if (ReferenceEquals(_fileManager.O(), StorageSourceRegistry.o))
            {
                mConnection.t(VS.t, this.rV().GetProcedureName());
            }
            String newPath = _polymorphic.H(mPathParam);
            String fileString = getPath(_fileManager, newPath);
            StorageEntry fileProv = new StorageEntry(_fileManager.O(), fileString, true);
            IFileStore writer = _fileManager.v();
            bool success;
            try
            {
                success = writer.Vj(fileProv);
            }
            catch (Exception e)
            {
                // A thrown exception is reported through Success and Details instead of
                // propagating, and the early return keeps the success write below from overwriting
                // it.
                _polymorphic.H(mSuccessParam, mDetailsParam, e);
                return;
            }

            _polymorphic.u(mSuccessParam, success);
        }

        /// <summary>
        /// Joins the store's base location from el.e() with the caller's path after yMI.e has
        /// processed it.
        /// </summary>
        private static String getPath(ynO el, String path)
        {
            return yMI.a(el.e(), yMI.e(path));
        }
    }
}
