using System;
using System.Collections.Generic;
using System.Linq;
using EvdeFen.Sql;

namespace cg190q {
	/// <summary>
	/// The base of the YouTube operations: i is the address of the YouTube Data API, E the date format of its filters,
	/// p the column property naming how a filter is sent (other:filter), n the one naming the API's name of a column
	/// (other:internalname); XI starts the settings T of a request from the operation's input; o adds a value to a
	/// comma-separated list.
	/// </summary>
	internal class JAV {
		public static string i = "https://www.googleapis.com/youtube/v3/";
		public static string E = "yyyy-MM-dd'T'HH:mm:ss'Z'";
		public static string p = "other:filter";
		public static string n = "other:internalname";
		protected internal NamedValueRow T;

		public void XI(OperationContext context) {
			T = EmptyRowFactory.M();
			TextHelpers.ks(context.OU(), T, true);
		}

		public static void o(ADp list, string value) {
			if(list.u() > 0) {
				list.pr(",");
			}
			list.pr(value);
		}
	}

	/// <summary>
	/// The SELECT operation (youtubeadoSelect): builds the request of the statement with YouTubeRequestBuilder (the endpoint, its parts
	/// and filters) and the aggregates its columns read (other:aggregate: a node kept as its JSON text), adds the ids
	/// YouTubeRequestBuilder kept for videos (an Id list, or the videos a search of a ChannelId finds on all its pages) 50 to a request
	/// (the most one takes), runs them through the JSON request JsonRequest page by page (pageToken: the answer's
	/// nextPageToken) until the rows the data-access layer asks for ("limit"; else the statement's LIMIT) are read or
	/// no page follows, and writes the rows. A search's item gives its id (id_videoId, ...) as the row's id.
	/// </summary>
	internal class SelectOperation : JAV, IYouTubeOperation, IRowTaker {
		private ASI<NamedValueRow> page;

		public void I(OperationContext context) {
			XI(context);
			SqlParser parser = (SqlParser)context.Oe("query");
			SqlStatement statement = parser.GetStatement();
			string table = statement.GetTableName();
			YouTubeRequestBuilder builder = new YouTubeRequestBuilder();
			TableColumns columns = OperationHelpers.W(context, table);
			builder.M(columns);
			builder.W(ExclusiveParameters(columns));
			builder.c(statement, parser.GetStatementType());
			ASI<string> aggregatePaths = new ASI<string>();
			ASI<string> aggregateNames = new ASI<string>();
			foreach(ColumnInfo column in columns.v()) {
				if(!TextHelpers.tk(column.GetExtraInfo("other:aggregate"))) {
					aggregatePaths.Add(column.GetExtraInfo("other:aggregate"));
					aggregateNames.Add(column.GetColumnName());
				}
			}
			T.mK("aggregatexpaths", aggregatePaths);
			T.mK("aggregatenames", aggregateNames);
			string path = builder.o();
			object ids = builder.dlc.v("id");
			object channel = builder.dlc.v("channelid");
			if(channel is ASI<string>) {
				ASI<string> found = new ASI<string>();
				foreach(string channelId in (ASI<string>)channel) {
					foreach(NamedValueRow row in Pages(context, JAV.i + "search?part=id&type=video&maxResults=50&channelId=" + TextHelpers.tl(channelId), 0)) {
						found.Add(row.OT("id_videoId"));
					}
				}
				if(found.q() == 0) {
					return;
				}
				ids = found;
			}
			List<string> paths = new List<string> { path };
			if(ids is ASI<string>) {
				paths.Clear();
				ADp list = new ADp();
				int count = 0;
				foreach(string id in (ASI<string>)ids) {
					JAV.o(list, TextHelpers.tl(id));
					if(++count % 50 == 0 || count == ((ASI<string>)ids).q()) {
						paths.Add(path + "&id=" + list.ToString());
						list = new ADp();
					}
				}
			}
			int limit = context.Oe("limit") is int ? (int)context.Oe("limit") : statement is SqlQueryStatement ? ((SqlQueryStatement)statement).GetLimit() : -1;
			foreach(NamedValueRow row in paths.Where(u => limit <= 0 || context.Rows.q() < limit).SelectMany(each => Pages(context, JAV.i + each, limit))) {
				if(builder.W() && row.OT("id") == null) {
					foreach(string kind in new string[] { "id_videoId", "id_channelId", "id_playlistId" }) {
						if(row.OT(kind) != null) {
							row.mK("id", row.OT(kind));
						}
					}
				}
				RowHelpers.W(row, context.OV());
				context.OD();
			}
		}

