using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Reflection;
using System.Security;
using System.Security.Permissions;

namespace System.Data.CData.D365BusinessCentral {
    /// <summary>
    /// Represents a set of methods for creating instances of the provider's implementation of the data source classes.
    /// </summary>
    public class D365BusinessCentralProviderFactory : fbo220A.ProviderFactoryBase, IServiceProvider {
       
        /// <summary>
        /// Specifies the <see cref="D365BusinessCentralProviderFactory"/> for this provider.
        /// </summary>
        public static D365BusinessCentralProviderFactory Instance;

        private static Type dbProviderServicesType;

        static D365BusinessCentralProviderFactory()
        {
            Instance = new D365BusinessCentralProviderFactory();
            // The lookup passes false, so a missing System.Data.Entity leaves the field null and
            // does not throw. GetService then never matches this type.
            dbProviderServicesType = Type.GetType("System.Data.Common.DbProviderServices, System.Data.Entity, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", false);
        }
             

        /// <summary>
        /// Returns a new instance of the provider's class that implements the  <see cref="T:System.Data.Common.DbConnection"></see>  class.
        /// </summary>
        /// <returns>A new instance of <see cref="D365BusinessCentralConnection"/>.</returns>
        public override DbConnection CreateConnection() {
            return new D365BusinessCentralConnection();
        }

        /// <summary>
        /// Returns a new instance of the provider's class that implements the  <see cref="T:System.Data.Common.DbCommand"></see>  class.
        /// </summary>
        /// <returns>A new instance of <see cref="D365BusinessCentralCommand"/>.</returns>
        public override DbCommand CreateCommand() {
            return new D365BusinessCentralCommand();
        }

        /// <summary>
        /// Returns a new instance of the provider's class that implements the  <see cref="T:System.Data.Common.DbConnectionStringBuilder"></see>  class.
        /// </summary>
        /// <returns>A new instance of <see cref="D365BusinessCentralConnectionStringBuilder"/>.</returns>
        public override DbConnectionStringBuilder CreateConnectionStringBuilder() {
            return new D365BusinessCentralConnectionStringBuilder();
        }

        /// <summary>
        /// Returns a new instance of the provider's class that implements the  <see cref="T:System.Data.Common.DbParameter"></see>  class.
        /// </summary>
        /// <returns>A new instance of <see cref="D365BusinessCentralParameter"/>.</returns>
        public override DbParameter CreateParameter() {
            return new D365BusinessCentralParameter();
        }

        /// <summary>
        /// Returns a new instance of the provider's class that implements the  <see cref="T:System.Data.Common.DbDataAdapter"></see>  class.
        /// </summary>
        /// <returns>A new instance of <see cref="D365BusinessCentralDataAdapter"/>.</returns>
        public override DbDataAdapter CreateDataAdapter() {
            return new D365BusinessCentralDataAdapter();
        }

        /// <summary>
        /// Returns a new instance of the provider's class that implements the <see cref="T:System.Data.Common.DbCommandBuilder"></see> class.
        /// </summary>
        /// <returns>A new instance of<see cref="D365BusinessCentralCommandBuilder"/>.</returns>
        public override DbCommandBuilder CreateCommandBuilder() {
            return new D365BusinessCentralCommandBuilder();
        }

	    /// <summary>
	    /// Not implemented.
	    /// </summary>
        public override DbDataSourceEnumerator CreateDataSourceEnumerator() {
            throw new NotSupportedException();
        }

	    /// <summary>
	    /// Not implemented.
	    /// </summary>
        public override CodeAccessPermission CreatePermission(PermissionState state) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the information about the specified platform.
        /// </summary>
        /// <param name="platform">The platform.</param>
        /// <returns>The information.</returns>
        public static Dictionary<string, string> GetInformation(string platform) {
          Dictionary<string, string> aInformation = new Dictionary<string, string>();

          aInformation.Add("Product", fbo220A.Mfc.W("Product"));
          aInformation.Add("Version", fbo220A.Mfc.W("Version"));
          aInformation.Add("Datasource", fbo220A.Mfc.W("Datasource"));
          aInformation.Add("NodeId", fbo220A.Mfc.W("NodeId"));
          aInformation.Add("HelpURL", fbo220A.Mfc.W("HelpURL"));
          aInformation.Add("SKU", fbo220A.Mfc.W("SKU"));
          aInformation.Add("Location", fbo220A.Mfc.W("Location"));
          aInformation.Add("Environment", fbo220A.Mfc.W("Environment"));
          aInformation.Add("AppCfg", fbo220A.Mfc.W("AppCfg"));
		  aInformation.Add("MarketingCategory", fbo220A.Mfc.W("MarketingCategory"));

		  aInformation.Add("RealDB", fbo220A.Mfc.W("RealDB"));
		  // For the "sync" platform the information gains the cache and data-sync entries.
		  if (fbo220A.OS.bJ("sync", platform)) { 
			aInformation.Add(global::EvdeFen.Sql.DbOptions.PreferredCacheOptions.ToString(), fbo220A.BuE.G.GetConfigAsString(global::EvdeFen.Sql.DbOptions.PreferredCacheOptions));
			aInformation.Add("DataSyncVersion", fbo220A.Mfc.W("DataSyncVersion"));
			aInformation.Add("DataSyncCategory", fbo220A.Mfc.W("DataSyncCategory"));
		  }
		  // The License entry is left out for cloudhub, enterprisehub and sync.
		  if (!(fbo220A.OS.bJ("cloudhub", platform) || fbo220A.OS.bJ("enterprisehub", platform) || fbo220A.OS.bJ("sync", platform))) { 
			aInformation.Add("License", fbo220A.Mfc.W("License"));
		  }

          return aInformation;
        }

        /// <summary>
        /// Answers only for the DbProviderServices type. It loads the EF6 entities assembly each
        /// time it is asked and returns that assembly's static Instance field. It returns null for
        /// any other type, or when the type or field is missing.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType) {
            if (serviceType == dbProviderServicesType) {
                // Assembly.Load throws when the assembly cannot be found, so this method can throw
                // rather than return null.
                Assembly entitiesAssembly = Assembly.Load("System.Data.CData.D365BusinessCentral.Entities.EF6, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076");
                Type servicesType = entitiesAssembly.GetType("System.Data.CData.D365BusinessCentral.D365BusinessCentralProviderServices");
                if (servicesType != null) {
                    System.Reflection.FieldInfo instanceField = servicesType.GetField("Instance");
                    if (instanceField != null) {
                        return instanceField.GetValue(null);
                    }
                }
            }

            return null;
        }


    }
}
