/*
 * Exposes the JSON ADO.NET provider through one shared factory object. Each Create method returns
 * a fresh JSON-specific object, and two creators are unsupported. GetInformation builds a table of
 * product details whose extra entries depend on the platform string. GetService hands Entity
 * Framework a provider-services object, found by reflection in a separate assembly. The static
 * constructor sets Instance and resolves the services type once, before any of these run.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.Security.Permissions;
using System.Collections.Generic;

namespace System.Data.CData.JSON {
	public class JSONProviderFactory : global::djo250e.DS, IServiceProvider {
		/// <summary>
		/// Null when System.Data.Entity cannot be loaded, because GetType is told not to throw.
		/// GetService then matches no non-null request and returns null.
		/// </summary>
		private static Type dbProviderServicesType;
		/// <summary>
		/// Set once by the static constructor. DbProviderFactories finds a provider's factory
		/// through a public static field with this name.
		/// </summary>
		public static JSONProviderFactory Instance;
		
		static JSONProviderFactory()
		{
            Instance = new JSONProviderFactory();
			dbProviderServicesType = Type.GetType("System.Data.Common.DbProviderServices, System.Data.Entity, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", false);
		}

		public override DbConnection CreateConnection() {
			DbConnection conn = new JSONConnection();
			return conn;
		}


		public override DbCommand CreateCommand() {
			DbCommand cmd = new JSONCommand();
			return cmd;
		}


		public override DbConnectionStringBuilder CreateConnectionStringBuilder() {
			DbConnectionStringBuilder connBuilder = new JSONConnectionStringBuilder();
			return connBuilder;
		}


		public override DbParameter CreateParameter() {
			DbParameter param = new JSONParameter();
			return param;
		}


		public override DbDataAdapter CreateDataAdapter() {
			DbDataAdapter adapter = new JSONDataAdapter();
			return adapter;
		}


		public override DbCommandBuilder CreateCommandBuilder() {
			DbCommandBuilder commandBuilder = new JSONCommandBuilder();
			return commandBuilder;
		}


		/// <summary>
		/// Throws on every call, as does CreatePermission below, so callers get neither a data
		/// source enumerator nor a permission object from this factory.
		/// </summary>
		public override DbDataSourceEnumerator CreateDataSourceEnumerator() {
			throw new NotSupportedException();
		}


		public override System.Security.CodeAccessPermission CreatePermission(PermissionState state) {
			throw new NotSupportedException();
		}

		public static Dictionary<string, String> GetInformation(string platform) {
			Dictionary<string, String> info = new Dictionary<string, String>();
			info.Add("Product", global::djo250e.xQF.O("Product"));
			info.Add("Version", global::djo250e.xQF.O("Version"));
			info.Add("Datasource", global::djo250e.xQF.O("Datasource"));
			info.Add("NodeId", global::djo250e.xQF.O("NodeId"));
			info.Add("HelpURL", global::djo250e.xQF.O("HelpURL"));
			info.Add("SKU", global::djo250e.xQF.O("SKU"));
			info.Add("Location", global::djo250e.xQF.O("Location"));
			info.Add("Environment", global::djo250e.xQF.O("Environment"));
			info.Add("AppCfg", global::djo250e.xQF.O("AppCfg"));
			info.Add("MarketingCategory", global::djo250e.xQF.O("MarketingCategory"));
			info.Add("RealDB", global::djo250e.xQF.O("RealDB"));


			// Worked example: for a platform where TextUtil.au returns true with "sync", three
			// more entries are added and the next test leaves out License, giving 14 in all. A
			// platform matching none of the three names gets License instead, giving 12.
			if ((global::djo250e.TextUtil.au("sync", platform))) {
				info.Add(global::EvdeFen.Sql.DbOptions.PreferredCacheOptions.ToString(), global::djo250e.JsonProviderSetup.j.GetConfigAsString(global::EvdeFen.Sql.DbOptions.PreferredCacheOptions));
				info.Add("DataSyncVersion", global::djo250e.xQF.O("DataSyncVersion"));
				info.Add("DataSyncCategory", global::djo250e.xQF.O("DataSyncCategory"));
			}
			if ((!(((global::djo250e.TextUtil.au("cloudhub", platform) || global::djo250e.TextUtil.au("enterprisehub", platform)) || global::djo250e.TextUtil.au("sync", platform))))) {
				info.Add("License", global::djo250e.xQF.O("License"));
			}
			return info;
		}
		
		object IServiceProvider.GetService(Type serviceType) {
			if ((serviceType == dbProviderServicesType)) {
				// Assembly.Load throws rather than returning null when the assembly cannot be
				// found, so a missing Entities assembly surfaces as an exception from GetService.
				// A missing type or field returns null instead.
				System.Reflection.Assembly entitiesAssembly = System.Reflection.Assembly.Load("System.Data.CData.JSON.Entities.EF6, Version=25.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076");
				if ((entitiesAssembly != null)) {
					Type servicesType = entitiesAssembly.GetType("System.Data.CData.JSON.JSONProviderServices");
					if ((servicesType != null)) {
						System.Reflection.FieldInfo instanceField = servicesType.GetField("Instance");
						if ((instanceField != null)) {
							return instanceField.GetValue(null);
						}
					}
				}
			}
			return null;
		}
	}
}
