/*
 * Holds the provider's public ADO.NET surface: the factory, transaction, command, parameters,
 * reader and command builder, plus helpers a property grid uses to edit connection settings. A
 * query's path is CouchbaseCommand.ExecuteDbDataReader, which needs an open connection, turns a
 * stored-procedure call into EXEC text and converts the parameters to the engine's QueryParameter
 * values. It then has the connection's data-access layer create and run a statement, records the
 * rows affected on the connection and wraps the result in a CouchbaseDataReader. ExecuteNonQuery
 * and ExecuteScalar both go through that method and dispose the reader they get. The grid helpers
 * read attributes placed on the builder's properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Couchbase.Provider;
using EvdeFen.Sql;

namespace System.Data.CData.Couchbase {

	/// <summary>Fired when the provider writes a log message.</summary>
	public delegate void ConnectionLogHandler(object sender, string message);

	/// <summary>Fired when a schema synchronization changes a table or a row.</summary>
	public delegate void SyncTransformEventHandler(object sender, TransformEventArgs e);

	/// <summary>A schema definition an application gives the connection (SetSchemaDefinition).</summary>
	public interface ISchemaDefinition {
	}

	public partial class CouchbaseConnectionStringBuilder {
		private bool _NumericStrings;
		private bool _Offline;
		private string _Other;
		private int _Pagesize;
		private string _Password;
		private string _PeriodsSeparator;
		private int _PoolIdleTimeout;
		private int _PoolMaxSize;
		private int _PoolMinSize;
		private int _PoolWaitTime;
		private string _ProxyAuthScheme;
		private bool _ProxyAutoDetect;
		private string _ProxyExceptions;
		private string _ProxyPassword;
		private int _ProxyPort;
		private string _ProxyServer;
		private string _ProxySSLType;
		private string _ProxyUser;
		private string _PseudoColumns;
		private string _QueryExecutionTimeout;
		private bool _QueryPassthrough;
		private bool _Readonly;
		private int _RowScanDepth;
		private string _RTK;
		private string _Server;
		private string _SSLClientCert;
		private string _SSLClientCertPassword;
		private string _SSLClientCertSubject;
		private string _SSLClientCertType;
		private string _SSLServerCert;
		private string _StrictComparison;
		private string _Tables;
		private string _TableSupport;
		private int _Timeout;
		private string _TransactionDurability;
		private string _TransactionTimeout;
		private string _TypeDetectionScheme;
		private bool _UpdateNullValues;
		private bool _UseCollectionsForDDL;
		private bool _UseConnectionPooling;
		private string _User;
		private bool _UseSSL;
		private string _UseTransactions;
		private bool _ValidateJSONParameters;
		private string _Verbosity;
		private string _Views;
		private string _WebConsolePort;
		private Dictionary<string, string> _undocumentedProperties;
		private List<string> _providerUndocumentedPropertyList;

		/// <summary>Marks the settings a property grid shows among the connection's main ones.</summary>
		[AttributeUsage(AttributeTargets.Property)]
		public sealed class MyBrowsableAttribute : Attribute {
		}
	}

	/// <summary>The values a setting takes, for a property grid's list (comma-separated).</summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class CandidateValueAttribute : Attribute {
		/// <summary>
		/// The values are kept as one string and split on commas by the converter with no trimming,
		/// so "Full, None" offers "Full" and " None" with its leading space.
		/// </summary>
		public CandidateValueAttribute(string values) {
			Values = values;
		}

		public string Values { get; private set; }
	}

	/// <summary>Offers a setting's candidate values (CandidateValue) as the grid's list; any other text is kept as typed.</summary>
	public class CouchbaseConnectionStringBuilderConverter : StringConverter {
		/// <summary>
		/// A null context, a context with no property descriptor, or a property with no
		/// CandidateValue attribute all give an empty array, so the grid then shows no list.
		/// </summary>
		private static string[] Candidates(ITypeDescriptorContext context) {
			CandidateValueAttribute candidates = context == null || context.PropertyDescriptor == null ? null : (CandidateValueAttribute)context.PropertyDescriptor.Attributes[typeof(CandidateValueAttribute)];
			return candidates == null ? new string[0] : candidates.Values.Split(',');
		}

		/// <summary>
		/// A list is offered only when the property has at least one candidate value.
		/// </summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			return Candidates(context).Length > 0;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
			return new StandardValuesCollection(Candidates(context));
		}
	}

	/// <summary>Gives a property grid the builder's settings in name order.</summary>
	public class CouchbaseConnectionStringBuilderPropertySorter : ExpandableObjectConverter {
		/// <summary>
		/// The true argument makes TypeDescriptor skip any custom type descriptor of the value.
		/// Ordinal ordering puts capitals first, so "Zeta" sorts before "alpha".
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes, true);
			return properties.Sort(properties.Cast<PropertyDescriptor>().Select(p => p.Name).OrderBy(n => n, StringComparer.Ordinal).ToArray());
		}
	}

	/// <summary>Picks a file for a setting.</summary>
	public class FileSelector : UITypeEditor {
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			return UITypeEditorEditStyle.Modal;
		}

		/// <summary>
		/// The dialog opens on the current value when it is a string, else with no file name.
		/// Cancelling returns the old value unchanged.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
			using (OpenFileDialog dialog = new OpenFileDialog()) {
				dialog.FileName = value as string;
				return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : value;
			}
		}
	}

	/// <summary>Picks a folder for a setting.</summary>
	public class FolderSelector : UITypeEditor {
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			return UITypeEditorEditStyle.Modal;
		}

		/// <summary>
		/// As with FileSelector, cancelling the dialog keeps the old value.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
			using (FolderBrowserDialog dialog = new FolderBrowserDialog()) {
				dialog.SelectedPath = value as string;
				return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedPath : value;
			}
		}
	}

	/// <summary>Shows the About text of the connection.</summary>
	public class AboutCouchbaseConnectionTypeEditor : UITypeEditor {
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			return UITypeEditorEditStyle.Modal;
		}

		/// <summary>
		/// Convert.ToString turns a null value into an empty message. The value is returned as it
		/// came, so showing the text never changes the setting.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
			MessageBox.Show(Convert.ToString(value, CultureInfo.InvariantCulture), "About");
			return value;
		}
	}

	/// <summary>
	/// The licence provider of the connection. No licence is held: every request for one is refused.
	/// </summary>
	public class CouchbaseConnectionExtraValues : LicenseProvider {
		/// <summary>
		/// A caller that asks without exceptions gets null instead of a LicenseException.
		/// </summary>
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions) {
			if (allowExceptions) {
				throw new LicenseException(type, instance, "No valid license was found for " + type.Name + ".");
			}
			return null;
		}
	}

	/// <summary>The provider's factory of its ADO.NET objects (invariant name System.Data.CData.Couchbase).</summary>
	public sealed class CouchbaseProviderFactory : DbProviderFactory {
		/// <summary>
		/// The one shared factory; the private constructor stops others being made, and each Create
		/// method returns a new object.
		/// </summary>
		public static readonly CouchbaseProviderFactory Instance = new CouchbaseProviderFactory();

		private CouchbaseProviderFactory() {
		}

		public override DbCommand CreateCommand() {
			return new CouchbaseCommand();
		}

		public override DbCommandBuilder CreateCommandBuilder() {
			return new CouchbaseCommandBuilder();
		}

		public override DbConnection CreateConnection() {
			return new CouchbaseConnection();
		}

		public override DbConnectionStringBuilder CreateConnectionStringBuilder() {
			return new CouchbaseConnectionStringBuilder();
		}

		public override DbDataAdapter CreateDataAdapter() {
			return new CouchbaseDataAdapter();
		}

		public override DbParameter CreateParameter() {
			return new CouchbaseParameter();
		}
	}

	/// <summary>A transaction of a connection (through its data connection when the provider takes transactions).</summary>
	public sealed class CouchbaseTransaction : DbTransaction {
		private CouchbaseConnection connection;
		private readonly IsolationLevel isolationLevel;
		private readonly bool active;

		/// <summary>
		/// This constructor leaves active false, so Commit and Rollback only drop the connection
		/// reference and never reach the data connection.
		/// </summary>
		internal CouchbaseTransaction(CouchbaseConnection connection) {
			this.connection = connection;
			isolationLevel = IsolationLevel.Unspecified;
		}

		/// <summary>
		/// Only a transaction made here with an isolation level is active and forwards Commit and
		/// Rollback to the connection's data connection.
		/// </summary>
		internal CouchbaseTransaction(CouchbaseConnection connection, IsolationLevel isolationLevel) {
			this.connection = connection;
			this.isolationLevel = isolationLevel;
			active = true;
		}

		protected override DbConnection DbConnection {
			get { return connection; }
		}

		public override IsolationLevel IsolationLevel {
			get { return isolationLevel; }
		}

		/// <summary>
		/// The connection is cleared after the call, so a second Commit or Rollback does nothing
		/// and DbConnection then returns null.
		/// </summary>
		public override void Commit() {
			if (active && connection != null) {
				connection.DataConnection.CommitTransaction();
			}
			connection = null;
		}

		public override void Rollback() {
			if (active && connection != null) {
				connection.DataConnection.RollbackTransaction();
			}
			connection = null;
		}

		/// <summary>
		/// Disposing only drops the connection reference; it neither commits nor rolls back.
		/// </summary>
		protected override void Dispose(bool disposing) {
			connection = null;
			base.Dispose(disposing);
		}
	}

	/// <summary>A command of the provider: its text runs through the connection's data-access chain.</summary>
	public class CouchbaseCommand : DbCommand {
		private readonly CouchbaseParameterCollection parameters = new CouchbaseParameterCollection();
		private CouchbaseConnection connection;

		/// <summary>
		/// An empty text, so CommandText is not null on a command built this way.
		/// </summary>
		public CouchbaseCommand() {
			CommandText = "";
		}

		public CouchbaseCommand(string commandText, CouchbaseConnection connection) {
			CommandText = commandText;
			this.connection = connection;
		}

		public override string CommandText { get; set; }

		public override int CommandTimeout { get; set; }

		public override CommandType CommandType { get; set; }

		public override bool DesignTimeVisible { get; set; }

		public override UpdateRowSource UpdatedRowSource { get; set; }

		/// <summary>
		/// The setter casts, so assigning a connection of another type throws InvalidCastException;
		/// null is accepted.
		/// </summary>
		protected override DbConnection DbConnection {
			get { return connection; }
			set { connection = (CouchbaseConnection)value; }
		}

		protected override DbParameterCollection DbParameterCollection {
			get { return parameters; }
		}

		protected override DbTransaction DbTransaction { get; set; }

		public override void Cancel() {
		}

		public override void Prepare() {
		}

		protected override DbParameter CreateDbParameter() {
			return new CouchbaseParameter();
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) {
			// A command with no connection, or one not Open, fails before any text is built.
			if (connection == null || connection.State != ConnectionState.Open) {
				throw new InvalidOperationException("The command needs an open connection.");
			}
			string text = CommandText;
			// For a stored procedure each parameter is passed by name. With CommandText "GetItems"
			// and parameters "@id" and "name", i = 0 gives " @id = @id" and i = 1 gives ", @name =
			// @name", making "EXEC GetItems @id = @id, @name = @name".
			if (CommandType == CommandType.StoredProcedure) {
				text = "EXEC " + CommandText + string.Concat(parameters.Cast<CouchbaseParameter>().Select((p, i) => (i == 0 ? " " : ", ") + "@" + p.ParameterName.TrimStart('@') + " = @" + p.ParameterName.TrimStart('@')));
			}
			// Names go to the engine as the parameters hold them, with any leading @ kept.
			// DBNull.Value becomes null, and the DbType is mapped through ValueType.
			QueryParameterCollection values = new QueryParameterCollection();
			foreach (CouchbaseParameter parameter in parameters) {
				values.Add(new QueryParameter(parameter.ParameterName, (int)parameter.ValueType, parameter.Value == DBNull.Value ? null : parameter.Value));
			}
			NativeConnection native = connection.DataConnection;
			// The CommandType is passed as its number with the parsed text, and the time-out is
			// set on the statement before it runs.
			IDataStatement statement = native.Access.CreateStatement(new SQLQuery(new SqlParser(text), (int)CommandType));
			statement.SetTimeout(CommandTimeout);
			IResultSet result;
			// DbExceptions pass through unchanged, with their stack kept by the bare throw; any
			// other exception is wrapped by ExceptionMapper.Wrap before it reaches the caller.
			try {
				result = native.Access.ExecuteQuery(statement, values, (int)behavior);
			} catch (DbException) {
				throw;
			} catch (Exception ex) {
				throw ExceptionMapper.Wrap(ex);
			}
			// The row count is stored on the connection before the reader is returned, so it is
			// there even if the caller never reads.
			connection.SetLastResult(new Hashtable { { "RowsAffected", result.GetRowsAffected() } });
			return new CouchbaseDataReader(result);
		}

		/// <summary>
		/// Disposing the reader closes it, which also closes the engine's result. The count comes
		/// from the result's GetRowsAffected.
		/// </summary>
		public override int ExecuteNonQuery() {
			using (DbDataReader reader = ExecuteDbDataReader(CommandBehavior.Default)) {
				return reader.RecordsAffected;
			}
		}

		/// <summary>
		/// No row or no columns gives null, while a null value in the first cell gives DBNull.Value
		/// through GetValue.
		/// </summary>
		public override object ExecuteScalar() {
			using (DbDataReader reader = ExecuteDbDataReader(CommandBehavior.Default)) {
				return reader.Read() && reader.FieldCount > 0 ? reader.GetValue(0) : null;
			}
		}
	}

	/// <summary>A parameter of a command.</summary>
	public sealed class CouchbaseParameter : DbParameter {
		private object value;

		/// <summary>
		/// String is the default type, and ResetDbType restores it.
		/// </summary>
		public override DbType DbType { get; set; } = DbType.String;

		public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;

		public override bool IsNullable { get; set; }

		public override string ParameterName { get; set; } = "";

		public override int Size { get; set; }

		public override string SourceColumn { get; set; } = "";

		public override bool SourceColumnNullMapping { get; set; }

		public override object Value {
			get { return value; }
			set { this.value = value; }
		}

		public override void ResetDbType() {
			DbType = DbType.String;
		}

		/// <summary>The engine's value type of the parameter's type.</summary>
		internal SqlValueType ValueType {
			// Unsigned types map to the signed engine type one size up the name list: UInt32 gives
			// INTEGER and UInt64 gives LONG. Single gives FLOAT, and any type not listed, such as
			// Guid or Object, gives UNKNOWN.
			get {
				switch (DbType) {
					case DbType.Boolean: return SqlValueType.BOOLEAN;
					case DbType.Byte: case DbType.SByte: return SqlValueType.BYTE;
					case DbType.Int16: case DbType.UInt16: return SqlValueType.SHORT;
					case DbType.Int32: case DbType.UInt32: return SqlValueType.INTEGER;
					case DbType.Int64: case DbType.UInt64: return SqlValueType.LONG;
					case DbType.Decimal: case DbType.Currency: case DbType.VarNumeric: return SqlValueType.DECIMAL;
					case DbType.Double: case DbType.Single: return SqlValueType.FLOAT;
					case DbType.Date: case DbType.DateTime: case DbType.DateTime2: case DbType.DateTimeOffset: case DbType.Time: return SqlValueType.DATETIME;
					case DbType.Xml: return SqlValueType.XML;
					case DbType.Binary: return SqlValueType.BINARY;
					case DbType.String: case DbType.AnsiString: case DbType.StringFixedLength: case DbType.AnsiStringFixedLength: return SqlValueType.STRING;
					default: return SqlValueType.UNKNOWN;
				}
			}
		}
	}

	/// <summary>The parameters of a command.</summary>
	public sealed class CouchbaseParameterCollection : DbParameterCollection {
		private readonly List<CouchbaseParameter> items = new List<CouchbaseParameter>();

		public override int Count {
			get { return items.Count; }
		}

		public override object SyncRoot {
			get { return items; }
		}

		/// <summary>
		/// The cast makes adding anything but a CouchbaseParameter throw InvalidCastException. The
		/// result is the new index, so the third parameter added returns 2.
		/// </summary>
		public override int Add(object value) {
			items.Add((CouchbaseParameter)value);
			return items.Count - 1;
		}

		/// <summary>
		/// Each item goes through Add, so a wrong item throws partway and leaves the earlier ones
		/// added.
		/// </summary>
		public override void AddRange(Array values) {
			foreach (object value in values) {
				Add(value);
			}
		}

		public override void Clear() {
			items.Clear();
		}

		public override bool Contains(object value) {
			return items.Contains(value as CouchbaseParameter);
		}

		public override bool Contains(string value) {
			return IndexOf(value) >= 0;
		}

		public override void CopyTo(Array array, int index) {
			((ICollection)items).CopyTo(array, index);
		}

		public override IEnumerator GetEnumerator() {
			return items.GetEnumerator();
		}

		public override int IndexOf(object value) {
			return items.IndexOf(value as CouchbaseParameter);
		}

		public override int IndexOf(string parameterName) {
			return items.FindIndex(p => string.Equals(p.ParameterName.TrimStart('@'), (parameterName ?? "").TrimStart('@'), StringComparison.OrdinalIgnoreCase));
		}

		public override void Insert(int index, object value) {
			items.Insert(index, (CouchbaseParameter)value);
		}

		public override void Remove(object value) {
			items.Remove(value as CouchbaseParameter);
		}

		public override void RemoveAt(int index) {
			items.RemoveAt(index);
		}

		/// <summary>
		/// With a missing name IndexOf gives -1, so this and the name-based GetParameter and
		/// SetParameter throw ArgumentOutOfRangeException from the list.
		/// </summary>
		public override void RemoveAt(string parameterName) {
			items.RemoveAt(IndexOf(parameterName));
		}

		protected override DbParameter GetParameter(int index) {
			return items[index];
		}

		protected override DbParameter GetParameter(string parameterName) {
			return items[IndexOf(parameterName)];
		}

		protected override void SetParameter(int index, DbParameter value) {
			items[index] = (CouchbaseParameter)value;
		}

		protected override void SetParameter(string parameterName, DbParameter value) {
			items[IndexOf(parameterName)] = (CouchbaseParameter)value;
		}
	}

	/// <summary>Reads the rows of a command's result.</summary>
	public sealed class CouchbaseDataReader : DbDataReader {
		private readonly IResultSet result;
		private readonly ColumnInfo[] columns;
		private bool closed;
		private bool hasRows;
		private bool peeked;

		/// <summary>
		/// Missing metadata counts as no columns. The constructor reads one row to learn HasRows,
		/// then Absolute(-1) moves back before the first row so the caller's first Read returns
		/// that row again.
		/// </summary>
		internal CouchbaseDataReader(IResultSet result) {
			this.result = result;
			columns = result.GetMetadata() ?? new ColumnInfo[0];
			hasRows = result.Next();
			peeked = true;
			result.Absolute(-1);
		}

		public override int Depth {
			get { return 0; }
		}

		public override int FieldCount {
			get { return columns.Length; }
		}

		public override bool HasRows {
			get { return hasRows; }
		}

		public override bool IsClosed {
			get { return closed; }
		}

		/// <summary>
		/// Read from the result on each call, not cached.
		/// </summary>
		public override int RecordsAffected {
			get { return result.GetRowsAffected(); }
		}

		public override object this[int ordinal] {
			get { return GetValue(ordinal); }
		}

		public override object this[string name] {
			get { return GetValue(GetOrdinal(name)); }
		}

		/// <summary>
		/// Each call moves the result on one row; false means no row is current.
		/// </summary>
		public override bool Read() {
			peeked = false;
			return result.Next();
		}

		/// <summary>
		/// A result has only one set of rows, so there is never a next one.
		/// </summary>
		public override bool NextResult() {
			return false;
		}

		public override void Close() {
			closed = true;
			result.Close();
		}

		public override string GetName(int ordinal) {
			return columns[ordinal].GetColumnName();
		}

		/// <summary>
		/// Names match ignoring case, and the first match wins. An unknown name throws
		/// IndexOutOfRangeException instead of returning -1.
		/// </summary>
		public override int GetOrdinal(string name) {
			int ordinal = Array.FindIndex(columns, c => string.Equals(c.GetColumnName(), name, StringComparison.OrdinalIgnoreCase));
			if (ordinal < 0) {
				throw new IndexOutOfRangeException("No column " + name);
			}
			return ordinal;
		}

		public override string GetDataTypeName(int ordinal) {
			return columns[ordinal].GetDataTypeName();
		}

		/// <summary>
		/// Maps the engine's type code to a CLR type. Codes 7 and 21 both give decimal, 5 and 6
		/// give DateTime, and any code not listed gives string.
		/// </summary>
		public override Type GetFieldType(int ordinal) {
			switch (columns[ordinal].GetDataType()) {
				case 3: return typeof(bool);
				case 10: return typeof(short);
				case 11: return typeof(int);
				case 12: return typeof(long);
				case 7: case 21: return typeof(decimal);
				case 8: return typeof(double);
				case 15: return typeof(float);
				case 5: case 6: return typeof(DateTime);
				default: return typeof(string);
			}
		}

		/// <summary>
		/// A null from the engine comes back as DBNull.Value; IsDBNull tests the raw null.
		/// </summary>
		public override object GetValue(int ordinal) {
			return result.GetValue(ordinal) ?? DBNull.Value;
		}

		/// <summary>
		/// Copies as many values as both sides hold: an array of 2 against 5 columns fills 2 and
		/// returns 2.
		/// </summary>
		public override int GetValues(object[] values) {
			int count = Math.Min(values.Length, columns.Length);
			for (int i = 0; i < count; i++) {
				values[i] = GetValue(i);
			}
			return count;
		}

		public override bool IsDBNull(int ordinal) {
			return result.GetValue(ordinal) == null;
		}

		/// <summary>
		/// The typed getters convert with the invariant culture, so a DBNull value makes them throw
		/// InvalidCastException.
		/// </summary>
		public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal), CultureInfo.InvariantCulture); }
		/// <summary>
		/// The value is parsed from its text; a null value converts to an empty string, which the
		/// Guid constructor rejects with FormatException.
		/// </summary>
		public override Guid GetGuid(int ordinal) { return new Guid(GetString(ordinal)); }
		public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal), CultureInfo.InvariantCulture); }
		public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture); }

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) {
			throw new NotSupportedException("The provider's values are not binary.");
		}

		/// <summary>
		/// With text "hello", dataOffset 2 and length 10, count is min(10, 5 - 2) = 3 and "llo" is
		/// copied. An offset past the end gives 0, and a null buffer returns the count without
		/// copying.
		/// </summary>
		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) {
			string text = GetString(ordinal);
			int count = Math.Max(0, Math.Min(length, text.Length - (int)dataOffset));
			if (buffer != null) {
				text.CopyTo((int)dataOffset, buffer, bufferOffset, count);
			}
			return count;
		}

		public override IEnumerator GetEnumerator() {
			return new DbEnumerator(this);
		}

		/// <summary>
		/// One row per column with its name, ordinal, size, CLR type from GetFieldType, key flag
		/// and nullability.
		/// </summary>
		public override DataTable GetSchemaTable() {
			DataTable table = new DataTable("SchemaTable");
			table.Columns.Add("ColumnName", typeof(string));
			table.Columns.Add("ColumnOrdinal", typeof(int));
			table.Columns.Add("ColumnSize", typeof(int));
			table.Columns.Add("DataType", typeof(Type));
			table.Columns.Add("IsKey", typeof(bool));
			table.Columns.Add("AllowDBNull", typeof(bool));
			for (int i = 0; i < columns.Length; i++) {
				table.Rows.Add(columns[i].GetColumnName(), i, columns[i].GetColumnSize(), GetFieldType(i), columns[i].GetIsKey(), columns[i].GetIsNullable());
			}
			return table;
		}
	}

	public sealed class CouchbaseDataAdapter : DbDataAdapter {
	}

	public sealed class CouchbaseCommandBuilder : DbCommandBuilder {
		/// <summary>
		/// No parameter details are adjusted, so parameters keep what the base builder sets.
		/// </summary>
		protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, System.Data.StatementType statementType, bool whereClause) {
		}

		protected override string GetParameterName(int parameterOrdinal) {
			return "@p" + parameterOrdinal.ToString(CultureInfo.InvariantCulture);
		}

		protected override string GetParameterName(string parameterName) {
			return "@" + parameterName;
		}

		protected override string GetParameterPlaceholder(int parameterOrdinal) {
			return GetParameterName(parameterOrdinal);
		}

		/// <summary>
		/// No RowUpdating handler is attached to the adapter.
		/// </summary>
		protected override void SetRowUpdatingHandler(DbDataAdapter adapter) {
		}
	}
}

namespace Couchbase.Provider {

	/// <summary>The connection, command and builder the internal factory (CouchbaseProviderFactory2) hands out: the public ones.</summary>
	internal sealed class CouchbaseConnection2 : System.Data.CData.Couchbase.CouchbaseConnection {
	}

	internal sealed class CouchbaseCommand2 : System.Data.CData.Couchbase.CouchbaseCommand {
	}

	internal sealed class CouchbaseConnectionStringBuilder2 : System.Data.CData.Couchbase.CouchbaseConnectionStringBuilder {
	}

	/// <summary>The data sources of the provider: none are listed (the factory says it has no enumerator).</summary>
	internal sealed class CouchbaseDataSourceEnumerator : DbDataSourceEnumerator {
		/// <summary>
		/// The table has the four columns ServerName, InstanceName, IsClustered and Version but
		/// never any rows.
		/// </summary>
		public override DataTable GetDataSources() {
			DataTable table = new DataTable("DataSources");
			table.Columns.Add("ServerName");
			table.Columns.Add("InstanceName");
			table.Columns.Add("IsClustered", typeof(bool));
			table.Columns.Add("Version");
			return table;
		}
	}
}
