using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace bao220o {
	/// <summary>
	/// A set of named values (an operation's inputs or one output row); a name may hold several values, counted from 0
	/// (rk, ew) and written "name#" to append. Names ignore case; a missing value reads as "".
	/// </summary>
	internal class NamedValues {
		private readonly KeyValueMap<string, List<string>> values = new KeyValueMap<string, List<string>>(StringComparer.OrdinalIgnoreCase);
		private readonly List<string> order = new List<string>();

		/// <summary>
		/// Sets a value; a name ending in '#' appends one more value under the name before it.
		/// </summary>
		public void eV(string name, string value) {
			if(name.EndsWith("#")) {
				string baseName = name.Substring(0, name.Length - 1);
				rk(baseName, value, dy(baseName));
				return;
			}
			dg(name);
			rk(name, value, 0);
		}

		public string dd(string name) { return ew(name, 0); }

		public string ew(string name, int index) {
			List<string> list = values.Get(name);
			return list != null && index >= 0 && index < list.Count ? list[index] ?? "" : "";
		}

		/// <summary>
		/// Sets the value at an index, filling the values before it with "".
		/// </summary>
		public void rk(string name, string value, int index) {
			List<string> list = values.Get(name);
			if(list == null) {
				list = new List<string>();
				values.Put(name, list);
				order.Add(name);
			}
			while(list.Count <= index) {
				list.Add("");
			}
			list[index] = value;
		}

		public void dg(string name) {
			if(values.Remove(name)) {
				order.RemoveAll(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
			}
		}

		public int dy(string name) {
			List<string> list = values.Get(name);
			return list == null ? 0 : list.Count;
		}

		public string[] du() { return order.ToArray(); }

		private ObjectMap columns;

		/// <summary>
		/// Marks the set as one row of a table (the insert's result information).
		/// </summary>
		public void dF(bool tabular) { }

		/// <summary>
		/// The table's column names, each with its position in the rows dT writes.
		/// </summary>
		public void ds(ObjectMap columnPositions) { columns = columnPositions; }

		public void dT(ObjectList row) {
			foreach(KeyValuePair<object, object> column in columns) {
				eV((string)column.Key, Convert.ToString(row.i((int)column.Value)));
			}
		}
	}

	/// <summary>
	/// A name-value set that is also read as a response's columns (c).
	/// </summary>
	internal class ResponseValues : NamedValues {
		public ResponseColumns c() { return new ResponseColumns(this); }
	}

	/// <summary>
	/// The columns of one response or output row: K reads a column, D its n-th value (from 1), M counts its values,
	/// OD lists the names; G hands the row to Ot of another reader, which copies its values in.
	/// </summary>
	internal class ResponseColumns {
		private readonly ResponseValues row;

		public ResponseColumns(ResponseValues row) { this.row = row; }

		public string K(string name) { return row.dd(name); }
		public string D(string name, int number) { return row.ew(name, number - 1); }
		public int M(string name) { return row.dy(name); }
		public ResponseValues G() { return row; }

		public ObjectList OD(string pattern) {
			ObjectList names = new ObjectList();
			foreach(string name in row.du()) {
				names.Add(name);
			}
			return names;
		}

		public void Ot(ResponseValues source) { TextHelpers.tF(source, row, true); }
	}

	/// <summary>
	/// The state of one operation run: its inputs (dd, Oz), the objects it is given (dB: connection, query, queryid), and
	/// the rows it writes (Ny sets a value of the current row, dx ends the row). kI, Hu and Ng run another operation (an
	/// IQbOperation or the name of one, OperationsByName) on given inputs: its rows go to a callback (py) or, for Ng, to this run's rows.
	/// </summary>
	internal class OperationContext {
		private readonly KeyValueMap<string, object> objects = new KeyValueMap<string, object>(StringComparer.OrdinalIgnoreCase);
		private readonly NamedValues inputs;
		private readonly List<ResponseValues> rows = new List<ResponseValues>();
		private ResponseValues current = new ResponseValues();
		private readonly IRowReceiver sink;

		public OperationContext(NamedValues inputs) : this(inputs, null) { }

		private OperationContext(NamedValues inputs, IRowReceiver sink) {
			this.inputs = inputs ?? new ResponseValues();
			this.sink = sink;
		}

		public void SetObject(string name, object value) { objects.Put(name, value); }
		public List<ResponseValues> Rows { get { return rows; } }

		public object dB(string name) { return objects.Get(name); }
		public NamedValues dd() { return inputs; }
		public NamedValues dg() { return new ResponseValues(); }
		public string Oz(string name) { return inputs.dd(name); }
		public void Ny(string name, string value) { current.eV(name, value); }
		public NamedValues dy() { return current; }

		public void dx() {
			if(sink != null) {
				sink.py(current);
			} else {
				rows.Add(current);
			}
			current = new ResponseValues();
		}

		public void kI(object operation, NamedValues operationInputs, IRowReceiver callback) {
			Run(operation, operationInputs, callback);
		}

		public void Hu(object operation, NamedValues operationInputs, IRowReceiver callback, NamedValues output) {
			Run(operation, operationInputs, callback);
		}

		public void Ng(object operation, NamedValues operationInputs) {
			Run(operation, operationInputs, new RowSink(this));
		}

		private void Run(object operation, NamedValues operationInputs, IRowReceiver callback) {
			IQbOperation op = operation as IQbOperation ?? OperationsByName.Find(operation as string);
			OperationContext child = new OperationContext(operationInputs, callback);
			foreach(KeyValuePair<string, object> entry in objects) {
				child.objects.Put(entry.Key, entry.Value);
			}
			op.rz(child);
		}

		private class RowSink : IRowReceiver {
			private readonly OperationContext owner;

			public RowSink(OperationContext owner) { this.owner = owner; }

			public void py(NamedValues row) { owner.rows.Add((ResponseValues)row); }
		}
	}

	/// <summary>
	/// An operation of the part: rz runs it on a run's state; pu names its schema (none).
	/// </summary>
	internal interface IQbOperation {
		void rz(OperationContext context);
		string pu();
	}

	/// <summary>
	/// Takes the rows another operation writes.
	/// </summary>
	internal interface IRowReceiver {
		void py(NamedValues row);
	}
}
