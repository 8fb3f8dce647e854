using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace ActiveDirectoryProvider.Settings {
	/// <summary>
	/// An operation of the provider (the LDAP table query, a stored procedure, a directory command, a file
	/// operation): it reads its inputs from the context and pushes its rows to it.
	/// </summary>
	internal interface ICommand {

		void Execute(ICommandContext context);
	}

	/// <summary>
	/// What an operation runs with: the objects of the statement (Ea/rZ: "connection", "query", ...), its inputs
	/// (xf; rK one value, rB how many, QK the i-th), the output row it fills (xu, Qn) and pushes (xE), a log line
	/// (QD), local paths (rD), and the operations it runs in turn (QZ collecting their rows; oB and tw handing each
	/// row to the calling operation).
	/// </summary>
	internal interface ICommandContext {
		void QD(string title, string message);

		object Ea(string name);
		object rZ(string name);
		PropertyBag xf();
		string rK(string name);
		int rB(string name);
		string QK(string name, int index);
		string rD(string path);
		PropertyBag xr();
		PropertyBag xu();
		void Qn(string name, string value);
		void xE();
		void QD(string message);
		PropertyBag[] QZ(ICommand command, PropertyBag input);
		void oB(ICommand command, PropertyBag input, ChangeTracker sink);
		void tw(ICommand command, PropertyBag input, ChangeTracker sink, PropertyBag output);
	}

	/// <summary>
	/// The operation that takes the rows of the operations it runs (RowSinks hands each row to its method).
	/// </summary>
	internal interface ChangeTracker {
	}

	/// <summary>
	/// A row of named values; a name may hold several values. A name written with a trailing "#" adds a value to
	/// the name without it ("attr#" appends to "attr"); names are compared without case.
	/// </summary>
	internal class PropertyBag {
		private bool complete;
		private object rowValues;
		private object columnIndex;

		/// <summary>Marks the row as whole (a streamed row is pushed once it is; Eu is the same mark).</summary>
		internal void SetComplete(bool value) {
			complete = value;
		}

		internal void Eu(bool value) {
			complete = value;
		}

		/// <summary>The values a streamed row was read from, and the index of its columns (Er, EJ: the same).</summary>
		internal void SetValues(object values) {
			rowValues = values;
		}

		internal void Er(object values) {
			rowValues = values;
		}

		internal object GetValues() {
			return rowValues;
		}

		internal void SetColumnIndex(object index) {
			columnIndex = index;
		}

		internal void EJ(object index) {
			columnIndex = index;
		}

		private readonly List<string> names = new List<string>();
		private readonly Dictionary<string, List<string>> values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

		private static string Key(string name, out bool append) {
			append = name.EndsWith("#");
			return append ? name.Substring(0, name.Length - 1) : name;
		}

		private List<string> Values(string name, bool create) {
			List<string> list;
			if (!values.TryGetValue(name, out list) && create) {
				list = new List<string>();
				values[name] = list;
				names.Add(name);
			}
			return list;
		}

		/// <summary>Sets a value (with "name#": adds one; with "name#n": sets the n-th, from 1).</summary>
		public void ww(string name, string value) {
			int index;
			string indexed = Indexed(name, out index);
			if (indexed != null) {
				oy(indexed, value, index - 1);
				return;
			}
			bool append;
			string key = Key(name, out append);
			List<string> list = Values(key, true);
			if (!append) {
				list.Clear();
			}
			list.Add(value);
		}

		/// <summary>The first value of a name, or null; "name#n" reads the n-th value (from 1) of the name.</summary>
		public string Ew(string name) {
			int index;
			string key = Indexed(name, out index);
			if (key != null) {
				return wQ(key, index - 1);
			}
			bool append;
			List<string> list = Values(Key(name, out append), false);
			return list == null || list.Count == 0 ? null : list[0];
		}

		/// <summary>The name of an indexed name ("attrType#2": attrType, 2) not stored as it is; else null.</summary>
		private string Indexed(string name, out int index) {
			index = 0;
			int hash = name.LastIndexOf('#');
			if (hash <= 0 || hash == name.Length - 1 || values.ContainsKey(name) || !int.TryParse(name.Substring(hash + 1), out index) || index < 1) {
				return null;
			}
			return name.Substring(0, hash);
		}

		public string GetValue(string name) {
			return Ew(name);
		}

		/// <summary>How many values a name holds.</summary>
		public int EL(string name) {
			bool append;
			List<string> list = Values(Key(name, out append), false);
			return list == null ? 0 : list.Count;
		}

		/// <summary>The index-th value of a name, or null.</summary>
		public string wQ(string name, int index) {
			bool append;
			List<string> list = Values(Key(name, out append), false);
			return list == null || index >= list.Count ? null : list[index];
		}

		/// <summary>Sets the index-th value of a name.</summary>
		public void oy(string name, string value, int index) {
			bool append;
			List<string> list = Values(Key(name, out append), true);
			while (list.Count <= index) {
				list.Add(null);
			}
			list[index] = value;
		}

		/// <summary>Removes a name ("*": every name).</summary>
		public void Ev(string name) {
			if (name == "*") {
				Clear();
				return;
			}
			bool append;
			string key = Key(name, out append);
			if (values.Remove(key)) {
				names.RemoveAll(n => string.Equals(n, key, StringComparison.OrdinalIgnoreCase));
			}
		}

		/// <summary>The names that match a pattern ("*": every name).</summary>
		public string[] EG(string pattern) {
			if (pattern == "*") {
				return names.ToArray();
			}
			return names.FindAll(n => StringUtilities.NZ(pattern, n)).ToArray();
		}

		public IEnumerable<string> xB() {
			return names.ToArray();
		}

		/// <summary>Adds every value of another row.</summary>
		public void Ef(PropertyBag other) {
			if (other == null) {
				return;
			}
			foreach (string name in other.names) {
				List<string> list = Values(name, true);
				list.Clear();
				list.AddRange(other.values[name]);
			}
		}

		public void Clear() {
			names.Clear();
			values.Clear();
		}
	}

	/// <summary>Hands a row to the method of the operation that takes it.</summary>
	internal static class RowSinks {
		internal static void Deliver(ChangeTracker sink, PropertyBag row) {
			if (sink is LdapQuery) {
				((LdapQuery)sink).OnResult(row);
			} else if (sink is LdapStoredProcedure) {
				((LdapStoredProcedure)sink).OnResult(row);
			} else if (sink is ListDirectoryOperation) {
				((ListDirectoryOperation)sink).HandleNotification(row);
			} else if (sink is TrackedItemList) {
				((TrackedItemList)sink).Enqueue(row);
			} else {
				throw new InvalidOperationException("No row method for " + sink.GetType().Name + ".");
			}
		}
	}

	/// <summary>
	/// The context an operation runs in: the statement's objects, the inputs, and where the pushed rows go (the
	/// rows of the table's result, or the operation that ran this one).
	/// </summary>
	internal class CommandContext : ICommandContext {
		private readonly KeyValueMap<string, object> objects;
		private readonly PropertyBag input;
		private readonly Action<PropertyBag> push;
		private PropertyBag output = new PropertyBag();

		public CommandContext(KeyValueMap<string, object> objects, PropertyBag input, Action<PropertyBag> push) {
			this.objects = objects;
			this.input = input;
			this.push = push;
		}

		public object Ea(string name) {
			return objects.Contains(name) ? objects.Get(name) : null;
		}

		public object rZ(string name) {
			return Ea(name);
		}

		public PropertyBag xf() {
			return input;
		}

		/// <summary>An input's value (null when the input is not given).</summary>
		public string rK(string name) {
			return input.Ew(name);
		}

		public int rB(string name) {
			return input.EL(name);
		}

		public string QK(string name, int index) {
			return input.wQ(name, index);
		}

		public string rD(string path) {
			return path;
		}

		public PropertyBag xr() {
			return new PropertyBag();
		}

		public PropertyBag xu() {
			return output;
		}

		public void Qn(string name, string value) {
			output.ww(name, value);
		}

		public void xE() {
			PropertyBag row = output;
			output = new PropertyBag();
			push(row);
		}

		public void QD(string message) {
			CapabilityConnection connection = Ea("connection") as CapabilityConnection;
			if (connection != null) {
				connection.Log(message);
			}
		}

		public void QD(string title, string message) {
			QD(title + ": " + message);
		}

		public PropertyBag[] QZ(ICommand command, PropertyBag input) {
			List<PropertyBag> rows = new List<PropertyBag>();
			command.Execute(new CommandContext(objects, input, rows.Add));
			return rows.ToArray();
		}

		public void oB(ICommand command, PropertyBag input, ChangeTracker sink) {
			command.Execute(new CommandContext(objects, input, row => RowSinks.Deliver(sink, row)));
		}

		public void tw(ICommand command, PropertyBag input, ChangeTracker sink, PropertyBag output) {
			CommandContext inner = new CommandContext(objects, input, row => RowSinks.Deliver(sink, row));
			inner.output = output;
			command.Execute(inner);
		}
	}
}
