/*
 * Acts as the ADO.NET provider factory for this connector: each Create method returns a new
 * connector-specific connection, command, parameter or related object. A single shared instance is
 * built in the static constructor. GetInformation assembles product metadata whose keys depend on
 * the platform string. GetService hands Entity Framework its provider-services object, loaded by
 * reflection only when asked for.
 */
namespace System.Data.CData.Square {
    using SquareConnector;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Security;
    
    
    public class SquareProviderFactory : ProviderFactoryBase, IServiceProvider {
        /// <summary>
        /// Stays null when the Entity Framework assembly cannot be resolved, because the lookup is
        /// told not to throw.
        /// </summary>
        private static Type dbProviderServicesType;
        /// <summary>
        /// Public and static, so callers share the one factory assigned in the static constructor.
        /// </summary>
        public static SquareProviderFactory Instance;
        static SquareProviderFactory() {
            SquareProviderFactory.Instance = new SquareProviderFactory();
            dbProviderServicesType = Type.GetType("System.Data.Common.DbProviderServices, System.Data.Entity, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", false);
        }
        /// <summary>
        /// Each call returns a new object; nothing is cached or shared between calls.
        /// </summary>
        public override DbConnection CreateConnection() {
            DbConnection obj = new SquareConnection();
            return obj;
        }
        public override DbCommand CreateCommand() {
            DbCommand obj = new SquareCommand();
            return obj;
        }
        public override DbConnectionStringBuilder CreateConnectionStringBuilder() {
            DbConnectionStringBuilder obj = new SquareConnectionStringBuilder();
            return obj;
        }
        public override DbParameter CreateParameter() {
            DbParameter obj = new SquareParameter();
            return obj;
        }
        public override DbDataAdapter CreateDataAdapter() {
            DbDataAdapter obj = new SquareDataAdapter();
            return obj;
        }
        public override DbCommandBuilder CreateCommandBuilder() {
            DbCommandBuilder obj = new SquareCommandBuilder();
            return obj;
        }
        /// <summary>
        /// Data-source enumeration and code-access permissions are not supported, so callers get
        /// NotSupportedException.
        /// </summary>
        public override DbDataSourceEnumerator CreateDataSourceEnumerator() {
            throw new System.NotSupportedException();
        }
        public override CodeAccessPermission CreatePermission(System.Security.Permissions.PermissionState state) {
            throw new System.NotSupportedException();
        }
        /// <summary>
        /// Always adds the eleven base keys; Dictionary.Add throws on a repeated key. A platform
        /// matching "sync" gets three more keys and no License, giving 14. A platform matching none
        /// of the three keywords gets License, giving 12.
        /// </summary>
        public static Dictionary<string, string> GetInformation(string platform) {
            Dictionary<string, string> dictProdInfo = new Dictionary<string, string>();
            dictProdInfo.Add("Product", ConnectionConstants.GetProductInfo("Product"));
            dictProdInfo.Add("Version", ConnectionConstants.GetProductInfo("Version"));
            dictProdInfo.Add("Datasource", ConnectionConstants.GetProductInfo("Datasource"));
            dictProdInfo.Add("NodeId", ConnectionConstants.GetProductInfo("NodeId"));
            dictProdInfo.Add("HelpURL", ConnectionConstants.GetProductInfo("HelpURL"));
            dictProdInfo.Add("SKU", ConnectionConstants.GetProductInfo("SKU"));
            dictProdInfo.Add("Location", ConnectionConstants.GetProductInfo("Location"));
            dictProdInfo.Add("Environment", ConnectionConstants.GetProductInfo("Environment"));
            dictProdInfo.Add("AppCfg", ConnectionConstants.GetProductInfo("AppCfg"));
            dictProdInfo.Add("MarketingCategory", ConnectionConstants.GetProductInfo("MarketingCategory"));
            dictProdInfo.Add("RealDB", ConnectionConstants.GetProductInfo("RealDB"));
            if (KeywordRegistry.Matches("sync", platform)) {
                // The key is the enum member's own name; the value is read from
                // ProviderSetup.Options.
                dictProdInfo.Add(((global::EvdeFen.Sql.DbOptions)(global::EvdeFen.Sql.DbOptions.PreferredCacheOptions)).ToString(), ProviderSetup.Options.GetConfigAsString(global::EvdeFen.Sql.DbOptions.PreferredCacheOptions));
                dictProdInfo.Add("DataSyncVersion", ConnectionConstants.GetProductInfo("DataSyncVersion"));
                dictProdInfo.Add("DataSyncCategory", ConnectionConstants.GetProductInfo("DataSyncCategory"));
            }
            // License is left out for cloudhub, enterprisehub and sync platforms.
            if (!(KeywordRegistry.Matches("cloudhub", platform) || (KeywordRegistry.Matches("enterprisehub", platform) || KeywordRegistry.Matches("sync", platform)))) {
                dictProdInfo.Add("License", ConnectionConstants.GetProductInfo("License"));
            }
            return dictProdInfo;
        }
        /// <summary>
        /// Explicit interface implementation, so it is reachable only through an IServiceProvider
        /// reference.
        /// </summary>
        object System.IServiceProvider.GetService(System.Type serviceType) {
            if ((serviceType == dbProviderServicesType)) {
                // Assembly.Load throws if the assembly cannot be found, rather than returning
                // null.
                System.Reflection.Assembly a = System.Reflection.Assembly.Load("System.Data.CData.Square.Entities.EF6, Version=23.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076");
                Type t = a.GetType("System.Data.CData.Square.SquareProviderServices");
                if ((t != null)) {
                    System.Reflection.FieldInfo f = t.GetField("Instance");
                    if ((f != null)) {
                        // A null target reads the value of the static Instance field.
                        return f.GetValue(null);
                    }
                }
            }
            // Null for any other requested type.
            return null;
        }
    }
}
