using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace bj220w {
    // The state that the members of the part's request framework (written from their callers) keep.

    internal partial class NWs {
        internal readonly NDK values = new NDK();
        internal readonly Dictionary<string, VjL> stores = new Dictionary<string, VjL>(StringComparer.OrdinalIgnoreCase);
        internal readonly Dictionary<string, object> handlers = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        internal readonly List<object> executors = new List<object>();
        internal readonly List<object[]> calls = new List<object[]>();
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
        internal readonly NDK values = new NDK();
    }

    internal partial class pg {
        internal readonly VBA<string> values = new VBA<string>();
    }

    internal partial class mV {
        internal readonly List<NDK> rows = new List<NDK>();
        internal int position = -1;
    }

    internal partial class gK {
        internal string value;
        internal bool sent;
    }

    internal partial class NIW {
        internal string name;
        internal string text;
    }

    internal partial class VgT {
        internal readonly VBA<gg> errors = new VBA<gg>();
        internal readonly VBA<NLB> rows = new VBA<NLB>();
    }

    internal partial class NLg {
        internal readonly Queue<NLB> queue = new Queue<NLB>();
        internal readonly List<VyB> pageHandlers = new List<VyB>();
        internal int pages;
    }

    internal partial class NZu {
        internal NWs settings;
    }

    internal partial class AX {
        internal readonly VBA<NLB> rows = new VBA<NLB>();
    }

    internal abstract partial class KE<T> {
        internal readonly VBA<string> sorted = new VBA<string>();
    }

    internal partial class NLO {
        internal NIF current = new NIF();
        internal readonly List<NBF> running = new List<NBF>();
        internal readonly List<string> errors = new List<string>();
    }

    internal partial class NOV {
        internal Xp connection;
        internal Nju correlation;
        internal NNB model;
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
        internal readonly VBA<NjR> referenced = new VBA<NjR>();
    }

    internal partial class Nju {
        internal readonly VBA<NjW> columns = new VBA<NjW>();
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

    internal partial class NOL {
        internal VZR operand;
    }

    internal partial class OuB {
        internal bool ready;
    }

    internal partial class yg {
        internal readonly NDK values = new NDK();
    }

    internal partial class VjL {
        internal bool saved;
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
    internal partial class NOX {
        private readonly NNO options;
        private readonly IDataStatement statement;

        public NOX(NNO options, IDataStatement statement) {
            this.options = options;
            this.statement = statement;
        }
    }

    internal abstract partial class NZI {
        internal readonly VBA<NLB> rows = new VBA<NLB>();
    }

    internal partial class NOu<TKey, TValue> {
        internal readonly List<object> visited = new List<object>();
    }

    internal partial class NZO {
        internal NWs settings;
        internal IDataConnection connection;
        internal NLB properties;
        internal readonly NDK marked = new NDK();
    }
}

namespace bj220w {
    internal partial class Fm {
        internal ED connection;
        internal readonly Dictionary<string, FK> definitions = new Dictionary<string, FK>(StringComparer.OrdinalIgnoreCase);
        internal readonly List<object[]> executed = new List<object[]>();
    }
}

namespace bj220w {
    /// <summary>The kinds of metadata the cache (VVK) keeps.</summary>
    internal enum VVE {
        CATALOGSPROPERTY,
        SCHEMASPROPERTY,
        TABLESPROPERTY,
        VIEWSPROPERTY,
        TABLEMATCHPROPERTY
    }

    /// <summary>The state of a cached metadata level: never loaded, loaded in full, or loaded in part.</summary>
    internal enum VVq {
        Unknown,
        Complete,
        Partial
    }

    internal partial class yg {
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
