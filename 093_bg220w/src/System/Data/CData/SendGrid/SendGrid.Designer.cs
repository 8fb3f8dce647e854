using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using EvdeFen.Sql;
using ProviderCore;

namespace System.Data.CData.SendGrid {
  public class SendGridParameter : ParameterBase, ICloneable {
    public SendGridParameter() : this((string)null) { }
    public SendGridParameter(string name, DbType dbType) : this(name) { _type = dbType; _forceType = true; }
    public SendGridParameter(string name, object value) : this(name) { SetValue(value); }
    public SendGridParameter(string name, int value) : this(name) { SetValue(value); }
    public SendGridParameter(string name, object value, DbType dbType) : this(name) { _type = dbType; _forceType = true; SetValue(value); }
    public SendGridParameter(string name, DbType dbType, int size) : this(name) { _type = dbType; _forceType = true; _size = size; }
    public SendGridParameter(string name, DbType dbType, int size, string sourceColumn) : this(name) { _type = dbType; _forceType = true; _size = size; _sourceColumn = sourceColumn; }
    public SendGridParameter(string name, DbType dbType, string sourceColumn) : this(name) { _type = dbType; _forceType = true; _sourceColumn = sourceColumn; }
    private SendGridParameter(string name) {
      _name = name;
      _value = null;
      _sourceColumn = null;
      _sourceColumnNullMapping = true;
      _sourceVersion = DataRowVersion.Current;
      _direction = ParameterDirection.Input;
      _type = DbType.Object;
      _forceType = false;
      _size = -1;
    }
    public static bool IsParam(string name) { return ParameterBase.IsParamName(name); }
    public virtual SendGridParameter Clone() {
      SendGridParameter p = new SendGridParameter(_name);
      p._value = _value;
      p._sourceColumn = _sourceColumn;
      p._sourceColumnNullMapping = _sourceColumnNullMapping;
      p._sourceVersion = _sourceVersion;
      p._direction = _direction;
      p._type = _type;
      p._forceType = _forceType;
      p._size = _size;
      return p;
    }
    object ICloneable.Clone() { return Clone(); }

    public override DbType DbType { get { return GetDbType(); } set { SetDbType(value); } }
    public override ParameterDirection Direction { get { return GetDirection(); } set { SetDirection(value); } }
    public override bool IsNullable { get { return GetIsNullable(); } set { SetIsNullable(value); } }
    public override string ParameterName { get { return GetParameterName(); } set { SetParameterName(value); } }
    public override int Size { get { return GetSize(); } set { SetSize(value); } }
    public override string SourceColumn { get { return GetSourceColumn(); } set { SetSourceColumn(value); } }
    public override bool SourceColumnNullMapping { get { return GetSourceColumnNullMapping(); } set { SetSourceColumnNullMapping(value); } }
    public override DataRowVersion SourceVersion { get { return GetSourceVersion(); } set { SetSourceVersion(value); } }
    public override object Value { get { return GetValue(); } set { SetValue(value); } }
  }

  public class SendGridParameterCollection : ParameterCollectionBase {
    private KeyedCollection<string, SendGridParameter> _parameters = new MyCollection();

    private sealed class MyCollection : KeyedCollection<string, SendGridParameter> {
      protected override string GetKeyForItem(SendGridParameter item) { return item.ParameterName; }
    }

    public override int Count { get { return _parameters.Count; } }
    public override bool IsFixedSize { get { return false; } }
    public override bool IsReadOnly { get { return false; } }
    public override bool IsSynchronized { get { return false; } }
    public override object SyncRoot { get { return null; } }

    public SendGridParameter this[string name] { get { return (SendGridParameter) GetParameter(name); } set { SetParameter(name, value); } }
    public SendGridParameter this[int index] { get { return (SendGridParameter) GetParameter(index); } set { SetParameter(index, value); } }

    public override int Add(object sendgridParameter) { SendGridParameter p = (SendGridParameter) sendgridParameter; _parameters.Add(p); return Count - 1; }
    public SendGridParameter Add(string name) { SendGridParameter p = new SendGridParameter(name, (object)null); Add((object)p); return p; }
    public SendGridParameter Add(string name, string sourceColumn) { SendGridParameter p = new SendGridParameter(name, DbType.Object, sourceColumn); Add((object)p); return p; }
    public SendGridParameter Add(string name, object value) { SendGridParameter p = new SendGridParameter(name, value); Add((object)p); return p; }
    public SendGridParameter AddWithValue(string name, object value) { SendGridParameter p = new SendGridParameter(name, value); Add((object)p); return p; }
    public SendGridParameter Add(string name, DbType dbType) { SendGridParameter p = new SendGridParameter(name, dbType); Add((object)p); return p; }
    public SendGridParameter Add(string name, DbType dbType, int size) { SendGridParameter p = new SendGridParameter(name, dbType, size); Add((object)p); return p; }
    public SendGridParameter Add(string name, DbType dbType, int size, string sourceColumn) { SendGridParameter p = new SendGridParameter(name, dbType, size, sourceColumn); Add((object)p); return p; }

    public override void AddRange(Array values) {
      foreach (SendGridParameter value in values) { _parameters.Add(value); }
    }

