namespace reo220X {
	using System;
	using System.Collections.Generic;

	using System.Net.Mail;

	using EvdeFen.Sql;

	/// <summary>
	/// The tables operation (sys_tables): Mailboxes and a table per mailbox (IMAP: the server's mailboxes; POP: INBOX),
	/// whose "other:FullTableName" is the mailbox's name on the server.
	/// </summary>
	internal class TablesOperation : EmailOperationBase, IEmailOperation, IRowReceiver {
		public string rA() {
			return null;
		}

		public void rL(OperationRun info) {
			J(info);
			Table("Mailboxes", "Mailboxes");
			if (!c) {
				Table("INBOX", "INBOX");
				return;
			}
			AttributeItem input = new AttributeItem();
			pH.Hd(Y, input, false);
			input.LA("operation", "imapListMailboxes");
			input.LA("searchcriteria", "*");
			input.LA("outputMailboxOnly", "true");
			cjz.Gj(f, input, this);
		}

		public void rA(AttributeItem info) {
			string mailbox = info.qo("mailbox");
			info.cT(null);
			Table(mailbox, mailbox);
		}

		private void Table(string name, string mailbox) {
			cjz.jY("TableName", name);
			cjz.jY("TableType", "TABLE");
			cjz.jY("FullTableName", mailbox);
			cjz.qX();
		}
	}

	/// <summary>
	/// The columns operation (sys_tablecolumns) of a table (input "table"): the Mailboxes columns, or the message
	/// columns of a mailbox table.
	/// </summary>
	internal class TableColumnsOperation : EmailOperationBase, IEmailOperation {
		internal static readonly string[] MailboxColumns = { "Id", "Mailbox", "MessagesCount", "RecentMessagesCount" };
		internal static readonly string[] MessageColumns = {
			"Id", "Mailbox", "Subject", "FullFrom", "From", "FullTo", "To", "CC", "BCC", "Date", "MessageId", "Size", "Flags", "Labels",
			"MessageBody", "Headers", "Attachments", "AttachmentData", "InlineImage", "InlineImageData",
			"PartContentTypes", "PartFilenames", "PartIds", "PartSizes" };

		public string rA() {
			return null;
		}

		public void rL(OperationRun info) {
			J(info);
			string table = info.qv("table");
			bool mailboxes = pH.kd(table, "Mailboxes");
			foreach (string column in mailboxes ? MailboxColumns : MessageColumns) {
				cjz.jY("TableName", table);
				cjz.jY("ColumnName", column);
				bool number = column == "Size" || column.EndsWith("Count") || column == "Id" && !mailboxes;
				cjz.jY("DataType", pH.Jv(number ? (int)System.Data.DbType.Int32 : column == "Date" ? (int)System.Data.DbType.DateTime : (int)System.Data.DbType.String));
				cjz.jY("IsKey", column == "Id" ? "true" : "false");
				cjz.qX();
			}
		}
	}

	/// <summary>
	/// The connection test: connects to the mail server and signs in.
	/// </summary>
	internal class TestConnectionOperation : EmailOperationBase, IEmailOperation {
		public string rA() {
			return null;
		}

		public void rL(OperationRun info) {
			J(info);
			Y.LA("operation", "connect");
			cjz.Gj(f, Y, null);
		}
	}

	/// <summary>
	/// The base of the sending operations.
	/// </summary>
	internal abstract class SendOperationBase : EmailOperationBase, IEmailOperation {
		public string rA() {
			return null;
		}

		public abstract void rL(OperationRun info);
	}

	/// <summary>
	/// Sends a message through the SMTP server (SMTPServer, SMTPPort; from User) with System.Net.Mail.
	/// </summary>
	internal class SmtpSendOperation : SendOperationBase {
		public override void rL(OperationRun info) {
			J(info);
			string server = pH.kM(info.qv("SMTPServer"), info.qv("Server"));
			if (pH.Jn(server)) {
				throw OperationErrors.O("MailMessages", "SMTPServer must be set to send a message.", new object[0]);
			}
			using (MailMessage message = new MailMessage()) {
				message.From = new MailAddress(info.qv("User"));
				Add(message.To, info.qv("To"));
				Add(message.CC, info.qv("cc"));
				Add(message.Bcc, info.qv("bcc"));
				message.Subject = info.qv("subject");
				message.IsBodyHtml = !pH.Jn(info.qv("html"));
				message.Body = message.IsBodyHtml ? info.qv("html") : info.qv("text");
				string importance = info.qv("importance");
				message.Priority = pH.kd(importance, "HIGH") ? MailPriority.High : pH.kd(importance, "LOW") ? MailPriority.Low : MailPriority.Normal;
				using (SmtpClient client = new SmtpClient(server, int.Parse(pH.kM(info.qv("SMTPPort"), "25")))) {
					client.EnableSsl = !pH.kd(info.qv("SSLMode"), "NONE") && !pH.kd(info.qv("SSLMode"), "AUTOMATIC");
					if (!pH.Jn(info.qv("Password"))) {
						client.Credentials = new System.Net.NetworkCredential(info.qv("User"), info.qv("Password"));
					}
					client.Send(message);
				}
			}
			info.jY("success", "true");
			info.qX();
		}

		private static void Add(MailAddressCollection addresses, string list) {
			foreach (string address in pH.kE(list, ",")) {
				addresses.Add(address.Trim());
			}
		}
	}

