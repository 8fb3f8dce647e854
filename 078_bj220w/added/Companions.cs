using System;
using System.Collections.Generic;
using System.Linq;
using EvdeFen.Sql;

namespace bj220w {
    // The state that the members of the part's request framework (written from their callers) keep.

    internal partial class OperationContext {
        internal readonly NameValueMap values = new NameValueMap();
        internal readonly Dictionary<string, VjL> stores = new Dictionary<string, VjL>(StringComparer.OrdinalIgnoreCase);
        internal readonly Dictionary<string, object> handlers = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        internal readonly List<object> executors = new List<object>();
        /// <summary>The runner that sends the requests of the context's operations.</summary>
        internal OperationRunner runner;
    }

    internal partial class NWc {
        /// <summary>Hands a row of an answer to the registered handlers.</summary>
        internal void Row(ValueRow row) {
            foreach (NhL handler in handlers) {
                handler.Add(row);
            }
        }
    }

    internal partial class NhL {
        internal void Add(ValueRow row) {
            collector.rows.Add(row);
        }
    }

    /// <summary>A named operation: the executor that runs it.</summary>
    internal partial class OperationDefinition {
        internal TI operation;
    }

    internal partial class OyI {
        internal readonly VBA<string> names = new VBA<string>();
        internal readonly Dictionary<string, ColumnInfo> columns = new Dictionary<string, ColumnInfo>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Adds a column, found by its name and by its name in the service (other:internalname).</summary>
        internal void Add(ColumnInfo column) {
            columns[column.GetColumnName()] = column;
            string internalName = column.GetExtraInfo("other:internalname");
            if (internalName != null) {
                columns[internalName] = column;
            }
        }
    }

    internal partial class NZX {
        internal readonly NameValueMap values = new NameValueMap();
    }

    internal partial class pg {
        internal readonly VBA<string> values = new VBA<string>();
    }

    internal partial class mV {
        internal readonly List<NameValueMap> rows = new List<NameValueMap>();
        internal int position = -1;
    }

    internal partial class gK {
        internal string value;
    }

    internal partial class NIW {
        internal string name;
        internal string text;
    }

    internal partial class VgT {
        internal readonly VBA<gg> errors = new VBA<gg>();
        internal readonly VBA<ValueRow> rows = new VBA<ValueRow>();
    }

    internal partial class NLg {
        internal readonly Queue<ValueRow> queue = new Queue<ValueRow>();
    }

    /// <summary>An executor is an operation the runner (OperationRunner) runs, and the handler of its answer's rows.</summary>
    internal partial class OperationExecutor : TI, AI {
        internal OperationContext settings;
    }

    internal partial class AX {
        internal readonly VBA<ValueRow> rows = new VBA<ValueRow>();
    }

    internal abstract partial class KeyComparer<T> {
        internal readonly VBA<string> sorted = new VBA<string>();
    }

    internal partial class NLO {
        internal NIF current = new NIF();
    }

    internal partial class NOV {
        internal Xp connection;
        internal Nju correlation;
        internal PlanningCapabilities model;
        internal SqlTable table;
    }

    internal partial class Njj {
        internal SqlQueryStatement statement;
        internal Nju parameters;
        internal readonly VBA<SqlTable> tables = new VBA<SqlTable>();
        internal NjK<string, NOO> columns;
        internal bool orderingSeparate;
        internal int level;
        internal int position;
        internal bool distinct;
        internal readonly VBA<QueryColumnNode> referenced = new VBA<QueryColumnNode>();
    }

    internal partial class Nju {
        internal readonly VBA<OuterColumnReference> columns = new VBA<OuterColumnReference>();
        internal VZI row;
    }

    internal partial class NjD {
        internal VZR left;
        internal VZR right;
    }

    internal partial class Njy {
        internal VZR left;
        internal VZR right;
    }

    internal partial class Nug {
        internal readonly VBA<VZR> items = new VBA<VZR>();
    }

    internal partial class JsonRequestBody {
        internal readonly NameValueMap values = new NameValueMap();
    }

    internal partial class NNO {
        internal IDataAccess access;
    }

    internal partial class NOh {
        internal readonly Dictionary<SqlTable, QueryParameterCollection> parameters = new Dictionary<SqlTable, QueryParameterCollection>();
    }
}

namespace bj220w {
    internal partial class NuZ {
        /// <summary>The statement the plan's executor runs (set by each kind of plan).</summary>
        protected IDataStatement dataStatement;
    }

    /// <summary>Runs a plan's statement through the query's data access (NNO) with the parameters and row limit.</summary>
    internal partial class PlanExecutor {
        private readonly NNO options;
        private readonly IDataStatement statement;

        public PlanExecutor(NNO options, IDataStatement statement) {
            this.options = options;
            this.statement = statement;
        }
    }

    internal abstract partial class RequestBuilderBase {
        internal readonly VBA<ValueRow> rows = new VBA<ValueRow>();
    }

    internal partial class NOu<TKey, TValue> {
        internal readonly List<object> visited = new List<object>();
    }

    internal partial class NZO {
        internal OperationContext settings;
        internal IDataConnection connection;
        internal ValueRow properties;
        internal readonly NameValueMap marked = new NameValueMap();
    }
}

namespace bj220w {
    internal partial class OperationRunner {
        internal DataConnectionBase connection;
        /// <summary>The service the requests go to.</summary>
        internal JiraService service;
        /// <summary>How many requests the service answered.</summary>
        internal int sent;
        internal readonly Dictionary<string, OperationDefinition> definitions = new Dictionary<string, OperationDefinition>(StringComparer.OrdinalIgnoreCase);
        private List<ValueRow> received;

