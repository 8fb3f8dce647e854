/*
 * Static setup for the JSON provider. The static constructor fills the DbOptionBuilder with
 * connection options and registers operation names in S. i builds a layered data-access chain for
 * a connection, with each layer wrapping the one before it. Callers read S and j after the static
 * constructor has run, which the runtime guarantees before the first static access.
 */
using System;
using EvdeFen.Sql;

namespace djo250e
{
    internal class JsonProviderSetup
    {
        /// <summary>
        /// Maps fourteen upper-case operation names to the Type that implements each one; the
        /// static constructor is the only place shown that fills it.
        /// </summary>
        public static QxM<string, Type> S = new QxM<string, Type>();
        public static QxM<string, Type> Y = null;
        public static DbOptionBuilder j = null;

        /// <summary>
        /// Both branches build the same base: OperationDataAccess, then jSE, then
        /// RowFilterDataAccess, all on the same connection. Only EnhancedQuery adds
        /// EnhancedQueryDataAccess between the row filter and Fn, configured from QPC.j.hC() with
        /// d(true). Every result is finally wrapped in OA with a new ywF.
        /// </summary>
        public static IDataAccess i(IDataConnection connection, DataAccessOptions options)
        {
            IDataAccess dataAccess;
            if (options == DataAccessOptions.EnhancedQuery)
            {
                OperationDataAccess sourceAccess = new OperationDataAccess(connection, null);
                jSE schemaAccess = new jSE(connection, sourceAccess);
                RowFilterDataAccess filteredAccess = new RowFilterDataAccess(connection, schemaAccess);
                QPC queryConfig = QPC.j.hC();
                queryConfig.d(true);
                EnhancedQueryDataAccess queryAccess = new EnhancedQueryDataAccess(connection, filteredAccess, queryConfig);
                dataAccess = new Fn(connection, queryAccess);
            }
            else
            {
                OperationDataAccess sourceAccess = new OperationDataAccess(connection, null);
                jSE schemaAccess = new jSE(connection, sourceAccess);
                RowFilterDataAccess filteredAccess = new RowFilterDataAccess(connection, schemaAccess);
                dataAccess = new Fn(connection, filteredAccess);
            }

            IDataAccess result = new OA(connection, dataAccess, new ywF());
            return result;
        }

        /// <summary>
        /// Runs once, before i or any static field is first used, so the options and the operation
        /// table are already in place when callers read them.
        /// </summary>
        static JsonProviderSetup()
        {
            j = new DbOptionBuilder();
            // This QIM.a call runs before any option is configured on j.
            QIM.a(10, true);
            j.Config(DbOptions.UseOAuth, "*");
            j.Config(DbOptions.XAuthProperties, "Token");
            j.Config(DbOptions.RequiresInputArgs, true);
            j.Config(DbOptions.NormalizationOptions, NormalizationOption.DEFAULT_NORMALIZATIONS);
            j.Config(DbOptions.SystemTables, new string[] { "CreateSchema.MIROREL" });
            j.Config(DbOptions.HasEmbeddedOAuthToken, true);
            j.Config(DbOptions.Server, new string[] { "Location" });
            j.Config(DbOptions.FlexibleSchema, true);
            j.Config(DbOptions.Tables, new string[] { "JSONPath=other:xpath" });
            j.Config(DbOptions.SupportInsertWithoutCreateTable, true);
            j.Config(DbOptions.ShowOtherExtraInfo, new string[] { "Procedures", "SPParameters" });
            // Each key here must match the name under which an operation is requested. Adding an
            // operation means adding its name and type in this block.
            S.w("MELMETRO.JSONPROVIDEROPS.TESTCONNECTION", typeof(TestConnectionOperation));
            S.w("MELMETRO.JSONPROVIDEROPS.DISCONNECT", typeof(DisconnectOperation));
            S.w("MELMETRO.JSONPROVIDEROPS.SYSTABLES", typeof(SystemTablesOperation));
            S.w("MELMETRO.JSONPROVIDEROPS.SYSTABLECOLUMNS", typeof(SystemTableColumnsOperation));
            S.w("MELMETRO.JSONPROVIDEROPS.GET", typeof(JsonGetOperation));
            S.w("MELMETRO.JSONPROVIDEROPS.CREATESCHEMA", typeof(SchemaScriptGenerator));
            S.w("MELMETRO.OAUTHOPS.GETACCESSTOKEN", typeof(GetAccessTokenOperation));
            S.w("MELMETRO.OAUTHOPS.GETUSERAUTHORIZATIONURL", typeof(GetUserAuthorizationUrlOperation));
            S.w("MELMETRO.UTILADOOPS.PUSHPAGETOKEN", typeof(PushPageTokenOperation));
            S.w("MELMETRO.UTILADOOPS.SLEEP", typeof(SleepOperation));
            S.w("MELMETRO.UTILADOOPS.REFRESHOAUTH", typeof(RefreshOAuthOperation));
            S.w("MELMETRO.UTILADOOPS.CLOUDOAUTH", typeof(CloudOAuthOperation));
            S.w("MELMETRO.UTILADOOPS.FILEBASEDOPERATIONCALLER", typeof(OperationDispatcher));
            S.w("MELMETRO.UTILADOOPS.LISTFILES", typeof(ListFilesOperation));
        }
    }
}
