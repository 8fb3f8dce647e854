using System;
using System.Collections.Generic;
using EvdeFen.Sql;
using Newtonsoft.Json.Linq;

namespace quabera {
	/// <summary>
	/// Runs SELECT on a table: the request builder (ContactsRequestBuilder) gives the endpoint and its parameters, each page is read
	/// at the table's row paths (a single item's at its single path), following nextPageToken; each row's columns
	/// are read at their internal names (a key or Id column without one takes the last part of resourceName; a list column
	/// with other:rel_type or other:valueType its slice of the list).
	/// </summary>
	internal class SelectOperation : IStatementHandler, IRowReceiver {
		private OperationContext resultSet;
		private ColumnInfo[] columns;
		private string pageToken;

		public void xF(ContactsConnection conn, SqlParser sqlParser, StatementFlags rsch) {
			resultSet = rsch.j();
			string tableName = sqlParser.GetStatement().GetTableName();
			TableInfo tableInfo = StatementHelper.C(conn, tableName, true);
			TableColumns resolver = StatementHelper.w(resultSet, tableName);
			columns = resolver.j();
			ContactsRequestBuilder req = new ContactsRequestBuilder(sqlParser.GetStatement(), resolver);
			req.G(tableInfo);
			req.L(StatementType.SELECT);
			((RequestBuilderBase)req).T();
			string endPoint = ((RequestBuilderBase)req).H();
			string path = tableInfo.GetExtraInfo(((RequestBuilderBase)req).Single ? "other:singlerelativexpath" : "other:relativexpath");
			do {
				string url = CT.jF(pageToken) ? endPoint : endPoint + (endPoint.Contains("?") ? "&" : "?") + "pageToken=" + Uri.EscapeDataString(pageToken);
				pageToken = null;
				ColumnValueMap customMap = new ColumnValueMap();
				customMap.f("json/nextPageToken", "nextpagetoken");
				RequestSender responder = new RequestSender(ContactTableHelper.P(conn, url), ContactTableHelper.C(resultSet, this, path, customMap));
				responder.j(new ResponseErrorListener());
				responder.e();
			} while(!CT.jF(pageToken) && StatementHelper.XM(resultSet));
		}

		public void Vc(CommandIterator filterInfo, StatementFlags rsch) {
		}

		public bool iE(StatementFlags rsch) {
			return false;
		}

		public void Z(OperationContext rowOp) {
			QFu row = rowOp.Mg();
			pageToken = row.Mp("nextpagetoken");
			foreach(ColumnInfo c in columns) {
				string name = CT.OH(c.GetExtraInfo("other:internalname"), null);
				string value = name == null ? null : row.Mp(name);
				if(name == null && (c.GetIsKey() || CT.Og(c.GetColumnName(), "Id"))) {
					string[] parts = CT.pm(row.Mp("resourceName"), "/");
					value = parts.Length > 0 ? parts[parts.Length - 1] : null;
				} else if(value != null && value.StartsWith("[") && !CT.jF(c.GetExtraInfo("other:rel_type") ?? c.GetExtraInfo("other:valueType"))) {
					value = Slice(c, value);
				}
				resultSet.ri(c.GetColumnName(), value);
			}
			resultSet.MY();
		}

		/// <summary>
		/// A list column's value: the field valueType (else rel_type) of the elements of its label rel_type (none: the
		/// unlabeled ones; "type": those of a label no other column of the list has; "key": those keyed by the column's
		/// name; all where rel_type names the field and the column is no custom one), joined by ';'.
		/// </summary>
		private string Slice(ColumnInfo c, string list) {
			string label = CT.OH(c.GetExtraInfo("other:rel_type"), null), field = CT.OH(c.GetExtraInfo("other:valueType"), label);
			bool all = field == label && !CT.Oa(c.GetExtraInfo("other:iscustom"), false);
			List<string> values = new List<string>();
			foreach(JObject e in JArray.Parse(list).Children<JObject>()) {
				string type = (string)e["type"];
				if(all || (label == null ? type == null : CT.Og(label, "key") ? CT.Og((string)e["key"], c.GetColumnName())
					: CT.Og(label, "type") ? type != null && !Array.Exists(columns, o => CT.Og(o.GetExtraInfo("other:internalname"), c.GetExtraInfo("other:internalname")) && CT.Og(o.GetExtraInfo("other:rel_type"), type))
					: CT.Og(label, type))) {
					JToken v = e[field];
					if(v != null) {
						values.Add(v is JValue ? Convert.ToString(((JValue)v).Value, System.Globalization.CultureInfo.InvariantCulture) : v.ToString(Newtonsoft.Json.Formatting.None));
					}
				}
			}
			return values.Count == 0 ? null : string.Join(";", values);
		}
	}

