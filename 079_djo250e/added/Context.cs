using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace djo250e {
	/// <summary>
	/// The context an operation runs in (its IOperation types' sC): the operation's inputs, the objects the caller gives
	/// (the connection), and the rows it pushes: Cs sets an attribute of the current row, Qb pushes it.
	/// </summary>
	internal class OperationContext {
		private readonly NamedValues inputs;
		private readonly Dictionary<string, object> objects;
		private readonly Action<NamedValues> push;
		private NamedValues row = new NamedValues();

		public OperationContext(NamedValues inputs, Dictionary<string, object> objects, Action<NamedValues> push) {
			this.inputs = inputs;
			this.objects = objects;
			this.push = push;
		}

		/// <summary>The operation's inputs.</summary>
		internal NamedValues Inputs {
			get { return inputs; }
		}

		/// <summary>An object the caller gives ("connection"), or null.</summary>
		public object pD(string name) {
			object value;
			return objects.TryGetValue(name, out value) ? value : null;
		}

		/// <summary>An input's value, or null.</summary>
		public string bj(string name) {
			return inputs.po(name);
		}

		/// <summary>Sets an attribute of the row being built.</summary>
		public void Cs(string name, string value) {
			row.sY(name, value);
		}

		/// <summary>
		/// Runs a pusher operation on inputs in this context: each row it makes becomes this context's row, which the
		/// handler takes (and pushes when it keeps it; one it does not keep is dropped); without a handler its rows
		/// are this context's rows.
		/// </summary>
		public void DX(IOperation pusher, NamedValues inputs, IRowHandler handler) {
			if (handler == null) {
				pusher.sC(new OperationContext(inputs, objects, push));
				return;
			}
			pusher.sC(new OperationContext(inputs, objects, made => {
				pQ(made);
				handler.oW(made);
				pf("*");
			}));
		}

		/// <summary>Pushes the row being built and starts the next one.</summary>
		public void Qb() {
			push(row);
			row = new NamedValues();
		}

		/// <summary>A new empty set of values (a request's inputs, a row's copy).</summary>
		public NamedValues Qr() {
			return new NamedValues();
		}

		/// <summary>The operation's inputs.</summary>
		public NamedValues QQ() {
			return inputs;
		}

		/// <summary>An input's value at an index, or null.</summary>
		public string CC(string name, int index) {
			return inputs.sT(name, index);
		}

		/// <summary>How many values an input holds.</summary>
		public int bV(string name) {
			return inputs.pG(name);
		}

		/// <summary>The output: this context, whose row pQ, pf and sY fill.</summary>
		public OperationContext QU() {
			return this;
		}

		/// <summary>Whether the row's values are pushed as lists: each value is pushed as it is set here.</summary>
		public void pU(bool vectorItems) {
		}

		/// <summary>Removes an attribute of the row being built ("*": all of them).</summary>
		public void pf(string name) {
			if (name == "*") {
				row = new NamedValues();
			} else {
				row.pf(name);
			}
		}

		/// <summary>Sets the values of a row on the row being built.</summary>
		public void pQ(NamedValues values) {
			TextUtil.HB(values, row, false);
		}

		/// <summary>The row being built (the output QU gives, read as a row).</summary>
		public static implicit operator NamedValues(OperationContext context) {
			return context.row;
		}

		/// <summary>A value of the row being built, or null.</summary>
		public string po(string name) {
			return row.po(name);
		}

		/// <summary>The names of the row being built, each with its ordinal.</summary>
		public QzL QZ() {
			return row.QZ();
		}

		/// <summary>The values of the row being built (Clear clears them).</summary>
		public QzL UA() {
			return row.QZ();
		}

		/// <summary>Sets an attribute of the row being built (as Cs).</summary>
		public void sY(string name, string value) {
			Cs(name, value);
		}
		public dynamic CG(object p0, object p1) { throw new NotSupportedException("OperationContext.CG is not here."); }
		public dynamic bZ(object p0) { throw new NotSupportedException("OperationContext.bZ is not here."); }
		public dynamic CQ(object p0, object p1) { throw new NotSupportedException("OperationContext.CQ is not here."); }
		public dynamic Dj(object p0, object p1, object p2) { throw new NotSupportedException("OperationContext.Dj is not here."); }
		public dynamic Co(object p0, object p1) { throw new NotSupportedException("OperationContext.Co is not here."); }
		public dynamic CU(object p0, object p1) { throw new NotSupportedException("OperationContext.CU is not here."); }
		public dynamic pE(object p0) { throw new NotSupportedException("OperationContext.pE is not here."); }

		/// <summary>Runs an operation on inputs in this context's objects and gives the rows it pushes.</summary>
		public NamedValues[] IA(IOperation operation, NamedValues inputs, IRowHandler handler) {
			List<NamedValues> rows = new List<NamedValues>();
			operation.sC(new OperationContext(inputs, objects, rows.Add));
			return rows.ToArray();
		}
	}

	/// <summary>Named values (each name may hold several, by index), as the operations' inputs and rows hold them.</summary>
	internal partial class NamedValues {
		private readonly Dictionary<string, List<string>> values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
		private readonly List<string> names = new List<string>();

		/// <summary>The names that hold values, in the order they were first set.</summary>
		internal IList<string> Names {
			get { return names; }
		}

		/// <summary>How many values the name at an ordinal holds.</summary>
		public int pG(int ordinal) {
			return ordinal >= 0 && ordinal < names.Count ? pG(names[ordinal]) : 0;
		}

		/// <summary>The value at an index of the name at an ordinal, or null.</summary>
		public string sT(int ordinal, int index) {
			return ordinal >= 0 && ordinal < names.Count ? sT(names[ordinal], index) : null;
		}

		/// <summary>Sets the value of the name at an ordinal.</summary>
		public void sY(int ordinal, string value) {
			sY(names[ordinal], value);
		}

		/// <summary>A name's first value, or null.</summary>
		public string po(string name) {
			return sT(name, 0);
		}

		/// <summary>A name's value at an index, or null.</summary>
		public string sT(string name, int index) {
			List<string> list;
			return values.TryGetValue(name, out list) && index >= 0 && index < list.Count ? list[index] : null;
		}

		/// <summary>How many values a name holds.</summary>
		public int pG(string name) {
			List<string> list;
			return values.TryGetValue(name, out list) ? list.Count : 0;
		}

		/// <summary>Sets a name's value (its only one).</summary>
		public void sY(string name, string value) {
			if (!values.ContainsKey(name)) {
				names.Add(name);
			}
			values[name] = new List<string> { value };
		}

		/// <summary>Sets a name's value when it has none yet.</summary>
		public void sn(string name, string value) {
			if (pG(name) == 0) {
				sY(name, value);
			}
		}

		/// <summary>Sets a name's value at an index (the list grows to it).</summary>
		public void ID(string name, string value, int index) {
			List<string> list;
			if (!values.TryGetValue(name, out list)) {
				values[name] = list = new List<string>();
				names.Add(name);
			}
			while (list.Count <= index) {
				list.Add(null);
			}
			list[index] = value;
		}

		/// <summary>Removes a name and its values.</summary>
		public void pf(string name) {
			if (values.Remove(name)) {
				names.RemoveAll(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
			}
		}

		private ValueList pending;

		/// <summary>Whether the values are set as lists: each is set as it comes here.</summary>
		public void pU(bool vectorItems) {
		}

		/// <summary>Takes values that pK then names.</summary>
		public void pr(ValueList values) {
			pending = values;
		}

		/// <summary>Names the values pr took: each name gets the value at its index.</summary>
		public void pK(QzL names) {
			foreach (string name in names.Keys()) {
				int index = (int)names.x(name);
				if (pending != null && index < pending.y()) {
					sY(name, (string)pending.S(index));
				}
			}
		}
		public dynamic pb(object p0) { throw new NotSupportedException("NamedValues.pb is not here."); }
		public dynamic QX(params object[] args) { throw new NotSupportedException("NamedValues.QX is not here."); }
	}

	/// <summary>The base of the provider's operations: the context they run in, its inputs and its connection.</summary>
	internal class OperationBase {
		protected internal OperationContext n;
		protected internal NamedValues dve;
		protected internal ID dvf;

		/// <summary>Takes the context: its inputs, the connection and the query (its parsed SQL, or none) it gives.</summary>
		public void x(OperationContext context) {
			n = context;
			dve = context.Inputs;
			dvf = (ID)context.pD("connection");
			g = context.pD("query");
		}

		public dynamic a { get; set; }
		/// <summary>The name of the table of a whole document.</summary>
		public static string x(NamedValues inputs, string uri) {
			return "JSONData";
		}

		/// <summary>The table paths found, as the data model keeps them: as they were found.</summary>
		public static void t(jjh<string> paths, string dataModel) {
		}
		/// <summary>
		/// Resolves the inputs' URI into the resources it names (d; also the inputs' "uri" values, by index) and
		/// tells whether errors are pushed in the result set ("pusherrorsinresultset").
		/// </summary>
		public bool i(OperationContext context, NamedValues inputs) {
			d = new jjh<string>(yMI.k(inputs.po("uri"), context, inputs, true) ?? new string[0]);
			for (int index = 0; index < d.Count; index++) {
				inputs.ID("uri", d[index], index);
			}
			return TextUtil.aW(inputs.po("pusherrorsinresultset"), false);
		}

		/// <summary>The resources the inputs' URI names (set by i).</summary>
		public jjh<string> d { get; set; }
		public dynamic g { get; set; }
		public dynamic v { get; set; }
		public dynamic w(object p0, object p1) { throw new NotSupportedException("OperationBase.w is not here."); }
		public dynamic dvh { get; set; }
		/// <summary>
		/// Sets the inputs' repeat elements to a table's JSONPath (";" between paths), each with the path of a
		/// child table below it (childPath, "." between names) when a parent is named, and gives the first.
		/// </summary>
		public static string B(NamedValues inputs, string jsonPath, string rootPath, string parentName, string childPath, string dataModel) {
			string first = null;
			int index = 0;
			foreach (string part in TextUtil.Ea(jsonPath, true, ";")) {
				string path = DocumentReaderBase.x(part);
				if (!TextUtil.jY(parentName) && !TextUtil.jY(childPath)) {
					path += "/" + childPath.Replace('.', '/');
				}
				inputs.ID("repeatelement", path, index++);
				first = first ?? path;
			}
			return first;
		}
		/// <summary>Runs a query's read of the document (GGV, on the resources i found) with the handler taking its rows.</summary>
		public void k(OperationContext context, QMz<string> nestedColumns, GyE columns, NamedValues inputs, IRowHandler handler) {
			GGV operation = new GGV();
			operation.u(d);
			context.DX(operation, inputs, handler);
		}
		public dynamic e(object p0) { throw new NotSupportedException("OperationBase.e is not here."); }
		public dynamic dvi { get { throw new NotSupportedException("OperationBase.dvi is not here."); } }
		public dynamic M(params object[] args) { throw new NotSupportedException("OperationBase.M is not here."); }
		public dynamic R(object p0, object p1, object p2, object p3) { throw new NotSupportedException("OperationBase.R is not here."); }
		/// <summary>Runs a query's read of the document in the earlier way (GGw) with the handler taking its rows.</summary>
		public void t(OperationContext context, GyE columns, NamedValues inputs, IRowHandler handler) {
			context.DX(new GGw(), inputs, handler);
		}
	}

	internal partial class rQ {
		/// <summary>Whether the operation runs in this context: it does.</summary>
		public static bool jr(OperationContext context) {
			return true;
		}
		public static dynamic ju(object p0) { throw new NotSupportedException("rQ.ju is not here."); }
		/// <summary>The columns the connection lists for a table.</summary>
		public static ColumnInfo[] M(IDataConnection connection, string catalog, string schema, string table) {
			return connection.GetColumns(catalog, schema, table);
		}

		/// <summary>The logger of the context's connection.</summary>
		public static ILogger jE(OperationContext context) {
			return ((IDataConnection)context.pD("connection")).GetLogger();
		}

		/// <summary>
		/// The table the connection lists (SYSTABLES, on the context's inputs) by a name, its "other:" attributes as
		/// its extra information; an error when it lists none by that name.
		/// </summary>
		public static TableInfo L(OperationContext context, string name, bool refresh) {
			NamedValues inputs = new NamedValues();
			TextUtil.HB(context.QQ(), inputs, false);
			foreach (NamedValues row in context.IA(new SystemTablesOperation(), inputs, null)) {
				if (string.Equals(row.po("tablename"), name, StringComparison.OrdinalIgnoreCase)) {
					List<string> extra = new List<string>();
					foreach (string attribute in row.Names) {
						extra.Add(attribute.StartsWith("other:") ? attribute.Substring(6) : attribute);
						extra.Add(row.po(attribute));
					}
					return new TableInfo(row.po("BaseCatalogName"), row.po("BaseSchemaName"), row.po("tablename"), row.po("TableType"), null, null, false, extra);
				}
			}
			throw yw.N(new ErrorRecord(ErrorSource.METADATA, "The table " + name + " was not found."));
		}
	}

	internal partial class yMI {
		/// <summary>The resources a URI names: the URI itself (null when none is given).</summary>
		public static string[] k(string uri, OperationContext context, NamedValues inputs, bool resolve) {
			return string.IsNullOrEmpty(uri) ? null : new[] { uri };
		}
	}
}
