using System;
using System.Collections;
using System.Collections.Generic;

namespace fm220u {
	/// <summary>
	/// A record: named values in a column layout (name to position, names ignoring case) over positional values, and
	/// list values under a name (set as "name#" to add one, "name#N" to set the N-th). je reads a value by name or
	/// position, OR sets one (a new name gets the next position), vD gives a name's position (-1 when absent); vU/vI
	/// and vL/vF set and give the layout and the values, vg(true) empties the record; jC and Ov count and read a
	/// list, jT lists the names that match a pattern ("other:*").
	/// </summary>
	internal class Record {
		private NameMap columns = new NameMap();
		private RowValues values = new RowValues();
		private readonly KeyValueMap<string, List<string>> lists = new KeyValueMap<string, List<string>>(StringComparer.OrdinalIgnoreCase);

		public string je(string name) {
			object index = name == null ? null : columns.f(name);
			return index == null ? null : je((int)index);
		}

		public string je(int index) {
			object value = values.vq(index);
			return value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
		}

		public void OR(string name, string value) {
			int mark = name.LastIndexOf('#');
			if(mark > 0) {
				string list = name.Substring(0, mark);
				if(!lists.Contains(list)) {
					lists.Put(list, new List<string>());
				}
				List<string> items = lists.Get(list);
				int position;
				if(mark < name.Length - 1 && int.TryParse(name.Substring(mark + 1), out position) && position > 0) {
					while(items.Count < position) {
						items.Add(null);
					}
					items[position - 1] = value;
				} else {
					items.Add(value);
				}
				return;
			}
			object index = columns.f(name);
			if(index == null) {
				index = NextIndex();
				columns.B(name, index);
			}
			values.J((int)index, value);
		}

		public int vD(string name) {
			object index = columns.f(name);
			return index == null ? -1 : (int)index;
		}

		/// <summary>With true, drops the record's values (its layout is set anew next).</summary>
		public void vg(bool clear) {
			if(clear) {
				values = new RowValues();
			}
		}

		public void vU(NameMap layout) {
			columns = layout;
		}

		public object vI() {
			return columns;
		}

		public void vL(ArrayList items) {
			values = items as RowValues ?? new RowValues(items);
		}

		public object vF() {
			return values;
		}

		public int jC(string name) {
			List<string> items = lists.Get(name);
			return items == null ? 0 : items.Count;
		}

		public string Ov(string name, int index) {
			List<string> items = lists.Get(name);
			return items == null || index < 0 || index >= items.Count ? null : items[index];
		}

		/// <summary>The names of values (in layout order) that match the pattern; a trailing "*" matches any end.</summary>
		public string[] jT(string pattern) {
			List<string> names = new List<string>();
			string prefix = pattern.EndsWith("*") ? pattern.Substring(0, pattern.Length - 1) : null;
			foreach(string name in Names()) {
				if(prefix != null ? name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) : MP.Bg(name, pattern)) {
					names.Add(name);
				}
			}
			return names.ToArray();
		}

		/// <summary>The names of the record's values, in layout order.</summary>
		internal List<string> Names() {
			List<string> names = new List<string>(columns.Keys);
			names.Sort((a, b) => ((int)columns.f(a)).CompareTo((int)columns.f(b)));
			return names;
		}

		/// <summary>A copy of the record as it is now (its own layout and values).</summary>
		internal Record Snapshot() {
			Record copy = new ContextRecord();
			CopyTo(copy, true);
			return copy;
		}

		/// <summary>Copies the values and lists into target (a name target has keeps its value unless overwrite).</summary>
		internal void CopyTo(Record target, bool overwrite) {
			foreach(string name in Names()) {
				if(overwrite || target.vD(name) < 0) {
					target.OR(name, je(name));
				}
			}
			foreach(KeyValuePair<string, List<string>> list in lists) {
				if(overwrite || target.jC(list.Key) == 0) {
					target.lists.Put(list.Key, new List<string>(list.Value));
				}
			}
		}

