namespace bz220n {
using System;
using EvdeFen.Sql;
using System.Security.Cryptography;
using System.Dynamic;
using Microsoft.VisualBasic;
/// <summary>
/// Holds the provider's option set and a table pairing operation names with their handler types.
/// The static constructor fills both once.
/// </summary>
internal class MagentoProviderSetup
{
    public static aZm<string,Type> q = new aZm<string,Type>();
    public static aZm<string,Type> k = null;
    public static EvdeFen.Sql.DbOptionBuilder cty = new EvdeFen.Sql.DbOptionBuilder();


    /// <summary>
    /// This runs once, before the class is first used, so every option and entry is in place before
    /// any caller reads them.
    /// </summary>
    static MagentoProviderSetup() {
        cty.Config(DbOptions.NormalizationOptions, NormalizationOption.DEFAULT_NORMALIZATIONS);
        cty.Config(DbOptions.QuerySlicer, typeof(KeyQuerySlicer));
        cty.Config(DbOptions.UseOAuth, "*");
        cty.Config(DbOptions.ADOOpsTableAliasAsPrefix, false);
        cty.Config(DbOptions.AllowUpdatesWithoutKey, true);
        cty.Config(DbOptions.AllowListExtraColumns, true);
        cty.Config(DbOptions.SQLCapabilityCriteria, QueryEvaluationBase.v);
        // Each entry pairs a table name with its UpdatedAt column, for example "Orders=UpdatedAt".
        cty.Config(DbOptions.ColumnMappings, new string[] { "Customers=UpdatedAt", "OrderItems=UpdatedAt", "Orders=UpdatedAt", "Products=UpdatedAt", "QuoteCart=UpdatedAt", "SalesCreditmemo=UpdatedAt", "SalesInvoice=UpdatedAt", "SalesShipment=UpdatedAt" });
        cty.Config(DbOptions.ReplicationSupportDeleted, false);
        cty.Config(DbOptions.ConnectionPropertyKeyOrder, new string[] { "User", "URL" });
        cty.Config(DbOptions.ProviderOptionsExtensionClass, typeof(MagentoOptionsExtension));
    	q.q("MELMETRO.MAGENTO2ADOOPS.SELECT", typeof(SelectOperation));
    	q.q("MELMETRO.MAGENTO2ADOOPS.INSERT", typeof(InsertOperation));
    	q.q("MELMETRO.MAGENTO2ADOOPS.DELETE", typeof(DeleteOperation));
    	q.q("MELMETRO.MAGENTO2ADOOPS.UPDATE", typeof(UpdateOperation));
    	q.q("MELMETRO.MAGENTO2ADOOPS.EXECUTEOPERATION", typeof(ExecuteOperation));
    	q.q("MELMETRO.MAGENTO2ADOOPS.TESTCONNECTION", typeof(TestConnectionOperation));
    	q.q("MELMETRO.MAGENTO2ADOOPS.LISTCOLUMNS", typeof(ListColumnsOperation));
    	q.q("MELMETRO.MAGENTO2ADOOPS.LISTTABLES", typeof(ListTablesOperation));
    	q.q("COREOPS.CREATESCHEMA", typeof(CreateSchemaOperation));
    }

    /// <summary>
    /// Builds a chain of access layers, each wrapping the previous one. Only EnhancedQuery adds the
    /// extra layer between query and retrieval; every other option value gets the four-layer chain.
    /// </summary>
    public static IDataAccess V(IDataConnection connection, DataAccessOptions options) {
    	IDataAccess metadataAccess;
    	IDataAccess queryAccess;
        IDataAccess enhancedAccess;
        IDataAccess retrievalAccess;
        IDataAccess result;
        if (!Equals(options, DataAccessOptions.EnhancedQuery)) {
            metadataAccess = new OperationDataAccess(connection, null);
            queryAccess = new MetadataDataAccess(connection, metadataAccess);
            retrievalAccess = new RetrievalDataAccess(connection, queryAccess);
            result = new Up(connection, retrievalAccess);
        } else {
            metadataAccess = new OperationDataAccess(connection, null);
            queryAccess = new MetadataDataAccess(connection, metadataAccess);
            enhancedAccess = new QueryEvaluationDataAccess(connection, queryAccess);
            retrievalAccess = new RetrievalDataAccess(connection, enhancedAccess);
            result = new Up(connection, retrievalAccess);
        }
        return result;
    }
}
}
