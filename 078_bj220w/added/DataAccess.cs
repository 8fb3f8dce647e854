using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace bj220w {
    /// <summary>The members of yBj that its file calls and does not hold.</summary>
    internal partial class yBj {
    }
}

namespace bj220w {
    /// <summary>How a table link filters a query (LinkFilterDataAccess picks the SQL template by it).</summary>
    internal enum LinkFilterKind {
        NONE,
        NON_QUERY_TABLE,
        REFER_CONNECTION_PROPERTY,
        JOIN_TWO_TABLES,
        TABLE_COLUMN
    }

    /// <summary>
    /// A link from a table's column to another table: l is the column, k the linked table, c the linked column,
    /// W a connection property that gives the value, L a list of values, H an extra condition; s is how it
    /// filters (set by LinkFilterDataAccess).
    /// </summary>
    internal sealed class TableLink {
        public LinkFilterKind s;
        public string l;
        public string k;
        public string c;
        public string W;
        public string[] L;
        public string H;
    }

    internal partial class LinkFilterDataAccess {
        /// <summary>The data connection whose properties the links read.</summary>
        private readonly DataConnectionBase h;

        /// <summary>Under OR, neither branch is recorded when this is set.</summary>
        private bool cps = true;

        /// <summary>The filters that the query's own criteria give, by "table.column" (lower case).</summary>
        private NjI<string, OOZ> f = new NjI<string, OOZ>();

        /// <summary>How many links of a table may be applied (1 when a table is not listed).</summary>
        private NjI<string, int> l = new NjI<string, int>();

        public LinkFilterDataAccess(DataConnectionBase connection, IDataAccess next) : base(connection, next) {
            h = connection;
        }

        private sealed partial class LB {
            /// <summary>The data connection.</summary>
            private DataConnectionBase A;
            /// <summary>The table and its alias that the link filters.</summary>
            private string T;
            private string Q;
            /// <summary>The link.</summary>
            private TableLink cpt;
            /// <summary>The tables seen in the statement being modified.</summary>
            private VBA<SqlTable> S;
            /// <summary>The sub-queries this modifier inserted itself.</summary>
            private VBA<SqlStatement> M;
            /// <summary>Whether the condition was added to the current statement.</summary>
            private bool F;
        }

        private sealed partial class Lz {
            /// <summary>The query statements collected.</summary>
            private VBA<SqlQueryStatement> C;
            /// <summary>The parsed query.</summary>
            private SqlParser V;
        }
    }

    internal partial class OVy {
        /// <summary>The views, the tables and the schemas this layer lists (none unless filled).</summary>
        private static TableInfo[] K;
        private static TableInfo[] T;
        private static SchemaInfo[] w;

        public OVy(IDataConnection connection, IDataAccess next) : base(connection, next) {
        }
    }

    internal partial class OOc {
        /// <summary>The tables and schemas this layer lists (none), and whether it is on.</summary>
        private static TableInfo[] j = new TableInfo[0];
        private static SchemaInfo[] t = new SchemaInfo[0];
        private static bool h;

        public OOc(IDataConnection connection, IDataAccess next) : base(connection, next) {
        }
    }
}

namespace bj220w {
    /// <summary>
    /// The base of the query executor layer: fs prepares a query before it runs (ExecuteQuery calls it for the
    /// query of the statement, then passes the statement on); fP lists, per table, the parent columns that
    /// can give its required inputs.
    /// </summary>
    internal abstract partial class QueryExecutorBase : ProxyIDataAccess {
        /// <summary>The data connection.</summary>
        protected IDataConnection j;

        protected QueryExecutorBase(IDataConnection connection, IDataAccess next) : base(connection, next) {
            j = connection;
        }

        public abstract VBA<QueryExecutorBase.LI> fP(string table);

        public virtual void fs(SQLQuery query) {
        }

        public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int rowLimit) {
            fs(statement.GetQuery());
            return base.ExecuteQuery(statement, parameters, rowLimit);
        }

        /// <summary>A parent table and column that gives an input of a table (and the input's name).</summary>
        internal sealed class LI {
            public LI(string table, string column, string input) : this(table, column, input, null) {
            }

            public LI(string table, string column, string input, string name) {
                Table = table;
                Column = column;
                Input = input;
                Name = name;
            }

            public string Table { get; private set; }

            public string Column { get; private set; }

            public string Input { get; private set; }

            public string Name { get; private set; }
        }
    }
}

namespace bj220w {
    /// <summary>A data access that gives its JIRA connection (the system tables read it).</summary>
    internal interface JIRADataSource {
        Jira GetConnection();
    }

    /// <summary>A data access that gives its data connection.</summary>
    internal interface IDataConnectionSource {
        DataConnectionBase GetConnection();
    }

    internal partial class LinkFilterDataAccess : JIRADataSource, IDataConnectionSource {
        Jira JIRADataSource.GetConnection() {
            return h as Jira;
        }

        DataConnectionBase IDataConnectionSource.GetConnection() {
            return h;
        }
    }

    /// <summary>The last batch a connection ran: its statement (a), table (r), batch id (V) and result rows (N).</summary>
    internal sealed class LastBatchInfo {
        private readonly SqlParser statement;
        private readonly string batch;
        private readonly VBA<ValueRow> results;

        public LastBatchInfo(SqlParser statement, string batch, VBA<ValueRow> results) {
            this.statement = statement;
            this.batch = batch;
            this.results = results;
        }

        internal SqlParser a() { return statement; }
        internal SqlTable r() { return statement.GetStatement().GetTable(); }
        internal string V() { return batch; }
        internal VBA<ValueRow> N() { return results; }
    }

    /// <summary>The provider of a connection's own tables (LastResultInfo): statements and access through its data access.</summary>
    internal sealed class LastResultInfoProvider {
        private readonly Jira connection;

        public LastResultInfoProvider(DataConnectionBase connection) {
            this.connection = connection as Jira;
        }

        internal IDataAccess J(SqlTable table) {
            return connection == null ? null : connection.GetDataAccess();
        }

        internal IDataStatement F(SqlTable table) {
            IDataAccess access = J(table);
            return access == null ? null : access.CreateStatement(new SQLQuery(SqlParser.Parse("SELECT * FROM [" + table.GetName() + "]"), 1));
        }
    }
}
