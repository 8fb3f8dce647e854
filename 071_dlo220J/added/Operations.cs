using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using EvdeFen.Sql;

namespace dlo220J {
	/// <summary>
	/// Runs the part's operations for the data-access layer, in a context whose input holds the connection's
	/// properties. With the Gmail API (GmailConnection.IsRest): the tables of the REST scripts and the mail labels (LabelTablesList), a
	/// table's columns (its script, or the messages' one: MessageColumnsList), SELECT (GmailSelectOperation, page after page and the follow-up fetch
	/// of each message), INSERT and DELETE (GmailWriteOperation) and the scripts' procedures (SendMailMessage: GmailSendMailOperation, the OAuth ones:
	/// GmailOAuthOperation). With IMAP or POP: the mailboxes (MailboxTablesList), the message columns (MessageColumnsTable) and every
	/// statement on a mailbox (MailMessagesTable); the procedures of the scripts (EXEC) run what their scripts call.
	/// </summary>
	internal static class GmailOperations {
		private static readonly string[] ColumnFields = { "TableName", "ColumnName", "DataTypeName", "IsReadOnly", "IsKey", "ColumnSize", "Description", "BaseSchemaName", "BaseCatalogName" };

		internal static TableInfo[] ListTables(GmailConnection connection) {
			List<TableInfo> tables = new List<TableInfo>();
			OperationContext context = Context(connection, null);
			if(connection.IsRest) {
				ScriptCatalog scripts = connection.Scripts();
				ScriptReader reader = new ScriptReader(connection, null);
				foreach(string name in scripts.C()) {
					if(!name.EndsWith(".RSD", StringComparison.Ordinal) || name.StartsWith("SYS_", StringComparison.Ordinal)) {
						continue;
					}
					NamedValueItem info = reader.Info(scripts.f(name));
					if(!TextHelpers.Lg(info.hv("other:isinternal"), false)) {
						tables.Add(TableOf(connection, info.hv("title"), "TABLE", info));
					}
				}
				new LabelTablesList().SS(connection, null, new ApiOperationQuery(context, null, new FollowUpQueries()));
			} else {
				new MailboxTablesList().Sh(context);
			}
			foreach(NamedValueItem row in context.Rows) {
				tables.Add(TableOf(connection, row.hv("TableName"), TextHelpers.Lc(row.hv("TableType"), "TABLE"), row));
			}
			return tables.ToArray();
		}

		internal static ColumnInfo[] ListColumns(GmailConnection connection, TableInfo table) {
			NamedValueItem input = new NamedValueItem();
			input.Uc("tablename", table.GetTableName());
			OperationContext context = Context(connection, null, input);
			string script = connection.IsRest ? connection.Scripts().f(table.GetTableName() + ".RSD") : null;
			if(script != null) {
				foreach(NamedValueItem column in new ScriptReader(connection, null).r(script)) {
					context.Rows.Add(ScriptColumn(column));
				}
			} else if(connection.IsRest) {
				new MessageColumnsList().SS(connection, null, new ApiOperationQuery(context, null, new FollowUpQueries()));
			} else {
				new MessageColumnsTable().Sh(context);
			}
			List<ColumnInfo> columns = new List<ColumnInfo>();
			foreach(NamedValueItem row in context.Rows) {
				columns.Add(ColumnOf(connection, table.GetTableName(), columns.Count + 1, row));
			}
			return columns.ToArray();
		}

		/// <summary>
		/// Runs a statement and gives the rows it writes (at most limit rows of a SELECT, all for a limit below 0),
		/// following the pages the service gives.
		/// </summary>
		internal static QDH<NamedValueItem> Execute(GmailConnection connection, SqlParser query, int limit) {
			NamedValueItem values = StatementValues(query);
			OperationContext context;
			if(query.GetStatementType() == StatementType.EXEC) {
				return Procedure(connection, query, values);
			}
			TableInfo table = connection.Table(query.GetStatement().GetTableName(), true);
			if(connection.IsRest) {
				TextHelpers.Ky(ScriptInfo(connection, table), values, false);
				context = Context(connection, query, values);
				IGmailApiOperation operation = query.GetStatementType() == StatementType.SELECT ? (IGmailApiOperation)new GmailSelectOperation() : new GmailWriteOperation();
				FollowUpQueries pending = new FollowUpQueries();
				string token = null;
				do {
					context.NextPage = null;
					operation.SS(connection, query, new ApiOperationQuery(context, token, pending));
					token = context.NextPage;
					string fetch;
					while(Wants(context, limit) && (fetch = pending.Take()) != null) {
						operation.SS(connection, query, new ApiOperationQuery(context, fetch, pending));
					}
				} while(!TextHelpers.jB(token) && Wants(context, limit));
			} else {
				values.Uc("Table", table.GetTableName());
				context = Context(connection, query, values);
				while(true) {
					int before = context.Rows.FQ();
					new MailMessagesTable().Sh(context);
					string next = context.Rows.FQ() > before ? context.Rows.jy(context.Rows.FQ() - 1).hv("rows@next") : null;
					if(query.GetStatementType() != StatementType.SELECT || TextHelpers.jB(next) || !Wants(context, limit)) {
						break;
					}
					values.Uc("rows@next", next);
					context = Next(connection, query, values, context);
				}
			}
			return context.Rows;
		}

