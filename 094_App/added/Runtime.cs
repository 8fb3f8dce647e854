using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using EvdeFen.Sql;

namespace App.Data {
	/// <summary>
	/// An item of the provider's operations: named text values (a name may hold several). It is an operation's
	/// input, a request's settings, a record a response gave and a row an operation writes. Its names map to places
	/// (uG) in its values (uE); the records of one response share that map, so an alias set on it holds for all.
	/// </summary>
	internal class ConnectionInfo {
		private UserInputCollection index;
		private RecordValues values;
		private bool clearOnPush = true;

		public ConnectionInfo() : this(new UserInputCollection(), new RecordValues()) {
		}

		public ConnectionInfo(UserInputCollection index, RecordValues values) {
			this.index = index;
			this.values = values;
		}

		private int Place(string name, bool add) {
			object at = index[name];
			if (at == null) {
				if (!add) {
					return -1;
				}
				at = index.Count;
				index[name] = at;
			}
			int place = (int)at;
			while (values.Count <= place) {
				values.Add(null);
			}
			return place;
		}

		/// <summary>Sets the value of a name (its only value).</summary>
		public void Bl(string name, string value) {
			values[Place(name, true)] = value;
		}

		/// <summary>Adds a value to a name.</summary>
		public void BG(string name, string value) {
			int place = Place(name, true);
			object current = values[place];
			if (current == null) {
				values[place] = value;
			} else if (current is List<string>) {
				((List<string>)current).Add(value);
			} else {
				values[place] = new List<string> { (string)current, value };
			}
		}

		/// <summary>The (first) value of a name; null when it has none.</summary>
		public string uO(string name) {
			return Bn(name, 0);
		}

		/// <summary>How many values a name has.</summary>
		public int uV(string name) {
			int place = Place(name, false);
			if (place < 0) {
				return 0;
			}
			object value = values.i(place);
			return value is List<string> ? ((List<string>)value).Count : 1;
		}

		/// <summary>The value of a name at a place among its values.</summary>
		public string Bn(string name, int at) {
			int place = Place(name, false);
			if (place < 0) {
				return null;
			}
			object value = values.i(place);
			List<string> list = value as List<string>;
			if (list != null) {
				return at < list.Count ? list[at] : null;
			}
			return at == 0 ? (string)value : null;
		}

		/// <summary>The names that match a pattern (* stands for any text), in their order.</summary>
		public string[] uB(string pattern) {
			Regex match = new Regex("^" + Regex.Escape(pattern).Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase);
			List<string> names = new List<string>();
			foreach (string name in Names()) {
				if (match.IsMatch(name)) {
					names.Add(name);
				}
			}
			return names.ToArray();
		}

		/// <summary>The names, in their order.</summary>
		public string[] Names() {
			SortedList<int, string> names = new SortedList<int, string>();
			foreach (DictionaryEntry entry in index) {
				int place = (int)entry.Value;
				if (!names.ContainsKey(place)) {
					names.Add(place, (string)entry.Key);
				}
			}
			return new List<string>(names.Values).ToArray();
		}

		/// <summary>The map of names to places.</summary>
		public object uG() {
			return index;
		}

		/// <summary>The values, by place.</summary>
		public object uE() {
			return values;
		}

		public void uG(object names) {
			index = (UserInputCollection)names;
		}

		public void uE(object items) {
			values = (RecordValues)items;
		}

		/// <summary>Removes the names that match a pattern ("*": all).</summary>
		public void uF(string pattern) {
			if (pattern == "*") {
				index = new UserInputCollection();
				values = new RecordValues();
				return;
			}
			foreach (string name in uB(pattern)) {
				values[(int)index[name]] = null;
			}
		}

		/// <summary>Whether a row starts empty after it is written (true) or keeps its values.</summary>
		public void ul(bool value) {
			clearOnPush = value;
		}

		internal bool ClearsOnPush {
			get { return clearOnPush; }
		}

