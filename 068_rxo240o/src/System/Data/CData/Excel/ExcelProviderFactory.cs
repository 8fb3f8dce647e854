using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Security.Permissions;
using System.Reflection;
using System.Management;
using System.Security.Cryptography;
using System.Reflection.Emit;
using System.Security.Principal;
using System.Linq.Expressions;
using System.ComponentModel;
using rxo240o;

namespace System.Data.CData.Excel
{
	///<summary>
	///A factory for creating ExcelConnection objects.
	///</summary>

	public class ExcelProviderFactory : UA, IServiceProvider
	{
		///<summary>
		///The shared instance of the ExcelProviderFactory class.
		///</summary>
		/// <exclude/>
		public static ExcelProviderFactory Instance = new ExcelProviderFactory();

		/// <summary>
		/// This load is optional. The false argument makes GetType return null when the Entity
		/// Framework assembly cannot be found. In that case GetService never matches a requested
		/// type and always returns null.
		/// </summary>
		static Type dbProviderServicesType = Type.GetType("System.Data.Common.DbProviderServices, System.Data.Entity, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", false);

		///<summary>
		///Creates a new instance of ExcelConnection.
		///</summary>
		public override DbConnection CreateConnection()
		{
			return new ExcelConnection();
		}

		///<summary>
		///Creates a new instance of ExcelCommand.
		///</summary>
		public override DbCommand CreateCommand()
		{
			return new ExcelCommand();
		}

		///<summary>
		///Creates a new instance of ExcelConnectionStringBuilder.
		///</summary>
		public override System.Data.Common.DbConnectionStringBuilder CreateConnectionStringBuilder()
		{
			return new ExcelConnectionStringBuilder();
		}

		///<summary>
		///Creates a new instance of ExcelParameter.
		///</summary>
		public override DbParameter CreateParameter()
		{
			return new ExcelParameter();
		}

		///<summary>
		///Creates a new instance of ExcelDataAdapter.
		///</summary>
		public override DbDataAdapter CreateDataAdapter()
		{
			return new ExcelDataAdapter();
		}

		///<summary>
		///Creates a new instance of ExcelCommandBuilder.
		///</summary>
		public override DbCommandBuilder CreateCommandBuilder()
		{
			return new ExcelCommandBuilder();
		}

		///<exclude/>
		public override DbDataSourceEnumerator CreateDataSourceEnumerator()
		{
			// Listing data sources is not offered, so callers of the factory have to handle
			// NotSupportedException here.
			throw new NotSupportedException();
		}

		///<exclude/>
		public override System.Security.CodeAccessPermission CreatePermission(System.Security.Permissions.PermissionState state)
		{
			throw new NotSupportedException();
		}

		/// <exclude/>
		/// <summary>
		/// Retrieves information about the provider.
		/// </summary>
		/// <returns></returns>
		/// <exclude/>
		public static Dictionary<string, string> GetInformation(string platform)
		{

			// The keys are added one by one with Add, so the same key used twice would throw
			// ArgumentException. Keys added on a platform branch must not repeat any of the fixed
			// keys above.
			var Info = new Dictionary<string, string>();

			// Environment information
			Info.Add("Product", ChR.E("Product"));
			Info.Add("Version", ChR.E("Version"));
			Info.Add("Datasource", ChR.E("Datasource"));

			// Node information
			Info.Add("NodeId", ChR.E("NodeId"));

			// Help
			Info.Add("HelpURL", ChR.E("HelpURL"));

			// License information
			Info.Add("SKU", ChR.E("SKU"));
			Info.Add("Location", ChR.E("Location"));
			Info.Add("Environment", ChR.E("Environment"));

			Info.Add("AppCfg", ChR.E("AppCfg"));
			Info.Add("MarketingCategory", ChR.E("MarketingCategory"));
			Info.Add("RealDB", ChR.E("RealDB"));

			// Only Sync has local cache. 

			if (PY.Er("sync", platform))
			{
				// The key is the ToString() name of the option, and the value is the current
				// configuration for preferred cache options.
				Info.Add(((global::EvdeFen.Sql.DbOptions.PreferredCacheOptions).ToString()), ProviderSetup.D.GetConfigAsString(global::EvdeFen.Sql.DbOptions.PreferredCacheOptions));
				Info.Add("DataSyncVersion", ChR.E("DataSyncVersion"));
				Info.Add("DataSyncCategory", ChR.E("DataSyncCategory"));
			}

			// License is added for every platform except the cloudhub, enterprisehub and sync
			// platforms. A platform string that matches none of these three gets License and no
			// sync entries.
			if (!PY.Er("cloudhub", platform) && !PY.Er("enterprisehub", platform) && !PY.Er("sync", platform))
			{
				// License information
				Info.Add("License", ChR.E("License"));
			}

			return Info;

		}

		// Make sure the connection can see the provider services class
		object IServiceProvider.GetService(Type serviceType)
		{
			if (serviceType == dbProviderServicesType)
			{
				// The provider-services assembly is bound by its full name, version and public key
				// token. If that assembly is not present, Assembly.Load throws instead of
				// returning null.
				var efAssembly = Assembly.Load("System.Data.CData.Excel.Entities.EF6, Version=24.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076");
				var providerServicesType = efAssembly.GetType("System.Data.CData.Excel.ExcelProviderServices");
				if (providerServicesType != null)
				{
					// The provider-services object is read from its public static Instance field
					// through reflection, which is why GetValue is passed a null target.
					var instanceField = providerServicesType.GetField("Instance");
					if (instanceField != null)
					{
						return instanceField.GetValue(null);
					}
				}
			}
			// Any service type other than the provider-services type, or a lookup that fails to
			// find the type or its field, returns null.
			return null;
		}
	}
}
