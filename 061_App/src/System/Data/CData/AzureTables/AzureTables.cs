using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.Security;
using System.Security.Permissions;

using App.Cryptography;

namespace System.Data.CData.AzureTables {
  /// <summary>
  /// Represents a parameter to a SqlCommand and optionally its mapping to DataSet columns; and is an implementation of a System.Data.Common.DbParameter.
  /// </summary>
  public class AzureTablesParameter : ParameterBase, System.ICloneable {
    /// <summary>
    /// Starts with no name, DbType Object, Input direction and size -1.
    /// </summary>
    public AzureTablesParameter()
      : this((string)(null)) {
    }
    public AzureTablesParameter(string name, DbType dbType)
      : this(name) {
      // Set whenever a DbType is passed explicitly. The constructors that take only a value leave
      // it false.
      this.bdq = true;
      this.e = dbType;
    }
    public AzureTablesParameter(string name, object value)
      : this(name) {
      this.I(value);
    }
    public AzureTablesParameter(string name, int value)
      : this(name) {
      this.I((object)value);
    }
    public AzureTablesParameter(string name, object value, DbType dbType)
      : this(name) {
      this.bdq = true;
      this.e = dbType;
      this.I(value);
    }
    public AzureTablesParameter(string name, DbType dbType, int size)
      : this(name) {
      this.bdq = true;
      this.e = dbType;
      this.g = size;
    }
    public AzureTablesParameter(string name, DbType dbType, int size, string sourceColumn)
      : this(name) {
      this.bdq = true;
      this.e = dbType;
      this.g = size;
      this.bdm = sourceColumn;
    }
    public AzureTablesParameter(string name, DbType dbType, string sourceColumn)
      : this(name) {
      this.bdq = true;
      this.e = dbType;
      this.bdm = sourceColumn;
    }
    /// <summary>
    /// All public constructors chain here so every field starts from the same defaults before any
    /// overrides are applied.
    /// </summary>
    private AzureTablesParameter(string name) {
      this.bdl = name;
      this.bdp = null;
      this.bdm = null;
      this.bdk = true;
      this.bdo = DataRowVersion.Current;
      this.bdj = ParameterDirection.Input;
      this.e = System.Data.DbType.Object;
      this.bdq = false;
      // -1 is the starting size until a caller supplies one.
      this.g = -1;
    }
    public static bool IsParam(string name) {
      return ParameterBase.f(name);
    }
    /// <summary>
    /// The DbType of the parameter.
    /// </summary>
    public override System.Data.DbType DbType {
      get {
        return this.t();
      }
      set {
        this.x(value);
      }
    }
    /// <summary>
    /// The parameter direction
    /// </summary>
    public override System.Data.ParameterDirection Direction {
      get {
        return this.V();
      }
      set {
        this.D(value);
      }
    }
    /// <summary>
    /// The IsNullable property of the parameter.
    /// </summary>
    public override bool IsNullable {
      get {
        return this.O();
      }
      set {
        this.W(value);
      }
    }
    /// <summary>
    /// The name of the parameter.
    /// </summary>
    public override string ParameterName {
      get {
        return this.H();
      }
      set {
        this.q(value);
      }
    }
    /// <summary>
    /// The maximum size, in bytes, of the data within the column.
    /// </summary>
    public override int Size {
      get {
        return this.I();
      }
      set {
        this.A(value);
      }
    }
    /// <summary>
    /// The name of the source column mapped to the DataSet and used for loading or returning the Value.
    /// </summary>
    public override string SourceColumn {
      get {
        return this.p();
      }
      set {
        this.p(value);
      }
    }
    /// <summary>
    /// Sets or gets a value to indicate whether the source column is nullable. This allows <see cref="T:System.Data.Common.DbCommandBuilder"></see> to correctly generate Update statements for nullable columns.
    /// </summary>
    public override bool SourceColumnNullMapping {
      get {
        return this.b();
      }
      set {
        this.m(value);
      }
    }
    /// <summary>
    /// The DataRowVersion to use when you load Value.
    /// </summary>
    public override System.Data.DataRowVersion SourceVersion {
      get {
        return this.J();
      }
      set {
        this.R(value);
      }
    }
    /// <summary>
    /// The value of the parameter.
    /// </summary>
    public override object Value {
      get {
        return this.u();
      }
      set {
        this.I(value);
      }
    }
    /// <summary>
    /// Creates a copy of the parameter.
    /// </summary>
    public virtual AzureTablesParameter Clone() {
      // Fields are copied directly rather than through the property setters.
      AzureTablesParameter parameter = new AzureTablesParameter(this.bdl);
      parameter.bdp = this.bdp;
      parameter.bdm = this.bdm;
      parameter.bdk = this.bdk;
      parameter.bdo = this.bdo;
      parameter.bdj = this.bdj;
      parameter.e = this.e;
      parameter.bdq = this.bdq;
      parameter.g = this.g;
      return parameter;
    }
    object ICloneable.Clone() {
      return (object)this.Clone();
    }
  }