		/// <summary>
		/// A procedure of the scripts (EXEC name ...): its script's values go into the input, and the operation its
		/// script calls runs (the Gmail API's caller: SendMailMessage GmailSendMailOperation, the OAuth ones GmailOAuthOperation; IMAP and POP: the
		/// message table, the mailboxes table, the IMAP or POP component by the script's Operation).
		/// </summary>
		private static QDH<NamedValueItem> Procedure(GmailConnection connection, SqlParser query, NamedValueItem values) {
			string name = query.GetStatement().GetTableName();
			string script = connection.Scripts().f(name + ".MIROREL");
			if(script == null) {
				throw new ProviderException("404", "The procedure '" + name + "' does not exist.");
			}
			foreach(Match set in Regex.Matches(script, "<mirorel:set attr=\"([^\"]*)\"\\s+value=\"([^\"]*)\"")) {
				values.Uc(set.Groups[1].Value, set.Groups[2].Value);
			}
			string caller = Regex.Match(script, "<mirorel:(?:call|push)\\s+op=\"([^\"]*)\"").Groups[1].Value;
			string operation = values.hv("Operation");
			object procedure = null;
			if(caller == "gmailrestadoProviderOperationCaller") {
				procedure = TextHelpers.Lr(values.hv("operationname"), "sendmailmessage") ? new GmailSendMailOperation() : TextHelpers.JK(operation, "googleauth", true) ? (object)new GmailOAuthOperation() : null;
			} else if(caller == "gmailadoOAuth") {
				procedure = new GmailOAuthOperation();
			} else if(caller == "gmailadoMailMessages") {
				procedure = new MailMessagesTable();
			} else if(caller == "gmailadoStoredProcedures") {
				procedure = TextHelpers.Lr(operation, "gmailadoMailboxes") ? new MailboxesTable() : TextHelpers.JK(operation, "imap", true) ? new ImapComponent() : TextHelpers.JK(operation, "pop", true) ? (object)new PopComponent() : null;
			}
			OperationContext context = Context(connection, query, values);
			if(procedure is IGmailApiOperation) {
				((IGmailApiOperation)procedure).SS(connection, query, new ApiOperationQuery(context, null, new FollowUpQueries()));
			} else if(procedure is IMailOperation) {
				((IMailOperation)procedure).Sh(context);
			} else {
				throw MailErrors.l(name, "The operation {0} has not been mapped.", TextHelpers.Lc(values.hv("operationname"), operation));
			}
			return context.Rows;
		}

		private static bool Wants(OperationContext context, int limit) {
			return limit < 0 || context.Rows.FQ() < limit;
		}

		/// <summary>The values a statement gives: those it sets (SET, VALUES, EXEC's arguments) and the equalities of its WHERE clause.</summary>
		private static NamedValueItem StatementValues(SqlParser query) {
			NamedValueItem values = new NamedValueItem();
			if(query == null) {
				return values;
			}
			foreach(SqlColumn column in query.GetStatement().GetColumns()) {
				if(column.GetValueExpr() != null && !TextHelpers.jB(column.GetColumnName())) {
					values.Uc(column.GetColumnName().TrimStart('@'), OperationHelpers.ValueOf(column.GetValueExpr()));
				}
			}
			Equalities(query.GetStatement().GetCriteria(), values);
			return values;
		}

