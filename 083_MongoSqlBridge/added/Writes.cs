/*
 * Turns parsed SQL statements into MongoDB command documents written as BSON. Most translators
 * open a BsonWriter on the shared Errors writer, write the command name paired with the table
 * name, then the command body and WriteCommonFields, and return the finished bytes.
 * ListRecordBuilder instead converts a shell find's JSON into BSON. The batch classes collect
 * parsed INSERTs or DELETEs through AddBatch, and ExecuteBatch then builds and runs one command
 * per statement, recording a count and any exception at that statement's index for the GetBatch*
 * readers. ResultReporter and UpdateHelper supply result rows and typed SET values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using EvdeFen.Sql;

namespace MongoSqlBridge {
	/// <summary>An INSERT as an insert command: one document of the statement's column values.</summary>
	internal class WriteTranslator : ExtraFieldWriter {
		public WriteTranslator(IDataConnection connection, CommandContext context, Document[] rows, ScriptWriter errors) : base(connection, context, errors) {
		}

		/// <summary>
		/// Builds the insert command in a fresh writer each call, so repeated calls give equal,
		/// independent byte arrays.
		/// </summary>
		protected internal override byte[] BuildCommandBytes() {
			BsonWriter writer = new BsonWriter(Errors);
			Write(writer);
			return writer.ToArray();
		}

		protected void Write(BsonWriter writer) {
			writer.StartDocument();
			// The command name is the first element and holds the table name as a BSON string
			// (type 2); the other command builders follow the same pattern.
			writer.StartElement("insert", 2);
			writer.WriteValue(Statement.GetTableName());
			writer.EndElement();
			// "documents" is a BSON array (type 4), whose element names are the indexes as
			// strings, so the single document is named "0".
			writer.StartElement("documents", 4);
			writer.StartElement("0", 3);
			foreach (SqlColumn column in Statement.GetColumns()) {
				// Each column of the statement becomes one field of the inserted document, named
				// after the column and holding its value expression.
				WriteValue(writer, column.GetColumnName(), column.GetColumnName(), column.GetValueExpr());
			}
			writer.EndElement();
			writer.EndElement();
			WriteCommonFields(writer);
			writer.EndDocument();
		}
	}

	/// <summary>An INSERT written into the writer the request sends.</summary>
	internal sealed class InsertTranslator : WriteTranslator {
		private readonly BsonWriter target;

		public InsertTranslator(IDataConnection connection, CommandContext context, Document[] rows, ScriptWriter errors, BsonWriter target) : base(connection, context, rows, errors) {
			this.target = target;
		}

		/// <summary>
		/// Writes into the caller's target writer rather than a new one, so the command lands in
		/// the request being assembled, and then returns that writer's whole buffer.
		/// </summary>
		public override byte[] LN() {
			Write(target);
			return target.ToArray();
		}
	}

	/// <summary>An INSERT of the rows kept for the table, as an insert command.</summary>
	internal sealed class SelectTranslator : WriteTranslator {
		public SelectTranslator(IDataConnection connection, CommandContext context, Document[] rows) : base(connection, context, rows, null) {
		}
	}

	/// <summary>An INSERT whose reply's write errors are read.</summary>
	internal sealed class ErrorTranslator : WriteTranslator {
		public ErrorTranslator(IDataConnection connection, CommandContext context) : base(connection, context, new Document[0], null) {
		}
	}

	/// <summary>A DELETE as a delete command with the WHERE clause as its filter.</summary>
	internal sealed class MatchTranslator : ExtraFieldWriter {
		public MatchTranslator(IDataConnection connection, CommandContext context, Document[] rows) : base(connection, context, null) {
		}

		protected internal override byte[] BuildCommandBytes() {
			BsonWriter writer = new BsonWriter(Errors);
			writer.StartDocument();
			writer.StartElement("delete", 2);
			writer.WriteValue(Statement.GetTableName());
			writer.EndElement();
			writer.StartElement("deletes", 4);
			writer.StartElement("0", 3);
			writer.StartElement("q", 3);
			WriteFilter(writer);
			writer.EndElement();
			// A limit of 0 tells the delete command to remove every document the filter matches,
			// not only the first.
			writer.StartElement("limit", 16);
			writer.WriteValue(0);
			writer.EndElement();
			writer.EndElement();
			writer.EndElement();
			WriteCommonFields(writer);
			writer.EndDocument();
			return writer.ToArray();
		}
	}

	/// <summary>An UPDATE as an update command: $set of the columns on the documents the WHERE clause selects.</summary>
	internal sealed class UpsertTranslator : ExtraFieldWriter {
		private readonly bool upsert;

		public UpsertTranslator(IDataConnection connection, CommandContext context, Document[] rows, bool upsert) : base(connection, context, null) {
			this.upsert = upsert;
		}

		protected internal override byte[] BuildCommandBytes() {
			BsonWriter writer = new BsonWriter(Errors);
			writer.StartDocument();
			writer.StartElement("update", 2);
			writer.WriteValue(Statement.GetTableName());
			writer.EndElement();
			writer.StartElement("updates", 4);
			writer.StartElement("0", 3);
			writer.StartElement("q", 3);
			WriteFilter(writer);
			writer.EndElement();
			writer.StartElement("u", 3);
			writer.StartElement("$set", 3);
			foreach (SqlColumn column in Statement.GetColumns()) {
				WriteValue(writer, column.GetColumnName(), column.GetColumnName(), column.GetValueExpr());
			}
			writer.EndElement();
			writer.EndElement();
			writer.StartElement("multi", 8);
			// Whether every matching document or only one is updated is taken from QueryOptions.e
			// rather than fixed here.
			writer.WriteValue(QueryOptions.e);
			writer.EndElement();
			writer.StartElement("upsert", 8);
			// When the constructor's upsert flag is true, MongoDB inserts a new document built
			// from the filter and $set if nothing matches.
			writer.WriteValue(upsert);
			writer.EndElement();
			writer.EndElement();
			writer.EndElement();
			WriteCommonFields(writer);
			writer.EndDocument();
			return writer.ToArray();
		}
	}

	/// <summary>An UPDATE as a findAndModify command, whose reply holds lastErrorObject.n.</summary>
	internal sealed class SimpleTranslator : ExtraFieldWriter {
		public SimpleTranslator(IDataConnection connection, CommandContext context) : base(connection, context, null) {
		}

		protected internal override byte[] BuildCommandBytes() {
			BsonWriter writer = new BsonWriter(Errors);
			writer.StartDocument();
			// findAndModify changes at most one matching document, and its reply reports the
			// outcome under lastErrorObject.
			writer.StartElement("findAndModify", 2);
			writer.WriteValue(Statement.GetTableName());
			writer.EndElement();
			writer.StartElement("query", 3);
			WriteFilter(writer);
			writer.EndElement();
			writer.StartElement("update", 3);
			writer.StartElement("$set", 3);
			foreach (SqlColumn column in Statement.GetColumns()) {
				WriteValue(writer, column.GetColumnName(), column.GetColumnName(), column.GetValueExpr());
			}
			writer.EndElement();
			writer.EndElement();
			WriteCommonFields(writer);
			writer.EndDocument();
			return writer.ToArray();
		}
	}

	/// <summary>A DROP TABLE as a drop command.</summary>
	internal sealed class EmptyTranslator : ExtraFieldWriter {
		public EmptyTranslator(IDataConnection connection, CommandContext context) : base(connection, context, null) {
		}

		protected internal override byte[] BuildCommandBytes() {
			BsonWriter writer = new BsonWriter(Errors);
			writer.StartDocument();
			writer.StartElement("drop", 2);
			writer.WriteValue(Statement.GetTableName());
			writer.EndElement();
			WriteCommonFields(writer);
			writer.EndDocument();
			return writer.ToArray();
		}
	}

	/// <summary>
	/// A SELECT with aggregates as an aggregate command: $match of the WHERE clause, $group by the GROUP BY
	/// columns with the aggregates (COUNT, SUM, AVG, MIN, MAX; COUNT of a column counts its non-null values) under
	/// their aliases, then the grouped columns.
	/// </summary>
	internal sealed class AggregateRecordBuilder : ExtraFieldWriter {
		public AggregateRecordBuilder(IDataConnection connection, CommandContext context, ScriptWriter errors) : base(connection, context, errors) {
		}

		protected internal override byte[] BuildCommandBytes() {
			// The cast throws InvalidCastException if the statement is not a query, so this
			// builder is for SELECT statements only.
			SqlQueryStatement query = (SqlQueryStatement)Statement;
			BsonWriter writer = new BsonWriter(Errors);
			writer.StartDocument();
			writer.StartElement("aggregate", 2);
			writer.WriteValue(Statement.GetTableName());
			writer.EndElement();
			writer.StartElement("pipeline", 4);
			writer.StartElement("0", 3);
			writer.StartElement("$match", 3);
			WriteFilter(writer);
			writer.EndElement();
			writer.EndElement();
			writer.StartElement("1", 3);
			writer.StartElement("$group", 3);
			writer.StartElement("_id", 3);
			foreach (SqlExpression expression in query.GetGroupBy()) {
				// Every GROUP BY expression must be a plain column; anything else fails this cast.
				// For GROUP BY city the group key becomes {_id: {city: "$city"}}.
				string name = ((SqlColumn)expression).GetColumnName();
				writer.StartElement(name, 2);
				writer.WriteValue("$" + name);
				writer.EndElement();
			}
			writer.EndElement();
			foreach (SqlColumn column in query.GetColumns()) {
				// Plain columns are skipped here because their values come from the group key,
				// which the $project stage lifts out again.
				if (!(column is SqlFormulaColumn)) {
					continue;
				}
				SqlFormulaColumn formula = (SqlFormulaColumn)column;
				string function = StringHelper.gH(formula.GetColumnName());
				SqlExpression argument = formula.GetParameters().Size() > 0 ? formula.GetParameters().Get(0) : null;
				// The result field is named by the alias when there is one, otherwise by the
				// column name, and the $project stage must use the same name.
				writer.StartElement(formula.GetAlias() ?? formula.GetColumnName(), 3);
				if (formula.IsDistinct()) {
					// The exception is thrown after an element was opened, so the partly written
					// command is abandoned together with its writer.
					throw new UnsupportedException("The aggregate " + function + "(DISTINCT ...) can't be sent to MongoDB.");
				}
				// COUNT(*), and COUNT of anything that is not a column (including a missing
				// argument, which is null here), counts every document in the group as {$sum: 1}.
				if ((function == "COUNT" || function == "COUNT_BIG") && (argument is SqlWildcardColumn || !(argument is SqlColumn))) {
					writer.StartElement("$sum", 16);
					writer.WriteValue(1);
				} else if (function == "COUNT" || function == "COUNT_BIG") {
					// a document counts where the field is there and not null: {$sum: {$cond: [{$gt: ["$field", null]}, 1, 0]}}
					writer.StartElement("$sum", 3);
					writer.StartElement("$cond", 4);
					writer.StartElement("0", 3);
					writer.StartElement("$gt", 4);
					writer.StartElement("0", 2);
					writer.WriteValue("$" + ((SqlColumn)argument).GetColumnName());
					writer.EndElement();
					// A BSON null (type 10) carries no value, so the element is closed straight
					// after it is opened.
					writer.StartElement("1", 10);
					writer.EndElement();
					writer.EndElement();
					writer.EndElement();
					writer.StartElement("1", 16);
					writer.WriteValue(1);
					writer.EndElement();
					writer.StartElement("2", 16);
					writer.WriteValue(0);
					writer.EndElement();
					writer.EndElement();
				} else {
					// SUM, MIN and MAX are lowercased into $sum, $min and $max, and AVG becomes
					// $avg. The argument must be a column, or the cast or call below fails.
					writer.StartElement("$" + (function == "AVG" ? "avg" : function.ToLowerInvariant()), 2);
					writer.WriteValue("$" + ((SqlColumn)argument).GetColumnName());
				}
				writer.EndElement();
				writer.EndElement();
			}
			writer.EndElement();
			writer.EndElement();
			writer.StartElement("2", 3);
			writer.StartElement("$project", 3);
			// Aggregate fields are kept as they are, because $group already named them. A grouped
			// column is taken from the group key, e.g. SELECT city AS c gives c: "$_id.city".
			foreach (SqlColumn column in query.GetColumns()) {
				if (column is SqlFormulaColumn) {
					writer.StartElement(column.GetAlias() ?? column.GetColumnName(), 16);
					writer.WriteValue(1);
				} else {
					writer.StartElement(column.GetAlias() ?? column.GetColumnName(), 2);
					writer.WriteValue("$_id." + column.GetColumnName());
				}
				writer.EndElement();
			}
			writer.EndElement();
			writer.EndElement();
			writer.EndElement();
			// The aggregate command takes a cursor document; an empty one leaves the batch size to
			// the server.
			writer.StartElement("cursor", 3);
			writer.EndElement();
			WriteCommonFields(writer);
			writer.EndDocument();
			return writer.ToArray();
		}
	}

	/// <summary>A shell find: its query (LN) and projection (LC) JSON as BSON.</summary>
	internal sealed class ListRecordBuilder : ExtraFieldWriter {
		private readonly FindCommand command;

		public ListRecordBuilder(IDataConnection connection, CommandContext context, Connection session, ShellCommandBase command) : base(connection, context, null) {
			// The cast throws InvalidCastException unless the shell command is a FindCommand.
			this.command = (FindCommand)command;
		}

		public override byte[] LN() {
			return Json(command.GetOpenToken());
		}

		public override byte[] LC() {
			return Json(command.GetCloseToken());
		}

		private byte[] Json(string json) {
			JsonParser parser = new JsonParser();
			parser.Parse(StringHelper.lg(json, "{}"));
			BsonWriter writer = new BsonWriter(Errors);
			writer.StartDocument();
			WriteElements(writer, parser.GetRoot());
			writer.EndDocument();
			return writer.ToArray();
		}

		private static void WriteElements(BsonWriter writer, ResponseElement node) {
			for (int i = 0; i < node.ChildCount(); i++) {
				ResponseElement child = node.GetChild(i);
				object value = child.Value;
				int type = child.Type;
				// JSON numbers arrive as doubles (type 1). A whole value whose magnitude is below
				// int.MaxValue is sent as a 32-bit int (type 16) instead: 5.0 becomes 5, while 2.5
				// and 3e10 stay doubles.
				if (type == 1 && Math.Floor((double)value) == (double)value && Math.Abs((double)value) < int.MaxValue) {
					type = 16;
					value = (int)(double)value;
				}
				writer.StartElement(child.Name, type);
				// Documents (3) and arrays (4) are written by recursing into their children; a
				// null (10) writes no value. Any other type writes the parsed value as it is.
				if (type == 3 || type == 4) {
					WriteElements(writer, child);
				} else if (type != 10) {
					writer.WriteValue(value);
				}
				writer.EndElement();
			}
		}
	}

	/// <summary>A SELECT on an array of a collection as a legacy query of the collection.</summary>
	internal sealed class FilteredRecordBuilder : ExtraFieldWriter {
		public FilteredRecordBuilder(IDataConnection connection, CommandContext context, ProjectionSpec spec) : base(connection, context, null) {
		}

		public override byte[] LN() {
			return FilterBytes();
		}
	}

	/// <summary>A SELECT on an array of a collection as a find of the collection.</summary>
	internal sealed class StatementRecordBuilder : ExtraFieldWriter {
		private readonly ProjectionSpec spec;

		public StatementRecordBuilder(IDataConnection connection, CommandContext context, ProjectionSpec spec) : base(connection, context, null) {
			this.spec = spec;
		}

		protected override string Collection() {
			return spec.R;
		}
	}

	/// <summary>
	/// A batch of statements of one kind, written into one command (r) for the database (v); its counts (dnz)
	/// and errors (J) by statement, T the count of statements.
	/// </summary>
	internal abstract class BatchOperationBase {
		/// <summary>
		/// G, u and m hold the connection, the session and the session's context that the
		/// constructor receives, and the batch reuses them for every command.
		/// </summary>
		protected internal readonly IDataConnection G;
		protected internal readonly Connection u;
		protected internal readonly CommandContext m;
		protected internal BsonWriter r;
		protected internal string v;
		/// <summary>
		/// T grows by one with each AddBatch and sets the length of the count and error arrays that
		/// ExecuteBatch allocates.
		/// </summary>
		protected internal int T;
		/// <summary>
		/// Both arrays start empty, so the GetBatch* readers throw IndexOutOfRangeException until
		/// ExecuteBatch has run.
		/// </summary>
		protected internal int[] dnz = new int[0];
		protected internal Exception[] J = new Exception[0];

		protected BatchOperationBase(IDataConnection connection, Connection session) {
			G = connection;
			u = session;
			m = session.GetContext();
		}

		/// <summary>Writes the UPDATE's WHERE clause as the update's filter ("q").</summary>
		protected internal void k(SqlUpdateStatement statement, QueryParameterCollection parameters) {
			r.d("q", TYPE.aGq);
			// FilterWriter exists so this class can reach ExtraFieldWriter's protected WriteFilter
			// and write the statement's WHERE clause into r.
			new FilterWriter(G, m, statement).Write(r);
			r.r();
		}

		public void ClearBatch() {
			// Resets the writer and the count, so the next ExecuteBatch sizes its arrays from the
			// statements added after this call.
			r = null;
			T = 0;
		}

		public int GetBatchAffectedRows(int index) {
			// Valid for indexes 0 to T-1 of the last ExecuteBatch; a failed statement reads 0 here
			// and has its exception in J.
			return dnz[index];
		}

		public Exception GetBatchError(int index) {
			return J[index];
		}

		public int GetBatchCount() {
			return T;
		}

		public void SetContextVariable(string name, string value) {
		}

		private sealed class FilterWriter : ExtraFieldWriter {
			public FilterWriter(IDataConnection connection, CommandContext context, SqlStatement statement) : base(connection, context, null) {
				// The statement is assigned directly because WriteFilter reads it from Statement.
				Statement = statement;
			}

			internal void Write(BsonWriter writer) {
				WriteFilter(writer);
			}
		}
	}

	/// <summary>A batch of INSERTs as one insert command.</summary>
	internal sealed class InsertBatchOperation : BatchOperationBase, IBatchOperationMgr {
		private readonly List<SqlStatement> statements = new List<SqlStatement>();

		public InsertBatchOperation(IDataConnection connection, Connection session) : base(connection, session) {
		}

		public void AddBatch(IDataStatement statement, SqlParser parser) {
			AddBatch(statement, parser, null);
		}

		public void AddBatch(IDataStatement statement, SqlParser parser, QueryParameterCollection parameters) {
			// The statement argument is not used; the INSERT comes from the parser's GetInsert.
			statements.Add(parser.GetInsert());
			T++;
		}

		public int[] ExecuteBatch() {
			dnz = new int[T];
			J = new Exception[T];
			for (int i = 0; i < statements.Count; i++) {
				// A fresh translator is built for each statement, so every INSERT is sent as its
				// own command.
				WriteTranslator writer = new WriteTranslator(G, m, new Document[0], null);
				writer.uX(statements[i]);
				try {
					new CommandFactory(u).RunDocumentCommand(ColumnBinder.r(statements[i].GetTable(), m), writer);
					// A call that returns counts as one inserted row; the reply itself is not
					// read.
					dnz[i] = 1;
				} catch (Exception ex) {
					// The failure is stored at its index and the loop goes on, so later statements
					// still run, and the failed entry's count stays 0.
					J[i] = ex;
				}
			}
			// The pending statements are cleared once run, but T keeps its value until ClearBatch.
			statements.Clear();
			return dnz;
		}
	}

	/// <summary>A batch of DELETEs, each as a delete command.</summary>
	internal sealed class DeleteBatchOperation : BatchOperationBase, IBatchOperationMgr {
		private readonly List<SqlStatement> statements = new List<SqlStatement>();

		public DeleteBatchOperation(IDataConnection connection, Connection session) : base(connection, session) {
		}

		public void AddBatch(IDataStatement statement, SqlParser parser) {
			AddBatch(statement, parser, null);
		}

		public void AddBatch(IDataStatement statement, SqlParser parser, QueryParameterCollection parameters) {
			statements.Add(parser.GetDelete());
			T++;
		}

		public int[] ExecuteBatch() {
			dnz = new int[T];
			J = new Exception[T];
			for (int i = 0; i < statements.Count; i++) {
				MatchTranslator writer = new MatchTranslator(G, m, new Document[0]);
				writer.uX(statements[i]);
				try {
					DocumentListReader reply = new CommandFactory(u).RunDocumentCommand(ColumnBinder.r(statements[i].GetTable(), m), writer);
					ResponseElement n = reply.GetDocuments().Get(0).Find("n");
					// The count comes from the reply's first document: {n: 3, ok: 1} gives 3, and
					// a reply without n gives 0. Convert.ToInt32 accepts n whether it arrives as
					// an int, a long or a double.
					dnz[i] = n == null ? 0 : Convert.ToInt32(n.Value, CultureInfo.InvariantCulture);
				} catch (Exception ex) {
					J[i] = ex;
				}
			}
			statements.Clear();
			return dnz;
		}
	}

	/// <summary>The results of writes.</summary>
	internal static class ResultReporter {
		/// <summary>Reads the write errors (index, code, errmsg) of the reply into rows.</summary>
		public static void y(Connection connection, DocumentReader reader, ItemList<Document> errors) {
			while (reader.MoveNext()) {
				Document row = new Document();
				// Invariant culture keeps numbers free of local formatting, and a null value
				// becomes an empty string.
				row.AY(ResultSetReader.IndexColumn, Convert.ToString(reader.uE(0), CultureInfo.InvariantCulture));
				row.AY(ResultSetReader.CodeColumn, Convert.ToString(reader.uE(1), CultureInfo.InvariantCulture));
				row.AY(ResultSetReader.ErrorMessageColumn, Convert.ToString(reader.uE(2), CultureInfo.InvariantCulture));
				errors.Add(row);
			}
		}

		/// <summary>Keeps the rows written and the errors as the last result of an insert.</summary>
		public static void O(ResultInfoStore store, Document[] rows, ItemList<Document> errors) {
			h(store, rows, errors);
		}

		/// <summary>Keeps the rows written and the errors as the last result.</summary>
		public static void h(ResultInfoStore store, Document[] rows, ItemList<Document> errors) {
			// The written rows come first and the error rows follow in their order, so two rows
			// and one error store three documents.
			List<Document> result = new List<Document>(rows);
			foreach (Document error in errors) {
				result.Add(error);
			}
			// The combined array is stored in the given store under the key "LastResultInfo".
			store.Put("LastResultInfo", result.ToArray());
		}

		/// <summary>Each statement of a batch counts one row and has no error.</summary>
		public static void d(int[] counts, Exception[] errors, object reply) {
			for (int i = 0; i < counts.Length; i++) {
				// Every entry is set whatever the reply holds, and the reply is not read. The
				// errors array must be at least as long as counts.
				counts[i] = 1;
				errors[i] = null;
			}
		}
	}

	/// <summary>Values of an UPDATE's SET columns.</summary>
	internal static class UpdateHelper {
		/// <summary>The data type of the column (the one given when the table's metadata has none).</summary>
		public static int l(IDataConnection connection, string database, string table, string column, int dataType) {
			// Returns the type of the first column of the table whose name matches; when none
			// matches, the given dataType is returned unchanged.
			foreach (ColumnInfo info in connection.GetColumns(null, database, table)) {
				if (StringHelper.lH(info.GetColumnName(), column)) {
					return info.GetDataType();
				}
			}
			return dataType;
		}

		/// <summary>Writes the value as an element of the column's data type.</summary>
		public static void v(string column, SqlValue value, int dataType, bool quoted, BsonWriter writer) {
			string text = value.GetValueAsString(null);
			int type;
			// DbType values map to BSON types: Boolean to 8, Int16 and Int32 to 16, Int64 to 18,
			// Double, Single and Decimal to 1, DateTime and Date to 9, and anything else to string
			// (2).
			switch ((System.Data.DbType)dataType) {
			case System.Data.DbType.Boolean: type = 8; break;
			case System.Data.DbType.Int16:
			case System.Data.DbType.Int32: type = 16; break;
			case System.Data.DbType.Int64: type = 18; break;
			case System.Data.DbType.Double:
			case System.Data.DbType.Single:
			case System.Data.DbType.Decimal: type = 1; break;
			case System.Data.DbType.DateTime:
			case System.Data.DbType.Date: type = 9; break;
			default: type = 2; break;
			}
			if (text == null) {
				// A value with no text becomes a BSON null whatever the column's type, and no
				// value is written after it.
				type = 10;
			}
			writer.d(column, type);
			if (text != null) {
				writer.a((object)text);
			}
			writer.r();
		}
	}
}
