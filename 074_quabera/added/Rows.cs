using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace quabera {
	/// <summary>
	/// A property set: names (ignoring case, in the order first set) with one or more values each. Mp reads the first
	/// value, Vh sets it, VE/xM read and set the value at an index, MF counts a name's values, Mq removes a name (all
	/// names for null), MO/MK list the names (MK those matching "prefix*").
	/// </summary>
	internal sealed class QFu {
		private readonly List<string> names = new List<string>();
		private readonly Dictionary<string, List<string>> values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
		private string title;

		public string Mp(string a) {
			List<string> v;
			return values.TryGetValue(a, out v) && v.Count > 0 ? v[0] : null;
		}

		public void Vh(string a, string b) {
			xM(a, b, 0);
		}

		public void xM(string a, string b, int index) {
			List<string> v;
			if(!values.TryGetValue(a, out v)) {
				v = new List<string>();
				values[a] = v;
				names.Add(a);
			}
			while(v.Count <= index) {
				v.Add(null);
			}
			v[index] = b;
		}

		public string VE(string a, int index) {
			List<string> v;
			return values.TryGetValue(a, out v) && index < v.Count ? v[index] : null;
		}

		public int MF(string a) {
			List<string> v;
			return values.TryGetValue(a, out v) ? v.Count : 0;
		}

		public void Mq(string a) {
			if(a == null) {
				names.Clear();
				values.Clear();
			} else if(values.Remove(a)) {
				names.RemoveAll(n => CT.Og(n, a));
			}
		}

		public string Md() { return title; }
		public void Md(string a) { title = a; }
		public string[] MO() { return names.ToArray(); }

		public string[] MK(string a) {
			string prefix = a.TrimEnd('*');
			return names.FindAll(n => n.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).ToArray();
		}
	}

	/// <summary>Makes an empty property set.</summary>
	internal static class PropertySetFactory {
		public static QFu H() { return new QFu(); }
	}

	/// <summary>
	/// A run's context: its input values (Mb, Mg), the objects it carries (ME: "connection", "query"), and the rows it
	/// writes (ri sets a value of the row being written, MY ends that row). An operation reads a response row given
	/// to it through a context whose input is that row.
	/// </summary>
	internal sealed class OperationContext {
		private readonly QFu input;
		private readonly Dictionary<string, object> objects = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		private QFu row = new QFu();
		public readonly xdd<QFu> Rows = new xdd<QFu>();
		public int AffectedRows = -1;
		/// <summary>The most rows wanted (a SELECT's LIMIT; -1: all); rows past it are not kept.</summary>
		public int MaxRows = -1;

		public OperationContext(QFu input) { this.input = input; }

		public string Mb(string a) { return input.Mp(a); }
		public QFu Mg() { return input; }
		public QFu Ms() { return new QFu(); }

		public object ME(string a) {
			object o;
			return objects.TryGetValue(a, out o) ? o : null;
		}

		public void Put(string a, object b) { objects[a] = b; }
		public void ri(string a, string b) { row.Vh(a, b); }

		public void MY() {
			if(row.MO().Length > 0 && (MaxRows < 0 || Rows.Vs() < MaxRows)) {
				Rows.Add(row);
			}
			row = new QFu();
		}

		/// <summary>Makes the iterator of a command that passes its rows in turns (StatementExecutor).</summary>
		public CommandIterator rq(ICommand command, object context) { return new CommandIterator(command, context); }
		public object MM() { return this; }
	}

	/// <summary>Writes a statement's outcome: m the affected rows, T rows given as property sets.</summary>
	internal static class StatementOutcome {
		public static void m(OperationContext a, int count) { a.AffectedRows = count; }

		public static void T(OperationContext a, xdd<QFu> rows) {
			foreach(QFu r in rows) {
				foreach(string name in r.MO()) {
					a.ri(name, r.Mp(name));
				}
				a.MY();
			}
		}
	}

	/// <summary>A statement's flags: its connection (H), parsed statement (B), context (j) and the data passed in turns (u).</summary>
	internal sealed class StatementFlags {
		private readonly OperationContext properties;
		public StatementFlags(OperationContext a) { properties = a; }
		public ContactsConnection H() { return (ContactsConnection)properties.ME("connection"); }
		public SqlParser B() { return (SqlParser)properties.ME("query"); }
		public OperationContext j() { return properties; }
		public string u() { return properties.Mb("data"); }
	}

	/// <summary>A command: bO its name, bt runs it on a context.</summary>
	internal interface ICommand {
		string bO();
		void bt(OperationContext properties);
	}

	/// <summary>Picks the statement handler for a statement (OperationFactory).</summary>
	internal interface IOperationFactory {
		IStatementHandler xK(ContactsConnection conn, SqlParser stmt, StatementFlags flags);
	}

	/// <summary>A statement handler: xF runs it, Vc passes data in turns, iE says whether it takes data in turns.</summary>
	internal interface IStatementHandler {
		void xF(ContactsConnection connection, SqlParser parser, StatementFlags statement);
		void Vc(CommandIterator a, StatementFlags b);
		bool iE(StatementFlags a);
	}

	/// <summary>Takes each row that a response parser reads.</summary>
	internal interface IRowReceiver {
		void Z(OperationContext rowOp);
	}

	/// <summary>The iterator of a command run in turns: its command, its context, the page size (gx) and timeout (gJ).</summary>
	internal sealed class CommandIterator {
		public readonly ICommand Command;
		public readonly object Context;
		public int PageSize;
		public int Timeout;
		public CommandIterator(ICommand command, object context) { Command = command; Context = context; }
		public void gx(int a) { PageSize = a; }
		public void gJ(int a) { Timeout = a; }
	}

	/// <summary>Holds a statement's iterator between calls on a connection.</summary>
	internal sealed class IteratorHolder {
		public CommandIterator W;
	}

	/// <summary>Objects a connection keeps between statements: JM reads, xE keeps, Jg drops.</summary>
	internal class ConnectionObjectStore {
		private readonly Dictionary<string, object> cache = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		public object JM(string a) {
			object o;
			return cache.TryGetValue(a, out o) ? o : null;
		}

		public void xE(string a, object b) { cache[a] = b; }
		public void Jg(string a) { cache.Remove(a); }
	}
}
