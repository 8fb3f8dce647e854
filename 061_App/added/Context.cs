using System;
using System.Collections;
using System.Collections.Generic;

namespace App.Cryptography {
	/// <summary>
	/// An operation of the provider (a query, an insert, a table listing, ...) or a request that one of them sends.
	/// </summary>
	internal interface ICommand {
		void Execute(IRequestContext context);
	}

	/// <summary>
	/// A command that takes the rows of the requests it sends (RowSinks hands each row to its method).
	/// </summary>
	internal interface IColumnSink {
	}

	/// <summary>
	/// A schema reader that takes the table definitions a listing gives (ProcessTableDefinition).
	/// </summary>
	internal interface ISchemaResultSink {
	}

	internal interface ISchemaHandler {
		string GetOutputLabel();
	}

	/// <summary>
	/// Takes the link (or token) of the next page of a query.
	/// </summary>
	internal interface ILinkSink {
		void NY(string link);
	}

	internal interface ILinkProvider : ILinkSink {
	}

	internal interface IPageProvider {
	}

	/// <summary>
	/// What a command runs with: its inputs (QG, Qh), the objects of the statement (Qe: "connection", "query",
	/// "statestore", "pageprovider"), the output row it fills (Me) and pushes (QX), and the commands it runs in turn
	/// (Mh with its rows going to the same output, ka with its rows going to a sink, Mo collecting them).
	/// </summary>
	internal interface IRequestContext {
		object Qe(string name);
		object GetObject(string name);
		string QG(string name);
		string GetInput(string name);
		int QU(string name);
		string MB(string name, int index);
		ResponseParameters Qh();
		ResponseParameters GetInputParameters();
		BatchRequestItem Qv();
		BatchRequestItem CreateParameters();
		OutputTable Qr();
		ResponseParameters GetOutput();
		void Me(string name, string value);
		void SetOutput(string name, string value);
		void QX();
		void PushOutput();
		void PushRow(ResponseParameters row);
		void Mh(ICommand command, ResponseParameters input);
		void Invoke(ICommand command, ResponseParameters input);
		void ka(ICommand command, ResponseParameters input, object sink);
		void InvokeWithSink(ICommand command, ResponseParameters input, object sink);
		ResponseParameters[] Mo(ICommand command, ResponseParameters input);
		ResponseParameters[] InvokeBatch(ICommand command, ResponseParameters input);
		ResultIterator OpenIterator(ICommand command, ResponseParameters input);
	}

	internal class RequestContext : IRequestContext {
		private readonly KeyValueMap<string, object> objects;
		private readonly ResponseParameters inputs;
		private readonly Action<ResponseParameters> push;
		private readonly OutputTable table = new OutputTable();
		private ResponseParameters output = new BatchRequestItem();

		public RequestContext(KeyValueMap<string, object> objects, ResponseParameters inputs, Action<ResponseParameters> push) {
			this.objects = objects;
			this.inputs = inputs ?? new InputParameters();
			this.push = push;
		}

		public object Qe(string name) { return objects.Get(name); }
		public object GetObject(string name) { return Qe(name); }
		public string QG(string name) { return inputs.Get(name); }
		public string GetInput(string name) { return QG(name); }
		public int QU(string name) { return inputs.Count(name); }
		public string MB(string name, int index) { return inputs.GetAt(name, index); }
		public ResponseParameters Qh() { return inputs; }
		public ResponseParameters GetInputParameters() { return inputs; }
		public BatchRequestItem Qv() { return new BatchRequestItem(); }
		public BatchRequestItem CreateParameters() { return Qv(); }
		public OutputTable Qr() { return table; }
		public ResponseParameters GetOutput() { return output; }
		public void Me(string name, string value) { output.Set(name, value); }
		public void SetOutput(string name, string value) { Me(name, value); }

		/// <summary>
		/// Pushes the output row (the positional row of Qr, named by its column map, if one is set) and starts a new one.
		/// </summary>
		public void QX() {
			ResponseParameters row = table.Take(output);
			output = new BatchRequestItem();
			push(row);
		}

		public void PushOutput() { QX(); }

		public void PushRow(ResponseParameters row) {
			push(row);
		}

		public void Mh(ICommand command, ResponseParameters input) {
			command.Execute(new RequestContext(objects, input, push));
		}

		public void Invoke(ICommand command, ResponseParameters input) { Mh(command, input); }

		/// <summary>
		/// Runs command with its rows going to sink (no command: nothing runs).
		/// </summary>
		public void ka(ICommand command, ResponseParameters input, object sink) {
			if (command != null) {
				command.Execute(new RequestContext(objects, input, row => RowSinks.Deliver(sink, row)));
			}
		}

		public void InvokeWithSink(ICommand command, ResponseParameters input, object sink) { ka(command, input, sink); }

