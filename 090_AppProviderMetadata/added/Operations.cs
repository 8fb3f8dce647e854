using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using EvdeFen.Sql;

namespace App.ProviderMetadata
{
	/// <summary>A stored operation (RunCommand, RunBatchCommand, CreateSchema).</summary>
	internal interface IRedisOperation
	{
		string GetSyntax();
		void Execute(OperationContext context);
	}

	/// <summary>An operation's context: its inputs and objects (Mk, ML) and the rows it writes (jO, MO, Md).</summary>
	internal class OperationContext
	{
		private readonly KeyValueMap<string, object> inputs = new KeyValueMap<string, object>(StringComparer.OrdinalIgnoreCase);
		private OutputRow current = new OutputRow();
		public readonly ItemList<OutputRow> Rows = new ItemList<OutputRow>();
		public void Set(string name, object value) { inputs.Put(name, value); }
		public object Mk(string name) { return inputs.Get(name); }
		public string ML(string name) { object value = Mk(name); return value == null ? null : value.ToString(); }
		public void jO(string column, string value) { current.kr(column, value); }
		public OutputRow MO() { return current; }
		public void Md() { Rows.Add(current); current = new OutputRow(); }
	}

	/// <summary>An output row: named values, or (Mh) a row of values by column position (Mg, Ma).</summary>
	internal class OutputRow
	{
		public readonly KeyValueMap<string, string> Values = new KeyValueMap<string, string>();
		public bool Positional;
		public KeyedMap<string, int> Columns;
		public RowCells Cells;
		public void kr(string column, string value) { Values.Put(column, value); }
		public void Mh(bool positional) { Positional = positional; }
		public void Mg(KeyedMap<string, int> columns) { Columns = columns; }
		public void Ma(RowCells cells) { Cells = cells; }
	}

	internal class RowCells : ItemList<object> { }

	/// <summary>The connection's store of temporary tables (for RunBatchCommand's CommandFile).</summary>
	internal class TempTableStore
	{
		private readonly KeyValueMap<string, ItemList<RowCells>> tables = new KeyValueMap<string, ItemList<RowCells>>(StringComparer.OrdinalIgnoreCase);
		private readonly KeyValueMap<string, ColumnInfo[]> columns = new KeyValueMap<string, ColumnInfo[]>(StringComparer.OrdinalIgnoreCase);
		public bool l(SqlTable table) { return tables.Contains(table.GetName()); }
		public void fS(SqlTable table) { tables.Remove(table.GetName()); columns.Remove(table.GetName()); }
		public void G(SqlTable table, ColumnInfo[] definition) { tables.Put(table.GetName(), new ItemList<RowCells>()); columns.Put(table.GetName(), definition); }
		public void u(SqlTable table, RowCells row) { tables.Get(table.GetName()).Add(row); }
		public ResultReader G(SqlTable table) {
			if (!l(table)) throw new RedisException("CoreException", "The table '" + table.GetName() + "' does not exist.");
			return new ResultReader(columns.Get(table.GetName()), tables.Get(table.GetName()));
		}
	}

	/// <summary>Reads a temporary table's rows.</summary>
	internal class ResultReader
	{
		private readonly ColumnInfo[] columns;
		private readonly ItemList<RowCells> rows;
		private int position = -1;
		public ResultReader(ColumnInfo[] columns, ItemList<RowCells> rows) { this.columns = columns; this.rows = rows; }
		public bool UN() { position++; return position < rows.Count(); }
		public int iM(string column) {
			for (int i = 0; i < columns.Length; i++) if (ConnectionStringParser.Yr(columns[i].GetColumnName(), column)) return i;
			return -1;
		}
		public string iX(int column) { object value = rows.Get(position).Get(column); return value == null ? null : value.ToString(); }
	}

	/// <summary>A rewrite of a function call (jh: does it apply; jS: the rewritten call).</summary>
	internal interface IFunctionRewrite
	{
		SqlExpression jS(SqlColumn column);
		bool jh(SqlColumn column);
	}

	internal class FunctionRewriteBase
	{
		/// <summary>Whether the column is a call of the named function without arguments.</summary>
		public static bool e(string name, SqlColumn column) {
			SqlFormulaColumn formula = column as SqlFormulaColumn;
			return formula != null && ConnectionStringParser.Yr(name, formula.GetColumnName()) && (formula.GetParameters() == null || formula.GetParameters().Size() == 0);
		}
	}

	/// <summary>The function rewrites the provider registers.</summary>
	internal static class FunctionRewrites
	{
		public static readonly ItemList<IFunctionRewrite> b = new ItemList<IFunctionRewrite>();
	}