		private int NextIndex() {
			int next = values.Count;
			foreach(object index in columns.Values) {
				next = Math.Max(next, (int)index + 1);
			}
			return next;
		}
	}

	/// <summary>The record a context makes (OperationContext.jC).</summary>
	internal class ContextRecord : Record {
	}

	/// <summary>An operation of the provider: DU runs it on a context; Dz names what it needs (nothing here).</summary>
	internal interface IProviderOperation {
		void DU(OperationContext context);

		string Dz();
	}

	/// <summary>Takes each row an operation reads, instead of the context's output (OperationContext.LH).</summary>
	internal interface IRowCallback {
		void Db(Record row);
	}

	/// <summary>Reads a whole parsed answer from the context's record (JsonRowReader.yE).</summary>
	internal interface IAnswerReader {
		void C(OperationContext context);
	}

	/// <summary>Takes the address of the next page of an answer (gq).</summary>
	internal interface INextPageSink {
		void gq(string next);
	}

	/// <summary>The page provider of a run (object "pageprovider"): keeps the next page's address an operation gives.</summary>
	internal sealed class PageProvider : INextPageSink {
		internal string Next;

		public void gq(string next) {
			Next = next;
		}
	}

	/// <summary>An entry of the connection's cache (AnswerCache); DF releases what it holds when it is replaced.</summary>
	internal interface ICacheEntry {
		void DF();
	}

	/// <summary>The connection's cache of parsed answers by key: Ib gets (null when absent), Lv stores.</summary>
	internal sealed class AnswerCache {
		private readonly KeyValueMap<string, ICacheEntry> entries = new KeyValueMap<string, ICacheEntry>();

		public ICacheEntry Ib(string key) {
			lock(entries) {
				return entries.Get(key);
			}
		}

		public void Lv(string key, ICacheEntry value) {
			lock(entries) {
				ICacheEntry previous = entries.Get(key);
				if(previous != null && previous != value) {
					previous.DF();
				}
				entries.Put(key, value);
			}
		}
	}

	/// <summary>
	/// The context an operation runs in: its input values (jK; ja reads one, then the context's own values; jH and
	/// Fb read a list), the record it fills (jS; FM sets a value) and hands on with jT (to the output rows, or to the
	/// callback of LH), the objects of the run (jn: "connection", "query", "pageprovider"), and the runs of other
	/// operations on given settings (FS, FX into the same output; LH with each row to a callback).
	/// </summary>
	internal abstract class OperationContext {
		protected readonly SurveyMonkeyConnection host;
		protected readonly Record input;
		protected readonly Record own;
		protected readonly KeyMap<string, object> objects;
		protected Record item;
		private ItemCollection<Record> rows = new ItemCollection<Record>();
		private OperationContext callbackOwner;
		private IRowCallback callback;

		protected OperationContext(SurveyMonkeyConnection host, Record input, Record item, Record own, KeyMap<string, object> objects) {
			this.host = host;
			this.input = input ?? new ContextRecord();
			this.item = item ?? new ContextRecord();
			this.own = own ?? new ContextRecord();
			this.objects = objects ?? new KeyMap<string, object>(StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>The rows handed on to this context's output.</summary>
		internal ItemCollection<Record> Rows {
			get { return rows; }
		}

		internal void Put(string name, object value) {
			objects.Put(name, value);
		}

		public Record jK() {
			return input;
		}

		public Record jS() {
			return item;
		}

		public Record jC() {
			return new ContextRecord();
		}

		public string ja(string name) {
			string value = input.je(name);
			return value ?? own.je(name);
		}

		public int jH(string name) {
			return input.jC(name);
		}

		public string Fb(string name, int index) {
			return input.Ov(name, index);
		}

		public object jn(string name) {
			return objects.Get(name);
		}

		public void FM(string name, string value) {
			item.OR(name, value);
		}

		/// <summary>Hands the record on (to the callback, or a copy to the output) and starts a new one in the same layout.</summary>
		public void jT() {
			Record row = item;
			item = new ContextRecord();
			item.vU((NameMap)row.vI());
			if(callback != null) {
				Record saved = callbackOwner.item;
				callbackOwner.item = row;
				try {
					callback.Db(row);
				} finally {
					callbackOwner.item = saved;
				}
			} else {
				rows.Add(row.Snapshot());
			}
		}

		/// <summary>Runs the operation on a copy of the settings; its rows go to this context's output.</summary>
		public void FS(IProviderOperation operation, Record settings) {
			Child(settings).Run(operation);
		}

		/// <summary>Runs the operation on a copy of the settings; its rows go to this context's output.</summary>
		public void FX(IProviderOperation operation, Record settings) {
			Child(settings).Run(operation);
		}

		/// <summary>
		/// Runs the operation on a copy of the settings; each row it hands on goes to the callback, with the row as
		/// this context's record meanwhile (so the callback's jT here puts it in the output).
		/// </summary>
		public void LH(IProviderOperation operation, Record settings, IRowCallback rowCallback) {
			OperationContext child = Child(settings);
			child.callback = rowCallback;
			child.callbackOwner = this;
			child.Run(operation);
		}

		private OperationContext Child(Record settings) {
			ContextRecord copy = new ContextRecord();
			settings.CopyTo(copy, true);
			ProviderContext child = new ProviderContext(host, copy, new ContextRecord(), (ContextRecord)own, objects);
			child.rows = rows;
			return child;
		}

		internal void Run(IProviderOperation operation) {
			operation.DU(this);
		}
	}

	/// <summary>The provider's context: jz gives the connection it runs on.</summary>
	internal sealed class ProviderContext : OperationContext {
		public ProviderContext(SurveyMonkeyConnection host, ContextRecord input, ContextRecord item, ContextRecord own, KeyMap<string, object> objects) : base(host, input, item, own, objects) {
		}

		public SurveyMonkeyConnection jz() {
			return host;
		}
	}
}
