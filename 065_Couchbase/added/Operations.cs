namespace Couchbase.Provider {
	using System;
	using System.Collections.Generic;
	using EvdeFen.Sql;

	/// <summary>An operation the provider runs on a context (ProviderSetup registers them by name).</summary>
	internal interface IResultHandler {
	}

	/// <summary>An object a JSON walker hands each item it reads to (through its callback method).</summary>
	internal interface IExecutionContext {
	}

	/// <summary>Takes the rows an operation pushes, one at a time.</summary>
	internal interface IRowHandler {
		void ProcessRow(QueryOptions row);
	}

	/// <summary>
	/// An item of name/value pairs (names ignore case, the first spelling is kept): an operation's input, a row it
	/// pushes. MI/Get read (null when missing), Rf/Set write, EH writes the value of an indexed name (name#index), Mx
	/// lists the names (Mx("*") removes them all), MK copies another item in, MT(true) empties it.
	/// </summary>
	internal class QueryOptions {
		private readonly List<string> names = new List<string>();
		private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public string MI(string name) {
			string value;
			return name != null && values.TryGetValue(name, out value) ? value : null;
		}

		public string Get(string name) {
			return MI(name);
		}

		public void Rf(string name, string value) {
			if (!values.ContainsKey(name)) {
				names.Add(name);
			}
			values[name] = value;
		}

		public void Set(string name, string value) {
			Rf(name, value);
		}

		public void EH(string name, string value, int index) {
			Rf(name + "#" + index, value);
		}

		public string[] Mx() {
			return names.ToArray();
		}

		public void Mx(string pattern) {
			if (pattern == "*") {
				names.Clear();
				values.Clear();
			} else {
				names.Remove(pattern);
				values.Remove(pattern);
			}
		}

		public void MK(QueryOptions other) {
			foreach (string name in other.names) {
				Rf(name, other.values[name]);
			}
		}

		public void MT(bool clear) {
			if (clear) {
				Mx("*");
			}
		}

		public void SetIsSchema(bool isSchema) {
			Rf("@isschema", isSchema ? "true" : "false");
		}

		public void CopyFrom(QueryOptions other) {
			MK(other);
		}

		internal QueryOptions Copy() {
			QueryOptions copy = new QueryOptions();
			copy.MK(this);
			return copy;
		}
	}

	/// <summary>
	/// The context an operation runs in: its input (Qu, GetOptions; Qb is the same item, which holds the settings its
	/// requests read), the objects the caller gives it (QA, GetObject: the data connection, the statement, the parser,
	/// the state store), the item it is writing (QS, TQ) and the rows it pushes (Qz, CreateRow/WriteRow). Tv and Execute
	/// run another operation and give back its rows, Tu runs one and pushes its rows here, Hn hands them to a row
	/// handler, CreateCursor reads them one at a time.
	/// </summary>
	internal class QueryConnection {
		private readonly QueryOptions input;
		protected internal readonly KeyValueMap<string, object> objects;
		private readonly Action<QueryOptions> sink;
		private readonly List<QueryOptions> rows = new List<QueryOptions>();
		private readonly QueryOptions current = new QueryOptions();

		public QueryConnection(QueryOptions input, KeyValueMap<string, object> objects, Action<QueryOptions> sink) {
			this.input = input;
			this.objects = objects;
			this.sink = sink;
		}

		/// <summary>The rows the operation pushed (those not handed to a sink).</summary>
		internal List<QueryOptions> Rows {
			get { return rows; }
		}

		public string Qu(string name) {
			return input.MI(name);
		}

		public string GetParameter(string name) {
			return input.MI(name);
		}

		public QueryOptions GetOptions() {
			return input;
		}

		public QueryOptions Qb() {
			return input;
		}

		public object QA(string name) {
			return objects.Get(name);
		}

		public object GetObject(string name) {
			return objects.Get(name);
		}

		public QueryOptions QS() {
			return current;
		}

		public void TQ(string name, string value) {
			current.Rf(name, value);
		}

		public QueryOptions QC() {
			return new QueryOptions();
		}

		public QueryOptions CreateRow() {
			current.MT(true);
			return current;
		}

		public void WriteRow() {
			Qz();
		}

		/// <summary>Pushes the item being written as a row and starts a new one.</summary>
		public void Qz() {
			Push(current.Copy());
			current.MT(true);
		}

		internal void Push(QueryOptions row) {
			if (sink != null) {
				sink(row);
			} else {
				rows.Add(row);
			}
		}

		public QueryOptions[] Tv(IResultHandler operation, QueryOptions settings) {
			return Run(operation, settings, null).ToArray();
		}

		public QueryOptions[] Execute(IResultHandler operation, QueryOptions settings) {
			return Tv(operation, settings);
		}

		public void Tu(IResultHandler operation, QueryOptions settings) {
			Run(operation, settings, Push);
		}

		public void Hn(IResultHandler operation, QueryOptions settings, IRowHandler handler) {
			Run(operation, settings, handler.ProcessRow);
		}

		public QueryCursor CreateCursor(IResultHandler operation, QueryOptions settings) {
			return new QueryCursor(this, operation, settings);
		}

		internal List<QueryOptions> Run(IResultHandler operation, QueryOptions settings, Action<QueryOptions> rowSink) {
			ConnectionFacade child = new ConnectionFacade(settings, objects, rowSink);
			Operations.Run(operation, child);
			return child.Rows;
		}
	}

	/// <summary>
	/// The context the data-access layer runs an operation in: it also holds the writer the data rows of a page go to.
	/// </summary>
	internal sealed class ConnectionFacade : QueryConnection {
		public ConnectionFacade(QueryOptions input, KeyValueMap<string, object> objects, Action<QueryOptions> sink) : base(input, objects, sink) {
		}

		public ResultWriter GetResultWriter() {
			return (ResultWriter)objects.Get("resultwriter");
		}
	}

	/// <summary>
	/// The operations' entry points and the callbacks of the objects a JSON walker reports to.
	/// </summary>
	internal static class Operations {
		private static readonly Dictionary<Type, Action<object, QueryConnection>> entries = new Dictionary<Type, Action<object, QueryConnection>> {
			{ typeof(PoolsInfoCommand), (o, c) => ((PoolsInfoCommand)o).ReadPools(c) },
			{ typeof(TimeoutCommand), (o, c) => ((TimeoutCommand)o).ExecuteWithTimeout(c) },
			{ typeof(CouchbaseStatementExecutor), (o, c) => ((CouchbaseStatementExecutor)o).Execute(c) },
			{ typeof(CouchbaseTransactionHandler), (o, c) => ((CouchbaseTransactionHandler)o).Execute(c) },
			{ typeof(CouchbaseSchemaReader), (o, c) => ((CouchbaseSchemaReader)o).ReadTableMetadata(c) },
			{ typeof(TableSchemaLoader), (o, c) => ((TableSchemaLoader)o).Initialize2(c) },
			{ typeof(SchemaCreator), (o, c) => ((SchemaCreator)o).CreateSchema(c) },
			{ typeof(CouchbaseProcedure), (o, c) => ((CouchbaseProcedure)o).ExecuteProcedure(c) },
			{ typeof(CreateTableCommand), (o, c) => ((CreateTableCommand)o).Execute(c) },
			{ typeof(DropTableCommand), (o, c) => ((DropTableCommand)o).Execute(c) },
			{ typeof(DocTypeDiscovery), (o, c) => ((DocTypeDiscovery)o).Execute(c) },
			{ typeof(DeleteBucketCommand), (o, c) => ((DeleteBucketCommand)o).DeleteBucket(c) },
			{ typeof(CreateBucketCommand), (o, c) => ((CreateBucketCommand)o).CreateBucket(c) },
			{ typeof(CreateScopeCommand), (o, c) => ((CreateScopeCommand)o).CreateScope(c) },
			{ typeof(CreateCollectionCommand), (o, c) => ((CreateCollectionCommand)o).CreateCollection(c) },
			{ typeof(ResultCollector), (o, c) => ((ResultCollector)o).Run(c) },
			{ typeof(ChildTableRowSource), (o, c) => ((ChildTableRowSource)o).Run(c) },
			{ typeof(ScopeDropCommand), (o, c) => ((ScopeDropCommand)o).Run(c) },
			{ typeof(CollectionDropCommand), (o, c) => ((CollectionDropCommand)o).Run(c) },
			{ typeof(BucketFlushedResult), (o, c) => ((BucketFlushedResult)o).Run(c) },
			{ typeof(SchemaCreateTask), (o, c) => ((SchemaCreateTask)o).Run(c) },
		};

		private static readonly Dictionary<Type, Action<object, QueryConnection>> callbacks = new Dictionary<Type, Action<object, QueryConnection>> {
			{ typeof(PoolsInfoCommand), (o, c) => ((PoolsInfoCommand)o).WriteSuccess(c) },
			{ typeof(CreateBucketCommand), (o, c) => ((CreateBucketCommand)o).OnBucketStatus(c) },
			{ typeof(CreateScopeCommand), (o, c) => ((CreateScopeCommand)o).OnScopeStatus(c) },
			{ typeof(CreateCollectionCommand), (o, c) => ((CreateCollectionCommand)o).OnCollectionStatus(c) },
			{ typeof(CouchbaseProcedure), (o, c) => ((CouchbaseProcedure)o).WriteJsonOutput(c) },
			{ typeof(CredentialsProvider), (o, c) => ((CredentialsProvider)o).LoadCredentials(c) },
			{ typeof(ResponseHandler), (o, c) => ((ResponseHandler)o).CollectErrors(c) },
		};

		public static void Run(IResultHandler operation, QueryConnection context) {
			Action<object, QueryConnection> entry;
			if (operation == null || !entries.TryGetValue(operation.GetType(), out entry)) {
				throw new CouchbaseException("Couchbase", "The operation " + (operation == null ? "(none)" : operation.GetType().Name) + " is not supported");
			}
			entry(operation, context);
		}

		/// <summary>Hands the item the context is writing to the object's callback.</summary>
		public static void Notify(IExecutionContext target, QueryConnection context) {
			Action<object, QueryConnection> callback;
			if (target != null && callbacks.TryGetValue(target.GetType(), out callback)) {
				callback(target, context);
			}
		}

		/// <summary>The operation registered under a name (ProviderSetup.procedureTypes).</summary>
		public static IResultHandler Create(string name) {
			Type type = ProviderSetup.procedureTypes.L(name.ToUpperInvariant());
			if (type == null) {
				throw new CouchbaseException("Couchbase", "No operation is registered as " + name);
			}
			return (IResultHandler)Activator.CreateInstance(type);
		}
	}

	/// <summary>
	/// Reads the rows an operation pushes one at a time (the operation runs when they are first asked for). MP tells
	/// whether rows are left.
	/// </summary>
	internal sealed class QueryCursor {
		private readonly QueryConnection owner;
		private readonly IResultHandler operation;
		private readonly QueryOptions settings;
		private Queue<QueryOptions> rows;

		public QueryCursor(QueryConnection owner, IResultHandler operation, QueryOptions settings) {
			this.owner = owner;
			this.operation = operation;
			this.settings = settings;
		}

		/// <summary>How rows are read (one at a time, as they are asked for).</summary>
		public void SetMode(int mode) {
		}

		/// <summary>The time-out of the reading (the operation's requests keep their own, from the Timeout setting).</summary>
		public void SetTimeout(int seconds) {
		}

		/// <summary>How many rows are read ahead (the operation's rows are read whole when first asked for).</summary>
		public void SetPrefetchCount(int count) {
		}

		public bool HasNext() {
			if (rows == null) {
				rows = new Queue<QueryOptions>(owner.Run(operation, settings, null));
			}
			return rows.Count > 0;
		}

		public QueryOptions Next() {
			return HasNext() ? rows.Dequeue() : null;
		}

		public bool MP() {
			return HasNext();
		}

		public void Close() {
			rows = new Queue<QueryOptions>();
		}
	}

	/// <summary>A store of named objects (a query's paging state, a session's transaction).</summary>
	internal sealed class StateStore {
		private readonly Dictionary<string, object> entries = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		public object Get(string key) {
			object value;
			return key != null && entries.TryGetValue(key, out value) ? value : null;
		}

		public void Put(string key, object value) {
			entries[key] = value;
		}
	}

	/// <summary>The cursor a query's later pages are read from.</summary>
	internal sealed class IteratorState {
		public QueryCursor Cursor;
	}

	/// <summary>
	/// The data rows of a page, held until they are written: Columns names each column's position.
	/// </summary>
	internal sealed class RowBuffer {
		private readonly ItemList<object[]> rows = new ItemList<object[]>();

		/// <summary>A buffer for a page of the size and time-out given (it holds the rows of the whole response).</summary>
		public RowBuffer(int pageSize, int timeout) {
			Columns = new ColumnInfoMap();
		}

		/// <summary>Column name to its position in the rows.</summary>
		public ColumnInfoMap Columns { get; private set; }

		public void SetColumns(IList<string> names) {
			Columns = new ColumnInfoMap();
			for (int i = 0; i < names.Count; i++) {
				Columns[names[i]] = i;
			}
		}

		public void Add(object[] values) {
			rows.Add(values);
		}

		public ItemList<object[]> GetRows() {
			return rows;
		}

		public void Clear() {
			rows.Clear();
		}
	}

	/// <summary>Where an operation tells its caller which page to ask for next.</summary>
	internal sealed class PageProvider {
		private string nextPage;

		public void SetNextPage(string page) {
			nextPage = page;
		}

		public string TakeNextPage() {
			string page = nextPage;
			nextPage = null;
			return page;
		}
	}

	/// <summary>One data row of a page: its columns (name to position) and values.</summary>
	internal sealed class PageRequest {
		public readonly ColumnInfoMap Columns;
		public readonly ResultRowValues Values;

		public PageRequest(bool isData, ColumnInfoMap columns, ResultRowValues values, object state) {
			Columns = columns;
			Values = values;
		}
	}

	/// <summary>A row written to a page (under no key of its own).</summary>
	internal sealed class PageEntry {
		public readonly PageRequest Request;

		public PageEntry(object key, PageRequest request) {
			Request = request;
		}
	}

	/// <summary>Collects the data rows of the pages a query writes.</summary>
	internal sealed class ResultWriter {
		private readonly List<PageRequest> rows = new List<PageRequest>();

		public void Write(PageEntry entry) {
			rows.Add(entry.Request);
		}

		public List<PageRequest> Rows {
			get { return rows; }
		}
	}
}