		/// <summary>A copy that shares the name map.</summary>
		public ConnectionInfo Copy() {
			RecordValues copy = new RecordValues();
			copy.AddRange(values);
			return new ConnectionInfo(index, copy);
		}
	}

	/// <summary>What runs in a context: an operation, a request.</summary>
	internal interface IRecordSink {
		void AK(IListingContext context);
	}

	/// <summary>Takes each record a request gives.</summary>
	internal interface IReadCallback {
		void HandleRecord(ConnectionInfo record);
	}

	/// <summary>
	/// The context an operation or a request runs in: its objects (EZ: "connection", "query", "logger" ...), its
	/// input (uW, EC), its current row (uq, Vu) that us writes; Vp, VK and HC run an operation or request on an input
	/// of their own.
	/// </summary>
	internal interface IListingContext {
		object EZ(string name);

		void VC(string name, object value);

		string EC(string name);

		int EK(string name);

		string VE(string name, int at);

		ConnectionInfo uW();

		ConnectionInfo uA();

		ConnectionInfo uq();

		void Vu(string name, string value);

		void us();

		void Vp(IRecordSink sink, ConnectionInfo input);

		void VK(IRecordSink sink, ConnectionInfo input);

		void HC(IRecordSink sink, ConnectionInfo input, IReadCallback callback);
	}

	/// <summary>
	/// A context: the rows written in it go to its writer (the statement's rows at the bottom of the data access, the
	/// caller's row for an operation run in it, the callback for a request run with one).
	/// </summary>
	internal class ListingContext : IListingContext {
		private readonly Dictionary<string, object> objects;
		private readonly ConnectionInfo input;
		private readonly Action<ConnectionInfo> writer;
		private ConnectionInfo row = new ConnectionInfo();

		public ListingContext(Dictionary<string, object> objects, ConnectionInfo input, Action<ConnectionInfo> writer) {
			this.objects = objects;
			this.input = input;
			this.writer = writer;
		}

		public object EZ(string name) {
			object value;
			return objects.TryGetValue(name, out value) ? value : null;
		}

		public void VC(string name, object value) {
			objects[name] = value;
		}

		public string EC(string name) {
			return input.uO(name);
		}

		public int EK(string name) {
			return input.uV(name);
		}

		public string VE(string name, int at) {
			return input.Bn(name, at);
		}

		public ConnectionInfo uW() {
			return input;
		}

		public ConnectionInfo uA() {
			return new ConnectionInfo();
		}

		public ConnectionInfo uq() {
			return row;
		}

		public void Vu(string name, string value) {
			row.Bl(name, value);
		}

		public void us() {
			writer(row.Copy());
			if (row.ClearsOnPush) {
				row = new ConnectionInfo();
			}
		}

		/// <summary>Sets the current row (the record a callback is handed).</summary>
		internal void SetRow(ConnectionInfo current) {
			row = current;
		}

		public void Vp(IRecordSink sink, ConnectionInfo request) {
			sink.AK(new ListingContext(objects, request, delegate (ConnectionInfo written) {
				row = written;
				us();
			}));
		}

		public void VK(IRecordSink sink, ConnectionInfo request) {
			Vp(sink, request);
		}

		public void HC(IRecordSink sink, ConnectionInfo request, IReadCallback callback) {
			sink.AK(new ListingContext(objects, request, delegate (ConnectionInfo record) {
				row = record;
				callback.HandleRecord(record);
				row = new ConnectionInfo();
			}));
		}
	}

	/// <summary>A store of named objects a connection keeps between statements (tokens, cookies, page tokens).</summary>
	internal class Uhy {
		private readonly Dictionary<string, object> items = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		public object OB(string key) {
			object value;
			lock (items) {
				return items.TryGetValue(key, out value) ? value : null;
			}
		}

		public void AA(string key, object value) {
			lock (items) {
				items[key] = value;
			}
		}
	}

	/// <summary>Reads and writes a store's objects.</summary>
	internal static class iAs {
		public static object c(Uhy store, string key) {
			return store.OB(key);
		}

		public static void t(Uhy store, string key, object value) {
			store.AA(key, value);
		}
	}
}
