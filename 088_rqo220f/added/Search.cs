using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace rqo220f {
	/// <summary>A map by name: J puts, T gets (null when missing), b counts, f lists the names.</summary>
	internal class NameMap : KeyValueMap<string, object> {
		public void J(string key, object value) {
			this[key] = value;
		}

		public object T(string key) {
			return Get(key);
		}

		public int b() {
			return Count;
		}

		public ValueWalker f() {
			return new ValueWalker(new List<string>(Keys));
		}
	}

	/// <summary>A walk over values: Io moves to the next one, IV gives it.</summary>
	internal class ValueWalker {
		private readonly IEnumerator values;

		public ValueWalker() : this(new object[0]) {
		}

		public ValueWalker(IEnumerable values) {
			this.values = values.GetEnumerator();
		}

		public bool Io() {
			return values.MoveNext();
		}

		public object IV() {
			return values.Current;
		}
	}

	internal partial class XzD {
		/// <summary>The searches left open for their next page, by connection id.</summary>
		public static readonly NameMap ckc = new NameMap();

		/// <summary>The names of a comma-separated list, put in the list.</summary>
		public static void Wq(string elements, Xtw<string> list) {
			foreach (string element in StringUtil.gb(elements, true)) {
				if (element.Length > 0) list.Add(element);
			}
		}

		/// <summary>A date as qbXML writes it (yyyy-MM-dd); none stays none.</summary>
		public static string Y(string value) {
			if (StringUtil.oC(value)) return value;
			return DateTime.Parse(value, CultureInfo.InvariantCulture).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		}

		/// <summary>The output schema of an address of the object (prefix line1 to line5, city, state, postal code, country, note).</summary>
		public static string M(string prefix, string objectName, string description) {
			string schema = "";
			foreach (string field in new[] { "line1", "line2", "line3", "line4", "line5", "city", "state", "postalcode", "country", "note" }) {
				schema += "<output name=" + prefix + field + " desc='The " + description + "address " + field + " of the " + objectName + ".'/>";
			}
			return schema;
		}
	}

	/// <summary>
	/// The search of the transactions of one kind (the item's entityname: PurchaseOrder, ...), sent as a qbXML
	/// &lt;Name&gt;QueryRq with its filters, a page at a time when a page size is set (P): H counts the results of the
	/// page, Q gives one as XML, X the count QuickBooks still holds.
	/// </summary>
	internal partial class QbSearch {
		private readonly string connection;
		private readonly string entity;
		private readonly Dictionary<string, string> config = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly List<string> filters = new List<string>();
		private readonly List<string> results = new List<string>();
		private int pageSize;
		private int remaining;
		private string iteratorId;
		private int paidStatus;
		private bool lineItems = true;
		private bool transactions;

		public QbSearch(OperationItem input) {
			connection = input.Ez("conn") ?? "";
			entity = input.Ez("entityname") ?? "";
		}

		public string Rj(string setting) {
			int eq = setting.IndexOf('=');
			if (eq >= 0) {
				config[setting.Substring(0, eq).Trim()] = setting.Substring(eq + 1);
				return "";
			}
			string value;
			return config.TryGetValue(setting, out value) ? value : "";
		}

		/// <summary>The kind of search (not read: the request is named by the item's entity).</summary>
		public void D(int type) {
		}

		public void P(int size) {
			pageSize = size;
		}

		public int H() {
			return results.Count;
		}

		public string Q(int index) {
			return results[index];
		}

		public int X() {
			return remaining;
		}

		/// <summary>Whether the transactions' lines are asked for (they are unless X(false)).</summary>
		public void X(bool includeLineItems) {
			lineItems = includeLineItems;
		}

		/// <summary>The paid status asked for: 1 all, 2 paid only, 3 not paid only, 0 none.</summary>
		public void vf(int status) {
			paidStatus = status;
		}

		/// <summary>Marks the search as one of transactions (their lines are asked for).</summary>
		internal void Transactions() {
			transactions = true;
		}

		internal void Filter(string element) {
			filters.Add(element);
		}

		/// <summary>Sends the search (its first page).</summary>
		internal void Search() {
			StringBuilder body = new StringBuilder("<" + entity + "QueryRq" + (pageSize > 0 ? " iterator=\"Start\"" : "") + ">");
			if (pageSize > 0) body.Append("<MaxReturned>").Append(pageSize).Append("</MaxReturned>");
			foreach (string filter in filters) body.Append(filter);
			if (lineItems && transactions) body.Append("<IncludeLineItems>true</IncludeLineItems>");
			if (paidStatus > 0) body.Append("<PaidStatus>").Append(new[] { "", "All", "PaidOnly", "NotPaidOnly" }[paidStatus]).Append("</PaidStatus>");
			foreach (string element in StringUtil.gb(Rj("IncludeRetElements"), true)) {
				if (element.Length > 0) body.Append("<IncludeRetElement>").Append(StringUtil.x(element)).Append("</IncludeRetElement>");
			}
			body.Append("</").Append(entity).Append("QueryRq>");
			Read(QbXml.Send(connection, Rj("QBXMLVersion"), body.ToString()));
		}

		/// <summary>Asks for the next page of the search.</summary>
		internal void Next() {
			string body = "<" + entity + "QueryRq iterator=\"Continue\" iteratorID=\"" + StringUtil.x(iteratorId) + "\"><MaxReturned>" + pageSize + "</MaxReturned></" + entity + "QueryRq>";
			Read(QbXml.Send(connection, Rj("QBXMLVersion"), body));
		}

		private void Read(XmlElement answer) {
			results.Clear();
			foreach (XmlNode node in answer.ChildNodes) {
				if (node is XmlElement && node.Name.EndsWith("Ret", StringComparison.Ordinal)) results.Add(node.OuterXml);
			}
			remaining = StringUtil.KS(answer.GetAttribute("iteratorRemainingCount"), 0);
			iteratorId = answer.GetAttribute("iteratorID");
		}
	}

	/// <summary>
	/// A record read from a search result (Rp takes its XML): its fields (an aggregate's fields as Aggregate_Field),
	/// and the count of its child elements of a kind (its lines, its linked transactions).
	/// </summary>
	internal abstract class QbRecord {
		private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		private readonly List<string> children = new List<string>();
		protected readonly string connection;

		protected QbRecord() {
		}

		/// <summary>A record of the item's operation (its connection kept for the requests of that operation).</summary>
		protected QbRecord(OperationItem input) {
			connection = input.Ez("conn");
		}

		public string Rj(string setting) {
			return "";
		}

		public void Rp(string xml) {
			XmlDocument document = new XmlDocument();
			document.LoadXml(xml);
			fields.Clear();
			children.Clear();
			foreach (XmlNode node in document.DocumentElement.ChildNodes) {
				XmlElement element = node as XmlElement;
				if (element == null) continue;
				children.Add(element.Name);
				if (element.Name.EndsWith("LineRet", StringComparison.Ordinal) || element.Name.StartsWith("Journal", StringComparison.Ordinal)
						|| element.Name == "LinkedTxn" || element.Name == "AppliedToTxnRet") {
					continue;
				}
				bool nested = false;
				foreach (XmlNode child in element.ChildNodes) {
					if (child is XmlElement) {
						nested = true;
						fields.Add(new KeyValuePair<string, string>(element.Name + "_" + child.Name, child.InnerText));
					}
				}
				if (!nested) fields.Add(new KeyValuePair<string, string>(element.Name, element.InnerText));
			}
		}

		/// <summary>How many child elements have a name that ends so.</summary>
		protected int Count(string nameEnd) {
			return children.FindAll(name => name.EndsWith(nameEnd, StringComparison.Ordinal)).Count;
		}

		internal IEnumerable<KeyValuePair<string, string>> Fields() {
			return fields;
		}
	}

	/// <summary>A purchase order: its lines (D) and linked transactions (Q).</summary>
	internal partial class PurchaseOrderRecord : QbRecord {
		public PurchaseOrderRecord() {
		}

		public PurchaseOrderRecord(OperationItem input) : base(input) {
		}

		public int D() {
			return Count("LineRet");
		}

		public int Q() {
			return Count("LinkedTxn");
		}
	}

	/// <summary>An item receipt: its item lines (T), expense lines (i) and linked transactions (J).</summary>
	internal partial class ItemReceiptRecord : QbRecord {
		public ItemReceiptRecord() {
		}

		public ItemReceiptRecord(OperationItem input) : base(input) {
		}

		public int T() {
			return Count("ItemLineRet") + Count("ItemGroupLineRet");
		}

		public int i() {
			return Count("ExpenseLineRet");
		}

		public int J() {
			return Count("LinkedTxn");
		}
	}

	/// <summary>A received payment: the transactions it applies to (P).</summary>
	internal partial class ReceivePaymentRecord : QbRecord {
		public ReceivePaymentRecord() {
		}

		public ReceivePaymentRecord(OperationItem input) : base(input) {
		}

		public int P() {
			return Count("AppliedToTxnRet");
		}
	}

	/// <summary>A journal entry: its debit and credit lines (a).</summary>
	internal partial class JournalEntryRecord : QbRecord {
		public JournalEntryRecord() {
		}

		public JournalEntryRecord(OperationItem input) : base(input) {
		}

		public int a() {
			return Count("DebitLine") + Count("CreditLine");
		}
	}

	/// <summary>A statement charge: its linked transactions (Kl).</summary>
	internal partial class StatementChargeRecord : QbRecord {
		public StatementChargeRecord() {
		}

		public StatementChargeRecord(OperationItem input) : base(input) {
		}

		public int Kl() {
			return Count("LinkedTxn");
		}
	}

	/// <summary>A sales order: its lines (sL) and linked transactions (sE).</summary>
	internal partial class SalesOrderRecord : QbRecord {
		public SalesOrderRecord() {
		}

		public SalesOrderRecord(OperationItem input) : base(input) {
		}

		public int sL() {
			return Count("LineRet");
		}

		public int sE() {
			return Count("LinkedTxn");
		}
	}

	/// <summary>A sales receipt: its lines (Ib).</summary>
	internal partial class SalesReceiptRecord : QbRecord {
		public SalesReceiptRecord() {
		}

		public SalesReceiptRecord(OperationItem input) : base(input) {
		}

		public int Ib() {
			return Count("LineRet");
		}
	}

	/// <summary>A price level.</summary>
	internal partial class PriceLevelRecord : QbRecord {
		public PriceLevelRecord() {
		}

		public PriceLevelRecord(OperationItem input) : base(input) {
		}
	}

	/// <summary>
	/// The steps the search operations share: the qbXML version asked for, the filters, the request and its next page,
	/// the rows written back, and the end of a search.
	/// </summary>
	internal static class SearchSteps {
		/// <summary>The qbXML version the item asks for, as a number (0 when none is given).</summary>
		public static double Version(string version) {
			return StringUtil.b(version, 0d, CultureInfo.InvariantCulture);
		}

		/// <summary>A modified date as qbXML writes it (date and time).</summary>
		public static string DateTimeText(string value) {
			if (StringUtil.oC(value)) return value;
			return DateTime.Parse(value, CultureInfo.InvariantCulture).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
		}

		/// <summary>The search's filters, in the order of the qbXML request.</summary>
		public static void Filters(QbSearch query, string refNumber, string entityName, string entityId, string accountName, string accountId,
				string startDate, string endDate, string startModified, string endModified, string maxResults) {
			query.Transactions();
			if (!StringUtil.oC(refNumber)) query.Filter("<RefNumber>" + StringUtil.x(refNumber) + "</RefNumber>");
			if (!StringUtil.oC(maxResults) && query.X() == 0) query.Filter("<MaxReturned>" + StringUtil.x(maxResults) + "</MaxReturned>");
			if (!StringUtil.oC(startModified) || !StringUtil.oC(endModified)) {
				query.Filter("<ModifiedDateRangeFilter>" + Element("FromModifiedDate", startModified) + Element("ToModifiedDate", endModified) + "</ModifiedDateRangeFilter>");
			}
			if (!StringUtil.oC(startDate) || !StringUtil.oC(endDate)) {
				query.Filter("<TxnDateRangeFilter>" + Element("FromTxnDate", startDate) + Element("ToTxnDate", endDate) + "</TxnDateRangeFilter>");
			}
			if (!StringUtil.oC(entityId)) query.Filter("<EntityFilter><ListID>" + StringUtil.x(entityId) + "</ListID></EntityFilter>");
			else if (!StringUtil.oC(entityName)) query.Filter("<EntityFilter><FullName>" + StringUtil.x(entityName) + "</FullName></EntityFilter>");
			if (!StringUtil.oC(accountId)) query.Filter("<AccountFilter><ListID>" + StringUtil.x(accountId) + "</ListID></AccountFilter>");
			else if (!StringUtil.oC(accountName)) query.Filter("<AccountFilter><FullName>" + StringUtil.x(accountName) + "</FullName></AccountFilter>");
		}

		/// <summary>The filters of a list search: modified dates and the most to return.</summary>
		public static void ListFilters(QbSearch query, string startModified, string endModified, string maxResults) {
			if (!StringUtil.oC(maxResults) && query.X() == 0) query.Filter("<MaxReturned>" + StringUtil.x(maxResults) + "</MaxReturned>");
			if (!StringUtil.oC(startModified) || !StringUtil.oC(endModified)) {
				query.Filter(Element("FromModifiedDate", startModified) + Element("ToModifiedDate", endModified));
			}
		}

		private static string Element(string name, string value) {
			return StringUtil.oC(value) ? "" : "<" + name + ">" + StringUtil.x(value) + "</" + name + ">";
		}

		/// <summary>
		/// Writes the record as a row: only the fields asked for when some are (retElements), with rows@next (the count
		/// written so far) when more rows follow.
		/// </summary>
		public static void Row(OperationItem input, QbRecord record, string rowNumber, Xtw<string> retElements) {
			if (!StringUtil.oC(rowNumber)) input.qR("rows@next", rowNumber);
			foreach (KeyValuePair<string, string> field in record.Fields()) {
				if (retElements == null || retElements.Size() == 0 || retElements.Contains(field.Key.Split('_')[0])) input.qR(field.Key, field.Value);
			}
			input.hn();
		}

		/// <summary>Ends the search: it is no longer kept for a next page.</summary>
		public static void End(string connectionGuid) {
			if (!StringUtil.oC(connectionGuid)) XzD.ckc.Remove(connectionGuid);
		}
	}

	/// <summary>The purchase order search's steps.</summary>
	internal partial class PurchaseOrderOperationBase : SearchLog {
		public double M(string version) { return SearchSteps.Version(version); }
		public void Wj(OperationItem input, QbSearch query) { }
		public void Wm(OperationItem input, QbSearch query) { }
		public string WO(OperationItem input, string value) { return SearchSteps.DateTimeText(value); }
		public void H(OperationItem input, QbSearch query, string refNumber, string entityName, string entityId, string accountName, string accountId,
				string startDate, string endDate, string startModified, string endModified, string maxResults) {
			SearchSteps.Filters(query, refNumber, entityName, entityId, accountName, accountId, startDate, endDate, startModified, endModified, maxResults);
		}
		public void WU(OperationItem input, QbSearch query) { query.Search(); }
		public void WD(QbSearch query, OperationItem input) { query.Next(); }
		public void W(OperationItem input, PurchaseOrderRecord transaction) { SearchSteps.Row(input, transaction, null, null); }
		public void Q(OperationItem input, PurchaseOrderRecord transaction, string rowNumber, Xtw<string> columns) { SearchSteps.Row(input, transaction, rowNumber, null); }
		public void KK(OperationItem input, QbSearch query, string connectionGuid) { SearchSteps.End(connectionGuid); }
	}

	/// <summary>The step all searches share: Kh takes the answer to the named request, for a log of the exchange; the part keeps none.</summary>
	internal abstract class SearchLog {
		public void Kh(OperationItem input, string request, string answer) { }
	}

	/// <summary>The item receipt search's steps.</summary>
	internal partial class ItemReceiptOperationBase : SearchLog {
		public double M(string version) { return SearchSteps.Version(version); }
		public void Wj(OperationItem input, QbSearch query) { }
		public void Wm(OperationItem input, QbSearch query) { }
		public string WO(OperationItem input, string value) { return SearchSteps.DateTimeText(value); }
		public void H(OperationItem input, QbSearch query, string refNumber, string entityName, string entityId, string accountName, string accountId,
				string startDate, string endDate, string startModified, string endModified, string maxResults) {
			SearchSteps.Filters(query, refNumber, entityName, entityId, accountName, accountId, startDate, endDate, startModified, endModified, maxResults);
		}
		public void WU(OperationItem input, QbSearch query) { query.Search(); }
		public void WD(QbSearch query, OperationItem input) { query.Next(); }
		public void D(OperationItem input, ItemReceiptRecord receipt, string rowNumber, Xtw<string> retElements) { SearchSteps.Row(input, receipt, rowNumber, retElements); }
		public void KK(OperationItem input, QbSearch query, string connectionGuid) { SearchSteps.End(connectionGuid); }
	}

	/// <summary>The received payment search's steps.</summary>
	internal partial class ReceivePaymentOperationBase : SearchLog {
		public double M(string version) { return SearchSteps.Version(version); }
		public void Wj(OperationItem input, QbSearch query) { }
		public void Wm(OperationItem input, QbSearch query) { }
		public string WO(OperationItem input, string value) { return SearchSteps.DateTimeText(value); }
		public void H(OperationItem input, QbSearch query, string refNumber, string entityName, string entityId, string accountName, string accountId,
				string startDate, string endDate, string startModified, string endModified, string maxResults) {
			SearchSteps.Filters(query, refNumber, entityName, entityId, accountName, accountId, startDate, endDate, startModified, endModified, maxResults);
		}
		public void WU(OperationItem input, QbSearch query) { query.Search(); }
		public void WD(QbSearch query, OperationItem input) { query.Next(); }
		public void y(OperationItem input, ReceivePaymentRecord payment, string name, string rowNumber, Xtw<string> retElements) { SearchSteps.Row(input, payment, rowNumber, retElements); }
		public void KK(OperationItem input, QbSearch query, string connectionGuid) { SearchSteps.End(connectionGuid); }
	}

	/// <summary>The journal entry search's steps.</summary>
	internal partial class JournalEntryOperationBase : SearchLog {
		public double M(string version) { return SearchSteps.Version(version); }
		public void Wj(OperationItem input, QbSearch query) { }
		public void Wm(OperationItem input, QbSearch query) { }
		public string WO(OperationItem input, string value) { return SearchSteps.DateTimeText(value); }
		public void H(OperationItem input, QbSearch query, string refNumber, string entityName, string entityId, string accountName, string accountId,
				string startDate, string endDate, string startModified, string endModified, string maxResults) {
			SearchSteps.Filters(query, refNumber, entityName, entityId, accountName, accountId, startDate, endDate, startModified, endModified, maxResults);
		}
		public void WU(OperationItem input, QbSearch query) { query.Search(); }
		public void WD(QbSearch query, OperationItem input) { query.Next(); }
		public void H(OperationItem input, JournalEntryRecord entry, string rowNumber, Xtw<string> retElements) { SearchSteps.Row(input, entry, rowNumber, retElements); }
		public void KK(OperationItem input, QbSearch query, string connectionGuid) { SearchSteps.End(connectionGuid); }
	}

	/// <summary>The price level search's steps.</summary>
	internal partial class PriceLevelOperationBase : SearchLog {
		public void Wm(OperationItem input, QbSearch query) { }
		public string WO(OperationItem input, string value) { return SearchSteps.DateTimeText(value); }
		public void a(OperationItem input, QbSearch query, string startModified, string endModified, string maxResults) { SearchSteps.ListFilters(query, startModified, endModified, maxResults); }
		public void WU(OperationItem input, QbSearch query) { query.Search(); }
		public void W(OperationItem input, PriceLevelRecord priceLevel, string rowNumber, Xtw<string> retElements) { SearchSteps.Row(input, priceLevel, null, retElements); }
	}

	/// <summary>The statement charge search's steps.</summary>
	internal partial class ChargeOperationBase {
		public double M(string version) { return SearchSteps.Version(version); }
		public void Wj(OperationItem input, QbSearch query) { }
		public void Wm(OperationItem input, QbSearch query) { }
		public string WO(OperationItem input, string value) { return SearchSteps.DateTimeText(value); }
		public void H(OperationItem input, QbSearch query, string refNumber, string entityName, string entityId, string accountName, string accountId,
				string startDate, string endDate, string startModified, string endModified, string maxResults) {
			SearchSteps.Filters(query, refNumber, entityName, entityId, accountName, accountId, startDate, endDate, startModified, endModified, maxResults);
		}
		public void WU(OperationItem input, QbSearch query) { query.Search(); }
		public void WD(QbSearch query, OperationItem input) { query.Next(); }
		public void G(OperationItem input, StatementChargeRecord charge, string rowNumber, Xtw<string> retElements) { SearchSteps.Row(input, charge, rowNumber, retElements); }
		public void KK(OperationItem input, QbSearch query, string connectionGuid) { SearchSteps.End(connectionGuid); }
	}

	/// <summary>The sales order search's steps.</summary>
	internal partial class SalesOrderOperationBase {
		public double M(string version) { return SearchSteps.Version(version); }
		public void Wj(OperationItem input, QbSearch query) { }
		public void Wm(OperationItem input, QbSearch query) { }
		public string WO(OperationItem input, string value) { return SearchSteps.DateTimeText(value); }
		public void H(OperationItem input, QbSearch query, string refNumber, string entityName, string entityId, string accountName, string accountId,
				string startDate, string endDate, string startModified, string endModified, string maxResults) {
			SearchSteps.Filters(query, refNumber, entityName, entityId, accountName, accountId, startDate, endDate, startModified, endModified, maxResults);
		}
		public void WU(OperationItem input, QbSearch query) { query.Search(); }
		public void WD(QbSearch query, OperationItem input) { query.Next(); }
		public void r(OperationItem input, SalesOrderRecord order, string rowNumber, Xtw<string> retElements) { SearchSteps.Row(input, order, rowNumber, retElements); }
		public void KK(OperationItem input, QbSearch query, string connectionGuid) { SearchSteps.End(connectionGuid); }
	}

	/// <summary>The sales receipt search's steps.</summary>
	internal partial class SalesReceiptOperationBase {
		public double M(string version) { return SearchSteps.Version(version); }
		public void Wj(OperationItem input, QbSearch query) { }
		public void Wm(OperationItem input, QbSearch query) { }
		public string WO(OperationItem input, string value) { return SearchSteps.DateTimeText(value); }
		public void H(OperationItem input, QbSearch query, string refNumber, string entityName, string entityId, string accountName, string accountId,
				string startDate, string endDate, string startModified, string endModified, string maxResults) {
			SearchSteps.Filters(query, refNumber, entityName, entityId, accountName, accountId, startDate, endDate, startModified, endModified, maxResults);
		}
		public void WU(OperationItem input, QbSearch query) { query.Search(); }
		public void WD(QbSearch query, OperationItem input) { query.Next(); }
		public void b(OperationItem input, SalesReceiptRecord receipt, string rowNumber, Xtw<string> retElements) { SearchSteps.Row(input, receipt, rowNumber, retElements); }
		public void KK(OperationItem input, QbSearch query, string connectionGuid) { SearchSteps.End(connectionGuid); }
	}

	/// <summary>The qbXML transport: a request posted to the Remote Connector that the connection string names.</summary>
	internal static class QbXml {
		public static XmlElement Send(string connection, string version, string body) {
			string response;
			Send(connection, version, body, out response);
			return Answer(response);
		}

		internal static string Send(string connection, string version, string body, out string response) {
			System.Data.Common.DbConnectionStringBuilder settings = new System.Data.Common.DbConnectionStringBuilder();
			settings.ConnectionString = connection;
			object url, user, password;
			settings.TryGetValue("URL", out url);
			settings.TryGetValue("User", out user);
			settings.TryGetValue("Password", out password);
			if (url == null || StringUtil.oC(url.ToString())) {
				throw new ComponentException(104, "No URL of a Remote Connector is given: QuickBooks on this machine is reached through the QuickBooks SDK (QBXMLRP2), which is not available here.");
			}
			if (StringUtil.oC(version)) version = "6.0";
			string request = "<?xml version=\"1.0\"?><?qbxml version=\"" + version + "\"?><QBXML><QBXMLMsgsRq onError=\"stopOnError\">" + body + "</QBXMLMsgsRq></QBXML>";
			System.Net.HttpWebRequest http = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url.ToString());
			http.Method = "POST";
			http.ContentType = "application/xml";
			http.Headers["X-QBXMLVersion"] = version;
			if (user != null && !StringUtil.oC(user.ToString())) {
				http.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
			}
			byte[] data = Encoding.UTF8.GetBytes(request);
			try {
				using (System.IO.Stream stream = http.GetRequestStream()) stream.Write(data, 0, data.Length);
				using (System.Net.HttpWebResponse answer = (System.Net.HttpWebResponse)http.GetResponse())
				using (System.IO.StreamReader reader = new System.IO.StreamReader(answer.GetResponseStream(), Encoding.UTF8)) {
					response = reader.ReadToEnd();
				}
			} catch (System.Net.WebException ex) {
				System.Net.HttpWebResponse answer = ex.Response as System.Net.HttpWebResponse;
				if (answer != null) throw new ComponentException((int)answer.StatusCode, (int)answer.StatusCode + " " + answer.StatusDescription);
				System.Net.Sockets.SocketException socket = ex.InnerException as System.Net.Sockets.SocketException;
				if (socket != null && socket.SocketErrorCode == System.Net.Sockets.SocketError.ConnectionRefused) {
					throw new ComponentException(111, "Connection failed: No connection could be made because the target machine actively refused it");
				}
				throw new ComponentException(100, ex.Message);
			}
			return request;
		}

		/// <summary>The response element of a qbXML answer; an error status raises it.</summary>
		public static XmlElement Answer(string response) {
			XmlDocument document = new XmlDocument();
			document.LoadXml(response);
			XmlNode messages = document.SelectSingleNode("/QBXML/QBXMLMsgsRs");
			XmlElement answer = null;
			if (messages != null) {
				foreach (XmlNode node in messages.ChildNodes) {
					if (node is XmlElement) { answer = (XmlElement)node; break; }
				}
			}
			if (answer == null) throw new ComponentException(600, "The answer holds no qbXML response.");
			if (answer.GetAttribute("statusSeverity") == "Error") {
				throw new ComponentException(StringUtil.KS(answer.GetAttribute("statusCode"), 500), answer.GetAttribute("statusMessage"));
			}
			return answer;
		}
	}
}