		public ResponseParameters[] Mo(ICommand command, ResponseParameters input) {
			List<ResponseParameters> rows = new List<ResponseParameters>();
			command.Execute(new RequestContext(objects, input, rows.Add));
			return rows.ToArray();
		}

		public ResponseParameters[] InvokeBatch(ICommand command, ResponseParameters input) { return Mo(command, input); }

		public ResultIterator OpenIterator(ICommand command, ResponseParameters input) {
			return new ResultIterator(Mo(command, input));
		}
	}

	/// <summary>
	/// The positional output of a command: with Pi(true) a row (Pd) is a list of values that the column map (Pk, name
	/// to position) names when the row is pushed.
	/// </summary>
	internal class OutputTable {
		private bool positional;
		private Hashtable columnMap = new Hashtable();
		private BatchChangeList row;

		internal void Pi(bool value) { positional = value; }
		internal void Pk(Hashtable map) { columnMap = map; }
		internal void Pd(BatchChangeList value) { row = value; }

		internal BatchChangeList Pd() {
			if (row == null) {
				row = new BatchChangeList();
			}
			return row;
		}

		/// <summary>
		/// The row to push: the positional row by the names of the column map, else the named output.
		/// </summary>
		internal ResponseParameters Take(ResponseParameters named) {
			if (!positional || row == null) {
				return named;
			}
			BatchRequestItem result = new BatchRequestItem();
			foreach (DictionaryEntry entry in columnMap) {
				int index = Convert.ToInt32(entry.Value);
				if (index < row.Count) {
					result.Set((string)entry.Key, row[index] == null ? null : Convert.ToString(row[index], System.Globalization.CultureInfo.InvariantCulture));
				}
			}
			row = null;
			return result;
		}
	}

	/// <summary>
	/// Hands a row a request gave to the command that sent it (each names its row method differently).
	/// </summary>
	internal static class RowSinks {
		internal static void Deliver(object sink, ResponseParameters row) {
			if (sink is ODataQueryBuilder) {
				((ODataQueryBuilder)sink).SetCurrentResponse(row);
			} else if (sink is TableColumnDiscovery) {
				((TableColumnDiscovery)sink).ScanRowProperties(row);
			} else if (sink is TableSchemaLoader) {
				((TableSchemaLoader)sink).ProcessTableDefinition((BatchRequestItem)row);
			} else if (sink is ODataAssociationHandler) {
				((ODataAssociationHandler)sink).OnComplete(row);
			} else if (sink is FunctionImportOperation) {
				((FunctionImportOperation)sink).Finish(row);
			} else {
				throw new InvalidOperationException("No row method for " + sink.GetType().Name + ".");
			}
		}
	}

	/// <summary>
	/// The rows a command gave, read one after the other (they are all read when it opens, so its buffer size,
	/// prefetch count and timeout change nothing).
	/// </summary>
	internal class ResultIterator {
		private readonly ResponseParameters[] rows;
		private int position;

		public ResultIterator(ResponseParameters[] rows) {
			this.rows = rows;
		}

		public bool HasNext() { return position < rows.Length; }
		public ResponseParameters Next() { return rows[position++]; }
		public void Close() { position = rows.Length; }
		public void SetBufferSize(int value) { }
		public void SetPrefetchCount(int value) { }
		public void SetTimeout(int value) { }
	}

	/// <summary>
	/// The values a connection keeps between the pages of a query (the open iterator under "ITERATOR").
	/// </summary>
	internal class StateStore {
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public object Get(string key) {
			object value;
			return values.TryGetValue(key, out value) ? value : null;
		}

		public void Put(string key, object value) { values[key] = value; }
		public void Remove(string key) { values.Remove(key); }
	}

	internal class IteratorState {
		public ResultIterator Iterator;
	}

	/// <summary>
	/// Keeps the link of the next page that a query gives (NY); none once the last page is read.
	/// </summary>
	internal class LinkPageProvider : IPageProvider, ILinkProvider {
		internal string Next;

		public void NY(string link) {
			Next = link;
		}
	}

	/// <summary>
	/// Client-side paging: the next page is a token "pageSize|cdataoffset=N" (K sets the page size, A(true) starts
	/// over, NY the token of the next page; H reads the offset and page size of a token).
	/// </summary>
	internal class CursorPageProvider : IPageProvider, ILinkProvider {
		internal string Next;
		private int pageSize;

		internal void A(bool reset) {
			if (reset) {
				Next = null;
			}
		}
		internal void K(int size) { pageSize = size; }

		public void NY(string token) {
			Next = pageSize + "|" + token;
		}

		internal static int H(string token, int[] pageSizes) {
			int bar = token.IndexOf('|');
			pageSizes[0] = bar > 0 ? FeatureFlags.vd(token.Substring(0, bar), 0) : 0;
			string offset = bar > 0 ? token.Substring(bar + 1) : token;
			int eq = offset.IndexOf('=');
			return FeatureFlags.vd(offset.Substring(eq + 1), 0);
		}
	}
}
