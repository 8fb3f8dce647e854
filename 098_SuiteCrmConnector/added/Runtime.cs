using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using EvdeFen.Sql;

namespace SuiteCrmConnector {
	/// <summary>
	/// An operation the provider's scripts name (OperationRegistry): Execute runs it in a request; GetText is the
	/// text it gives back (none of the provider's operations gives one).
	/// </summary>
	internal interface IOperation {
		void Execute(ImportRequest request);

		string GetText();
	}

	/// <summary>Receives each record an operation run for it gives (ImportRequest.Td).</summary>
	internal interface IRecordHandler {
		void HandleResponse(ListRecord record);
	}

	/// <summary>
	/// A record: named values in order, names compared without case; a name may hold several values. KN reads the
	/// first value, dX the value at an index, dK sets one value, Add adds one; KB gives each name's position (lower
	/// case) and Kz the first value at each position.
	/// </summary>
	internal sealed class ListRecord {
		private readonly List<string> names = new List<string>();
		private readonly List<List<string>> values = new List<List<string>>();

		public ListRecord() {
		}

		public ListRecord(ListRecord other) {
			for(int i = 0; i < other.names.Count; i++) {
				names.Add(other.names[i]);
				values.Add(new List<string>(other.values[i]));
			}
		}

		private int IndexOf(string name) {
			return names.FindIndex(n => StringUtil.lp(n, name));
		}

		public string KN(string name) {
			return dX(name, 0);
		}

		public string dX(string name, int index) {
			int at = IndexOf(name);
			return at < 0 || index >= values[at].Count ? null : values[at][index];
		}

		public int Count(string name) {
			int at = IndexOf(name);
			return at < 0 ? 0 : values[at].Count;
		}

		public void dK(string name, string value) {
			int at = IndexOf(name);
			if(at < 0) {
				names.Add(name);
				values.Add(new List<string> { value });
			} else {
				values[at] = new List<string> { value };
			}
		}

		public void Add(string name, string value) {
			int at = IndexOf(name);
			if(at < 0) {
				dK(name, value);
			} else {
				values[at].Add(value);
			}
		}

		public string[] Names() {
			return names.ToArray();
		}

		public object KB() {
			ClaimCollection positions = new ClaimCollection();
			for(int i = 0; i < names.Count; i++) {
				positions.b(names[i].ToLowerInvariant(), i);
			}
			return positions;
		}

		public object Kz() {
			qvT first = new qvT();
			foreach(List<string> value in values) {
				first.Add(value.Count == 0 ? null : value[0]);
			}
			return first;
		}
	}

	/// <summary>
	/// The run of an operation: its input record (Kv reads a value, Kp counts a name's values, @if reads one of them),
	/// the objects its run shares (iW sets, Kj reads: "connection", "statement", ...), and its current output record (ij
	/// sets a value, Ke gives the record on and starts a new one). Td and Yc run an operation with its own input and
	/// hand each record it gives to a handler (the record is this request's current one meanwhile); ie runs one whose
	/// records pass on as this request's own. The records of the first request are kept in Rows.
	/// </summary>
	internal sealed class ImportRequest {
		private readonly ListRecord input;
		private readonly KeyValueMap<string, object> objects;
		private readonly ImportRequest parent;
		private readonly IRecordHandler handler;
		private ListRecord current = new ListRecord();
		internal readonly List<ListRecord> Rows = new List<ListRecord>();

		public ImportRequest(ListRecord input, KeyValueMap<string, object> objects) : this(input, objects, null, null) {
		}

		private ImportRequest(ListRecord input, KeyValueMap<string, object> objects, ImportRequest parent, IRecordHandler handler) {
			this.input = input;
			this.objects = objects;
			this.parent = parent;
			this.handler = handler;
		}

		internal ListRecord Input {
			get { return input; }
		}

		public string Kv(string name) {
			return input.KN(name);
		}

		public int Kp(string name) {
			return input.Count(name);
		}

		public string @if(string name, int index) {
			return input.dX(name, index);
		}

		public void ij(string name, string value) {
			current.dK(name, value);
		}

		public void Ke() {
			ListRecord record = current;
			current = new ListRecord();
			Emit(record);
		}

		public void iW(string name, object value) {
			objects.Put(name, value);
		}

		public object Kj(string name) {
			return objects.Get(name);
		}

		/// <summary>The connection the request runs on.</summary>
		public IDataConnection Km() {
			return (IDataConnection)objects.Get("connection");
		}

		public void Td(IOperation operation, ListRecord settings, IRecordHandler recordHandler) {
			operation.Execute(new ImportRequest(settings, objects, this, recordHandler));
		}

		public void Yc(IOperation operation, ListRecord settings, IRecordHandler recordHandler, object state) {
			Td(operation, settings, recordHandler);
		}

		public void ie(IOperation operation, ListRecord settings) {
			operation.Execute(new ImportRequest(settings, objects, this, null));
		}

		/// <summary>Gives a record on: to the handler, else to the request this one runs in, else into Rows.</summary>
		internal void Emit(ListRecord record) {
			if(handler != null) {
				parent.current = record;
				handler.HandleResponse(record);
				parent.current = new ListRecord();
			} else if(parent != null) {
				parent.Emit(record);
			} else {
				Rows.Add(record);
			}
		}
	}

