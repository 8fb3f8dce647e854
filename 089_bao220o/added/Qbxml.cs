using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using EvdeFen.Sql;

namespace bao220o {
	/// <summary>
	/// Sends a qbXML request to the Reckon Remote Connector at the "url" of the request's connection settings ("conn",
	/// written by RemoteConnectorSettings), as an HTTP POST with the headers the part's connector server (RemoteConnectorServer) reads, and reads the answer
	/// into rows. Without a URL the local company file would be opened through the Reckon SDK, which is not here.
	/// </summary>
	internal static class QbXmlChannel {
		public static string Send(NamedValues inputs, string qbxml) {
			Dictionary<string, string> settings = ReadSettings(inputs.dd("conn"));
			string url;
			if(!settings.TryGetValue("url", out url) || TextHelpers.oG(url)) {
				throw QbErrors.n("500", "A local company file is opened through the Reckon SDK, which is not available; set the URL of a Remote Connector.", new object[0]);
			}
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = "POST";
			request.ContentType = "text/xml";
			string timeout;
			int seconds;
			if(settings.TryGetValue("Timeout", out timeout) && int.TryParse(timeout, out seconds) && seconds > 0) {
				request.Timeout = Math.Min(seconds, int.MaxValue / 1000) * 1000;
			}
			string user;
			if(settings.TryGetValue("user", out user) && !TextHelpers.oG(user)) {
				string password;
				settings.TryGetValue("password", out password);
				request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
			}
			AddHeader(request, "X-QBXMLVersion", inputs.dd("qbxmlversion"));
			AddHeader(request, "X-AcctSyncApplicationName", Setting(settings, RemoteConnectorSettings.F));
			AddHeader(request, "X-AcctSyncCompanyFile", Setting(settings, RemoteConnectorSettings.d));
			byte[] body = Encoding.UTF8.GetBytes(qbxml);
			request.ContentLength = body.Length;
			using(Stream stream = request.GetRequestStream()) {
				stream.Write(body, 0, body.Length);
			}
			try {
				using(HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				using(StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8)) {
					return reader.ReadToEnd();
				}
			} catch(WebException e) {
				HttpWebResponse response = e.Response as HttpWebResponse;
				if(response == null) {
					throw new QbException("500", e.Message, e);
				}
				using(StreamReader reader = new StreamReader(response.GetResponseStream())) {
					throw new QbException(((int)response.StatusCode).ToString(), response.StatusDescription + " " + reader.ReadToEnd());
				}
			}
		}

		private static string Setting(Dictionary<string, string> settings, string name) {
			string value;
			return settings.TryGetValue(name, out value) ? value : null;
		}

		private static void AddHeader(HttpWebRequest request, string name, string value) {
			if(!TextHelpers.oG(value)) {
				request.Headers[name] = value;
			}
		}

		/// <summary>
		/// The name="value" pairs RemoteConnectorSettings writes into "conn".
		/// </summary>
		private static Dictionary<string, string> ReadSettings(string conn) {
			Dictionary<string, string> settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach(Match match in Regex.Matches(conn ?? "", "(\\w+)=\"([^\"]*)\"")) {
				settings[match.Groups[1].Value] = match.Groups[2].Value;
			}
			return settings;
		}

