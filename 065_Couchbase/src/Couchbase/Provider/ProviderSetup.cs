/*
 * Holds the provider's static setup. The static constructor fills the database options, registered
 * functions and procedure-name table once, and CreateDataAccess assembles the layered data access
 * for each connection.
 */
using EvdeFen.Sql;
using System;

namespace Couchbase.Provider {
	internal class ProviderSetup {
		public static KeyedDictionary<string, Type> procedureTypes = new KeyedDictionary<string, Type>();

		public static KeyedDictionary<string, Type> extraTypes;

		public static DbOptionBuilder optionBuilder = new DbOptionBuilder();

		/// <summary>
		/// Layers nest inside out, so calls enter TableTypeFilterAccess first, then ResultAccess,
		/// EnhancedQueryAccess only for the EnhancedQuery option, then TraceAccess and
		/// FailoverDataAccess, reaching BaseAccess last. Failover therefore sits below tracing, and
		/// table-type filtering sees already failed-over results.
		/// </summary>
		public static IDataAccess CreateDataAccess(IDataConnection connection, DataAccessOptions options)
		{
			IDataAccess dataAccess = new BaseAccess(connection, null);
			dataAccess = new FailoverDataAccess(connection, dataAccess);
			dataAccess = new TraceAccess(connection, dataAccess);
			bool flag = options == DataAccessOptions.EnhancedQuery;

			if (flag)
			{
				dataAccess = new EnhancedQueryAccess(connection, dataAccess);
			}

			dataAccess = new ResultAccess(connection, dataAccess);
			dataAccess = new TableTypeFilterAccess(connection, dataAccess);

			return dataAccess;
		}

		/// <summary>
		/// Registers one SchemaEntry per FormulaTranslator function, built from its name and three
		/// codes.
		/// </summary>
		private static void RegisterFunctions()
		{
			foreach (string item in FormulaTranslator.Functions.Y())
			{
				ErrorCodeSelector selector = FormulaTranslator.Functions.L(item);
				FunctionRegistry.B(new SchemaEntry(selector.Name, selector.DefaultCode, selector.SignCode, selector.OverflowCode));
			}
		}

		static ProviderSetup()
		{
			optionBuilder.Config(DbOptions.NormalizationOptions, NormalizationOption.DEFAULT_NORMALIZATIONS);
			optionBuilder.Config(DbOptions.ExpandAsteriskColumn, true);
			optionBuilder.Config(DbOptions.SourceResolvesAliases, true);
			optionBuilder.Config(DbOptions.SourceResolvesFunctions, "UnregisteredFunction");
			optionBuilder.Config(DbOptions.AggregateFunctions, "AVG", "COUNT", "COUNT_DISTINCT", "DISTINCT", "MAX", "MIN", "SUM", "CAST");
			optionBuilder.Config(DbOptions.SupportedDataModifyModel, "CreateSchema.MIROREL");
			optionBuilder.Config(DbOptions.SystemFunctions, "IFNULL");
			optionBuilder.Config(DbOptions.IsBulkModeSupport, true);
			optionBuilder.Config(DbOptions.SupportDeleteAll, true);
			optionBuilder.Config(DbOptions.AllowUpdatesWithoutKey, true);
			optionBuilder.Config(DbOptions.QueryEvaluation, typeof(QueryExecutor));
			optionBuilder.Config(DbOptions.FlexibleSchema, true);
			optionBuilder.Config(DbOptions.IdentifierOpenQuote, "`");
			optionBuilder.Config(DbOptions.IdentifierCloseQuote, "`");
			optionBuilder.Config(DbOptions.SupportSchemaOnlyQuery, true);
			optionBuilder.Config(DbOptions.ConnectionRequiredProperties, "Server", "User");
			optionBuilder.Config(DbOptions.SupportTransaction, true);
			// These two entries are how DocumentIdColumnProvider and BulkCapabilities come into
			// use.
			optionBuilder.Config(DbOptions.ExternalBulkInfoColumns, typeof(DocumentIdColumnProvider));
			optionBuilder.Config(DbOptions.CustomizedCapabilities, typeof(BulkCapabilities));
			// DOCUMENT is registered ahead of the translator functions.
			FunctionRegistry.B(new SchemaEntry("DOCUMENT", 16, 1, 1));
			RegisterFunctions();
			// Procedure names map to the command types that implement them.
			procedureTypes.L("MELMETRO.COUCHBASEADOOPS.TESTCONNECTION", typeof(TimeoutCommand));
			procedureTypes.L("MELMETRO.COUCHBASEADOOPS.EXECUTEREQUEST", typeof(CouchbaseStatementExecutor));
			procedureTypes.L("MELMETRO.COUCHBASEADOOPS.EXECUTETRANSACTION", typeof(CouchbaseTransactionHandler));
			procedureTypes.L("MELMETRO.COUCHBASEADOOPS.LISTTABLES", typeof(CouchbaseSchemaReader));
			procedureTypes.L("MELMETRO.COUCHBASEADOOPS.LISTCOLUMNS", typeof(TableSchemaLoader));
			procedureTypes.L("MELMETRO.COUCHBASEADOOPS.CREATESCHEMA", typeof(SchemaCreator));
			procedureTypes.L("MELMETRO.COUCHBASEADOOPS.EXECUTEOPERATION", typeof(CouchbaseProcedure));
			procedureTypes.L("MELMETRO.COUCHBASEADOOPS.CREATETABLE", typeof(CreateTableCommand));
			procedureTypes.L("MELMETRO.COUCHBASEADOOPS.DROPTABLE", typeof(DropTableCommand));
		}
	}
}