	/// <summary>
	/// Runs UPDATE of one row: the body ContactTableHelper.a builds (with the stored row's etag) goes to the endpoint the request
	/// builder gives, as a PUT for a contact group and a PATCH for a contact; one row is affected.
	/// </summary>
	internal class UpdateOperation : IStatementHandler, IRowReceiver {
		public void xF(ContactsConnection conn, SqlParser sqlParser, StatementFlags rsch) {
			OperationContext rSet = rsch.j();
			string tableName = sqlParser.GetStatement().GetTableName();
			TableInfo tableInfo = StatementHelper.C(conn, tableName, true);
			TableColumns resolver = StatementHelper.w(rSet, tableName);
			ContactsRequestBuilder req = new ContactsRequestBuilder(sqlParser.GetStatement(), resolver);
			req.G(tableInfo);
			req.L(StatementType.UPDATE);
			((RequestBuilderBase)req).T();
			string body = ContactTableHelper.a(conn, rSet, sqlParser, req.u(), tableInfo, resolver);
			RequestSender responder = new RequestSender(ContactTableHelper.P(conn, ((RequestBuilderBase)req).H()), null);
			responder.j(new ResponseErrorListener());
			responder.o(body);
			responder.S(CT.Og(tableName, "ContactGroups") ? "PUT" : "PATCH");
			StatementOutcome.m(rSet, 1);
			rSet.MY();
		}

		public void Vc(CommandIterator filterInfo, StatementFlags rsch) {
		}

		public bool iE(StatementFlags rsch) {
			return false;
		}

		public void Z(OperationContext rowOp) {
		}
	}

	/// <summary>Tests the connection: one GET of the contact groups (as ListTablesOperation lists them) with the access token.</summary>
	internal class TestConnectionOperation : IStatementHandler {
		public void xF(ContactsConnection conn, SqlParser sqlParser, StatementFlags rsch) {
			RequestSender responder = new RequestSender(ContactTableHelper.P(conn, "contactGroups?pageSize=1000"), null);
			responder.j(new ResponseErrorListener());
			responder.e();
			rsch.j().ri("Success", "true");
			rsch.j().MY();
		}

		public void Vc(CommandIterator filterInfo, StatementFlags rsch) {
		}

		public bool iE(StatementFlags rsch) {
			return false;
		}
	}

	/// <summary>The OAuth sign-in (GetOAuthAccessToken, GetOAuthAuthorizationURL): refused, a token is given as OAuthAccessToken.</summary>
	internal class OAuthTokenOperation : IStatementHandler {
		public void xF(ContactsConnection conn, SqlParser sqlParser, StatementFlags rsch) {
			throw GoogleContactsErrorMgr.j("500", "The OAuth sign-in is not available here; give the access token in OAuthAccessToken.");
		}

		public void Vc(CommandIterator filterInfo, StatementFlags rsch) {
		}

		public bool iE(StatementFlags rsch) {
			return false;
		}
	}

	/// <summary>
	/// ModifyContactGroupMembers and UpdateOrDeleteContactPhoto (OperationFactory): the part's scripts name these procedures and
	/// their inputs, but no file of the part names the requests they send, so they are refused.
	/// </summary>
	internal class ModifyGroupMembersOperation : IStatementHandler {
		public void xF(ContactsConnection conn, SqlParser sqlParser, StatementFlags rsch) {
			throw GoogleContactsErrorMgr.j("500", "The procedure {0} is not available in this provider.", "ModifyContactGroupMembers");
		}

		public void Vc(CommandIterator filterInfo, StatementFlags rsch) {
		}

		public bool iE(StatementFlags rsch) {
			return false;
		}
	}

	internal class ContactPhotoOperation : IStatementHandler {
		public void xF(ContactsConnection conn, SqlParser sqlParser, StatementFlags rsch) {
			throw GoogleContactsErrorMgr.j("500", "The procedure {0} is not available in this provider.", "UpdateOrDeleteContactPhoto");
		}

		public void Vc(CommandIterator filterInfo, StatementFlags rsch) {
		}

		public bool iE(StatementFlags rsch) {
			return false;
		}
	}
}
