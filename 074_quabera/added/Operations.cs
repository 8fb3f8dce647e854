using System;
using EvdeFen.Sql;

namespace quabera {
	/// <summary>
	/// Runs SELECT on a table: the request builder (wBV) gives the endpoint and its parameters, each page is read
	/// at the table's row paths (a single item's at its single path), following nextPageToken; each row's columns
	/// are read at their internal names (a key column without one takes the last part of resourceName).
	/// </summary>
	internal class wBe : QZK, Qi {
		private QOO resultSet;
		private ColumnInfo[] columns;
		private string pageToken;

		public void xF(Km conn, SqlParser sqlParser, QZJ rsch) {
			resultSet = rsch.j();
			string tableName = sqlParser.GetStatement().GetTableName();
			TableInfo tableInfo = Ae.C(conn, tableName, true);
			GO resolver = Ae.w(resultSet, tableName);
			columns = resolver.j();
			wBV req = new wBV(sqlParser.GetStatement(), resolver);
			req.G(tableInfo);
			req.L(StatementType.SELECT);
			((QZw)req).T();
			string endPoint = ((QZw)req).H();
			string path = tableInfo.GetExtraInfo(((QZw)req).Single ? "other:singlerelativexpath" : "other:relativexpath");
			do {
				string url = CT.jF(pageToken) ? endPoint : endPoint + (endPoint.Contains("?") ? "&" : "?") + "pageToken=" + Uri.EscapeDataString(pageToken);
				pageToken = null;
				QKR customMap = new QKR();
				customMap.f("json/nextPageToken", "nextpagetoken");
				QZH responder = new QZH(wBJ.P(conn, url), wBJ.C(resultSet, this, path, customMap));
				responder.j(new wBH());
				responder.e();
			} while(!CT.jF(pageToken) && Ae.XM(resultSet));
		}

		public void Vc(QFY filterInfo, QZJ rsch) {
		}

		public bool iE(QZJ rsch) {
			return false;
		}

		public void Z(QOO rowOp) {
			QFu row = rowOp.Mg();
			pageToken = row.Mp("nextpagetoken");
			foreach(ColumnInfo c in columns) {
				string name = CT.OH(c.GetExtraInfo("other:internalname"), null);
				string value = name == null ? null : row.Mp(name);
				if(name == null && c.GetIsKey()) {
					string[] parts = CT.pm(row.Mp("resourceName"), "/");
					value = parts.Length > 0 ? parts[parts.Length - 1] : null;
				}
				resultSet.ri(c.GetColumnName(), value);
			}
			resultSet.MY();
		}
	}

	/// <summary>
	/// Runs UPDATE of one row: the body wBJ.a builds (with the stored row's etag) goes to the endpoint the request
	/// builder gives, as a PUT for a contact group and a PATCH for a contact; one row is affected.
	/// </summary>
	internal class wxB : QZK, Qi {
		public void xF(Km conn, SqlParser sqlParser, QZJ rsch) {
			QOO rSet = rsch.j();
			string tableName = sqlParser.GetStatement().GetTableName();
			TableInfo tableInfo = Ae.C(conn, tableName, true);
			GO resolver = Ae.w(rSet, tableName);
			wBV req = new wBV(sqlParser.GetStatement(), resolver);
			req.G(tableInfo);
			req.L(StatementType.UPDATE);
			((QZw)req).T();
			string body = wBJ.a(conn, rSet, sqlParser, req.u(), tableInfo, resolver);
			QZH responder = new QZH(wBJ.P(conn, ((QZw)req).H()), null);
			responder.j(new wBH());
			responder.o(body);
			responder.S(CT.Og(tableName, "ContactGroups") ? "PUT" : "PATCH");
			QZu.m(rSet, 1);
			rSet.MY();
		}

		public void Vc(QFY filterInfo, QZJ rsch) {
		}

		public bool iE(QZJ rsch) {
			return false;
		}

		public void Z(QOO rowOp) {
		}
	}

	/// <summary>Tests the connection: one GET of the contact groups (as wBN lists them) with the access token.</summary>
	internal class wBZ : QZK {
		public void xF(Km conn, SqlParser sqlParser, QZJ rsch) {
			QZH responder = new QZH(wBJ.P(conn, "contactGroups?pageSize=1000"), null);
			responder.j(new wBH());
			responder.e();
			rsch.j().ri("Success", "true");
			rsch.j().MY();
		}

		public void Vc(QFY filterInfo, QZJ rsch) {
		}

		public bool iE(QZJ rsch) {
			return false;
		}
	}

	/// <summary>The OAuth sign-in (GetOAuthAccessToken, GetOAuthAuthorizationURL): refused, a token is given as OAuthAccessToken.</summary>
	internal class wBm : QZK {
		public void xF(Km conn, SqlParser sqlParser, QZJ rsch) {
			throw wBA.j("500", "The OAuth sign-in is not available here; give the access token in OAuthAccessToken.");
		}

		public void Vc(QFY filterInfo, QZJ rsch) {
		}

		public bool iE(QZJ rsch) {
			return false;
		}
	}

	/// <summary>
	/// ModifyContactGroupMembers and UpdateOrDeleteContactPhoto (wBp): the part's scripts name these procedures and
	/// their inputs, but no file of the part names the requests they send, so they are refused.
	/// </summary>
	internal class wBY : QZK {
		public void xF(Km conn, SqlParser sqlParser, QZJ rsch) {
			throw wBA.j("500", "The procedure {0} is not available in this provider.", "ModifyContactGroupMembers");
		}

		public void Vc(QFY filterInfo, QZJ rsch) {
		}

		public bool iE(QZJ rsch) {
			return false;
		}
	}

	internal class wxx : QZK {
		public void xF(Km conn, SqlParser sqlParser, QZJ rsch) {
			throw wBA.j("500", "The procedure {0} is not available in this provider.", "UpdateOrDeleteContactPhoto");
		}

		public void Vc(QFY filterInfo, QZJ rsch) {
		}

		public bool iE(QZJ rsch) {
			return false;
		}
	}
}