		/// <summary>The rows of the pages of a request, up to limit (all when limit is not above 0).</summary>
		private ASI<NamedValueRow> Pages(OperationContext context, string url, int limit) {
			ASI<NamedValueRow> rows = new ASI<NamedValueRow>();
			string token = null;
			do {
				T.mK("elementMap", "/json/");
				T.mK("relativexPath", "items");
				T.mK("requesttype", "GET");
				T.mK("url", token == null ? url : url + "&pageToken=" + TextHelpers.tl(token));
				page = new ASI<NamedValueRow>();
				context.Cm(new JsonRequest(), T, this);
				token = null;
				foreach(NamedValueRow row in page) {
					token = row.OT("__nextPageToken__");
					if(limit <= 0 || rows.q() < limit) {
						rows.Add(row);
					}
				}
			} while(!TextHelpers.tk(token) && (limit <= 0 || rows.q() < limit));
			return rows;
		}

		/// <summary>The API names of the table's filters of which one is needed (other:filter="single"), for YouTubeRequestBuilder's message.</summary>
		private static string ExclusiveParameters(TableColumns columns) {
			ADp names = new ADp();
			foreach(ColumnInfo column in columns.v()) {
				if(TextHelpers.ED(column.GetExtraInfo(JAV.p), "single")) {
					if(names.u() > 0) {
						names.pr(", ");
					}
					names.pr(TextHelpers.Et(column.GetExtraInfo(JAV.n), column.GetColumnName()));
				}
			}
			return names.ToString();
		}

		public string C() {
			return null;
		}

		public void SS(NamedValueRow row) {
			page.Add(row);
		}
	}

	/// <summary>The OAuth operation (youtubeadoOAuth): the token refresh of TokenRefreshOperation.</summary>
	internal class OAuthOperation : TokenRefreshOperation {
	}

	/// <summary>
	/// The OAuth settings of a request (MX takes them from the context: access token, refresh token; HH names the grant,
	/// which no exchange reads, see OAuthExchange): LL/MD/Mi give the access token, refresh token and its lifetime in seconds (-1: not known).
	/// </summary>
	internal sealed class OAuthTokenSettings {
		private string accessToken;
		private string refreshToken;

		public static OAuthTokenSettings MX(OperationContext context) {
			OAuthTokenSettings token = new OAuthTokenSettings();
			token.accessToken = context.ON("oauthaccesstoken");
			token.refreshToken = context.ON("oauthrefreshtoken");
			return token;
		}

		public void HH(string value) { }
		public string LL() { return accessToken; }
		public string MD() { return refreshToken; }
		public int Mi() { return -1; }
	}

	/// <summary>
	/// The OAuth exchange with Google's sign-in service (q). The provider's own OAuth client (HasEmbeddedOAuthToken) is
	/// not in the part, so no token is got or refreshed: the access token is given (OAuthAccessToken).
	/// </summary>
	internal static class OAuthExchange {
		public static void q(OAuthTokenSettings token, OperationContext context, bool refresh, int attempt) {
			throw new RQ("OAuth", "The OAuth sign-in to Google is not available: give the access token (OAuthAccessToken).");
		}
	}

	/// <summary>A row preprocessor of a request's rows (RowPreprocessor is its base).</summary>
	internal interface IRowPreprocessor {
		void Xr(NamedValueRow row);
		void Xe(OperationContext context);
		void Xg(OperationContext context);
		void Xy(NamedValueRow row);
		bool Xg();
		bool Xy();
		bool Xr();
	}

	/// <summary>The query slicer's base: XS names the columns (v) a table's queries are split by.</summary>
	internal abstract class QuerySlicerBase {
		protected internal ApJ<string, string[]> v = new ApJ<string, string[]>();

		public abstract void XS();
	}

	/// <summary>The base of the part's string tables.</summary>
	internal class FA {
	}

	/// <summary>The kind of the sink a table's request writes its rows to.</summary>
	internal enum RowSinkKind {
	}

	/// <summary>
	/// A side of a filter (OperationHelpers.B): a column (a its name, w its description, Sm the API's name of it) or a value (a, Sm
	/// its text; SK the values of an IN list).
	/// </summary>
	internal sealed class FilterSide {
		public string a;
		public ColumnInfo w;
		private string name;
		private readonly ASI<string> values = new ASI<string>();

		public string Sm() { return TextHelpers.Et(name, a); }
		public ASI<string> SK() { return values; }
		internal void Name(string value) { name = value; }
	}

	/// <summary>
	/// Metadata and statement helpers of the operations: W/E give a table's columns, B reads a filter, jj writes a query
	/// string, o/t find the values a WHERE clause gives a column, x a statement parameter, O/c copy input values to the
	/// rows (mirrored columns).
	/// </summary>
	internal static class OperationHelpers {
		public static TableColumns W(OperationContext context, string table) {
			return ((YouTubeDataConnection)context.Oe("connection")).R(null, null, table);
		}