	/// <summary>Rewrites SUBSTR to SUBSTRING.</summary>
	internal sealed class SubstrFunction : IFunctionRewrite
	{
		public SqlExpression jS(SqlColumn column) {
			SqlFormulaColumn formula = (SqlFormulaColumn)column;
			return formula.HasAlias() ? new SqlFormulaColumn("SUBSTRING", formula.GetAlias(), formula.GetParameters()) : new SqlFormulaColumn("SUBSTRING", formula.GetParameters());
		}
		public bool jh(SqlColumn column) { return column is SqlFormulaColumn && ConnectionStringParser.Yr("SUBSTR", ((SqlFormulaColumn)column).GetColumnName()); }
	}

	/// <summary>The core EXECOPERATION operation: runs the operation named by its Operation input.</summary>
	internal sealed class ExecOperationCommand : IRedisOperation
	{
		public string GetSyntax() { return null; }
		public void Execute(OperationContext context) {
			string name = context.ML("Operation");
			Type type = name == null ? null : DataAccessRegistry.commandTypes.J("MELMETRO.REDISADOOPS." + name.ToUpperInvariant());
			if (type == null) throw new RedisException("CoreException", "Unknown operation '" + name + "'.");
			((IRedisOperation)Activator.CreateInstance(type)).Execute(context);
		}
	}

	/// <summary>The logging module names.</summary>
	internal static class LogModuleNames
	{
		public const string R = "Redis";
	}

	/// <summary>
	/// The query evaluation: a query runs complete at the source when its WHERE clause can be pushed down
	/// (CanPushDown); the parts that cannot are listed (XN) to be evaluated after the rows come back.
	/// </summary>
	internal abstract class QueryEvaluationBase : IQueryEvaluation
	{
		protected internal IDataConnection bfe;
		private readonly ItemList<object> unsupported = new ItemList<object>();

		public IQueryEvaluationResult CanExecute(SQLQuery query) {
			SqlStatement statement = query.GetQuery().GetStatement();
			if (statement is SqlQueryStatement) return Evaluate((SqlQueryStatement)statement) ?? new Result(query, unsupported);
			return new Result(query, unsupported);
		}

		public IQueryEvaluationResult CanExecuteCUD(SQLQuery query) { return new Result(query, unsupported); }
		public IDataConnection GetConnection() { return bfe; }
		public void SetConnection(IDataConnection connection) { bfe = connection; }

		protected internal virtual IQueryEvaluationResult Evaluate(SqlQueryStatement query) {
			SqlConditionNode criteria = query.GetCriteria();
			if (criteria != null && !CanPushDown(criteria)) XN(criteria);
			return null;
		}

		protected internal virtual bool CanPushDown(SqlConditionNode expression) {
			if (expression is SqlCondition) {
				SqlCondition condition = (SqlCondition)expression;
				bool left = CanPushDown(condition.GetLeft());
				bool right = CanPushDown(condition.GetRight());
				return left && right;
			}
			return false;
		}

		protected internal void XN(SqlConditionNode expression) {
			if (expression != null && !unsupported.Contains(expression)) unsupported.Add(expression);
		}

		private sealed class Result : IQueryEvaluationResult
		{
			private readonly SQLQuery query;
			private readonly ItemList<object> elements;
			public Result(SQLQuery query, ItemList<object> elements) { this.query = query; this.elements = elements; }
			public ResultInfo GetResultInfo() { return elements.Size() == 0 ? ResultInfo.Complete : ResultInfo.Partial; }
			public SQLQuery GetExecutableQuery() { return query; }
			public ItemList<object> GetUnsupportedElements() { return elements; }
			public KeyValueMap<OperationRank, ItemList<object>> GetUnsupportedOperations() {
				KeyValueMap<OperationRank, ItemList<object>> operations = new KeyValueMap<OperationRank, ItemList<object>>();
				if (elements.Size() > 0) operations.Put(OperationRank.Where, elements);
				return operations;
			}
			public KeyValueMap<object, object> GetExecutionTips() { return new KeyValueMap<object, object>(); }
		}
	}

