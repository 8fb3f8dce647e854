/*
 * Copies connection properties into the settings map that later requests read, and fails early
 * when a required one is absent. CatalogLookups.S runs first on the same settings. Then
 * AccountEndpoint, AccountKey and SeparatorCharacter are checked one by one, and the remaining
 * properties are copied as they come.
 */
using System.Security;

namespace ehp220I
{
	internal class ConnectionSettingsValidator
	{
		public static void R(EvdeFen.Sql.IDataConnection connection, NamedValues settings)
		{
			CatalogLookups.S(settings, connection);
			// AccountEndpoint has no fallback: whenever FS.iS holds for it, the method ends with a
			// 500 error and nothing below it is copied.
			if (!FS.iS(connection.GetConnectionProperty("AccountEndpoint")))
			{
				settings.Uw("AccountEndpoint", connection.GetConnectionProperty("AccountEndpoint"));
			}
			else
			{
				object[] args = new object[1]
				{
				"AccountEndpoint"
				};
				throw BBB.i("500", "The {0} connection property is required.", args);
			}

			if (!FS.iS(connection.GetConnectionProperty("AccountKey")))
			{
				settings.Uw("AccountKey", connection.GetConnectionProperty("AccountKey"));
			}
			else
			{
				// A missing AccountKey is an error only when authscheme matches AccountKey through
				// FS.SG. Under any other scheme the method goes on, and this method then writes no
				// AccountKey entry into settings.
				if (FS.SG("AccountKey", connection.GetConnectionProperty("authscheme")))
				{
					object[] args = new object[1]
					{
					"AccountKey"
					};
					throw BBB.i("500", "The {0} connection property is required.", args);
				}
			}

			if (!FS.iS(connection.GetConnectionProperty("SeparatorCharacter")))
			{
				settings.Uw("SeparatorCharacter", connection.GetConnectionProperty("SeparatorCharacter"));
			}
			else
			{
				// When FS.iS holds for the property, a dot is stored instead.
				settings.Uw("SeparatorCharacter", ".");
			}

			// These entries are written whatever the property returns, so each of these keys
			// exists in settings after the call.
			settings.Uw("TokenType", connection.GetConnectionProperty("TokenType"));
			settings.Uw("UseRidAsPK", connection.GetConnectionProperty("UseRidAsPK"));
			settings.Uw("PageSize", connection.GetConnectionProperty("PageSize"));
			settings.Uw("MultiThreadCount", connection.GetConnectionProperty("MultiThreadCount"));
			settings.Uw("CalculateAggregates", connection.GetConnectionProperty("CalculateAggregates"));
			settings.Uw("ConsistencyLevel", FS.Sa(connection.GetConnectionProperty("ConsistencyLevel"), "SESSION"));
			settings.Uw("SetPartitionKeyAsPK", connection.GetConnectionProperty("SetPartitionKeyAsPK"));
			// The service version is a constant here, and no connection property changes it.
			settings.Uw("x-ms-version", "2018-12-31");
			settings.Uw("WriteThroughputBudget", connection.GetConnectionProperty("WriteThroughputBudget"));
			settings.Uw("BaseRUCostPerStatement", connection.GetConnectionProperty("BaseRUCostPerStatement"));
			settings.Uw("FlattenArrays", connection.GetConnectionProperty("FlattenArrays"));
			settings.Uw("FlattenObjects", connection.GetConnectionProperty("FlattenObjects"));
			settings.Uw("RowScanDepth", connection.GetConnectionProperty("RowScanDepth"));
			settings.Uw("TypeDetectionScheme", connection.GetConnectionProperty("TypeDetectionScheme"));
			settings.Uw("MaxThreads", connection.GetConnectionProperty("MaxThreads"));
			settings.Uw("authscheme", connection.GetConnectionProperty("authscheme"));
			if (!FS.iS(connection.GetConnectionProperty("scope")))
			{
				settings.Uw("scope", connection.GetConnectionProperty("scope"));
			}

			// The token is copied only when FS.iS does not hold for the connection's value and
			// does hold for the value already in settings. An entry placed earlier, for example by
			// CatalogLookups.S, is therefore not overwritten.
			if (!FS.iS(connection.GetConnectionProperty("oauthaccesstoken")) && FS.iS(settings.wD("oauthaccesstoken")))
			{
				settings.Uw("oauthaccesstoken", connection.GetConnectionProperty("oauthaccesstoken"));
			}
		}
	}
}