	/// <summary>
	/// Reads a SELECT for the mail operations: the message ids its WHERE names (Id = n, Id IN (...)), the IMAP
	/// search keys of its other criteria, its LIMIT and a COUNT it asks for.
	/// </summary>
	internal class MailQueryReader {
		private readonly bool gmail;
		private ColumnInfo[] columns;
		private SqlParser statement;

		public MailQueryReader(bool gmail) {
			this.gmail = gmail;
		}

		public void O(ColumnInfo[] tableColumns) {
			columns = tableColumns;
		}

		public void I(SqlParser parsed) {
			statement = parsed;
		}

		/// <summary>
		/// The COUNT column's name (its alias), when the SELECT asks for a COUNT.
		/// </summary>
		public string s() {
			SqlFormulaColumn count = Count();
			return count == null ? "" : count.HasAlias() ? count.GetAlias() : "COUNT";
		}

		/// <summary>
		/// The aggregate the SELECT asks of the server (COUNT(*) alone, where it has no WHERE; else the rows are counted), or "".
		/// </summary>
		public string U() {
			return Count() == null || statement.GetStatement().GetCriteria() != null || statement.GetStatement().GetColumns().Count > 1 || Count().GetParameters().Count > 0 && !(Count().GetParameters()[0] is SqlWildcardColumn) ? "" : "COUNT";
		}

		/// <summary>
		/// The most messages to list: the LIMIT and OFFSET, where no WHERE, ORDER BY, DISTINCT or COUNT is applied to
		/// the rows before them; else -1.
		/// </summary>
		public int V() {
			SqlQueryStatement select = statement.GetStatement() as SqlQueryStatement;
			return select == null || select.GetLimit() < 0 || select.GetCriteria() != null || select.GetOrderBy().Size() > 0 || select.IsDistinct() || Count() != null ? -1 : select.GetLimit() + Math.Max(0, select.GetOffset());
		}

		/// <summary>
		/// Sorting is not asked of the server: messages come in the mailbox's order.
		/// </summary>
		public string R() {
			return "";
		}

		/// <summary>
		/// IMAP search keys for the criteria on Subject, From, To, CC, BCC and MessageBody (= and LIKE, under AND).
		/// </summary>
		public string t() {
			List<string> keys = new List<string>();
			Keys(statement.GetStatement().GetCriteria(), keys);
			return string.Join(" ", keys.ToArray());
		}

		/// <summary>
		/// The message ids of Id = n or Id IN (...), comma separated, each once.
		/// </summary>
		public string f() {
			List<string> ids = new List<string>();
			Ids(statement.GetStatement().GetCriteria(), ids);
			return string.Join(",", System.Linq.Enumerable.Distinct(ids));
		}

		private SqlFormulaColumn Count() {
			if (statement.GetStatementType() != StatementType.SELECT) {
				return null;
			}
			foreach (SqlColumn column in statement.GetStatement().GetColumns()) {
				SqlFormulaColumn formula = column as SqlFormulaColumn;
				if (formula != null && pH.kd(formula.GetColumnName(), "COUNT")) {
					return formula;
				}
			}
			return null;
		}

		private static void Ids(SqlConditionNode node, List<string> ids) {
			SqlCondition condition = node as SqlCondition;
			if (condition != null && condition.GetLogicOp() == SqlLogicalOperator.And) {
				Ids(condition.GetLeft(), ids);
				Ids(condition.GetRight(), ids);
				return;
			}
			SqlCriteria test = node as SqlCriteria;
			SqlColumn column = test == null ? null : test.GetLeft() as SqlColumn;
			if (column == null || !pH.kd(column.GetColumnName(), "Id")) {
				return;
			}
			if (test.GetOperator() == ComparisonType.EQUAL) {
				ids.Add(test.GetRight().Evaluate().GetValueAsString(null));
			} else if (test.GetOperator() == ComparisonType.IN && test.GetRight() is SqlExpressionList) {
				foreach (SqlExpression item in ((SqlExpressionList)test.GetRight()).GetExprList()) {
					ids.Add(item.Evaluate().GetValueAsString(null));
				}
			}
		}

		private void Keys(SqlConditionNode node, List<string> keys) {
			SqlCondition condition = node as SqlCondition;
			if (condition != null && condition.GetLogicOp() == SqlLogicalOperator.And) {
				Keys(condition.GetLeft(), keys);
				Keys(condition.GetRight(), keys);
				return;
			}
			SqlCriteria test = node as SqlCriteria;
			SqlColumn column = test == null ? null : test.GetLeft() as SqlColumn;
			if (column == null || (test.GetOperator() != ComparisonType.EQUAL && test.GetOperator() != ComparisonType.LIKE)) {
				return;
			}
			string key;
			switch (column.GetColumnName().ToLowerInvariant()) {
				case "subject": key = "SUBJECT"; break;
				case "from": key = "FROM"; break;
				case "to": key = "TO"; break;
				case "cc": key = "CC"; break;
				case "bcc": key = "BCC"; break;
				case "messagebody": key = "BODY"; break;
				default: return;
			}
			// A LIKE searches the text up to its first inner % or _ (the rows pass the whole LIKE after); none with an ESCAPE.
			// A search string goes out quoted, which holds only ASCII: the text is searched up to its first other character.
			string value = test.GetRight().Evaluate().GetValueAsString("").Trim('%');
			value = test.GetOperator() == ComparisonType.LIKE ? (test.GetEscape() == null ? value.Split('%', '_')[0] : "") : value;
			value = System.Text.RegularExpressions.Regex.Match(value, "^[ -~]*").Value;
			if (value.Length == 0) {
				return;
			}
			keys.Add(key + " \"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
		}
	}
}
