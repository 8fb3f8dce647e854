using System;
using System.Collections.Generic;
using System.Text;
using EvdeFen.Sql;

namespace rqo220f {
	/// <summary>The connection settings the sync-status store reads: its properties and its cache provider (CK).</summary>
	internal partial class lt {
		private readonly IDictionary<string, string> properties;
		private readonly CacheProviderAccess cacheProvider;

		public lt(IDictionary<string, string> properties, CacheProviderAccess cacheProvider) {
			this.properties = new Dictionary<string, string>(properties, StringComparer.OrdinalIgnoreCase);
			this.cacheProvider = cacheProvider;
		}

		public string GetConnectionProperty(string name) {
			string value;
			return properties.TryGetValue(name, out value) ? value : null;
		}

		/// <summary>The cache provider's data-access layer (none when the connection has no cache).</summary>
		public CacheProviderAccess CK(bool create) {
			return cacheProvider;
		}
	}

	/// <summary>A connection as the sync-status store names it: catalog (ve), schema (vO), id (D) and logger.</summary>
	internal partial class StatusStoreConnection : lt {
		private readonly string catalog;
		private readonly string schema;
		private readonly string id;
		private readonly ILogger logger;

		public StatusStoreConnection(IDictionary<string, string> properties, CacheProviderAccess cacheProvider, string catalog, string schema, string id, ILogger logger)
			: base(properties, cacheProvider) {
			this.catalog = catalog;
			this.schema = schema;
			this.id = id;
			this.logger = logger;
		}

		public string ve() {
			return catalog;
		}

		public string vO() {
			return schema;
		}

		public string D() {
			return id;
		}

		public ILogger GetLogger() {
			return logger;
		}
	}

	/// <summary>
	/// The cache provider's layer of the data-access chain: its cache information (lu) and its connection properties
	/// (lp, lower-case names).
	/// </summary>
	internal partial class CacheProviderAccess {
		private readonly li info;
		private readonly NameMap properties;

		public CacheProviderAccess(IDataConnection connection, IDataAccess next, li info, NameMap properties) : base(connection, next) {
			this.info = info;
			this.properties = properties;
		}

		public li lu() {
			return info;
		}

		public NameMap lp() {
			return properties;
		}
	}

	/// <summary>
	/// A cache provider's information: the statements it allows (J, a comma-separated list; none: no limits), the
	/// connection properties that name the cache (r), and whether a status store of its own is used (L).
	/// </summary>
	internal class li {
		public string J;
		public string[] r;
		public bool L;
	}

	/// <summary>
	/// The options of a REPLICATE's status store: the provider and connection string given (K, bnj), those of the
	/// cache (bni, x), and the column that identifies a status row (G: "_id" or "ReplicateId").
	/// </summary>
	internal class ReplicateStatusOptions {
		public string K;
		public string bnj;
		public string bni;
		public string x;
		public string G = "_id";
	}

	/// <summary>The columns of a table: X adds one, D counts them, Y finds one by name (-1: none), v lists them.</summary>
	internal class Gn : ItemList<ColumnInfo> {
		public Gn() {
		}

		public Gn(ColumnInfo[] columns) : base(columns ?? new ColumnInfo[0]) {
		}

		public int D() {
			return Size();
		}

		public void X(ColumnInfo column) {
			Add(column);
		}

		public int Y(string name, string table) {
			for (int i = 0; i < Size(); i++) {
				ColumnInfo column = Get(i);
				if (string.Equals(column.GetColumnName(), name, StringComparison.OrdinalIgnoreCase)
						&& (table == null || string.Equals(column.GetTableName(), table, StringComparison.OrdinalIgnoreCase))) {
					return i;
				}
			}
			return -1;
		}

		public ColumnInfo[] v() {
			return ToArray(typeof(ColumnInfo));
		}
	}

	/// <summary>The list of rows the store loaded: qu gives one, ws counts them.</summary>
	internal partial class RecordList<T0> {
		public RecordList() {
		}

		public T0 qu(int index) {
			return Get(index);
		}

		public int ws() {
			return Size();
		}
	}

	/// <summary>A key made of named values ("name=value;" in the order given).</summary>
	internal class GA {
		private readonly StringBuilder text = new StringBuilder();

		public void J(string name, string value) {
			text.Append(name).Append('=').Append(value).Append(';');
		}

		public string T() {
			return text.ToString();
		}
	}

	/// <summary>A point in time as a status row keeps it.</summary>
	internal partial class nt {
		public readonly DateTime Value;

		public nt(DateTime value) {
			Value = value;
		}

		public override string ToString() {
			return Value.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	internal partial class XeD {
		/// <summary>The provider's options (the key properties of a REPLICATE's source among them).</summary>
		public static readonly DbOptionBuilder w = new DbOptionBuilder();
	}
}
