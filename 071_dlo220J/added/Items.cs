using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace dlo220J {
	/// <summary>
	/// An item of named values (an operation's input, a row it writes): names compare ignoring case, a name may have
	/// several values (UR, Oy by index), hv reads the first, Uc sets one (null removes the name), hj counts them.
	/// </summary>
	internal class NamedValueItem {
		private readonly List<string> names = new List<string>();
		private readonly Dictionary<string, List<string>> values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
		private bool marked;

		public string hv(string name) {
			return UR(name, 0);
		}

		public void Uc(string name, string value) {
			Remove(name);
			if(value != null) {
				Add(name, value);
			}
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
		public void hd(NamedValueItem other) {
			TextHelpers.Ky(other, this, false);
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
	internal interface IMailOperation {
		string Sz();

		void Sh(OperationContext context);
	}

	/// <summary>Takes the rows an operation that another one runs (OperationContext.Oa) writes.</summary>
	internal interface IOperationRowHandler {
		void vc(NamedValueItem row);
	}

	/// <summary>Takes each row a response reader (JsonResponseReader) reads, in the reader's context (its Ba() is the row).</summary>
	internal interface IResponseRowHandler {
		void cL(OperationContext result);
	}

	/// <summary>
	/// An operation of the Gmail API: SS runs a statement on the connection in a query context; Uh takes data pushed
	/// to it; My tells whether it takes such data.
	/// </summary>
	internal interface IGmailApiOperation {
		void SS(GmailConnection connection, SqlParser parser, ApiOperationQuery query);

		void Uh(PushedData data, ApiOperationQuery query);

		bool My(ApiOperationQuery query);
	}

	/// <summary>Data pushed to an operation (IGmailApiOperation.Uh); no operation of this provider takes any (their My is false).</summary>
	internal sealed class PushedData {
	}

	/// <summary>
	/// The query an API operation runs in: its context (l), the page token it continues from (b) and the follow-up
	/// queries it leaves (o).
	/// </summary>
	internal sealed class ApiOperationQuery {
		private readonly OperationContext context;
		private readonly string token;
		private readonly FollowUpQueries pending;

		public ApiOperationQuery(OperationContext context, string token, FollowUpQueries pending) {
			this.context = context;
			this.token = token;
			this.pending = pending;
		}

		public OperationContext l() {
			return context;
		}

		public string b() {
			return token;
		}

		public FollowUpQueries o() {
			return pending;
		}
	}

	/// <summary>
	/// The context an operation runs in: its input item (Bp, Ba(name); a name it lacks is read from the context
	/// that ran it), the objects the caller hands it (Bi: "connection", "statement"), and its output row (Ba()),
	/// which BX writes: for an operation that another one runs with a handler (Oa), the row is the caller's and goes
	/// to the handler; else it goes to the result rows. NextPage is the page token a response reader found.
	/// </summary>
	internal class OperationContext {
		private readonly OperationContext parent;
		private readonly NamedValueItem input;
		private readonly IOperationRowHandler handler;
		private readonly Dictionary<string, object> objects = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		private NamedValueItem output = new NamedValueItem();

		/// <summary>The rows written to the outermost context.</summary>
		public readonly QDH<NamedValueItem> Rows = new QDH<NamedValueItem>();
		public string NextPage;

		public OperationContext(NamedValueItem input, GmailConnection connection, SqlParser statement) {
			this.input = input;
			objects["connection"] = connection;
			objects["statement"] = statement;
		}

		private OperationContext(OperationContext parent, NamedValueItem input, IOperationRowHandler handler) {
			this.parent = parent;
			this.input = input;
			this.handler = handler;
		}

		public string Ba(string name) {
			string value = input.hv(name);
			return value == null && parent != null ? parent.Ba(name) : value;
		}

		public NamedValueItem Ba() {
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
			OperationContext root = this;
			while(root.parent != null) {
				root = root.parent;
			}
			root.Rows.Add(output);
			output = new NamedValueItem();
		}

		public NamedValueItem BQ() {
			return new NamedValueItem();
		}

		public NamedValueItem Bp() {
			return input;
		}

		public object Bi(string name) {
			object value;
			return objects.TryGetValue(name, out value) ? value : (parent != null ? parent.Bi(name) : null);
		}

		/// <summary>Runs an operation on an input item; each row it writes goes to the handler.</summary>
		public void Oa(IMailOperation operation, NamedValueItem operationInput, IOperationRowHandler rowHandler) {
			if(operation == null) {
				throw MailErrors.l("Operation", "The operation {0} has not been mapped.", operationInput.hv("Operation"));
			}
			operation.Sh(new OperationContext(this, operationInput, rowHandler));
		}
	}
}
