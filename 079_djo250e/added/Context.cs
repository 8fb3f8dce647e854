using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace djo250e {
	/// <summary>
	/// The context an operation runs in (its Vx types' sC): the operation's inputs, the objects the caller gives
	/// (the connection), and the rows it pushes: Cs sets an attribute of the current row, Qb pushes it.
	/// </summary>
	internal class QOP {
		private readonly QnF inputs;
		private readonly Dictionary<string, object> objects;
		private readonly Action<QnF> push;
		private QnF row = new QnF();

		public QOP(QnF inputs, Dictionary<string, object> objects, Action<QnF> push) {
			this.inputs = inputs;
			this.objects = objects;
			this.push = push;
		}

		/// <summary>The operation's inputs.</summary>
		internal QnF Inputs {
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

		/// <summary>Runs a pusher operation on inputs in this context (its rows are this context's rows).</summary>
		public void DX(Vx pusher, QnF inputs, jjA handler) {
			pusher.sC(new QOP(inputs, objects, push));
		}

		/// <summary>Pushes the row being built and starts the next one.</summary>
		public void Qb() {
			push(row);
			row = new QnF();
		}

		/// <summary>A new empty set of values (a request's inputs, a row's copy).</summary>
		public QnF Qr() {
			return new QnF();
		}

		/// <summary>The operation's inputs.</summary>
		public QnF QQ() {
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
		public QOP QU() {
			return this;
		}

		/// <summary>Whether the row's values are pushed as lists: each value is pushed as it is set here.</summary>
		public void pU(bool vectorItems) {
		}

		/// <summary>Removes an attribute of the row being built ("*": all of them).</summary>
		public void pf(string name) {
			if (name == "*") {
				row = new QnF();
			} else {
				row.pf(name);
			}
		}

		/// <summary>Sets the values of a row on the row being built.</summary>
		public void pQ(QnF values) {
			wI.HB(values, row, false);
		}

		/// <summary>The row being built (the output QU gives, read as a row).</summary>
		public static implicit operator QnF(QOP context) {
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
		public dynamic CG(object p0, object p1) { throw new NotSupportedException("QOP.CG is not here."); }
		public dynamic bZ(object p0) { throw new NotSupportedException("QOP.bZ is not here."); }
		public dynamic CQ(object p0, object p1) { throw new NotSupportedException("QOP.CQ is not here."); }
		public dynamic Dj(object p0, object p1, object p2) { throw new NotSupportedException("QOP.Dj is not here."); }
		public dynamic Co(object p0, object p1) { throw new NotSupportedException("QOP.Co is not here."); }
		public dynamic CU(object p0, object p1) { throw new NotSupportedException("QOP.CU is not here."); }
		public dynamic pE(object p0) { throw new NotSupportedException("QOP.pE is not here."); }
		public dynamic IA(object p0, object p1, object p2) { throw new NotSupportedException("QOP.IA is not here."); }
	}

	/// <summary>Named values (each name may hold several, by index), as the operations' inputs and rows hold them.</summary>
	internal partial class QnF {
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

		public dynamic pU(object p0) { throw new NotSupportedException("QnF.pU is not here."); }
		public dynamic pr(object p0) { throw new NotSupportedException("QnF.pr is not here."); }
		public dynamic pK(object p0) { throw new NotSupportedException("QnF.pK is not here."); }
		public dynamic pb(object p0) { throw new NotSupportedException("QnF.pb is not here."); }
		public dynamic QX(params object[] args) { throw new NotSupportedException("QnF.QX is not here."); }
	}

	/// <summary>The base of the provider's operations: the context they run in, its inputs and its connection.</summary>
	internal class Gyr {
		protected internal QOP n;
		protected internal QnF dve;
		protected internal ID dvf;

		/// <summary>Takes the context: its inputs and the connection it gives.</summary>
		public void x(QOP context) {
			n = context;
			dve = context.Inputs;
			dvf = (ID)context.pD("connection");
		}

		public dynamic a { get; set; }
		public static dynamic x(object p0, object p1) { throw new NotSupportedException("Gyr.x is not here."); }
		public static dynamic t(object p0, object p1) { throw new NotSupportedException("Gyr.t is not here."); }
		/// <summary>
		/// Resolves the inputs' URI into the resources it names (d; also the inputs' "uri" values, by index) and
		/// tells whether errors are pushed in the result set ("pusherrorsinresultset").
		/// </summary>
		public bool i(QOP context, QnF inputs) {
			d = new jjh<string>(yMI.k(inputs.po("uri"), context, inputs, true) ?? new string[0]);
			for (int index = 0; index < d.Count; index++) {
				inputs.ID("uri", d[index], index);
			}
			return wI.aW(inputs.po("pusherrorsinresultset"), false);
		}

		/// <summary>The resources the inputs' URI names (set by i).</summary>
		public jjh<string> d { get; set; }
		public dynamic g { get; set; }
		public dynamic v { get; set; }
		public dynamic w(object p0, object p1) { throw new NotSupportedException("Gyr.w is not here."); }
		public dynamic dvh { get; set; }
		public static dynamic B(object p0, object p1, object p2, object p3, object p4, object p5) { throw new NotSupportedException("Gyr.B is not here."); }
		public dynamic k(object p0, object p1, object p2, object p3, object p4) { throw new NotSupportedException("Gyr.k is not here."); }
		public dynamic e(object p0) { throw new NotSupportedException("Gyr.e is not here."); }
		public dynamic dvi { get { throw new NotSupportedException("Gyr.dvi is not here."); } }
		public dynamic M(params object[] args) { throw new NotSupportedException("Gyr.M is not here."); }
		public dynamic R(object p0, object p1, object p2, object p3) { throw new NotSupportedException("Gyr.R is not here."); }
		public dynamic t(object p0, object p1, object p2, object p3) { throw new NotSupportedException("Gyr.t is not here."); }
	}

	internal partial class rQ {
		/// <summary>Whether the operation runs in this context: it does.</summary>
		public static bool jr(QOP context) {
			return true;
		}
		public static dynamic ju(object p0) { throw new NotSupportedException("rQ.ju is not here."); }
		public static dynamic jE(object p0) { throw new NotSupportedException("rQ.jE is not here."); }
	}

	internal partial class yMI {
		/// <summary>The resources a URI names: the URI itself (null when none is given).</summary>
		public static string[] k(string uri, QOP context, QnF inputs, bool resolve) {
			return string.IsNullOrEmpty(uri) ? null : new[] { uri };
		}
	}
}