		/// <summary>
		/// The rows of a qbXML response: one per ...Ret element, its child elements as columns (lower-case names,
		/// nested ones joined with '_', a repeated element as several values) and its ListID or TxnID as "id"; an
		/// answer without Ret elements (a ListDelRs) is one row of its own elements, a count (retCount) one row "count".
		/// An error status is thrown; a status other than an error (such as "no match") gives its rows, none. With a line
		/// element (a line-item query's, such as InvoiceLineRet), a row per line of each Ret instead: the Ret's other
		/// elements and the line's under the line element's name (a Ret without lines gives none).
		/// </summary>
		public static List<ResponseValues> Read(string response, string lineElement = null) {
			List<ResponseValues> rows = new List<ResponseValues>();
			XmlDocument document = new XmlDocument();
			document.LoadXml(response);
			foreach(XmlElement rs in document.SelectNodes("/QBXML/QBXMLMsgsRs/*")) {
				if(rs.GetAttribute("statusSeverity") == "Error") {
					throw new QbException(rs.GetAttribute("statusCode"), rs.GetAttribute("statusMessage"));
				}
				if(rs.HasAttribute("retCount") && rs.SelectNodes("*").Count == 0) {
					ResponseValues count = new ResponseValues();
					count.eV("count", rs.GetAttribute("retCount"));
					rows.Add(count);
				}
				bool hasRet = false;
				foreach(XmlNode node in rs.ChildNodes) {
					if(node is XmlElement && node.Name.EndsWith("Ret")) {
						foreach(XmlElement line in Lines((XmlElement)node, lineElement)) {
							ResponseValues row = new ResponseValues();
							Flatten((XmlElement)node, "", row, lineElement);
							if(line != null) {
								Flatten(line, line.Name.ToLowerInvariant() + "_", row);
							}
							row.eV("id", row.dd("listid") != "" ? row.dd("listid") : row.dd("txnid"));
							rows.Add(row);
						}
						hasRet = true;
					}
				}
				if(!hasRet && rs.SelectNodes("*").Count > 0) {
					ResponseValues row = new ResponseValues();
					Flatten(rs, "", row);
					rows.Add(row);
				}
			}
			return rows;
		}

		/// <summary>
		/// The line elements of a Ret (without a line element, the Ret itself once, as null).
		/// </summary>
		private static List<XmlElement> Lines(XmlElement ret, string lineElement) {
			List<XmlElement> lines = new List<XmlElement>();
			foreach(XmlNode node in ret.ChildNodes) {
				if(lineElement != null && node is XmlElement && string.Equals(node.Name, lineElement, StringComparison.OrdinalIgnoreCase)) {
					lines.Add((XmlElement)node);
				}
			}
			if(lineElement == null) {
				lines.Add(null);
			}
			return lines;
		}

		private static void Flatten(XmlElement element, string prefix, ResponseValues row, string skipped = null) {
			foreach(XmlNode node in element.ChildNodes) {
				XmlElement child = node as XmlElement;
				if(child == null || string.Equals(child.Name, skipped, StringComparison.OrdinalIgnoreCase)) {
					continue;
				}
				string name = prefix + child.Name.ToLowerInvariant();
				if(child.SelectNodes("*").Count > 0) {
					Flatten(child, name + "_", row);
				} else {
					row.eV(name + "#", child.InnerText);
				}
			}
		}

		public static string Envelope(string version, string body) {
			return "<?xml version=\"1.0\" ?><?qbxml version=\"" + (TextHelpers.oG(version) ? "6.0" : version) + "\"?><QBXML><QBXMLMsgsRq onError=\"stopOnError\">" + body + "</QBXMLMsgsRq></QBXML>";
		}

		public static string Element(string name, string value) {
			return "<" + name + ">" + SecurityElement.Escape(value) + "</" + name + ">";
		}

		/// <summary>
		/// Sends a request and writes each row of the answer as a row of the run.
		/// </summary>
		public static void Run(OperationContext c, string qbxml, string lineElement = null) {
			foreach(ResponseValues row in Read(Send(c.dd(), qbxml), lineElement)) {
				foreach(string name in row.du()) {
					for(int i = 0; i < row.dy(name); i++) {
						((ResponseValues)c.dy()).rk(name, row.ew(name, i), i);
					}
				}
				c.dx();
			}
		}
	}

	/// <summary>
	/// Sends the request's own qbXML ("rawxml") and writes the rows of the answer.
	/// </summary>
	internal class RawXmlOperation : IQbOperation {
		public virtual void rz(OperationContext c) {
			QbXmlChannel.Run(c, c.Oz("rawxml"));
		}

		public string pu() { return ""; }
	}

	/// <summary>
	/// The direct operation's request: the request's own qbXML as well.
	/// </summary>
	internal class DirectRequestOperation : RawXmlOperation {
	}

	/// <summary>
	/// Releases the connection ids of a closed connection: the Remote Connector keeps no session over HTTP, so there
	/// is nothing to send.
	/// </summary>
	internal class ReleaseConnectionIdsOperation : IQbOperation {
		public void rz(OperationContext c) { }
		public string pu() { return ""; }
	}