	/// <summary>
	/// The first layer of the data-access chain over RedisDataAccess: a SELECT reads every column of the keys that the
	/// RedisKey equalities (IN) every row must meet leave (the store chooses keys by RedisKey only), without a limit,
	/// and its WHERE, ORDER BY, OFFSET/LIMIT, COUNT and select list are applied to those rows by the engine's row filter.
	/// </summary>
	internal sealed class RedisKeyFilterAccess : ProxyIDataAccess
	{
		public RedisKeyFilterAccess(IDataConnection connection, IDataAccess next) : base(connection, next) { }

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) {
			SqlParser query = statement.GetQuery().GetQuery();
			if (query.GetStatementType() != StatementType.SELECT) {
				return base.ExecuteQuery(statement, parameters, behavior);
			}
			SqlParser all = SqlParser.Parse("SELECT * FROM [" + query.GetStatement().GetTableName() + "]");
			all.GetSelect().SetCriteria(KeyOnly(query.GetSelect().GetCriteria()));
			foreach (SqlValueExpression parameter in query.GetStatement().GetParameterList()) {
				for (int i = 0; parameters != null && i < parameters.Size(); i++) {
					if (ConnectionStringParser.Yr(parameters.Get(i).GetName().TrimStart('@'), parameter.GetParameterName().TrimStart('@'))) parameter.SetParameterValue(parameters.Get(i).GetOriginalValue());
				}
			}
			return EvdeFen.Sql.RowFilter.Apply(next.ExecuteQuery(next.CreateStatement(new SQLQuery(all, 0)), parameters, behavior), query.GetSelect());
		}

