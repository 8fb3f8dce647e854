/*
 * Acts as the provider factory: the shared Instance creates the connection, command, parameter,
 * adapter, builder and connection string builder types. GetInformation gathers product details
 * from ConnectionDefaults, and which entries it includes depends on feature checks for a platform.
 * Through IServiceProvider it gives Entity Framework provider services when asked for the
 * DbProviderServices type, loading them by reflection from a separate assembly.
 */
using System.Collections.Generic;

namespace System.Data.CData.GoogleSearch
{
    using System;
    using System.Data.Common;
    using System.Security.Permissions;
	using App.Sorting;
	using global::EvdeFen.Sql;

	public class GoogleSearchProviderFactory : ProviderFactoryBase, IServiceProvider
	{
	    private static Type dbProviderServicesType;

		static GoogleSearchProviderFactory()
		{
            // The false argument makes a missing System.Data.Entity give null instead of throwing.
            // No serviceType then matches in GetService, unless the caller passes null.
            dbProviderServicesType = Type.GetType("System.Data.Common.DbProviderServices, System.Data.Entity, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", false);
		}

		public static GoogleSearchProviderFactory Instance = new GoogleSearchProviderFactory();

		public override DbConnection
		CreateConnection()
        {
            return new GoogleSearchConnection();
        }

		public override DbCommand
		CreateCommand()
        {
            return new GoogleSearchCommand();
        }

		public override DbConnectionStringBuilder
		CreateConnectionStringBuilder()
        {
            return new GoogleSearchConnectionStringBuilder();
        }

		public override DbParameter
		CreateParameter()
        {
            return new GoogleSearchParameter();
        }

		public override DbDataAdapter
		CreateDataAdapter()
		{
			return new GoogleSearchDataAdapter();
		}

		public override DbCommandBuilder
		CreateCommandBuilder()
		{
			return new GoogleSearchCommandBuilder();
		}

		public override DbDataSourceEnumerator
		CreateDataSourceEnumerator()
		{
			// Neither data source enumeration nor code access permissions are offered; both calls
			// throw NotSupportedException.
			throw new NotSupportedException();
		}

		public override System.Security.CodeAccessPermission
		CreatePermission(System.Security.Permissions.PermissionState state)
		{
			throw new NotSupportedException();
		}

    public static Dictionary<string,string> GetInformation(string platform)
    {
      var info = new Dictionary<string,string>();
      info.Add("Product", ConnectionDefaults.V("Product"));
      info.Add("Version", ConnectionDefaults.V("Version"));
      info.Add("Datasource", ConnectionDefaults.V("Datasource"));
      info.Add("NodeId", ConnectionDefaults.V("NodeId"));
      info.Add("HelpURL", ConnectionDefaults.V("HelpURL"));
      info.Add("SKU", ConnectionDefaults.V("SKU"));
      info.Add("Location", ConnectionDefaults.V("Location"));
      info.Add("Environment", ConnectionDefaults.V("Environment"));
      info.Add("AppCfg", ConnectionDefaults.V("AppCfg"));
      info.Add("MarketingCategory", ConnectionDefaults.V("MarketingCategory"));
      info.Add("RealDB", ConnectionDefaults.V("RealDB"));
      // When the "sync" feature holds, adds the preferred cache options string and two sync
      // entries. The License entry is added only when none of "cloudhub", "enterprisehub" or
      // "sync" holds.
      if (FeatureChecker.gS("sync", platform))
      { 
        info.Add(DbOptions.PreferredCacheOptions.ToString(), SearchProviderSetup.optionBuilder.GetConfigAsString(DbOptions.PreferredCacheOptions));
        info.Add("DataSyncVersion", ConnectionDefaults.V("DataSyncVersion"));
        info.Add("DataSyncCategory", ConnectionDefaults.V("DataSyncCategory"));
      }
      if (!(FeatureChecker.gS("cloudhub", platform) || FeatureChecker.gS("enterprisehub", platform) || FeatureChecker.gS("sync", platform)))
      { 
        info.Add("License", ConnectionDefaults.V("License"));
      }
      return info;
    }

      object IServiceProvider.GetService(Type serviceType)
      {
          if (serviceType == dbProviderServicesType) {
  		    // Assembly.Load throws if this assembly cannot be found, so the error reaches the
  		    // caller instead of becoming null.
  		    Reflection.Assembly entities_ef6 = Reflection.Assembly.Load("System.Data.CData.GoogleSearch.Entities.EF6, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076");

            Type provider_services = entities_ef6.GetType("System.Data.CData.GoogleSearch.GoogleSearchProviderServices");
            if (provider_services != null) {
                // The static Instance field is read with a null target. A missing type or field
                // makes the method return null.
                Reflection.FieldInfo instance = provider_services.GetField("Instance");
                if (instance != null)
                    return instance.GetValue(null);
            }
          }
          return null;
      }
	}
}