		private static void Equalities(SqlExpression criteria, NamedValueItem values) {
			SqlCondition condition = criteria as SqlCondition;
			if(condition != null && condition.GetLogicOp() == SqlLogicalOperator.And) {
				Equalities(condition.GetLeft(), values);
				Equalities(condition.GetRight(), values);
			}
			SqlCriteria comparison = criteria as SqlCriteria;
			if(comparison != null && comparison.GetOperator() == ComparisonType.EQUAL && comparison.GetLeft() is SqlGeneralColumn && comparison.GetRight() is SqlValueExpression) {
				values.Uc(((SqlColumn)comparison.GetLeft()).GetColumnName(), OperationHelpers.ValueOf(comparison.GetRight()));
			}
		}

		/// <summary>The values a table's script sets (its repeated element paths), from its own script or the messages' one.</summary>
		private static NamedValueItem ScriptInfo(GmailConnection connection, TableInfo table) {
			ScriptCatalog scripts = connection.Scripts();
			string script = scripts.f(table.GetTableName() + ".RSD") ?? scripts.f("MessagesInternal.rsd");
			NamedValueItem info = new ScriptReader(connection, null).Info(script);
			info.Remove("title");
			return info;
		}

		private static OperationContext Context(GmailConnection connection, SqlParser query) {
			return Context(connection, query, new NamedValueItem());
		}

		/// <summary>A context whose input is the connection's properties with the values given over them.</summary>
		private static OperationContext Context(GmailConnection connection, SqlParser query, NamedValueItem values) {
			NamedValueItem input = new NamedValueItem();
			foreach(string name in connection.ListConnectionPropertyNames()) {
				input.Uc(name, connection.GetConnectionProperty(name));
			}
			TextHelpers.Ky(values, input, false);
			return new OperationContext(input, connection, query);
		}

		/// <summary>The context for the next page: a new one with the rows so far.</summary>
		private static OperationContext Next(GmailConnection connection, SqlParser query, NamedValueItem values, OperationContext previous) {
			OperationContext context = Context(connection, query, values);
			foreach(NamedValueItem row in previous.Rows) {
				context.Rows.Add(row);
			}
			return context;
		}

		private static TableInfo TableOf(GmailConnection connection, string name, string type, NamedValueItem row) {
			List<string> extra = new List<string>();
			foreach(string field in row.hF("other:*")) {
				extra.Add(field);
				extra.Add(row.hv(field));
			}
			return new TableInfo(connection.GetCatalogName(), connection.GetSchemaName(), name, type, null, null, false, extra);
		}

		/// <summary>A column of a script as a row of the column listings.</summary>
		private static NamedValueItem ScriptColumn(NamedValueItem column) {
			NamedValueItem row = new NamedValueItem();
			row.Uc("ColumnName", column.hv("info:name"));
			row.Uc("DataTypeName", column.hv("info:datatype"));
			row.Uc("IsKey", column.hv("info:iskey"));
			row.Uc("IsReadOnly", column.hv("info:isreadonly"));
			row.Uc("Description", column.hv("info:description"));
			row.Uc("ColumnSize", column.hv("info:columnsize"));
			row.Uc("IsPseudoColumn", TextHelpers.Lr(column.hv("info:type"), "input").ToString());
			foreach(string name in column.hF("other:*")) {
				row.Uc(name, column.hv(name));
			}
			return row;
		}

		/// <summary>A row of the column listings as a column; its other values are the column's extra info.</summary>
		private static ColumnInfo ColumnOf(GmailConnection connection, string table, int ordinal, NamedValueItem row) {
			List<string> extra = new List<string>();
			foreach(string name in row.Names()) {
				if(Array.IndexOf(ColumnFields, name) < 0 && row.hv(name) != null) {
					extra.Add(name);
					extra.Add(row.hv(name));
				}
			}
			return new ColumnInfo(ordinal, connection.GetCatalogName(), connection.GetSchemaName(), table, row.hv("ColumnName"),
				TypeCode(row.hv("DataTypeName")), TextHelpers.LA(row.hv("ColumnSize"), 2000), 0, 0, false, false, false, true,
				TextHelpers.Lg(row.hv("IsReadOnly"), false), TextHelpers.Lg(row.hv("IsKey"), false), false, row.hv("Description"), null, extra);
		}

		/// <summary>The type code (System.Data.DbType) of a script's type name.</summary>
		private static int TypeCode(string name) {
			switch((name ?? "").ToLowerInvariant()) {
				case "datetime": case "date": return 6;
				case "int": case "integer": return 11;
				case "long": return 12;
				case "boolean": case "bool": return 3;
				case "double": case "float": return 8;
				case "decimal": return 7;
				default: return 16;
			}
		}
	}
}
