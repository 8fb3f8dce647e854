using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace ft220W {
	/// <summary>
	/// The metadata cache that the metadata layer (MetadataLayer) shares between connections with the same settings: the
	/// catalogs, schemas, tables, columns, procedures, procedure parameters and indexes the layer below gave, by the
	/// catalog, schema and name they were asked for, and whether a listing is whole (Toz.qQ) or partial (Toz.qw).
	/// Everything it holds is dropped once it is older than its duration (seconds).
	/// </summary>
	internal partial class MetadataCache {
		private readonly int duration;
		private readonly Dictionary<string, object> locks = new Dictionary<string, object>();
		private readonly Dictionary<string, Array> lists = new Dictionary<string, Array>();
		private readonly Dictionary<string, Toz> states = new Dictionary<string, Toz>();
		private DateTime loaded = DateTime.UtcNow;

		public MetadataCache(oXN connection, int duration) {
			this.duration = duration;
		}

		/// <summary>The key of a table (its catalog, schema and name).</summary>
		public static string i(string catalog, string schema, string table) {
			return (catalog + "|" + schema + "|" + table).ToUpperInvariant();
		}

		private static string Key(object kind, string catalog, string schema, string name) {
			return kind + "|" + i(catalog, schema, name);
		}

		/// <summary>Drops what the cache holds once it is older than its duration.</summary>
		public virtual void A() {
			lock (lists) {
				if ((DateTime.UtcNow - loaded).TotalSeconds > duration) {
					lists.Clear();
					states.Clear();
					loaded = DateTime.UtcNow;
				}
			}
		}

		/// <summary>A connection attaches to the cache; it holds nothing per connection.</summary>
		public virtual void H() {
		}

		private object Lock(string key) {
			lock (locks) {
				object rc;
				if (!locks.TryGetValue(key, out rc)) {
					rc = new object();
					locks[key] = rc;
				}
				return rc;
			}
		}

		/// <summary>The object that callers reading one entry from the layer below lock on.</summary>
		public virtual object i(Toa kind, string catalog, string schema, string name) {
			return Lock("read|" + Key(kind, catalog, schema, name));
		}

		/// <summary>The object that callers writing one entry lock on.</summary>
		public virtual object B(Toa kind, string catalog, string schema, string name) {
			return Lock("write|" + Key(kind, catalog, schema, name));
		}

		/// <summary>Marks a listing (of the types given, for tables) as whole or partial.</summary>
		public virtual void F(Toa kind, string catalog, string schema, string[] types, Toz state) {
			lock (lists) {
				states[Key(kind, catalog, schema, types == null ? null : string.Join(",", types))] = state;
			}
		}

		/// <summary>Forgets one kind of entry (all of them when no name is given).</summary>
		public virtual void Q(Toa kind, string catalog, string schema, string name) {
			lock (lists) {
				string prefix = name == null ? kind + "|" : Key(kind, catalog, schema, name);
				foreach (string key in new List<string>(lists.Keys)) {
					if (key.StartsWith(prefix, StringComparison.Ordinal)) {
						lists.Remove(key);
					}
				}
				foreach (string key in new List<string>(states.Keys)) {
					if (key.StartsWith(prefix, StringComparison.Ordinal)) {
						states.Remove(key);
					}
				}
			}
		}

		private T[] Get<T>(Toa kind, string catalog, string schema, string name) {
			lock (lists) {
				Array rc;
				return lists.TryGetValue(Key(kind, catalog, schema, name), out rc) ? (T[])rc : null;
			}
		}

		private void Put(Toa kind, string catalog, string schema, string name, Array values) {
			lock (lists) {
				lists[Key(kind, catalog, schema, name)] = values;
			}
		}

		public virtual CatalogInfo[] Q() {
			return Get<CatalogInfo>(Toa.qC, null, null, null);
		}

		public virtual void j(CatalogInfo[] catalogs) {
			Put(Toa.qC, null, null, null, catalogs);
		}

		public virtual SchemaInfo[] i(string catalog) {
			return Get<SchemaInfo>(Toa.qh, catalog, null, null);
		}

		public virtual void x(string catalog, SchemaInfo[] schemas) {
			Put(Toa.qh, catalog, null, null, schemas);
		}

		/// <summary>
		/// The tables asked for: one table by name when it is held; all of them (of the types given) only when their
		/// listing is whole; otherwise null.
		/// </summary>
		public virtual TableInfo[] W(string catalog, string schema, string table, string[] types) {
			lock (lists) {
				TableInfo[] all = Get<TableInfo>(Toa.Qx, catalog, schema, null);
				if (all == null) {
					return null;
				}
				if (table != null) {
					TableInfo found = Array.Find(all, t => string.Equals(t.GetTableName(), table, StringComparison.OrdinalIgnoreCase));
					return found == null ? null : new[] { found };
				}
				Toz state;
				if (!states.TryGetValue(Key(Toa.Qx, catalog, schema, types == null ? null : string.Join(",", types)), out state) || state != Toz.qQ) {
					return null;
				}
				return types == null ? all : Array.FindAll(all, t => Array.IndexOf(types, t.GetTableType()) >= 0);
			}
		}

		/// <summary>Adds tables to those held for a catalog and schema (a table held already is replaced).</summary>
		public virtual void L(string catalog, string schema, TableInfo[] tables) {
			lock (lists) {
				List<TableInfo> all = new List<TableInfo>(Get<TableInfo>(Toa.Qx, catalog, schema, null) ?? new TableInfo[0]);
				foreach (TableInfo table in tables) {
					all.RemoveAll(t => string.Equals(t.GetTableName(), table.GetTableName(), StringComparison.OrdinalIgnoreCase));
					all.Add(table);
				}
				Put(Toa.Qx, catalog, schema, null, all.ToArray());
			}
		}

		public virtual ColumnInfo[] pi(string catalog, string schema, string table) {
			return Get<ColumnInfo>(Toa.Qs, catalog, schema, table);
		}

		public virtual void m(string catalog, string schema, string table, ColumnInfo[] columns) {
			Put(Toa.Qs, catalog, schema, table, columns);
		}

		/// <summary>The procedures asked for: one by name when it is held; all of them only when their listing is whole.</summary>
		public virtual SpInfo[] C(string catalog, string schema, string procedure) {
			lock (lists) {
				SpInfo[] all = Get<SpInfo>(Toa.Qc, catalog, schema, null);
				Toz state;
				if (all == null || (procedure == null && (!states.TryGetValue(Key(Toa.Qc, catalog, schema, null), out state) || state != Toz.qQ))) {
					return null;
				}
				return procedure == null ? all : Array.FindAll(all, p => string.Equals(p.GetProcedureName(), procedure, StringComparison.OrdinalIgnoreCase));
			}
		}

		public virtual void F(string catalog, string schema, SpInfo[] procedures) {
			Put(Toa.Qc, catalog, schema, null, procedures);
		}

		public virtual SpParameterInfo[] pp(string catalog, string schema, string procedure) {
			return Get<SpParameterInfo>(Toa.QQ, catalog, schema, procedure);
		}

		public virtual void F(string catalog, string schema, string procedure, SpParameterInfo[] parameters) {
			Put(Toa.QQ, catalog, schema, procedure, parameters);
		}

		public virtual IndexInfo[] ph(string catalog, string schema, string table) {
			return Get<IndexInfo>(Toa.Qf, catalog, schema, table);
		}

		public virtual void D(string catalog, string schema, string table, IndexInfo[] indexes) {
			Put(Toa.Qf, catalog, schema, table, indexes);
		}
	}
}