        /// <summary>
        /// Runs an operation (one of the part's executors) in a context: the parameters go into its request, the
        /// executor writes the request (fA), and the request is sent when the executor marks it (cmo or G) with
        /// its URL (cll) unless the request names one. Gives the rows of the answers.
        /// </summary>
        private List<ValueRow> Run(OperationContext context, TI operation, NameValueMap parameters) {
            OperationExecutor executor = (OperationExecutor)operation;
            context.runner = this;
            executor.n = context;
            executor.C = operation;
            if (executor.V == null) {
                executor.V = new ValueRow();
            }
            if (parameters != null) {
                foreach (System.Collections.DictionaryEntry parameter in parameters) {
                    executor.V.cW((string)parameter.Key, parameter.Value);
                }
            }
            received = new List<ValueRow>();
            if (executor is InsertExecutorBase) {
                ((InsertExecutorBase)executor).fA();
            } else if (executor is UpdateDeleteExecutorBase) {
                ((UpdateDeleteExecutorBase)executor).fA();
            }
            if (executor.cmo || executor.G) {
                if (executor.V.Hn("url") == null) {
                    executor.V.cW("url", executor.cll);
                }
                context.Bc(operation, executor.V, executor);
            }
            return received;
        }

        /// <summary>
        /// Sends a request (url, requesttype, postdata) to the service: its method is the requesttype, else the
        /// one of the executor's statement. Each row of the answer (the items under repeatelementxpath, else the
        /// answer itself) goes to the handler (an insert executor's fA) and to the context's handlers.
        /// </summary>
        internal void Send(OperationContext context, TI operation, ValueRow request, AI handler) {
            string method = request.Hn("requesttype") ?? Method(((OperationExecutor)operation).L.M);
            string body = method == "post" || method == "put" ? request.Hn("postdata") : null;
            string answer = service.Send(method.ToUpperInvariant(), request.Hn("url"), body);
            sent++;
            foreach (ValueRow row in Rows(answer, request.Hn("repeatelementxpath"))) {
                received.Add(row);
                if (handler is InsertExecutorBase) {
                    ((InsertExecutorBase)handler).fA(row);
                }
                if (context is NWc) {
                    ((NWc)context).Row(row);
                }
            }
        }

        private static string Method(StatementType type) {
            switch (type) {
                case StatementType.INSERT: return "post";
                case StatementType.UPDATE: return "put";
                case StatementType.DELETE: return "delete";
                default: return "get";
            }
        }

        /// <summary>The rows of a JSON answer (none when it is empty), each value under its path (a.b).</summary>
        private static List<ValueRow> Rows(string answer, string repeat) {
            List<ValueRow> rows = new List<ValueRow>();
            if (string.IsNullOrWhiteSpace(answer)) {
                return rows;
            }
            Newtonsoft.Json.Linq.JToken items = Newtonsoft.Json.Linq.JToken.Parse(answer);
            foreach (string name in (repeat ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
                if (name != "json" && items != null) {
                    items = items[name];
                }
            }
            if (items == null) {
                return rows;
            }
            foreach (Newtonsoft.Json.Linq.JToken item in items is Newtonsoft.Json.Linq.JArray ? (IEnumerable<Newtonsoft.Json.Linq.JToken>)items : new[] { items }) {
                ValueRow row = new ValueRow();
                foreach (Newtonsoft.Json.Linq.JValue value in item is Newtonsoft.Json.Linq.JContainer ? ((Newtonsoft.Json.Linq.JContainer)item).Descendants().OfType<Newtonsoft.Json.Linq.JValue>() : Enumerable.Empty<Newtonsoft.Json.Linq.JValue>()) {
                    row.cW(value.Path.Substring(item.Path.Length).TrimStart('.'), value.Type == Newtonsoft.Json.Linq.JTokenType.Null ? null : value.ToString());
                }
                rows.Add(row);
            }
            return rows;
        }
    }
}

namespace bj220w {
    /// <summary>The kinds of metadata the cache (MetadataCache) keeps.</summary>
    internal enum MetadataKind {
        CATALOGSPROPERTY,
        SCHEMASPROPERTY,
        TABLESPROPERTY,
        VIEWSPROPERTY,
        TABLEMATCHPROPERTY
    }

    /// <summary>The state of a cached metadata level: never loaded, loaded in full, or loaded in part.</summary>
    internal enum MetadataLoadState {
        Unknown,
        Complete,
        Partial
    }

    internal partial class JsonRequestBody {
        /// <summary>The request body: the values put under their paths (/JSON/name), as JSON of their kind.</summary>
        public override string ToString() {
            Newtonsoft.Json.Linq.JObject body = new Newtonsoft.Json.Linq.JObject();
            foreach (System.Collections.DictionaryEntry entry in values) {
                string name = ((string)entry.Key).Substring(((string)entry.Key).LastIndexOf('/') + 1);
                object[] pair = (object[])entry.Value;
                string text = (string)pair[0];
                string kind = pair[1] as string;
                body[name] = text == null ? (Newtonsoft.Json.Linq.JToken)Newtonsoft.Json.Linq.JValue.CreateNull()
                    : kind == "array" || kind == "number" ? Newtonsoft.Json.Linq.JToken.Parse(text) : new Newtonsoft.Json.Linq.JValue(text);
            }
            return body.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