	/// <summary>
	/// qbSearch&lt;Entity&gt;, qbGet&lt;Entity&gt;, qbSearchEntities, qbGet and qbGetCount: an &lt;Entity&gt;QueryRq
	/// (the entity from the name, else "objectname") by ListID or TxnID ("id") or FullName (an exact "name"), else with
	/// MaxReturned ("maxresults"), ActiveStatus, a NameFilter ("name", "namematchtype"; an exact one a NameRangeFilter
	/// of the one name) and PaidStatus (QbRequestBuilder's
	/// ACTIVE/INACTIVE/ALL (ALL on a list only) and PAID/UNPAID as their qbXML values), and on a TransactionQueryRq the
	/// TransactionDetailLevelFilter, TransactionPostingStatusFilter and TransactionPaidStatusFilter ("detaillevel",
	/// "postingstatus" other than Either, a "PaidStatus" as the statement gives it, other than ALL and Either) instead;
	/// then the IncludeRetElement list ("includeretelements"). A line-item table ("LineItem", its "linekey" the
	/// line's element path, such as InvoiceLineRet_TxnLineID) asks for whole records with IncludeLineItems and reads a
	/// row per line; a TxnLineID key makes its Id a TxnID. A given "rawxml" is sent as it is. qbSearchDeletedEntities and qbSearchDeletedTransactions
	/// are a ListDeletedQueryRq or TxnDeletedQueryRq of the type "deltype", in the range of "startmodifieddate" and
	/// "endmodifieddate".
	/// </summary>
	internal class QbQueryOperation : IQbOperation {
		private readonly string name;

		public QbQueryOperation(string name) { this.name = name; }