    public override void Clear() { _parameters.Clear(); }
    public override bool Contains(string value) { return _parameters.Contains(value); }
    public override bool Contains(object value) {
      foreach (object sendgridObject in _parameters) { if (value == sendgridObject) { return true; } }
      return false;
    }
    public override void CopyTo(Array array, int index) {
      for (int i = 0; (i < Count) && (i < (index + array.Length)); ++i) { array.SetValue(this[i], (i + index)); }
    }
    public override IEnumerator GetEnumerator() { return _parameters.GetEnumerator(); }
    protected override DbParameter GetParameter(string parameterName) { return _parameters[parameterName]; }
    protected override DbParameter GetParameter(int index) { return _parameters[index]; }
    public override int IndexOf(string parameterName) {
      for (int i = 0; i < Count; ++i) { if ((null != parameterName) && (parameterName.Equals(_parameters[i].ParameterName))) { return i; } }
      return -1;
    }
    public override int IndexOf(object value) { return _parameters.IndexOf((SendGridParameter) value); }
    public override void Insert(int index, object value) { _parameters.Insert(index, (SendGridParameter) value); }
    public override void Remove(object value) { _parameters.Remove((SendGridParameter) value); }
    public override void RemoveAt(string parameterName) { _parameters.RemoveAt(IndexOf(parameterName)); }
    public override void RemoveAt(int index) { _parameters.RemoveAt(index); }
    protected override void SetParameter(string parameterName, DbParameter value) {
      int index = IndexOf(parameterName);
      if (0 <= index) { _parameters.RemoveAt(index); }
      Insert(0 <= index ? index : Count, value);
    }
    protected override void SetParameter(int index, DbParameter value) { _parameters[index] = (SendGridParameter) value; }
  }

  public class SendGridProviderFactory : ProviderFactoryBase, IServiceProvider {

    private static System.Type dbProviderServicesType;

    public static SendGridProviderFactory Instance;

    static SendGridProviderFactory() {
      Instance = new SendGridProviderFactory();
      dbProviderServicesType = System.Type.GetType("System.Data.Common.DbProviderServices, System.Data.Entity, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", false);
    }

    public override DbConnection CreateConnection() { DbConnection c = new SendGridConnection(); return c; }
    public override DbCommand CreateCommand() { DbCommand c = new SendGridCommand(); return c; }
    public override DbConnectionStringBuilder CreateConnectionStringBuilder() { DbConnectionStringBuilder c = new SendGridConnectionStringBuilder(); return c; }
    public override DbParameter CreateParameter() { DbParameter p = new SendGridParameter(); return p; }
    public override DbDataAdapter CreateDataAdapter() { DbDataAdapter d = new SendGridDataAdapter(); return d; }
    public override DbCommandBuilder CreateCommandBuilder() { DbCommandBuilder b = new SendGridCommandBuilder(); return b; }
    public override DbDataSourceEnumerator CreateDataSourceEnumerator() { throw new NotSupportedException(); }
    public override System.Security.CodeAccessPermission CreatePermission(System.Security.Permissions.PermissionState state) { throw new NotSupportedException(); }

    public static System.Collections.Generic.Dictionary<string, string> GetInformation(string platform) {
      var dict = new System.Collections.Generic.Dictionary<string, string>();
      dict.Add("Product", ProductInfo.Get("Product"));
      dict.Add("Version", ProductInfo.Get("Version"));
      dict.Add("Datasource", ProductInfo.Get("Datasource"));
      dict.Add("NodeId", ProductInfo.Get("NodeId"));
      dict.Add("HelpURL", ProductInfo.Get("HelpURL"));
      dict.Add("SKU", ProductInfo.Get("SKU"));
      dict.Add("Location", ProductInfo.Get("Location"));
      dict.Add("Environment", ProductInfo.Get("Environment"));
      dict.Add("AppCfg", ProductInfo.Get("AppCfg"));
      dict.Add("MarketingCategory", ProductInfo.Get("MarketingCategory"));
      dict.Add("RealDB", ProductInfo.Get("RealDB"));
      if (PlatformUtil.IsPlatform("sync", platform)) {
        dict.Add(DbOptions.PreferredCacheOptions.ToString(), Config.Defaults.GetConfigAsString(DbOptions.PreferredCacheOptions));
        dict.Add("DataSyncVersion", ProductInfo.Get("DataSyncVersion"));
        dict.Add("DataSyncCategory", ProductInfo.Get("DataSyncCategory"));
      }
      if (!(PlatformUtil.IsPlatform("cloudhub", platform) || PlatformUtil.IsPlatform("enterprisehub", platform) || PlatformUtil.IsPlatform("sync", platform))) {
        dict.Add("License", ProductInfo.Get("License"));
      }
      return dict;
    }

    object IServiceProvider.GetService(System.Type serviceType) {
      if (serviceType == dbProviderServicesType) {
        System.Reflection.Assembly asm = System.Reflection.Assembly.Load("System.Data.CData.SendGrid.Entities.EF6, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076");
        System.Type cds = asm.GetType("System.Data.CData.SendGrid.SendGridProviderServices");
        if (null != cds) {
          System.Reflection.FieldInfo instance = cds.GetField("Instance");
          if (null != instance) {
            return instance.GetValue(null);
          }
        }
      }
      return null;
    }
  }
}
