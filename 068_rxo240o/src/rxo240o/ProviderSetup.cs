using System;
using EvdeFen.Sql;

namespace rxo240o {
	/// <summary>
	/// Holds the provider-wide options and the map from operation names to handler types.
	/// </summary>
	internal class ProviderSetup {
		public static Jfg<string, Type> c = new Jfg<string, Type>();

		public static Jfg<string, Type> t = null;

		public static DbOptionBuilder D = new DbOptionBuilder();

		/// <summary>
		/// Builds the data access chain, where EnhancedQuery adds JeM between the cached layer and
		/// TA.
		/// </summary>
		public static IDataAccess F(IDataConnection connection, DataAccessOptions options) {
			if (options == DataAccessOptions.EnhancedQuery) {
				MKU baseAccess = new MKU(connection, null);
				MKv cachedAccess = new MKv(connection, baseAccess);
				JeM enhancedAccess = new JeM(connection, cachedAccess);
				TA tableAccess = new TA(connection, enhancedAccess);
				return new xB(connection, new TN(connection, tableAccess), new iYQ());
			}
			MKU baseAccess2 = new MKU(connection, null);
			MKv cachedAccess2 = new MKv(connection, baseAccess2);
			TA tableAccess2 = new TA(connection, cachedAccess2);
			return new xB(connection, new TN(connection, tableAccess2), new iYQ());
		}

		static ProviderSetup() {
			D.Config(DbOptions.UseInternalName, true);
			D.Config(DbOptions.SortTables, false);
			D.Config(DbOptions.ReportsGMTTime, false);
			D.Config(DbOptions.NormalizationOptions, NormalizationOption.DEFAULT_NORMALIZATIONS);
			D.Config((DbOptions)74, new string[] { "ExcelFile", "URI" });
			D.Config(DbOptions.UseOAuth, "*");
			D.Config(DbOptions.HasEmbeddedOAuthToken, true);
			D.Config(DbOptions.ResetSchemaCacheOnDDL, true);
			D.Config(DbOptions.SupportsMultipleSchemas, true);
			c.y("MELMETRO.EXCELOPS.CLOSE", typeof(CloseWorkbookOperation));
			c.y("MELMETRO.EXCELOPS.GET", typeof(GetSheetOperation));
			c.y("MELMETRO.EXCELOPS.CREATE", typeof(CreateWorkbookOperation));
			c.y("MELMETRO.EXCELADOOPS.CREATE", typeof(CreateSheetOperation));
			c.y("MELMETRO.EXCELADOOPS.DROP", typeof(DropSheetOperation));
			c.y("MELMETRO.EXCELADOOPS.EXECUTEOPERATION", typeof(RowOperation));
			c.y("MELMETRO.EXCELADOOPS.TESTCONNECTION", typeof(TestConnectionOperation));
			c.y("MELMETRO.EXCELADOOPS.CLOSECONNECTION", typeof(CloseOperation));
			c.y("MELMETRO.EXCELADOOPS.LISTSCHEMAS", typeof(ListSchemasOperation));
			c.y("MELMETRO.EXCELADOOPS.LISTTABLES", typeof(ListTablesOperation));
			c.y("MELMETRO.EXCELADOOPS.LISTCOLUMNS", typeof(ListColumnsOperation));
			c.y("MELMETRO.EXCELADOOPS.SELECT", typeof(SelectOperation));
			c.y("MELMETRO.EXCELADOOPS.FREEZE", typeof(FreezeOperation));
			c.y("MELMETRO.UTILADOOPS.CLOUDOAUTH", typeof(CloudOAuthOperation));
			c.y("COREOPS.CREATESCHEMA", typeof(CreateSchemaOperation));
			SqlParser.RegisterDialectProcessor(new ExcelDialect());
			ProviderFunctions.d(new ProviderFunction("RTF", 16, 1, 1));
		}
	}
}
