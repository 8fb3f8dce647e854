using System.Data.Common;

namespace System.Data.CData.NetSuite
{
    /// <summary>A statement on a NetSuite connection.</summary>
    public sealed class NetSuiteCommand : DbCommand
    {
        private NetSuiteConnection connection;
        private readonly NetSuiteParameterCollection parameters = new NetSuiteParameterCollection();

        public NetSuiteCommand() { }

        public NetSuiteCommand(string commandText, NetSuiteConnection connection)
        {
            CommandText = commandText;
            this.connection = connection;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get { return connection; } set { connection = (NetSuiteConnection)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return parameters; } }
        protected override DbTransaction DbTransaction { get; set; }

        public override void Cancel() { }
        public override void Prepare() { }

        protected override DbParameter CreateDbParameter()
        {
            return new NetSuiteParameter();
        }

        public override int ExecuteNonQuery()
        {
            using (DbDataReader reader = ExecuteDbDataReader(CommandBehavior.Default)) return reader.RecordsAffected;
        }

        public override object ExecuteScalar()
        {
            using (DbDataReader reader = ExecuteDbDataReader(CommandBehavior.Default)) return reader.Read() ? reader.GetValue(0) : null;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            if (connection == null) throw new InvalidOperationException("The command has no connection.");
            // The licence check reads the provider the connection builds on first use.
            ConnectionProvider provider = connection.DataConnection;
            connection.ValidateLicense();
            return provider.Execute(CommandText, parameters).CreateDataReader();
        }
    }

    /// <summary>A parameter of a NetSuite command.</summary>
    public sealed class NetSuiteParameter : DbParameter
    {
        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; }
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override object Value { get; set; }
        public override void ResetDbType() { DbType = DbType.String; }
    }

    /// <summary>The parameters of a NetSuite command.</summary>
    public sealed class NetSuiteParameterCollection : DbParameterCollection
    {
        private readonly Collections.Generic.List<DbParameter> items = new Collections.Generic.List<DbParameter>();

        public override int Count { get { return items.Count; } }
        public override object SyncRoot { get { return items; } }
        public override int Add(object value) { items.Add((DbParameter)value); return items.Count - 1; }
        public override void AddRange(Array values) { foreach (object value in values) Add(value); }
        public override void Clear() { items.Clear(); }
        public override bool Contains(object value) { return items.Contains((DbParameter)value); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((Collections.ICollection)items).CopyTo(array, index); }
        public override Collections.IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        public override int IndexOf(object value) { return items.IndexOf((DbParameter)value); }
        public override int IndexOf(string parameterName) { return items.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase)); }
        public override void Insert(int index, object value) { items.Insert(index, (DbParameter)value); }
        public override void Remove(object value) { items.Remove((DbParameter)value); }
        public override void RemoveAt(int index) { items.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { items.RemoveAt(IndexOf(parameterName)); }
        protected override DbParameter GetParameter(int index) { return items[index]; }
        protected override DbParameter GetParameter(string parameterName) { return items[IndexOf(parameterName)]; }
        protected override void SetParameter(int index, DbParameter value) { items[index] = value; }
        protected override void SetParameter(string parameterName, DbParameter value) { items[IndexOf(parameterName)] = value; }
    }

    /// <summary>The ADO.NET provider factory of the NetSuite provider.</summary>
    public sealed class NetSuiteProviderFactory : DbProviderFactory
    {
        public static readonly NetSuiteProviderFactory Instance = new NetSuiteProviderFactory();

        public override DbConnection CreateConnection() { return new NetSuiteConnection(); }
        public override DbCommand CreateCommand() { return new NetSuiteCommand(); }
        public override DbParameter CreateParameter() { return new NetSuiteParameter(); }
        public override DbConnectionStringBuilder CreateConnectionStringBuilder() { return new NetSuiteConnectionStringBuilder(); }
    }
}