		/// <summary>The conditions of a WHERE that every row must meet through ANDs and that are RedisKey = or IN a value (an OR only of such).</summary>
		private static SqlConditionNode KeyOnly(SqlConditionNode condition) {
			SqlCondition both = condition as SqlCondition;
			if (both != null) {
				SqlConditionNode left = KeyOnly(both.GetLeft()), right = KeyOnly(both.GetRight());
				if (left == both.GetLeft() && right == both.GetRight()) return condition;
				return both.GetLogicOp() != SqlLogicalOperator.And ? null : left == null ? right : right == null ? left : new SqlCondition(left, SqlLogicalOperator.And, right);
			}
			SqlCriteria key = condition as SqlCriteria;
			bool equality = key != null && (key.GetOperator() == ComparisonType.EQUAL || key.GetOperator() == ComparisonType.IN) && (key.GetRight() is SqlValueExpression || key.GetRight() is SqlExpressionList);
			return equality && key.GetLeft() is SqlGeneralColumn && ConnectionStringParser.Yr(((SqlGeneralColumn)key.GetLeft()).GetColumnName(), "RedisKey") ? condition : null;
		}
	}

	/// <summary>The other layers of the data-access chain (on the engine's ProxyIDataAccess).</summary>
	internal sealed class YrG : ProxyIDataAccess { public YrG(IDataConnection connection, IDataAccess next) : base(connection, next) { } }
	internal sealed class jhZ : ProxyIDataAccess { public jhZ(IDataConnection connection, IDataAccess next) : base(connection, next) { } }
	internal sealed class Tc : ProxyIDataAccess { public Tc(IDataConnection connection, IDataAccess next) : base(connection, next) { } }

	/// <summary>A catalogue of connection settings for a hosting product.</summary>
	internal abstract class MetadataProviderBase { }
	internal sealed class AdoProvider : MetadataProviderBase { }
	internal sealed class RedisPropertyCatalog : MetadataProviderBase { }
	internal sealed class BizTalkProvider : MetadataProviderBase { }

	internal sealed class ProviderHandle
	{
		public readonly MetadataProviderBase Metadata;
		public ProviderHandle(MetadataProviderBase metadata) { Metadata = metadata; }
	}

	/// <summary>A stream over received bytes.</summary>
	internal abstract class StreamBase
	{
		public abstract void Reset();
		public abstract void Compact();
		public abstract void Skip(int count);
		public abstract int GetAvailable();
		public abstract bool HasData();
		public abstract void Fill(int count);
		public abstract int ReadInto(byte[] buffer, int offset, int count);
	}

	/// <summary>Reads and writes the files of operations (command files, schema files).</summary>
	internal static class OperationFiles
	{
		public static string u(OperationContext context, string file, int mode) { return File.ReadAllText(file); }
		public static void P(OperationContext context, string text, string file, int mode, bool append) {
			if (append) File.AppendAllText(file, text); else File.WriteAllText(file, text);
		}
	}

	/// <summary>Checks a TLS server's certificate against the SSLServerCert setting ("*" accepts any).</summary>
	internal static class CertificateValidator
	{
		public static bool W(string connection, string expected, string serverName, byte[] certificate, bool accepted) {
			if (accepted || expected == "*") return true;
			if (ConnectionStringParser.yt(expected) || certificate == null) return false;
			string encoded = Convert.ToBase64String(certificate);
			return expected.Replace("\r", "").Replace("\n", "").Contains(encoded);
		}
	}

	/// <summary>The licence state: no licence is installed here, so none is valid.</summary>
	internal sealed class LicenseInfo
	{
		public readonly bool Licensed;
		public readonly string Text;
		public LicenseInfo(bool licensed, string text) { Licensed = licensed; Text = text; }
	}

	/// <summary>The provider's licence: no key, date or setting passes (no licence file or key reader is here).</summary>
	internal static class LicenseManager
	{
		public static LicenseInfo GetLicenseInfo() { return new LicenseInfo(false, ""); }
		public static string GetLicenseText() { return ""; }
		public static string GetSerialNumber(string productKey, string runtimeKey, string oemKey) {
			throw new RedisException("License", "No valid license was found for the provider.");
		}
	}

	internal static class NodeIdentity
	{
		public static string GetNodeId() { return Environment.MachineName; }
	}

	/// <summary>The settings of the value cipher.</summary>
	internal sealed class CipherSettings { }

	/// <summary>
	/// AES-128 for StringEncryptor: key (e(bytes) / P(password)), mode (I: 1 = CBC), padding (o: 0 = PKCS7), input (Y),
	/// encrypt (n) or decrypt (e()), output (v). The IV is the first 16 bytes of the encrypted output.
	/// </summary>
	internal sealed class CipherEngine
	{
		private byte[] key;
		private byte[] input;
		private byte[] output;
		private System.Security.Cryptography.CipherMode mode = System.Security.Cryptography.CipherMode.CBC;
		public void e(byte[] keyBytes, int offset, int length) { key = new byte[length]; Array.Copy(keyBytes, offset, key, 0, length); }
		public void P(string password) { key = Encoding.UTF8.GetBytes(password); }
		public void I(int cipherMode) { mode = cipherMode == 1 ? System.Security.Cryptography.CipherMode.CBC : System.Security.Cryptography.CipherMode.ECB; }
		public void o(int padding) { }
		public void Y(byte[] data) { input = data; }
		public byte[] v() { return output; }
		public void n() {
			using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create()) {
				aes.Key = key; aes.Mode = mode; aes.GenerateIV();
				byte[] body = aes.CreateEncryptor().TransformFinalBlock(input, 0, input.Length);
				output = new byte[aes.IV.Length + body.Length];
				aes.IV.CopyTo(output, 0); body.CopyTo(output, aes.IV.Length);
			}
		}
		public void e() {
			using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create()) {
				aes.Key = key; aes.Mode = mode;
				byte[] iv = new byte[16]; Array.Copy(input, iv, 16); aes.IV = iv;
				output = aes.CreateDecryptor().TransformFinalBlock(input, 16, input.Length - 16);
			}
		}
	}

	/// <summary>Writes "key=value;" pairs, quoting values with ; = or quotes.</summary>
	internal sealed class ConnectionStringWriter
	{
		private readonly StringBuilder text = new StringBuilder();
		public void Append(string key, string value) {
			if (value == null) return;
			if (text.Length > 0) text.Append(';');
			bool quote = value.IndexOfAny(new[] { ';', '=', '"', '\'' }) >= 0 || value.Trim() != value;
			text.Append(key).Append('=').Append(quote ? "\"" + value.Replace("\"", "\"\"") + "\"" : value);
		}
		public string Build() { return text.ToString(); }
	}

	internal sealed class ConnectionStringPair
	{
		public string Key;
		public string Value;
	}

	/// <summary>Reads "key=value;" pairs; values may be quoted with " or ' (a doubled quote inside stands for one).</summary>
	internal sealed class ConnectionStringReader
	{
		private readonly string text;
		private int position;
		public ConnectionStringReader(string text) { this.text = text ?? ""; }
		public ConnectionStringPair GetNextPair() {
			while (position < text.Length && (text[position] == ';' || char.IsWhiteSpace(text[position]))) position++;
			if (position >= text.Length) return null;
			int equals = text.IndexOf('=', position);
			if (equals < 0) throw new ArgumentException("Invalid connection string near '" + text.Substring(position) + "'.");
			ConnectionStringPair pair = new ConnectionStringPair();
			pair.Key = text.Substring(position, equals - position).Trim();
			position = equals + 1;
			while (position < text.Length && text[position] == ' ') position++;
			StringBuilder value = new StringBuilder();
			if (position < text.Length && (text[position] == '"' || text[position] == '\'')) {
				char quote = text[position++];
				while (position < text.Length) {
					if (text[position] == quote) {
						if (position + 1 < text.Length && text[position + 1] == quote) { value.Append(quote); position += 2; continue; }
						position++;
						break;
					}
					value.Append(text[position++]);
				}
				while (position < text.Length && text[position] != ';') position++;
			} else {
				int end = text.IndexOf(';', position);
				if (end < 0) end = text.Length;
				value.Append(text.Substring(position, end - position).Trim());
				position = end;
			}
			pair.Value = value.ToString();
			return pair;
		}
	}
}
