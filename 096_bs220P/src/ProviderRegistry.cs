/*
 * Holds static provider setup: a map L from operation names to operation types, an option builder
 * dcr, and a factory x that stacks data-access wrappers over a connection. The static constructor
 * fills L and configures dcr before any static member is first used, so x and any readers of L or
 * dcr see them ready. The field q is set to null and stays null here.
 */
using System;

namespace bs220P
{
	using CData;

	internal class ProviderRegistry
	{
		public static Rzh<string, System.Type> L;

		public static Rzh<string, System.Type> q;

		public static EvdeFen.Sql.DbOptionBuilder dcr;

		/// <summary>
		/// options is compared by reference, so only the exact EnhancedQuery instance selects the
		/// six-layer chain. Null or any other instance gets the four layers ending in hM.
		/// OperationDataAccess is always innermost, built with null as its inner access, and the
		/// returned object is the outermost layer.
		/// </summary>
		public static EvdeFen.Sql.IDataAccess x(EvdeFen.Sql.IDataConnection connection, EvdeFen.Sql.DataAccessOptions options)
		{
			EvdeFen.Sql.IDataAccess baseAccess;
			EvdeFen.Sql.IDataAccess queryAccess;
			EvdeFen.Sql.IDataAccess enhancedAccess;
			EvdeFen.Sql.IDataAccess innerAccess;
			EvdeFen.Sql.IDataAccess outerAccess;
			EvdeFen.Sql.IDataAccess access;
			// EnhancedQuery adds the CRj layer and the SmartsheetForeignKeyDataAccess outer wrapper around the standard OperationDataAccess,
			// RWQ, aK, hM chain. Each layer wraps the one built just before it.
			if (object.ReferenceEquals(options, EvdeFen.Sql.DataAccessOptions.EnhancedQuery))
			{
				baseAccess = new OperationDataAccess(connection, null);
				queryAccess = new RWQ(connection, baseAccess);
				enhancedAccess = new CRj(connection, queryAccess);
				innerAccess = new aK(connection, enhancedAccess);
				outerAccess = new hM(connection, innerAccess);
				access = new SmartsheetForeignKeyDataAccess(connection, outerAccess);
			}
			else
			{
				baseAccess = new OperationDataAccess(connection, null);
				queryAccess = new RWQ(connection, baseAccess);
				innerAccess = new aK(connection, queryAccess);
				outerAccess = new hM(connection, innerAccess);
				access = outerAccess;
			}
			return access;
		}

		static ProviderRegistry()
		{
			L = new Rzh<string, System.Type>();
			q = null;
			dcr = new EvdeFen.Sql.DbOptionBuilder();

			// The normalization option adds "-TableExprWithQuery" to the defaults. Two options are
			// set by numeric value rather than by named member, and the date pattern matches the
			// one SmartsheetOperationBase uses for formatting.
			dcr.Config(EvdeFen.Sql.DbOptions.NormalizationOptions, EvdeFen.Sql.NormalizationOption.AddToDefaultNormalizations("-TableExprWithQuery"));
			dcr.Config((EvdeFen.Sql.DbOptions) 80, new string[]{"yyyy-MM-dd'T'HH:mm:ssZ"});
			dcr.Config(EvdeFen.Sql.DbOptions.ADOOpsTableAliasAsPrefix, false);
			dcr.Config(EvdeFen.Sql.DbOptions.IsBulkModeSupport, true);
			// Requests are retried at most 5 times, with a RetryWaitTime setting of 4000. The
			// query slicer is given as a type, not as an instance.
			dcr.Config(EvdeFen.Sql.DbOptions.MaximumRequestRetries, 5);
			dcr.Config(EvdeFen.Sql.DbOptions.RetryWaitTime, 4000);
			dcr.Config(EvdeFen.Sql.DbOptions.UseOAuth, "*");
			dcr.Config(EvdeFen.Sql.DbOptions.AllowListExtraColumns, true);
			dcr.Config(EvdeFen.Sql.DbOptions.QuerySlicer, typeof(SmartsheetQuerySlicer));
			dcr.Config((EvdeFen.Sql.DbOptions) 39, new string[]{"CreateSchema.MIROREL"});

			// Eleven Smartsheet operations and one core schema operation are registered. The map
			// stores types under upper-case dotted names, so a lookup must use the same spelling.
			L.n("MELMETRO.SMARTSHEETADOOPS.CREATETABLE", typeof(CreateTableOperation));
			L.n("MELMETRO.SMARTSHEETADOOPS.ALTERTABLE", typeof(AlterTableOperation));
			L.n("MELMETRO.SMARTSHEETADOOPS.DROPTABLE", typeof(DropTableOperation));
			L.n("MELMETRO.SMARTSHEETADOOPS.SELECT", typeof(SelectOperation));
			L.n("MELMETRO.SMARTSHEETADOOPS.INSERT", typeof(InsertOperation));
			L.n("MELMETRO.SMARTSHEETADOOPS.DELETE", typeof(DeleteOperation));
			L.n("MELMETRO.SMARTSHEETADOOPS.UPDATE", typeof(UpdateOperation));
			L.n("MELMETRO.SMARTSHEETADOOPS.EXECUTEOPERATION", typeof(ExecuteOperation));
			L.n("MELMETRO.SMARTSHEETADOOPS.TESTCONNECTION", typeof(TestConnectionOperation));
			L.n("MELMETRO.SMARTSHEETADOOPS.LISTCOLUMNS", typeof(ListColumnsOperation));
			L.n("MELMETRO.SMARTSHEETADOOPS.LISTTABLES", typeof(ListTablesOperation));
			L.n("COREOPS.CREATESCHEMA", typeof(CreateSchemaOperation));
		}
	}
}
