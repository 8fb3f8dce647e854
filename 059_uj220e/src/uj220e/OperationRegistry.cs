/*
 * Holds static configuration shared by the data layer. The static constructor sets up
 * DbOptionBuilder d once with date formats, a query slicer type and OAuth settings. It also passes
 * eight operation names, each with its handler type, to h.c. N wraps a connection in a new
 * OperationLayer and hands it, with the options, to DataAccessChain.R.
 */
namespace uj220e
{
	using System;
	using EvdeFen.Sql;
	using System.Runtime.CompilerServices;
	using System.Data.Common;

	internal class OperationRegistry
	{
		public static RZW<string, System.Type> h = new RZW<string, System.Type>();
		public static RZW<string, System.Type> V = null;

		public static EvdeFen.Sql.DbOptionBuilder d = new EvdeFen.Sql.DbOptionBuilder();

		static OperationRegistry()
		{
			// Two formats are set: one with time to milliseconds and a trailing Z, and one
			// date-only.
			d.Config(EvdeFen.Sql.DbOptions.DateTimeFormats, new string[]
			{
				"yyyy-MM-dd'T'HH:mm:ss.fffZ",
				"yyyy-MM-dd"
			});
			d.Config(EvdeFen.Sql.DbOptions.NormalizationOptions, EvdeFen.Sql.NormalizationOption.AddToDefaultNormalizations(""));
			d.Config(EvdeFen.Sql.DbOptions.QuerySlicer, typeof(ProviderQuerySlicer));
			d.Config(EvdeFen.Sql.DbOptions.UseOAuth, "*");
			d.Config(EvdeFen.Sql.DbOptions.ExpandAsteriskColumn, true);
			d.Config(EvdeFen.Sql.DbOptions.HasEmbeddedOAuthToken, true);

			h.c("MELMETRO.ASANAADOOPS.EXECUTEOPERATION", typeof(ExecuteOperationHandler));
			h.c("MELMETRO.ASANAADOOPS.SELECT", typeof(SelectHandler));
			h.c("MELMETRO.ASANAADOOPS.INSERT", typeof(InsertHandler));
			h.c("MELMETRO.ASANAADOOPS.UPDATE", typeof(UpdateHandler));
			h.c("MELMETRO.ASANAADOOPS.DELETE", typeof(DeleteHandler));
			h.c("MELMETRO.ASANAADOOPS.LISTCOLUMNS", typeof(ListColumnsHandler));
			h.c("MELMETRO.ASANAADOOPS.LISTTABLES", typeof(ListTablesHandler));
			h.c("MELMETRO.ASANAADOOPS.TESTCONNECTION", typeof(TestConnectionHandler));
		}

		public static EvdeFen.Sql.IDataAccess N(EvdeFen.Sql.IDataConnection connection, EvdeFen.Sql.DataAccessOptions options)
		{
			return DataAccessChain.R(connection, options, new OperationLayer(connection, null));
		}
	}
}