		public static ColumnInfo[] E(OperationContext context, string table) {
			return W(context, table).v();
		}

		/// <summary>
		/// Reads a comparison of a table's column with a value: column gets the column (its API name from the column
		/// property nameKey), value its text (an IN list's values). False when the left side is no column of the table.
		/// </summary>
		public static bool B(SqlCriteria criteria, FilterSide column, FilterSide value, TableColumns metadata, ComparisonType op, string nameKey) {
			if(!(criteria.GetLeft() is SqlColumn) || criteria.GetRight() == null) {
				return false;
			}
			ColumnInfo info = metadata.Find(((SqlColumn)criteria.GetLeft()).GetColumnName());
			if(info == null) {
				return false;
			}
			column.a = info.GetColumnName();
			column.w = info;
			column.Name(info.GetExtraInfo(nameKey));
			if(criteria.GetRight() is SqlExpressionList) {
				foreach(SqlExpression item in ((SqlExpressionList)criteria.GetRight()).GetExprList()) {
					value.SK().Add(item.Evaluate().GetValueAsString(null));
				}
			} else {
				value.a = criteria.GetRight().Evaluate().GetValueAsString(null);
			}
			return true;
		}

		public static string jj(ASI<RequestParameter> parameters, bool encode) {
			ADp query = new ADp();
			foreach(RequestParameter parameter in parameters) {
				query.pr(query.u() == 0 ? "?" : "&").pr(parameter.Name).pr("=").pr(encode ? TextHelpers.tl(parameter.Value) : parameter.Value);
			}
			return query.ToString();
		}

		/// <summary>The value a WHERE clause (its AND branches) compares a column with: by LIKE when pattern, else by =.</summary>
		public static SqlExpression o(SqlConditionNode criteria, string column, bool pattern) {
			foreach(SqlCriteria item in Comparisons(criteria)) {
				if(TextHelpers.ED(item.GetResolvedLeftName(), column) && item.GetOperator() == (pattern ? ComparisonType.LIKE : ComparisonType.EQUAL)) {
					return item.GetRight();
				}
			}
			return null;
		}

		/// <summary>The values a WHERE clause (its AND branches) gives a column by = or IN.</summary>
		public static SqlExpression[] t(SqlConditionNode criteria, string column) {
			List<SqlExpression> values = new List<SqlExpression>();
			foreach(SqlCriteria item in Comparisons(criteria)) {
				if(TextHelpers.ED(item.GetResolvedLeftName(), column)) {
					if(item.GetOperator() == ComparisonType.EQUAL) {
						values.Add(item.GetRight());
					} else if(item.GetOperator() == ComparisonType.IN && item.GetRight() is SqlExpressionList) {
						values.AddRange(((SqlExpressionList)item.GetRight()).GetExprList());
					}
				}
			}
			return values.ToArray();
		}

		public static QueryParameter x(QueryParameterCollection parameters, string name) {
			return parameters == null || name == null ? null : parameters.Get(name) ?? parameters.Get(name.TrimStart('@'));
		}

		/// <summary>The input values of the table's columns that are mirrored to the output (the column property key + "tooutput").</summary>
		public static void O(AVV columnMap, TableColumns table, NamedValueRow input, AVV mirror, string key) {
			foreach(ColumnInfo column in table.v()) {
				if(TextHelpers.Ey(column.GetExtraInfo(key + "tooutput"), false) && input.OT(column.GetColumnName()) != null) {
					mirror.u(column.GetColumnName(), input.OT(column.GetColumnName()));
				}
			}
		}

		/// <summary>Sets the mirrored values on a row's positions and values.</summary>
		public static void c(AVV columnMap, AVo values, AVV mirror) {
			foreach(KeyValuePair<string, object> entry in mirror) {
				object position = columnMap.v(entry.Key);
				if(position == null) {
					columnMap.u(entry.Key, values.Count);
					values.Add(entry.Value);
				} else {
					values[(int)position] = entry.Value;
				}
			}
		}

		private static List<SqlCriteria> Comparisons(SqlConditionNode node) {
			List<SqlCriteria> found = new List<SqlCriteria>();
			if(node is SqlCriteria) {
				found.Add((SqlCriteria)node);
			} else if(node is SqlCondition && ((SqlCondition)node).GetLogicOp() == SqlLogicalOperator.And) {
				found.AddRange(Comparisons(((SqlCondition)node).GetLeft()));
				found.AddRange(Comparisons(((SqlCondition)node).GetRight()));
			}
			return found;
		}
	}
}