  /// <summary>
  /// Represents a collection of parameters relevant to a System.Data.Common.DbCommand as well as their respective mappings to columns in a System.Data.DataSet.
  /// </summary>
  public class AzureTablesParameterCollection : ParameterCollectionBase {

    /// <summary>
    /// Private class used to implement a myKeyedCollection.
    /// </summary>
    private sealed class MyCollection : KeyedCollection<string, AzureTablesParameter> {
      /// <summary>
      /// Parameters are keyed by name, so adding a second parameter with the same name throws
      /// ArgumentException.
      /// </summary>
      protected override String GetKeyForItem(AzureTablesParameter item) {
        return item.ParameterName;
      }
    }
    /// <summary>
    /// Preserves insertion order and also allows lookup by name.
    /// </summary>
    private System.Collections.ObjectModel.KeyedCollection<string, AzureTablesParameter> _parameters = new MyCollection();
    /// <summary>
    /// Gets the number of DbParameter objects in the collection.
    /// </summary>
    public override int Count { get { return _parameters.Count; } }

    /// <summary>
    /// Gets a value indicating whether a System.Data.Common.DbParameterCollection has a fixed size.
    /// </summary>
    public override bool IsFixedSize {
      get { bool fixedSize = false; return fixedSize; }
    }
    /// <summary>
    /// Gets a value indicating whether a System.Data.Common.DbParameterCollection is read-only.
    /// </summary>
    public override bool IsReadOnly {
      get { bool readOnly = false; return readOnly; }
    }
    /// <summary>
    /// Gets a value indicating whether access to a System.Data.Common.DbParameterCollection is synchronized (thread-safe).
    /// </summary>
    public override bool IsSynchronized {
      get { bool synchronized = false; return synchronized; }
    }
    /// <summary>
    /// Gets an object that can be used to synchronize access to the System.Data.Common.DbParameterCollection.
    /// </summary>
    public override object SyncRoot {
      get { Object sync = null; return sync; }
    }
    /// <summary>
    /// Gets or sets the parameter with the specified name.
    /// </summary>
    public new AzureTablesParameter this[string name] {
      // Throws KeyNotFoundException for an unknown name instead of returning null.
      get { return (AzureTablesParameter)(GetParameter(name)); }
      set { SetParameter(name, value); }
    }
    new public AzureTablesParameter this[int index] {
      get { return (AzureTablesParameter)(GetParameter(index)); }
      set { SetParameter(index, value); }
    }
    /// <summary>
    /// Throws InvalidCastException unless given an AzureTablesParameter. Returns the new item's
    /// index, which is always the last position.
    /// </summary>
    public override int Add(object azuretablesParameter) {
      AzureTablesParameter val = (AzureTablesParameter)azuretablesParameter;
      _parameters.Add(val);
      return (Count - 1);
    }
    public AzureTablesParameter Add(string name) {
      AzureTablesParameter val = new AzureTablesParameter(name, (object)null);
      Add((object)val);
      return val;
    }
    public AzureTablesParameter Add(string name, string sourceColumn) {
      AzureTablesParameter val = new AzureTablesParameter(name, DbType.Object, sourceColumn);
      Add((object)val);
      return val;
    }
    public AzureTablesParameter Add(string name, object value) {
      AzureTablesParameter val = new AzureTablesParameter(name, value);
      Add((object)val);
      return val;
    }
    /// <summary>
    /// Adds the specified value to the collection.
    /// </summary>
    /// <param name="name">The name of the parameter.</param>
    /// <param name="value">The actual value.</param>
    public AzureTablesParameter AddWithValue(string name, object value) {
      AzureTablesParameter val = new AzureTablesParameter(name, value);
      Add((object)val);
      return val;
    }
    public AzureTablesParameter Add(string name, DbType dbType) {
      AzureTablesParameter val = new AzureTablesParameter(name, dbType);
      Add((object)val);
      return val;
    }
    public AzureTablesParameter Add(string name, DbType dbType, int size) {
      AzureTablesParameter val = new AzureTablesParameter(name, dbType, size);
      Add((object)val);
      return val;
    }
    public AzureTablesParameter Add(string name, DbType dbType, int size, string sourceColumn) {
      AzureTablesParameter val = new AzureTablesParameter(name, dbType, size, sourceColumn);
      Add((object)val);
      return val;
    }
    public override void AddRange(System.Array values) {
      // Every element must be an AzureTablesParameter. A failing element stops the loop, and
      // earlier ones stay added.
      foreach (AzureTablesParameter azuretablesParameter in values) {
        _parameters.Add(azuretablesParameter);
      }
    }
    public override void Clear() {
      _parameters.Clear();
    }
    /// <summary>
    /// Determines whether the collection contains a parameter with the specified name.
    /// </summary>
    /// <param name="value">The name of the parameter.</param>
    /// <returns>true if the parameter is in the collection; otherwise, false.</returns>
    public override bool Contains(string value) {
      return _parameters.Contains(value);
    }
    /// <summary>
    /// Determines whether the collection contains the specified parameter.
    /// </summary>
    /// <param name="value">The parameter to look for.</param>
    /// <returns>true if the parameter is in the collection; otherwise, false.</returns>
    public override bool Contains(object value) {
      // Matches by reference only, so a clone with the same name is not found.
      foreach (AzureTablesParameter obj in _parameters)
      {
        if (value == obj)
          return true;
      }
      return false;
    }
    public override void CopyTo(Array array, int index) {
      int i;
      // Writes element i to array[i + index].
      for (i = 0; i < Count && i < (index + array.Length); i++)
      {
        array.SetValue(this[i], (i + index));
      }
    }
    /// <summary>
    /// Gets an enumerator that iterates through the parameters of the collection.
    /// </summary>
    /// <returns>An enumerator for the collection.</returns>
    public override IEnumerator GetEnumerator() {
      return _parameters.GetEnumerator();
    }

