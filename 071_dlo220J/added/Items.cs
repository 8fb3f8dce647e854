using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace dlo220J {
	/// <summary>
	/// An item of named values (an operation's input, a row it writes): names compare ignoring case, a name may have
	/// several values (UR, Oy by index), hv reads the first, Uc sets one, hj counts them.
	/// </summary>
	internal class PXG {
		private readonly List<string> names = new List<string>();
		private readonly Dictionary<string, List<string>> values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
		private bool marked;

		public string hv(string name) {
			return UR(name, 0);
		}

		public void Uc(string name, string value) {
			Remove(name);
			Add(name, value);
		}

		public int hj(string name) {
			List<string> list;
			return name != null && values.TryGetValue(name, out list) ? list.Count : 0;
		}

		public string UR(string name, int index) {
			List<string> list;
			return name != null && values.TryGetValue(name, out list) && index < list.Count ? list[index] : null;
		}

		/// <summary>Sets the value at an index, with empty values before it where the name has fewer.</summary>
		public void Oy(string name, string value, int index) {
			List<string> list = ListOf(name);
			while(list.Count <= index) {
				list.Add(null);
			}
			list[index] = value;
		}

		/// <summary>Adds a value after the ones the name has.</summary>
		public void Add(string name, string value) {
			ListOf(name).Add(value);
		}

		public void Remove(string name) {
			if(values.Remove(name)) {
				names.RemoveAll(item => string.Equals(item, name, StringComparison.OrdinalIgnoreCase));
			}
		}

		/// <summary>The names in the order they came.</summary>
		public string[] Names() {
			return names.ToArray();
		}

		/// <summary>The names that match a pattern ("*" any text, as in "other:*").</summary>
		public string[] hF(string pattern) {
			List<string> matching = new List<string>();
			foreach(string name in names) {
				if(Matches(name, pattern)) {
					matching.Add(name);
				}
			}
			return matching.ToArray();
		}

		/// <summary>Drops the values whose names match the pattern (all of them for null).</summary>
		public void hU(string pattern) {
			foreach(string name in names.ToArray()) {
				if(pattern == null || Matches(name, pattern)) {
					Remove(name);
				}
			}
		}

		/// <summary>Takes the values of another item in place of its own ones of the same names.</summary>
		public void hd(PXG other) {
			OD.Ky(other, this, false);
		}

		/// <summary>The item's mark (hL sets it, hc reads it); it travels with the item when the item is copied.</summary>
		public bool hc() {
			return marked;
		}

		public void hL(bool mark) {
			marked = mark;
		}

		private List<string> ListOf(string name) {
			List<string> list;
			if(!values.TryGetValue(name, out list)) {
				list = new List<string>();
				values[name] = list;
				names.Add(name);
			}
			return list;
		}

		private static bool Matches(string name, string pattern) {
			if(pattern == "*") {
				return true;
			}
			int star = pattern.IndexOf('*');
			if(star < 0) {
				return string.Equals(name, pattern, StringComparison.OrdinalIgnoreCase);
			}
			return name.StartsWith(pattern.Substring(0, star), StringComparison.OrdinalIgnoreCase)
				&& name.EndsWith(pattern.Substring(star + 1), StringComparison.OrdinalIgnoreCase)
				&& name.Length >= pattern.Length - 1;
		}
	}

	/// <summary>An operation of the provider: Sz is its description, Sh runs it in a context.</summary>
	internal interface rS {
		string Sz();

		void Sh(PBr context);
	}

	/// <summary>Takes the rows an operation that another one runs (PBr.Oa) writes.</summary>
	internal interface eY {
		void vc(PXG row);
	}

	/// <summary>Takes each row a response reader (Tf) reads, in the reader's context (its Ba() is the row).</summary>
	internal interface TP {
		void cL(PBr result);
	}

	/// <summary>
	/// An operation of the Gmail API: SS runs a statement on the connection in a query context; Uh takes data pushed
	/// to it; My tells whether it takes such data.
	/// </summary>
	internal interface PZN {
		void SS(GmailConnection connection, SqlParser parser, PZf query);

		void Uh(PXY data, PZf query);

		bool My(PZf query);
	}

	/// <summary>Data pushed to an operation (PZN.Uh); no operation of this provider takes any (their My is false).</summary>
	internal sealed class PXY {
	}

	/// <summary>
	/// The query an API operation runs in: its context (l), the page token it continues from (b) and the follow-up
	/// queries it leaves (o).
	/// </summary>
	internal sealed class PZf {
		private readonly PBr context;
		private readonly string token;
		private readonly ZZ pending;

		public PZf(PBr context, string token, ZZ pending) {
			this.context = context;
			this.token = token;
			this.pending = pending;
		}

		public PBr l() {
			return context;
		}

		public string b() {
			return token;
		}

		public ZZ o() {
			return pending;
		}
	}

	/// <summary>
	/// The context an operation runs in: its input item (Bp, Ba(name); a name it lacks is read from the context
	/// that ran it), the objects the caller hands it (Bi: "connection", "statement"), and its output row (Ba()),
	/// which BX writes: for an operation that another one runs with a handler (Oa), the row is the caller's and goes
	/// to the handler; else it goes to the result rows. NextPage is the page token a response reader found.
	/// </summary>
	internal class PBr {
		private readonly PBr parent;
		private readonly PXG input;
		private readonly eY handler;
		private readonly Dictionary<string, object> objects = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		private PXG output = new PXG();

		/// <summary>The rows written to the outermost context.</summary>
		public readonly QDH<PXG> Rows = new QDH<PXG>();
		public string NextPage;

		public PBr(PXG input, GmailConnection connection, SqlParser statement) {
			this.input = input;
			objects["connection"] = connection;
			objects["statement"] = statement;
		}

		private PBr(PBr parent, PXG input, eY handler) {
			this.parent = parent;
			this.input = input;
			this.handler = handler;
		}

		public string Ba(string name) {
			string value = input.hv(name);
			return value == null && parent != null ? parent.Ba(name) : value;
		}

		public PXG Ba() {
			return handler != null ? parent.Ba() : output;
		}

		public void FS(string name, string value) {
			Ba().Uc(name, value);
		}

		public void BX() {
			if(handler != null) {
				handler.vc(parent.Ba());
				return;
			}
			PBr root = this;
			while(root.parent != null) {
				root = root.parent;
			}
			root.Rows.Add(output);
			output = new PXG();
		}

		public PXG BQ() {
			return new PXG();
		}

		public PXG Bp() {
			return input;
		}

		public object Bi(string name) {
			object value;
			return objects.TryGetValue(name, out value) ? value : (parent != null ? parent.Bi(name) : null);
		}

		/// <summary>Runs an operation on an input item; each row it writes goes to the handler.</summary>
		public void Oa(rS operation, PXG operationInput, eY rowHandler) {
			if(operation == null) {
				throw MailErrors.l("Operation", "The operation {0} has not been mapped.", operationInput.hv("Operation"));
			}
			operation.Sh(new PBr(this, operationInput, rowHandler));
		}
	}
}