		public void rz(OperationContext c) {
			NamedValues inputs = c.dd();
			if(!TextHelpers.oG(inputs.dd("rawxml"))) {
				QbXmlChannel.Run(c, inputs.dd("rawxml"));
				return;
			}
			if(name.StartsWith("qbSearchDeleted")) {
				string kind = name.Equals("qbSearchDeletedTransactions") ? "Txn" : "List";
				StringBuilder deleted = new StringBuilder("<" + kind + "DeletedQueryRq>" + QbXmlChannel.Element(kind + "DelType", inputs.dd("deltype")));
				if(!TextHelpers.oG(inputs.dd("startmodifieddate")) || !TextHelpers.oG(inputs.dd("endmodifieddate"))) {
					deleted.Append("<DeletedDateRangeFilter>");
					if(!TextHelpers.oG(inputs.dd("startmodifieddate"))) {
						deleted.Append(QbXmlChannel.Element("FromDeletedDate", inputs.dd("startmodifieddate")));
					}
					if(!TextHelpers.oG(inputs.dd("endmodifieddate"))) {
						deleted.Append(QbXmlChannel.Element("ToDeletedDate", inputs.dd("endmodifieddate")));
					}
					deleted.Append("</DeletedDateRangeFilter>");
				}
				deleted.Append("</" + kind + "DeletedQueryRq>");
				QbXmlChannel.Run(c, QbXmlChannel.Envelope(inputs.dd("qbxmlversion"), deleted.ToString()));
				return;
			}
			string entity = name.Equals("qbGetCount") || name.Equals("qbSearchEntities") || name.Equals("qbGet")
				? inputs.dd("objectname")
				: name.Substring(name.StartsWith("qbSearch") ? "qbSearch".Length : "qbGet".Length);
			StringBuilder body = new StringBuilder("<" + entity + "QueryRq" + (name.Equals("qbGetCount") ? " metaData=\"MetaDataOnly\"" : "") + ">");
			string lineKey = inputs.dd("linekey");
			string line = inputs.dd("objecttype") == "LineItem" && lineKey.IndexOf('_') > 0 ? lineKey.Substring(0, lineKey.IndexOf('_')) : null;
			if(!TextHelpers.oG(inputs.dd("id"))) {
				if(Narrowed(inputs)) {
					throw QbErrors.n("500", "An active, paid or posting status or a detail level can not be asked for with the Id of a record.", new object[0]);
				}
				body.Append(QbXmlChannel.Element(IsTransaction(inputs) ? "TxnID" : "ListID", inputs.dd("id")));
			} else if(!TextHelpers.oG(inputs.dd("name")) && inputs.dd("namematchtype") == "EXACT" && !Narrowed(inputs)) {
				body.Append(QbXmlChannel.Element("FullName", inputs.dd("name")));
			} else {
				if(!TextHelpers.oG(inputs.dd("maxresults"))) {
					body.Append(QbXmlChannel.Element("MaxReturned", inputs.dd("maxresults")));
				}
				if(inputs.dd("ActiveStatus") == "ACTIVE" || inputs.dd("ActiveStatus") == "INACTIVE" || inputs.dd("ActiveStatus") == "ALL" && !IsTransaction(inputs)) {
					body.Append(QbXmlChannel.Element("ActiveStatus", inputs.dd("ActiveStatus") == "ACTIVE" ? "ActiveOnly" : inputs.dd("ActiveStatus") == "INACTIVE" ? "InactiveOnly" : "All"));
				}
				if(!TextHelpers.oG(inputs.dd("name")) && inputs.dd("namematchtype") == "EXACT") {
					body.Append("<NameRangeFilter>" + QbXmlChannel.Element("FromName", inputs.dd("name")) + QbXmlChannel.Element("ToName", inputs.dd("name")) + "</NameRangeFilter>");
				} else if(!TextHelpers.oG(inputs.dd("name"))) {
					body.Append("<NameFilter>" + QbXmlChannel.Element("MatchCriterion", MatchCriterion(inputs.dd("namematchtype"))) + QbXmlChannel.Element("Name", inputs.dd("name")) + "</NameFilter>");
				}
				if(TransactionQuery(inputs) && !TextHelpers.oG(inputs.dd("detaillevel"))) {
					body.Append(QbXmlChannel.Element("TransactionDetailLevelFilter", inputs.dd("detaillevel")));
				}
				if(TransactionQuery(inputs) && !TextHelpers.oG(inputs.dd("postingstatus")) && inputs.dd("postingstatus") != "Either") {
					body.Append(QbXmlChannel.Element("TransactionPostingStatusFilter", inputs.dd("postingstatus")));
				}
				if(TransactionQuery(inputs) && !TextHelpers.oG(inputs.dd("PaidStatus")) && inputs.dd("PaidStatus") != "ALL" && inputs.dd("PaidStatus") != "Either") {
					body.Append(QbXmlChannel.Element("TransactionPaidStatusFilter", inputs.dd("PaidStatus")));
				} else if(inputs.dd("PaidStatus") == "PAID" || inputs.dd("PaidStatus") == "UNPAID") {
					body.Append(QbXmlChannel.Element("PaidStatus", inputs.dd("PaidStatus") == "PAID" ? "PaidOnly" : "NotPaidOnly"));
				}
			}
			if(line != null) {
				body.Append(QbXmlChannel.Element("IncludeLineItems", "true"));
			}
			foreach(string element in TextHelpers.NH(line == null ? inputs.dd("includeretelements") : "", true)) {
				body.Append(QbXmlChannel.Element("IncludeRetElement", element));
			}
			body.Append("</" + entity + "QueryRq>");
			QbXmlChannel.Run(c, QbXmlChannel.Envelope(inputs.dd("qbxmlversion"), body.ToString()), line);
		}

		/// <summary>
		/// The qbXML name of QbRequestBuilder's match type (STARTSWITH, CONTAINS, ENDSWITH).
		/// </summary>
		private static string MatchCriterion(string matchType) {
			switch(matchType) {
				case "CONTAINS": return "Contains";
				case "ENDSWITH": return "EndsWith";
				default: return "StartsWith";
			}
		}

		/// <summary>
		/// Whether the request asks for active or inactive records only, or paid or unpaid ones, or a transaction query's
		/// detail level, posting or paid status (which a query by ListID, TxnID or FullName does not take).
		/// </summary>
		private static bool Narrowed(NamedValues inputs) {
			return inputs.dd("ActiveStatus") == "ACTIVE" || inputs.dd("ActiveStatus") == "INACTIVE" || inputs.dd("PaidStatus") == "PAID" || inputs.dd("PaidStatus") == "UNPAID"
				|| TransactionQuery(inputs) && (!TextHelpers.oG(inputs.dd("detaillevel")) || !TextHelpers.oG(inputs.dd("postingstatus")) && inputs.dd("postingstatus") != "Either"
				|| !TextHelpers.oG(inputs.dd("PaidStatus")) && inputs.dd("PaidStatus") != "ALL" && inputs.dd("PaidStatus") != "Either");
		}