    protected override DbParameter GetParameter(string parameterName) {
      return _parameters[parameterName];
    }
    protected override DbParameter GetParameter(int index) {
      return _parameters[index];
    }
    public override int IndexOf(string parameterName) {
      for (int i = 0; i < Count; i++)
      {
        // Uses an ordinal, case-sensitive match. A null name always yields -1.
        if (parameterName != null && parameterName.Equals(_parameters[i].ParameterName))
        {
          return i;
        }
      }
      return -1;
    }
    public override int IndexOf(object value) {
      return _parameters.IndexOf((AzureTablesParameter)value);
    }
    public override void Insert(int index, object value) {
      _parameters.Insert(index, (AzureTablesParameter)value);
    }
    public override void Remove(object value) {
      _parameters.Remove((AzureTablesParameter)value);
    }
    public override void RemoveAt(string parameterName) {
      RemoveAt(IndexOf(parameterName));
    }
    public override void RemoveAt(int index) {
      _parameters.RemoveAt(index);
    }
    /// <summary>
    /// An existing parameter with this name is removed and the new one inserted at the same
    /// position, keeping its order.
    /// </summary>
    protected override void SetParameter(string parameterName, DbParameter value) {
      int index = IndexOf(parameterName);
      if (index >= 0)
      {
        _parameters.RemoveAt(index);
      }
      Insert(index >= 0 ? index : Count, value);
    }
    protected override void SetParameter(int index, DbParameter value) {
      // KeyedCollection updates its name key when an item is replaced by index.
      _parameters[index] = (AzureTablesParameter)value;
    }
  }

  public class AzureTablesProviderFactory : ProviderFactoryBase, IServiceProvider {

