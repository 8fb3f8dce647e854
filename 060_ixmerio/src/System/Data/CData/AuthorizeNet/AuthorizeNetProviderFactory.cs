/*
 * Supplies the factory through which ADO.NET code creates this driver's connection, command,
 * parameter, data adapter, command builder and connection-string builder objects, a new instance
 * on every call. One shared instance is built by the static constructor and exposed through
 * Instance. GetInformation builds a name/value report from product settings and adds or omits
 * entries depending on the platform string. Through IServiceProvider, a request for the Entity
 * Framework provider-services type is answered by loading a separate assembly by reflection and
 * returning its static Instance field; any other request gets null.
 */
namespace System.Data.CData.AuthorizeNet
{
	using System;

	using System.Data;

	using System.Data.Common;

	/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/ProviderBase/DbProviderFactory/*'/>
	/// <example>
	/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/ProviderBase/DbProviderFactory/ConAuthorizeNetProviderFactory/*'/>
	/// </example>
	// Microsoft recommend this pattern: Singleton ProviderFactory class with Instance public field
	// http://msdn.microsoft.com/en-us/library/system.data.common.dbproviderfactories(v=vs.110).aspx
	public class AuthorizeNetProviderFactory : ixmerio.ProviderFactoryBase, IServiceProvider
	{
		/// <summary>
		/// Set once in the static constructor; Type.GetType is called with throwOnError false, so
		/// this is null when System.Data.Entity cannot be resolved, and GetService then matches no
		/// non-null service type.
		/// </summary>
		private static Type dbProviderServicesType;

		/// <summary>
		/// Specifies a singleton instance of the AuthorizeNetProviderFactory class.
		/// </summary>
		public static AuthorizeNetProviderFactory Instance;
		/// <summary>
		/// Runs once before the type is first used, so Instance already exists when a caller reads
		/// it and the type lookup is not repeated on each GetService call.
		/// </summary>
		static AuthorizeNetProviderFactory() {
			Instance = new AuthorizeNetProviderFactory();
			dbProviderServicesType = Type.GetType("System.Data.Common.DbProviderServices, System.Data.Entity, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", false);
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/ProviderBase/DbProviderFactory/CreateConnection/*'/>
		public override DbConnection CreateConnection()
		{
			DbConnection connection = new AuthorizeNetConnection();
			return connection;
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/ProviderBase/DbProviderFactory/CreateCommand/*'/>
		public override DbCommand CreateCommand()
		{
			DbCommand command = new AuthorizeNetCommand();
			return command;
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/ProviderBase/DbProviderFactory/CreateConnectionStringBuilder/*'/>
		public override DbConnectionStringBuilder CreateConnectionStringBuilder() {
			DbConnectionStringBuilder builder = new AuthorizeNetConnectionStringBuilder();
			return builder;
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/ProviderBase/DbProviderFactory/CreateParameter/*'/>
		public override DbParameter CreateParameter()
		{
			DbParameter parameter = new AuthorizeNetParameter();
			return parameter;
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/ProviderBase/DbProviderFactory/CreateDataAdapter/*'/>
		public override DbDataAdapter CreateDataAdapter() {
			DbDataAdapter adapter = new AuthorizeNetDataAdapter();
			return adapter;
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/ProviderBase/DbProviderFactory/CreateCommandBuilder/*'/>
		public override DbCommandBuilder CreateCommandBuilder() {
			DbCommandBuilder commandBuilder = new AuthorizeNetCommandBuilder();
			return commandBuilder;
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/ProviderBase/DbProviderFactory/CreateDataSourceEnumerator/*'/>
		public override DbDataSourceEnumerator CreateDataSourceEnumerator()
		{
			// Listing data sources is not offered, so callers must expect NotSupportedException
			// here.
			throw new NotSupportedException();
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/ProviderBase/DbProviderFactory/CreatePermission/*'/>
		public override System.Security.CodeAccessPermission CreatePermission(System.Security.Permissions.PermissionState state)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Retrieves the version and licensing information for the .NET Provider.
		/// </summary>
		/// <param name="platform">Identifies the deployment platform.</param>
		/// <returns>A key-value pair Dictionary containing the requested information.</returns>
		public static System.Collections.Generic.Dictionary<string, string> GetInformation(string platform)
		{
			System.Collections.Generic.Dictionary<string, string> info = new System.Collections.Generic.Dictionary<string, string>();
			// Dictionary.Add throws on a repeated key, so every key added in this method must stay
			// distinct, including the one built from PreferredCacheOptions below.
			info.Add("Product", ixmerio.ProductInfo.GetInfo("Product"));
			info.Add("Version", ixmerio.ProductInfo.GetInfo("Version"));
			info.Add("Datasource", ixmerio.ProductInfo.GetInfo("Datasource"));
			info.Add("NodeId", ixmerio.ProductInfo.GetInfo("NodeId"));
			info.Add("HelpURL", ixmerio.ProductInfo.GetInfo("HelpURL"));
			info.Add("SKU", ixmerio.ProductInfo.GetInfo("SKU"));
			info.Add("Location", ixmerio.ProductInfo.GetInfo("Location"));
			info.Add("Environment", ixmerio.ProductInfo.GetInfo("Environment"));
			info.Add("AppCfg", ixmerio.ProductInfo.GetInfo("AppCfg"));
			info.Add("MarketingCategory", ixmerio.ProductInfo.GetInfo("MarketingCategory"));
			info.Add("RealDB", ixmerio.ProductInfo.GetInfo("RealDB"));
			// When ai holds for "sync" and the platform, three entries about caching and data sync
			// are appended.
			if (ixmerio.ValueHelpers.ai("sync", platform))
			{
				info.Add(global::EvdeFen.Sql.DbOptions.PreferredCacheOptions.ToString(), ixmerio.YmJ.O.GetConfigAsString(global::EvdeFen.Sql.DbOptions.PreferredCacheOptions));
				info.Add("DataSyncVersion", ixmerio.ProductInfo.GetInfo("DataSyncVersion"));
				info.Add("DataSyncCategory", ixmerio.ProductInfo.GetInfo("DataSyncCategory"));
			}

			// License is added only when ai holds for none of "cloudhub", "enterprisehub" and
			// "sync". For example, a platform for which all three are false yields the eleven base
			// entries plus License, twelve in all, while a "sync" match yields fourteen with no
			// License.
			if (!ixmerio.ValueHelpers.ai("cloudhub", platform) && !ixmerio.ValueHelpers.ai("enterprisehub", platform) && !ixmerio.ValueHelpers.ai("sync", platform))
			{
				info.Add("License", ixmerio.ProductInfo.GetInfo("License"));
			}

			System.Collections.Generic.Dictionary<string, string> result = info;
			return result;
		}

		object IServiceProvider.GetService(Type serviceType)
		{
			// Only the Entity Framework services type is served. Assembly.Load throws if that
			// assembly cannot be found rather than returning null, so a failed load surfaces as an
			// exception.
			if (serviceType == dbProviderServicesType)
			{
				// Load the Entity Framework provider services assembly
				System.Reflection.Assembly a = System.Reflection.Assembly.Load("System.Data.CData.AuthorizeNet.Entities.EF6, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076");
				Type t = a.GetType("System.Data.CData.AuthorizeNet.AuthorizeNetProviderServices");
				if (t != null)
				{
					// Get the static field 'Instance'
					System.Reflection.FieldInfo instanceProperty = t.GetField("Instance");
					if (instanceProperty != null)
					{
						// GetValue with a null target reads the static field; a missing type or
						// field falls through to the null result below.
						object v = instanceProperty.GetValue(null);
						return v;
					}
				}
			}
			object none = null;
			return none;
		}
	}
}