		/// <summary>
		/// Whether the request is a TransactionQueryRq (a table of the object type Transaction: "Txn" in a search).
		/// </summary>
		private static bool TransactionQuery(NamedValues inputs) {
			return inputs.dd("objecttype") == "Txn" || inputs.dd("objecttype") == "Transaction";
		}

		internal static bool IsTransaction(NamedValues inputs) {
			return inputs.dd("objecttype").IndexOf("Transaction", StringComparison.OrdinalIgnoreCase) >= 0 || inputs.dd("objecttype") == "Txn"
				|| inputs.dd("objecttype") == "LineItem" && inputs.dd("linekey").EndsWith("TxnLineID", StringComparison.OrdinalIgnoreCase);
		}

		public string pu() { return ""; }
	}

	/// <summary>
	/// qbDelete&lt;Entity&gt; and qbDelete: a ListDelRq or TxnDelRq of the entity by "id".
	/// </summary>
	internal class QbDeleteOperation : IQbOperation {
		private readonly string name;

		public QbDeleteOperation(string name) { this.name = name; }

		public void rz(OperationContext c) {
			NamedValues inputs = c.dd();
			string entity = name.Equals("qbDelete") ? inputs.dd("objectname") : name.Substring("qbDelete".Length);
			string kind = QbQueryOperation.IsTransaction(inputs) ? "Txn" : "List";
			string body = "<" + kind + "DelRq>" + QbXmlChannel.Element(kind + "DelType", entity) + QbXmlChannel.Element(kind + "ID", inputs.dd("id")) + "</" + kind + "DelRq>";
			QbXmlChannel.Run(c, QbXmlChannel.Envelope(inputs.dd("qbxmlversion"), body));
		}

		public string pu() { return ""; }
	}

	/// <summary>
	/// qbAdd&lt;Entity&gt; and qbUpdate&lt;Entity&gt;: an &lt;Entity&gt;AddRq, or an &lt;Entity&gt;ModRq of the record
	/// "id" with the EditSequence that a query of the record gives first (as the part's own Mod operations do). The
	/// values are the request's values of the table's columns (a boolean as qbXML's true or false, a date given as a
	/// date-time in qbXML's date form); a column name with '_' is a nested element (BillAddress_City: BillAddress/City).
	/// On a line-item table the line's columns (InvoiceLineRet_Desc) go into a line of the request (InvoiceLineAdd or
	/// InvoiceLineMod, by the "linekey" line id, -1 for a new line), and a Mod names every other line of the record by
	/// its id, since qbXML deletes the lines a Mod leaves out (a deleted line is left out; the only line is not deleted).
	/// Custom fields are not sent (qbXML sets them by DataExt requests).
	/// </summary>
	internal class QbSaveOperation : IQbOperation {
		private readonly string name;

		public QbSaveOperation(string name) { this.name = name; }