	/// <summary>
	/// Runs an operation page by page: a page's record that names the next page ("rows@next") has a new operation of
	/// the same kind run with that value in its input.
	/// </summary>
	internal sealed class PagingDecorator : IOperation, IRecordHandler {
		private readonly IOperation operation;
		private ImportRequest request;
		private string next;

		public PagingDecorator(IOperation operation) {
			this.operation = operation;
		}

		public void Execute(ImportRequest request) {
			this.request = request;
			ListRecord settings = new ListRecord(request.Input);
			IOperation page = operation;
			do {
				next = null;
				request.Td(page, settings, this);
				page = (IOperation)Activator.CreateInstance(operation.GetType());
				settings = new ListRecord(settings);
				settings.dK("rows@next", next);
			} while(!StringUtil.sk(next));
		}

		public void HandleResponse(ListRecord record) {
			string page = record.KN("rows@next");
			if(!StringUtil.sk(page)) {
				next = page;
			}
			request.Ke();
		}

		public string GetText() {
			return operation.GetText();
		}
	}

	/// <summary>
	/// The provider's options (optionBuilder) and the operations its scripts name, by name. The scripts also name
	/// operations of the shared script runtime (coreListIndexes, coreCreateSchema, coreInstallLicense,
	/// coreClearMetadataCache) that no part holds: asking for one of them is refused.
	/// </summary>
	internal static class OperationRegistry {
		public static readonly DbOptionBuilder optionBuilder = new DbOptionBuilder();

		private static readonly Dictionary<string, Func<IOperation>> operations = new Dictionary<string, Func<IOperation>>(StringComparer.OrdinalIgnoreCase) {
			{ "suitecrmv4adoTestConnection", () => new SafeExecutor() },
			{ "suitecrmv4adoListTables", () => new ModuleListLoader() },
			{ "suitecrmv4adoListColumns", () => new ModuleFieldReader() },
			{ "suitecrmv4adoSelect", () => new EntryListFetcher() },
			{ "suitecrmv4adoInsert", () => new EntryWriter() },
			{ "suitecrmv4adoUpdate", () => new UpdateExecutor() },
			{ "suitecrmv4adoDelete", () => new EntryWriter() },
			{ "suitecrmv8adoTestConnection", () => new TableListCommand() },
			{ "suitecrmv8adoListTables", () => new TableListCommand() },
			{ "suitecrmv8adoListColumns", () => new FieldMetaLoader() },
			{ "suitecrmv8adoSelect", () => new PagedRecordReader() },
			{ "suitecrmv8adoInsertUpdate", () => new UpdateDataRequest() },
			{ "suitecrmv8adoDelete", () => new MetaRequest() },
			{ "suitecrmv8adoExecuteOperation", () => new OAuthOperationHandler() }
		};

		public static IOperation Create(string name) {
			Func<IOperation> create;
			if(name == null || !operations.TryGetValue(name, out create)) {
				throw new ConnectorException("", "The operation [" + name + "] is not available in this provider.");
			}
			return create();
		}
	}

	/// <summary>
	/// What a script of the SchemaRegistry says: the operation it runs (for a method: GET, POST, MERGE, DELETE, or the
	/// script's own) and the columns its info lists (name and type).
	/// </summary>
	internal static class ScriptReader {
		public static string OperationOf(string script, string method) {
			string body = script;
			if(method != null) {
				Match section = Regex.Match(script, "<mirorel:script method=\"" + method + "\">(.*?)</mirorel:script>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
				if(!section.Success) {
					return null;
				}
				body = section.Groups[1].Value;
			}
			Match op = Regex.Match(body, "<mirorel:(?:push|call) op=\"([^\"]+)\"");
			return op.Success ? op.Groups[1].Value : null;
		}

		/// <summary>The values a procedure's script sets for its operation (mirorel:set; "_input." names the input).</summary>
		public static List<KeyValuePair<string, string>> SetsOf(string script) {
			return Regex.Matches(script, "<mirorel:set attr=\"(?:_input\\.)?([^\"]+)\"\\s+value=\"([^\"]*)\"").Cast<Match>()
				.Select(m => new KeyValuePair<string, string>(m.Groups[1].Value, m.Groups[2].Value)).ToList();
		}

		/// <summary>The inputs a script names.</summary>
		public static List<string> InputsOf(string script) {
			return Regex.Matches(script ?? "", "<input\\s+name=\"([^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
		}

		/// <summary>The outputs a procedure's script names.</summary>
		public static List<string> OutputsOf(string script) {
			return Regex.Matches(script, "<output\\s+name=\"([^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
		}

		public static List<KeyValuePair<string, string>> ColumnsOf(string script) {
			List<KeyValuePair<string, string>> columns = new List<KeyValuePair<string, string>>();
			foreach(Match attr in Regex.Matches(script, "<attr\\s+([^>]*?)/?>")) {
				string name = Regex.Match(attr.Groups[1].Value, "\\bname=\"([^\"]+)\"").Groups[1].Value.TrimEnd('#');
				Match type = Regex.Match(attr.Groups[1].Value, "xs:type=\"([^\"]+)\"");
				columns.Add(new KeyValuePair<string, string>(name, type.Success ? type.Groups[1].Value : "string"));
			}
			return columns;
		}
	}
}
