/*
 * Defines the provider's license wrapper and license check, its parameter and parameter collection
 * types, and the factory that creates the provider's ADO.NET objects. ByteArrayLicense exposes raw
 * license bytes as a key string until it is disposed. CheckNugetLicense runs the validator and, if
 * it throws, shows an OK/Cancel prompt; on OK it builds a query URL and opens it.
 * GoogleAnalyticsParameterCollection keeps its parameters in insertion order in a keyed
 * collection, looked up by each parameter's ParameterName. The factory also reports setting values
 * per platform and hands out the Entity Framework provider services through IServiceProvider.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using EvdeFen.Sql;
using AnalyticsConnector;

namespace AnalyticsConnector {
 /// <summary>
 /// Holds raw license bytes; LicenseKey decodes the whole array with LicenseHelper.GetString on
 /// each read.
 /// </summary>
 internal sealed class ByteArrayLicense : License {
  public byte[] LicenseBytes;

  public ByteArrayLicense(byte[] b) {
   LicenseBytes = b;
  }

  public override string LicenseKey {
   get {
    // Dispose nulls the bytes, so a disposed license reports an empty key instead of throwing.
    if (LicenseBytes == null) {
     return "";
    }
    return LicenseHelper.GetString(LicenseBytes, 0, LicenseBytes.Length);
   }
  }

  public override void Dispose() {
   LicenseBytes = null;
  }
 }
}
namespace System.Data.CData.GoogleAnalytics {
	[EditorBrowsable(EditorBrowsableState.Never)]
	[ComVisible(false)]
	[Browsable(false)]
	public class Nuget
	{
		/// <summary>
		/// plat is optional; when it is null or empty the URL simply has no "&amp;a=" part.
		/// </summary>
		public static void CheckNugetLicense(string plat)
		{
			string title = "CData ADO.NET Provider for Google Analytics 2022";
			int num = 0;
			string msg = null;
			try
			{
				// num and msg are passed by ref so the catch block can read what the validator set
				// before it threw; a normal return skips the prompt.
				LicenseValidator.Validate(0, (Type)null, ref num, ref msg, false);
			}
			catch (Exception)
			{
				// Turns the numeric code into a letter by offset from 'A': num 0 gives 'A', num 3
				// gives 'D'.
				char value = (char)(65 + num);
				string format = "A valid license must be installed before using this product. Click OK below to visit our site and obtain trial keys. [Code {0}: NodeId: {1}]";
				// Cancel or closing the box ends the method with nothing opened; GetNodeId is
				// called again below for the URL.
				if (MessageBox.Show(string.Format(format, value, LicenseHelper.GetNodeId()), title, MessageBoxButtons.OKCancel) == DialogResult.OK)
				{
					string text = "http://www.vendor.example/lic/?prod=DARHA";
					if (!string.IsNullOrEmpty(plat))
					{
						text += "&a=" + plat;
					}
					// Boxing text lets string.Concat take the object overload, so the char code
					// and node id are converted with ToString and appended in order.
					object obj = text;
					text = string.Concat(obj, "&code=", value, "&bld=8257&nodeid=", LicenseHelper.GetNodeId(), "&sno=", msg);
					// Process.Start with a URL string hands it to the system's default handler,
					// normally a browser.
					Process.Start(text);
				}
			}
		}
	}
	public class GoogleAnalyticsParameter : ParameterBase, ICloneable
	{
		/// <summary>
		/// Chains to the private constructor with a null name, so every default below applies.
		/// </summary>
		public GoogleAnalyticsParameter() : this((string)null) { }
		/// <summary>
		/// Constructors that take a DbType set hasExplicitDbType, recording that the type was given
		/// rather than left at its DbType.Object default.
		/// </summary>
		public GoogleAnalyticsParameter(string name, DbType dbType) : this(name)
		{
			paramDbType = dbType;
			hasExplicitDbType = true;
		}
		public GoogleAnalyticsParameter(string name, object value) : this(name)
		{
			SetValue(value);
		}
		/// <summary>
		/// An int argument, including the literal 0, binds to this exact-match overload instead of
		/// the DbType one, so it is stored as a value, not a type.
		/// </summary>
		public GoogleAnalyticsParameter(string name, int value) : this(name, (object)value) { }
		public GoogleAnalyticsParameter(string name, object value, DbType dbType) : this(name)
		{
			paramDbType = dbType;
			hasExplicitDbType = true;
			SetValue(value);
		}
		public GoogleAnalyticsParameter(string name, DbType dbType, int size) : this(name)
		{
			paramDbType = dbType;
			hasExplicitDbType = true;
			paramSize = size;
		}
		public GoogleAnalyticsParameter(string name, DbType dbType, int size, string sourceColumn) : this(name)
		{
			paramDbType = dbType;
			hasExplicitDbType = true;
			paramSize = size;
			paramSourceColumn = sourceColumn;
		}
		public GoogleAnalyticsParameter(string name, DbType dbType, string sourceColumn) : this(name)
		{
			paramDbType = dbType;
			hasExplicitDbType = true;
			paramSourceColumn = sourceColumn;
		}
		/// <summary>
		/// Sets the defaults every public constructor starts from: nullable, Current row version,
		/// Input direction, DbType.Object not explicit, size -1.
		/// </summary>
		private GoogleAnalyticsParameter(string name)
		{
			paramName = name;
			paramValue = null;
			paramSourceColumn = null;
			paramIsNullable = true;
			paramSourceVersion = DataRowVersion.Current;
			paramDirection = ParameterDirection.Input;
			paramDbType = DbType.Object;
			hasExplicitDbType = false;
			paramSize = -1;
		}
		public static bool IsParam(string name) { return ParameterBase.IsParameterName(name); }
		/// <summary>
		/// Builds a new instance from the private constructor and assigns the same field values to
		/// it; the value object is shared, not duplicated.
		/// </summary>
		public virtual GoogleAnalyticsParameter Clone()
		{
			return new GoogleAnalyticsParameter(paramName) { paramValue = paramValue, paramSourceColumn = paramSourceColumn, paramIsNullable = paramIsNullable, paramSourceVersion = paramSourceVersion, paramDirection = paramDirection, paramDbType = paramDbType, hasExplicitDbType = hasExplicitDbType, paramSize = paramSize };
		}
		object ICloneable.Clone() { return Clone(); }
		/// <summary>
		/// Each property forwards to the base class getter and setter pair, which own the actual
		/// behaviour.
		/// </summary>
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
	public class GoogleAnalyticsParameterCollection : ParameterCollectionBase
	{
		/// <summary>
		/// MyCollection keys items by ParameterName, which lets name lookups go through the
		/// dictionary while index order stays insertion order.
		/// </summary>
		private KeyedCollection<string, GoogleAnalyticsParameter> _parameters = new MyCollection();

		public override int Count { get { return _parameters.Count; } }
		public override bool IsFixedSize { get { return false; } }
		public override bool IsReadOnly { get { return false; } }
		public override bool IsSynchronized { get { return false; } }
		public override object SyncRoot { get { return null; } }
		public GoogleAnalyticsParameter this[string name]
		{
			get { return (GoogleAnalyticsParameter)this.GetParameter(name); }
			set { this.SetParameter(name, value); }
		}

		public GoogleAnalyticsParameter this[int index]
		{
			get { return (GoogleAnalyticsParameter)this.GetParameter(index); }
			set { this.SetParameter(index, value); }
		}

		/// <summary>
		/// Appends the parameter and returns its index, Count - 1 after the add; a non-parameter
		/// argument fails the cast.
		/// </summary>
		public override int Add(object googleanalyticsParameter)
		{
			var value = (GoogleAnalyticsParameter)googleanalyticsParameter;
			_parameters.Add(value);
			return Count - 1;
		}
		public GoogleAnalyticsParameter Add(string name)
		{
			// The null value binds to the (string, object) constructor, so the DbType stays an
			// implicit Object.
			GoogleAnalyticsParameter value = new GoogleAnalyticsParameter(name, null);
			this.Add(value);
			return value;
		}
		public GoogleAnalyticsParameter Add(string name, string sourceColumn)
		{
			// Unlike Add(name), this marks DbType.Object as explicitly set.
			GoogleAnalyticsParameter value = new GoogleAnalyticsParameter(name, DbType.Object, sourceColumn);
			this.Add(value);
			return value;
		}
		public GoogleAnalyticsParameter Add(string name, object value)
		{
			GoogleAnalyticsParameter value2 = new GoogleAnalyticsParameter(name, value);
			this.Add(value2);
			return value2;
		}
		/// <summary>
		/// Same behaviour as Add(string, object).
		/// </summary>
		public GoogleAnalyticsParameter AddWithValue(string name, object value)
		{
			GoogleAnalyticsParameter value2 = new GoogleAnalyticsParameter(name, value);
			this.Add(value2);
			return value2;
		}
		public GoogleAnalyticsParameter Add(string name, DbType dbType)
		{
			GoogleAnalyticsParameter value = new GoogleAnalyticsParameter(name, dbType);
			this.Add(value);
			return value;
		}
		public GoogleAnalyticsParameter Add(string name, DbType dbType, int size)
		{
			GoogleAnalyticsParameter value = new GoogleAnalyticsParameter(name, dbType, size);
			this.Add(value);
			return value;
		}
		public GoogleAnalyticsParameter Add(string name, DbType dbType, int size, string sourceColumn)
		{
			GoogleAnalyticsParameter value = new GoogleAnalyticsParameter(name, dbType, size, sourceColumn);
			this.Add(value);
			return value;
		}
		/// <summary>
		/// Each element is cast in turn; a bad element throws, and those added before it stay in
		/// the collection.
		/// </summary>
		public override void AddRange(Array values)
		{
			foreach (GoogleAnalyticsParameter parameter in values)
			{
				_parameters.Add(parameter);
			}
		}
		public override void Clear()
		{
			_parameters.Clear();
		}
		public override bool Contains(string value) { return _parameters.Contains(value); }
		/// <summary>
		/// Matches by reference only; an equal but distinct parameter object is not found.
		/// </summary>
		public override bool Contains(object value)
		{
			foreach (object o in _parameters)
			{
				if (value == o)
					return true;
			}
			return false;
		}
		public override void CopyTo(Array array, int index)
		{
			for (int i = 0; i < Count & i < index + array.Length; i++)
			{
				array.SetValue(this[i], i + index);
			}
		}
		public override IEnumerator GetEnumerator() { return _parameters.GetEnumerator(); }
		protected override DbParameter GetParameter(string parameterName) { return _parameters[parameterName]; }
		protected override DbParameter GetParameter(int index) { return _parameters[index]; }
		/// <summary>
		/// Linear, case-sensitive scan over ParameterName; a null name returns -1.
		/// </summary>
		public override int IndexOf(string parameterName)
		{
			for (int i = 0; i < Count; i++)
				if ((parameterName != null) && (parameterName.Equals(_parameters[i].ParameterName)))
					return i;
			return -1;
		}
		public override int IndexOf(object value) { return _parameters.IndexOf((GoogleAnalyticsParameter)value); }
		public override void Insert(int index, object value) { _parameters.Insert(index, (GoogleAnalyticsParameter)value); }
		public override void Remove(object value) { _parameters.Remove((GoogleAnalyticsParameter)value); }
		/// <summary>
		/// Resolves the index by name first, then removes at that position.
		/// </summary>
		public override void RemoveAt(string parameterName) { _parameters.RemoveAt(IndexOf(parameterName)); }
		public override void RemoveAt(int index) { _parameters.RemoveAt(index); }
		/// <summary>
		/// Removing then inserting at the same index replaces a same-named parameter without
		/// changing its position in the order.
		/// </summary>
		protected override void SetParameter(string parameterName, DbParameter value)
		{
			var index = IndexOf(parameterName);
			if (index >= 0)
				_parameters.RemoveAt(index);
			Insert(index, value);
		}
		/// <summary>
		/// The KeyedCollection indexer replaces the item at that index and re-keys it by the new
		/// parameter's name.
		/// </summary>
		protected override void SetParameter(int index, DbParameter value) { _parameters[index] = (GoogleAnalyticsParameter)value; }

		private sealed class MyCollection : KeyedCollection<string, GoogleAnalyticsParameter>
		{
			/// <summary>
			/// The key is read when an item is added, so this name is what string lookups and
			/// Contains(string) match.
			/// </summary>
			protected override string GetKeyForItem(GoogleAnalyticsParameter item) { return item.ParameterName; }
		}
	}
	public class GoogleAnalyticsProviderFactory : ProviderFactoryBase, IServiceProvider
	{
		/// <summary>
		/// Shared factory instance.
		/// </summary>
		public static GoogleAnalyticsProviderFactory Instance = new GoogleAnalyticsProviderFactory();
		/// <summary>
		/// Resolved by assembly-qualified name with throwOnError false, so it is null when that
		/// assembly cannot be loaded.
		/// </summary>
		private static Type dbProviderServicesType = Type.GetType("System.Data.Common.DbProviderServices, System.Data.Entity, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", false);

		public override DbConnection CreateConnection() { return new GoogleAnalyticsConnection(); }
		public override DbCommand CreateCommand() { return new GoogleAnalyticsCommand(); }
		public override DbConnectionStringBuilder CreateConnectionStringBuilder() { return new GoogleAnalyticsConnectionStringBuilder(); }
		public override DbParameter CreateParameter() { return new GoogleAnalyticsParameter(); }
		public override DbDataAdapter CreateDataAdapter() { return new GoogleAnalyticsDataAdapter(); }
		public override DbCommandBuilder CreateCommandBuilder() { return new GoogleAnalyticsCommandBuilder(); }
		/// <summary>
		/// Neither data source enumeration nor code access permissions are provided; both calls
		/// throw.
		/// </summary>
		public override DbDataSourceEnumerator CreateDataSourceEnumerator() { throw new NotSupportedException(); }
		public override System.Security.CodeAccessPermission CreatePermission(System.Security.Permissions.PermissionState state) { throw new NotSupportedException(); }
		/// <summary>
		/// Builds the dictionary from default settings; the platform decides the extra entries. For
		/// "sync" (any case) it adds the cache options and the two DataSyncVersion and
		/// DataSyncCategory entries and leaves out License; for "cloudhub" or "enterprisehub" it
		/// adds neither; any other value gets License only.
		/// </summary>
		public static Dictionary<string, string> GetInformation(string platform)
		{
			var info = new Dictionary<string, string>();
			info.Add("Product", ProviderConfig.GetDefaultSetting("Product"));
			info.Add("Version", ProviderConfig.GetDefaultSetting("Version"));
			info.Add("Datasource", ProviderConfig.GetDefaultSetting("Datasource"));
			info.Add("NodeId", ProviderConfig.GetDefaultSetting("NodeId"));
			info.Add("HelpURL", ProviderConfig.GetDefaultSetting("HelpURL"));
			info.Add("SKU", ProviderConfig.GetDefaultSetting("SKU"));
			info.Add("Location", ProviderConfig.GetDefaultSetting("Location"));
			info.Add("Environment", ProviderConfig.GetDefaultSetting("Environment"));
			info.Add("AppCfg", ProviderConfig.GetDefaultSetting("AppCfg"));
			info.Add("MarketingCategory", ProviderConfig.GetDefaultSetting("MarketingCategory"));
			info.Add("RealDB", ProviderConfig.GetDefaultSetting("RealDB"));

			bool isSync = ConnectionStringParser2.EqualsIgnoreCase("sync", platform);
			if (isSync)
			{
				info.Add(DbOptions.PreferredCacheOptions.ToString(), GoogleAnalyticsConfig.OptionBuilder.GetConfigAsString(DbOptions.PreferredCacheOptions));
				info.Add("DataSyncVersion", ProviderConfig.GetDefaultSetting("DataSyncVersion"));
				info.Add("DataSyncCategory", ProviderConfig.GetDefaultSetting("DataSyncCategory"));
			}
			if (!ConnectionStringParser2.EqualsIgnoreCase("cloudhub", platform) && !ConnectionStringParser2.EqualsIgnoreCase("enterprisehub", platform) && !ConnectionStringParser2.EqualsIgnoreCase("sync", platform))
				info.Add("License", ProviderConfig.GetDefaultSetting("License"));

			return info;
		}
		/// <summary>
		/// Answers only requests for the DbProviderServices type: it loads the EF6 assembly by full
		/// name and returns the static Instance field read through reflection. Any other request,
		/// or a missing type or field, returns null; Assembly.Load itself throws if the assembly is
		/// not found.
		/// </summary>
		object IServiceProvider.GetService(Type serviceType)
		{
			if (serviceType == dbProviderServicesType)
			{
				var assembly = System.Reflection.Assembly.Load("System.Data.CData.GoogleAnalytics.Entities.EF6, Version=22.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076");
				Type type = assembly.GetType("System.Data.CData.GoogleAnalytics.GoogleAnalyticsProviderServices");
				if (type != null)
				{
					var fi = type.GetField("Instance");
					if (fi != null)
					{
						return fi.GetValue(null);
					}
				}
			}
			return null;
		}
	}
}