    private static Type dbProviderServicesType;
    /// <summary>
    /// Gets an instance of the <see cref="T:System.Data.CData.AzureTables.AzureTablesProviderFactory"></see>. This can be used to retrieve strongly typed data objects.
    /// </summary>
    public static AzureTablesProviderFactory Instance;
    /// <summary>
    /// The static constructor runs once, so Instance is created a single time per AppDomain.
    /// </summary>
    static AzureTablesProviderFactory() {
      Instance = new AzureTablesProviderFactory();
      // Passing false makes GetType return null instead of throwing when System.Data.Entity cannot
      // be loaded.
      dbProviderServicesType = System.Type.GetType("System.Data.Common.DbProviderServices, System.Data.Entity, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", false);
    }

    public override DbConnection CreateConnection() {
      return new AzureTablesConnection();
    }
    public override DbCommand CreateCommand() {
      return new AzureTablesCommand();
    }
    public override DbConnectionStringBuilder CreateConnectionStringBuilder() {
      return new AzureTablesConnectionStringBuilder();
    }
    public override DbParameter CreateParameter() {
      return new AzureTablesParameter();
    }
    public override DbDataAdapter CreateDataAdapter() {
      return new AzureTablesDataAdapter();
    }
    public override DbCommandBuilder CreateCommandBuilder() {
      return new AzureTablesCommandBuilder();
    }
    public override DbDataSourceEnumerator CreateDataSourceEnumerator() {
      throw new NotSupportedException();
    }

    public override CodeAccessPermission CreatePermission(PermissionState state) {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Dictionary.Add throws if a key repeats, so each key must appear only once.
    /// </summary>
    public static Dictionary<string, string> GetInformation(String platform) {

  Dictionary<String, String> info = new Dictionary<String, String>();

    info.Add("Product", ProductInfo.m("Product"));
    info.Add("Version", ProductInfo.m("Version"));
    info.Add("Datasource", ProductInfo.m("Datasource"));
    info.Add("NodeId", ProductInfo.m("NodeId"));
    info.Add("HelpURL", ProductInfo.m("HelpURL"));
    info.Add("SKU", ProductInfo.m("SKU"));
    info.Add("Location", ProductInfo.m("Location"));
    info.Add("Environment", ProductInfo.m("Environment"));
    info.Add("AppCfg", ProductInfo.m("AppCfg"));
    info.Add("MarketingCategory", ProductInfo.m("MarketingCategory"));
    info.Add("RealDB", ProductInfo.m("RealDB"));

  // The cache options and DataSync entries are added only when the "sync" flag is on for this
  // platform.
  if (FeatureFlags.vw("sync", platform)) {
    info.Add(((object)global::EvdeFen.Sql.DbOptions.PreferredCacheOptions).ToString(), ConfigSource.l.GetConfigAsString(global::EvdeFen.Sql.DbOptions.PreferredCacheOptions));

    info.Add("DataSyncVersion", ProductInfo.m("DataSyncVersion"));
    info.Add("DataSyncCategory", ProductInfo.m("DataSyncCategory"));
    } 


  // License is reported only when none of cloudhub, enterprisehub or sync applies.
  if (!(FeatureFlags.vw("cloudhub", platform) || FeatureFlags.vw("enterprisehub", platform) || FeatureFlags.vw("sync", platform))) {
    info.Add("License", ProductInfo.m("License"));
  }

      return info;
    }

    /// <summary>
    /// Only the DbProviderServices type is served. Every other request returns null.
    /// </summary>
    object IServiceProvider.GetService(Type serviceType) {
      if (serviceType == dbProviderServicesType) {
        // Assembly.Load throws if the EF6 assembly is not present rather than returning null.
        Assembly dbAssembly = Assembly.Load("System.Data.CData.AzureTables.Entities.EF6, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076");
        if (dbAssembly != null) {
          Type providerServices = dbAssembly.GetType("System.Data.CData.AzureTables.AzureTablesProviderServices");
          if (providerServices != null) {
            FieldInfo instanceInfo = providerServices.GetField("Instance");
            if (instanceInfo != null) {
              // Reads the static Instance field, so null is passed as the target.
              return instanceInfo.GetValue(null);
            }
          }
        }
      }
      return null;
    }

  }

}
