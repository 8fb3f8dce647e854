/*
 * Reports which bulk operations a table supports: BULK_INSERT with BULK_UPSERT by default, or
 * BULK_INSERT with BULK_DELETE when NewChildJoinsMode is on and a SchemaCache built from the
 * table's info has no path for it. The connection comes from SetConnection, which must run before
 * GetSupportedOperations. ProviderSetup registers this type as the customized capabilities.
 */
using EvdeFen.Sql;

namespace Couchbase.Provider {
	internal sealed class BulkCapabilities : CapabilitiesBase, ISupportConnection {
		private IDataConnection connection;

		private static string[] DefaultOperations;

		private static string[] DeleteOperations;

		public void SetConnection(IDataConnection connection)
		{
			this.connection = connection;
		}

		public IDataConnection GetConnection()
		{
			IDataConnection result = connection;

			return result;
		}

		/// <summary>
		/// Only the first matching table is examined; when the lookup returns no tables, or reading
		/// tables or building the cache throws, the method falls back to the default pair instead
		/// of propagating.
		/// </summary>
		public string[] GetSupportedOperations(string catalog, string schema, string table)
		{
			bool flag = StringUtils.no(connection.GetConnectionProperty("NewChildJoinsMode"), false);

			if (!flag)
			{
				return DefaultOperations;
			}

			bool useAnalytics = StringUtils.nY(connection.GetConnectionProperty("CouchbaseService"), "Analytics");

			try
			{
				TableInfo[] tables = connection.GetTables(catalog, schema, table);
				flag = tables.Length == 0;

				if (flag)
				{
					return DefaultOperations;
				}

				SchemaCache cache = new SchemaCache(useAnalytics, connection.GetLogger());
				cache.RegisterTableInfo(tables[0]);
				flag = StringUtils.Oj(cache.GetPath(tables[0].GetTableName()));

				return flag ? DefaultOperations : DeleteOperations;
			}
			catch
			{
				return DefaultOperations;
			}
		}

		static BulkCapabilities()
		{
			DefaultOperations = new string[2] { "BULK_INSERT", "BULK_UPSERT" };
			DeleteOperations = new string[2] { "BULK_INSERT", "BULK_DELETE" };
		}
	}
}