		public void rz(OperationContext c) {
			NamedValues inputs = c.dd();
			bool add = name.StartsWith("qbAdd");
			string entity = name.Substring(add ? "qbAdd".Length : "qbUpdate".Length);
			string idElement = QbQueryOperation.IsTransaction(inputs) ? "TxnID" : "ListID";
			SqlParser parser = (SqlParser)c.dB("query");
			string lineKey = inputs.dd("linekey");
			string line = inputs.dd("objecttype") == "LineItem" && lineKey.IndexOf('_') > 0 ? lineKey.Substring(0, lineKey.IndexOf('_')) : null;
			XmlDocument document = new XmlDocument();
			XmlElement record = document.CreateElement(entity + (add ? "Add" : "Mod"));
			document.AppendChild(record);
			XmlElement changed = line == null ? null : document.CreateElement(Regex.Replace(line, "Ret$", "") + (add ? "Add" : "Mod"));
			List<string> lines = new List<string>();
			if(!add) {
				string query = QbXmlChannel.Envelope(inputs.dd("qbxmlversion"), "<" + entity + "QueryRq>" + QbXmlChannel.Element(idElement, inputs.dd("id")) + (line != null ? QbXmlChannel.Element("IncludeLineItems", "true") : "") + "</" + entity + "QueryRq>");
				List<ResponseValues> found = QbXmlChannel.Read(QbXmlChannel.Send(inputs, query));
				if(found.Count == 0) {
					throw QbErrors.n("500", "The {0} {1} does not exist.", new object[] { entity, inputs.dd("id") });
				}
				Child(record, idElement).InnerText = inputs.dd("id");
				Child(record, "EditSequence").InnerText = found[0].dd("editsequence");
				for(int i = 0; changed != null && i < found[0].dy(lineKey); i++) {
					lines.Add(found[0].ew(lineKey, i));
				}
				if(changed != null) {
					string lineId = parser.GetStatementType() == StatementType.INSERT ? "-1" : inputs.dd(lineKey);
					if(lineId != "-1" && !lines.Contains(lineId) || parser.GetStatementType() == StatementType.DELETE && lines.Count == 1) {
						throw QbErrors.n("500", lines.Contains(lineId) ? "The only line of the {0} {1} can not be deleted; delete the {0}." : "The {0} line {1}|{2} does not exist.", new object[] { entity, inputs.dd("id"), lineId });
					}
					Child(changed, lineKey.Substring(lineKey.IndexOf('_') + 1)).InnerText = lineId;
				}
			}
			foreach(ColumnInfo column in ((QbConnection)c.dB("connection")).Table(parser.GetStatement().GetTableName()).Columns) {
				string columnName = column.GetColumnName();
				if(inputs.dy(columnName) == 0 || Skipped(columnName, idElement) || Skipped(column.GetExtraInfo("other:selectcolumnname") ?? "", idElement)) {
					continue;
				}
				XmlElement element = record;
				foreach(string part in columnName.Split('_')) {
					element = element == record && changed != null && string.Equals(part, line, StringComparison.OrdinalIgnoreCase) ? changed : Child(element, part);
				}
				element.InnerText = Value(column, inputs.dd(columnName));
			}
			foreach(string lineId in lines) {
				if(lineId != changed.FirstChild.InnerText) {
					record.AppendChild(document.CreateElement(changed.Name)).AppendChild(document.CreateElement(changed.FirstChild.Name)).InnerText = lineId;
				} else if(parser.GetStatementType() != StatementType.DELETE) {
					record.AppendChild(changed);
				}
			}
			if(changed != null && (add || parser.GetStatementType() == StatementType.INSERT)) {
				record.AppendChild(changed);
			}
			string body = "<" + entity + (add ? "AddRq>" : "ModRq>") + record.OuterXml + "</" + entity + (add ? "AddRq>" : "ModRq>");
			QbXmlChannel.Run(c, QbXmlChannel.Envelope(inputs.dd("qbxmlversion"), body));
		}

		/// <summary>
		/// The id and EditSequence (written first for a Mod; also a column of their element, such as Id) and the custom
		/// fields and contact information, which QbRequestBuilder gives as name/value pairs (customfield_name, contactinfo_name) that an Add or Mod request does not carry.
		/// </summary>
		private static bool Skipped(string columnName, string idElement) {
			foreach(string name in new[] { idElement, "EditSequence", "CustomFields", "AdditionalContactInfo" }) {
				if(string.Equals(columnName, name, StringComparison.OrdinalIgnoreCase)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A boolean column's true, false, 1 or 0 as qbXML's true or false; a date or date-time column's value given as a
		/// date-time (the engine's yyyy-MM-dd HH:mm:ss) as qbXML's yyyy-MM-dd or yyyy-MM-ddTHH:mm:ss; any other value as it is given.
		/// </summary>
		private static string Value(ColumnInfo column, string value) {
			if(column.GetDataType() == (int)System.Data.DbType.Boolean && Array.Exists(new[] { "true", "false", "1", "0" }, b => string.Equals(b, value.Trim(), StringComparison.OrdinalIgnoreCase))) {
				return TextHelpers.dm(value, false) ? "true" : "false";
			}
			DateTime date;
			if((column.GetDataType() == (int)System.Data.DbType.Date || column.GetDataType() == (int)System.Data.DbType.DateTime) && DateTime.TryParseExact(value.Trim(), "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date)) {
				return date.ToString(column.GetDataType() == (int)System.Data.DbType.Date ? "yyyy-MM-dd" : "yyyy-MM-dd'T'HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
			}
			return value;
		}

		private static XmlElement Child(XmlElement parent, string name) {
			foreach(XmlNode node in parent.ChildNodes) {
				if(node.Name == name) {
					return (XmlElement)node;
				}
			}
			return (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement(name));
		}

		public string pu() { return ""; }
	}
}
