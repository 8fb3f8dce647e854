/*
 * Provides the public ADO.NET factory for the ServiceNow provider. A single static Instance has
 * Create methods that return new connection, command, connection string builder, parameter, data
 * adapter and command builder objects, while data source enumerators and permissions throw
 * NotSupportedException. GetInformation assembles a dictionary of provider details, and its extra
 * and omitted entries depend on the platform argument. Through IServiceProvider, the factory loads
 * provider services from a separate Entity Framework assembly by reflection, but only when the
 * caller asks for the DbProviderServices type resolved at startup.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Reflection;
using App.Data;

namespace System.Data.CData.ServiceNow {
  public class ServiceNowProviderFactory : ProviderFactoryBase, IServiceProvider {
    private static readonly Type dbProviderServicesType;

    public static ServiceNowProviderFactory Instance;

    static ServiceNowProviderFactory() {
      Instance = new ServiceNowProviderFactory();
      // Passing false means that, if System.Data.Entity cannot be loaded, the field is left null
      // instead of the type initializer throwing.
      dbProviderServicesType = Type.GetType("System.Data.Common.DbProviderServices, System.Data.Entity, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", false);
    }

    public override DbConnection CreateConnection() {
      DbConnection connection = new ServiceNowConnection();
      return connection;
    }

    public override DbCommand CreateCommand() {
      DbCommand command = new ServiceNowCommand();
      return command;
    }

    public override DbConnectionStringBuilder CreateConnectionStringBuilder() {
      DbConnectionStringBuilder builder = new ServiceNowConnectionStringBuilder();
      return builder;
    }

    public override DbParameter CreateParameter() {
      DbParameter parameter = new ServiceNowParameter();
      return parameter;
    }

    public override DbDataAdapter CreateDataAdapter() {
      DbDataAdapter adapter = new ServiceNowDataAdapter();
      return adapter;
    }

    public override DbCommandBuilder CreateCommandBuilder() {
      DbCommandBuilder cmdBuilder = new ServiceNowCommandBuilder();
      return cmdBuilder;
    }

    public override DbDataSourceEnumerator CreateDataSourceEnumerator() {
      throw new NotSupportedException();
    }

    public override System.Security.CodeAccessPermission CreatePermission(System.Security.Permissions.PermissionState state) {
      throw new NotSupportedException();
    }
    /// <summary>
    /// Each value comes from ProviderConstants.r called with the same text as its key. The
    /// preferred cache option and the two DataSync entries are added only when Oi("sync", platform)
    /// is true. License is left out whenever Oi is true for cloudhub, enterprisehub or sync.
    /// </summary>
    public static Dictionary<string, string> GetInformation(String platform){
      Dictionary<string, string> result = new Dictionary<string, string>();
      result.Add("Product", ProviderConstants.r("Product"));
      result.Add("Version", ProviderConstants.r("Version"));
      result.Add("Datasource", ProviderConstants.r("Datasource"));
      result.Add("NodeId", ProviderConstants.r("NodeId"));
      result.Add("HelpURL", ProviderConstants.r("HelpURL"));
      result.Add("SKU", ProviderConstants.r("SKU"));
      result.Add("Location", ProviderConstants.r("Location"));
      result.Add("Environment", ProviderConstants.r("Environment"));
      result.Add("AppCfg", ProviderConstants.r("AppCfg"));
      result.Add("MarketingCategory", ProviderConstants.r("MarketingCategory"));
      result.Add("RealDB", ProviderConstants.r("RealDB"));
      if (KeywordValidator.Oi("sync", platform)) {
        // The key is the enum member's name from ToString, and the value is that option's
        // configuration as returned by GetConfigAsString.
        result.Add(global::EvdeFen.Sql.DbOptions.PreferredCacheOptions.ToString(), DriverConfiguration.optionBuilder.GetConfigAsString(global::EvdeFen.Sql.DbOptions.PreferredCacheOptions));
        result.Add("DataSyncVersion", ProviderConstants.r("DataSyncVersion"));
        result.Add("DataSyncCategory", ProviderConstants.r("DataSyncCategory"));
      }
      if (!(KeywordValidator.Oi("cloudhub", platform) || KeywordValidator.Oi("enterprisehub", platform) || KeywordValidator.Oi("sync", platform))) {
        result.Add("License", ProviderConstants.r("License"));
      }
      return result;
    }
    /// <summary>
    /// Returns null for every other requested type, which is how IServiceProvider reports a service
    /// it does not supply.
    /// </summary>
    object IServiceProvider.GetService(Type serviceType){
      if (serviceType==dbProviderServicesType){
        // Assembly.Load throws if the assembly cannot be found, so a missing assembly surfaces as
        // an exception here. The null checks below only cover a missing type or field.
        Assembly efAssembly = Assembly.Load("System.Data.CData.ServiceNow.Entities.EF6, Version=23.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076");
        Type efType = efAssembly.GetType("System.Data.CData.ServiceNow.ServiceNowProviderServices");
        if(efType!=null){
          FieldInfo field = efType.GetField("Instance");
          if(field != null){
            // GetValue(null) reads a static field. This is how the loaded services type's Instance
            // is obtained without a compile-time reference to that assembly.
            return field.GetValue(null);
          }
        }
      }
      return null;
    }
  }
}
