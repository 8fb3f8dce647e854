/*
 * Runs a SELECT on a Gmail table. The analyzer turns the statement into a path and parameters, the
 * request goes to the Gmail v1 API, and each JSON row comes back through cL. cL copies message
 * headers, body text and attachment ids into named columns and fills the mirrored and
 * internal-name columns. It then either emits the row or, when full details are wanted, queues an
 * id= follow-up query instead. Those follow-ups return as raw next tokens, which T turns into
 * fetches by key. mapColumns runs before the request, so the three name maps are filled when rows
 * arrive.
 */
using EvdeFen.Sql;
using System;

namespace dlo220J {
	class GmailSelectOperation : IGmailApiOperation, IResponseRowHandler {
		private FollowUpQueries pendingQueries;
		private string rawNextToken;
		private bool hasKey;
		private string labelId;
		private bool queryFullDetails;

		public void SS(GmailConnection arg_conn, SqlParser arg_parser, ApiOperationQuery arg_query) {
			TableInfo tableInfo = OperationHelpers.A(arg_conn, arg_parser.GetStatement().GetTableName(), true);
			TableColumns schema = OperationHelpers.C(arg_conn, arg_parser.GetStatement().GetTableName());
			pendingQueries = arg_query.o();
			rawNextToken = arg_query.b();

			GmailQueryAnalyzer queryAnalyzer = new GmailQueryAnalyzer(arg_parser.GetStatement(), schema);
			// T must see the raw next token before N runs, so that a queued id= follow-up is
			// analyzed as a fetch by key.
			queryAnalyzer.T(rawNextToken);
			queryAnalyzer.f(tableInfo);
			queryAnalyzer.e(arg_parser.GetStatementType());
			queryAnalyzer.N();

			// special handling for user id and key seleciton.
			hasKey = queryAnalyzer.o();
			labelId = tableInfo.GetExtraInfo("other:labelId");
			// Follow-up fetches happen only for mail tables, when QueryFullDetails is on, extended
			// columns are selected (or the row filter reads them: a WHERE, an ORDER BY), and the
			// query is not already a fetch by key.
			queryFullDetails = !TextHelpers.jB(tableInfo.GetExtraInfo("other:hasEmails"))
				  && arg_conn.WB("QueryFullDetails", true)
				  && (queryAnalyzer.m() || arg_parser.GetSelect().GetCriteria() != null || arg_parser.GetSelect().GetOrderBy().Count > 0) // has extended fields to be selected
				  && (!hasKey); // is not using threadId or id

			mapColumns(schema, queryAnalyzer.G());
			RequestSettings request = OperationHelpers.gy(arg_conn);
			GmailRequestSetup.Authorize(arg_conn, request);
			request.WO(GmailRequestSetup.ErrorPaths());
			request.SF("https://www.googleapis.com/gmail/v1/" + queryAnalyzer.w());

			TA responseReader = new TA(arg_query.l());
			responseReader.e(JsonResponseReader.ahu);
			responseReader.I(this);
			// Lists repeat under /json/messages by default. A fetch by key treats the whole /json
			// object as its single row.
			string repeatElement = TextHelpers.Lc(arg_query.l().Ba("other:repeatelementxpath"), "/json/messages");
			if (hasKey) {
				repeatElement = TextHelpers.Lc(arg_query.l().Ba("other:repeatelementxpathsingle"), "/json");
			}
			responseReader.P("/json/nextPageToken");
			responseReader.r(true);
			responseReader.ch(aggregateNames);
			responseReader.o(repeatElement);

			HttpRequestSender executor = new HttpRequestSender(request, responseReader);
			executor.I(new TYv());
			executor.J();
		}

		/// <summary>
		/// Fills three maps from the schema's other: metadata: column to internal path, aggregate
		/// name to column, and mirrored column to the value the query gave for it. That value is
		/// looked up by the lowercased column name. A mirrored column with no matching parameter
		/// gets no entry.
		/// </summary>
		private void mapColumns(TableColumns arg_schema, NameValueMap arg_queryParameters) {
			string internalName, aggregate;
			bool hasMirroredColumn;
			RequestParameter resultString_column;

			foreach (ColumnInfo columnItem in arg_schema.G()) {
				internalName = columnItem.GetExtraInfo("other:internalname");
				aggregate = columnItem.GetExtraInfo("other:aggregate");
				hasMirroredColumn = TextHelpers.Lg(columnItem.GetExtraInfo("other:mirror"), false);
				if (!TextHelpers.jB(internalName)) {
					internalNames.Y(columnItem.GetColumnName(), internalName);
				}
				if (!TextHelpers.jB(aggregate)) {
					aggregateNames.Y(aggregate, columnItem.GetColumnName());
				}
				if (hasMirroredColumn) {
					resultString_column = (RequestParameter)arg_queryParameters.N(columnItem.GetColumnName().ToLower());
					if (resultString_column != null) {
						mirroredValues.Y(columnItem.GetColumnName(), resultString_column.f());
					}
				}
			}
		}

		public void Uh(PushedData data, ApiOperationQuery query) {
		}

		public bool My(ApiOperationQuery query) {
			return false;
		}

		public void cL(OperationContext result) {
			NamedValueItem row = result.Ba();
			fillMirroredValues(row);

			int i = 0;
			// Copies headers into columns until the first missing index. For example,
			// payload.headers.0.name = Subject sets column Subject to payload.headers.0.value.
			while (!TextHelpers.jB(row.hv("payload.headers." + i + ".name"))) {
				row.Uc(row.hv("payload.headers." + i + ".name"), row.hv("payload.headers." + i + ".value"));
				++i;
			}
			TextBuilder content = new TextBuilder();
			TextBuilder attachment = new TextBuilder();
			// A non-multipart message with body data is decoded directly with jz. Otherwise the
			// content is assembled from the parts.
			if (!TextHelpers.jB(row.hv("payload.body.data")) && !TextHelpers.JK(row.hv("payload.mimetype"),
													 "multipart/", true)) { // no attachment
				row.Uc("Content", TextHelpers.jz(row.hv("payload.body.data")));
				row.Uc("AttachmentIds", row.hv("payload.body.attachmentid"));
			}
			else {
				collectParts(row, content, attachment, "payload.parts.");
				row.Uc("Content", content.ToString());
				row.Uc("AttachmentIds", attachment.ToString());
			}

			fillInternalNames(row);
			// With full details on, this row is not emitted here. Its id= query is queued, and the
			// row is produced when that fetch by key runs.
			if (queryFullDetails) {
				string filterQuery = "id=" + row.hv("id");
				pendingQueries.WO(filterQuery);
			}
			else if (!hasKey || TextHelpers.jB(labelId) || ("," + row.hv("labelIds") + ",").Contains("," + labelId + ",")) { // a fetch by key keeps only a message of the view's label
				result.BX();
			}
		}

		/// <summary>
		/// Walks the parts under the prefix until one has no mimeType. Each part's decoded body is
		/// appended to the content, and its headers are copied as columns. A part's id comes from
		/// its X-Attachment-Id header, or else from the row's partid value, and the ids are joined
		/// with commas. Nested parts are walked recursively into the same content builder.
		/// </summary>
		private void collectParts(NamedValueItem arg_parsingHandler, TextBuilder arg_acc_content, TextBuilder arg_acc_attachmentIds, string arg_prefix) {
			for (int i = 0; !TextHelpers.jB(arg_parsingHandler.hv(arg_prefix + i + ".mimeType")); ++i) {
				string data = TextHelpers.jz(arg_parsingHandler.hv(arg_prefix + i + ".body.data"));
				string partAttachmentId = null;
				for (int j = 0; !TextHelpers.jB(arg_parsingHandler.hv(arg_prefix + i + ".headers." + j + ".name")); ++j) {
					arg_parsingHandler.Uc(arg_parsingHandler.hv(arg_prefix + i + ".headers." + j + ".name"), arg_parsingHandler.hv(arg_prefix + i + ".headers." + j + ".value"));
					if (string.Equals(arg_parsingHandler.hv(arg_prefix + i + ".headers." + j + ".name"), "X-Attachment-Id", StringComparison.OrdinalIgnoreCase)) {
						partAttachmentId = arg_parsingHandler.hv(arg_prefix + i + ".headers." + j + ".value");
					}
				}
				// Reads the attachment header from the current part's own headers only.
				string attachmentId = TextHelpers.Lc(partAttachmentId, arg_parsingHandler.hv("partid"));
				arg_acc_content.hy(data);
				if (!TextHelpers.jB(attachmentId)) {
					arg_acc_attachmentIds.hy((arg_acc_attachmentIds.Y() == 0 ? "" : ",")).hy(attachmentId);
				}
				if (!TextHelpers.jB(arg_parsingHandler.hv(arg_prefix + i + ".parts.0.mimeType"))) {
					collectParts(arg_parsingHandler, arg_acc_content, new TextBuilder(), arg_prefix + i + ".parts.");
				}
			}
		}

		/// <summary>
		/// Copies each internal path's value into its column. This runs after the header and part
		/// columns are set.
		/// </summary>
		private void fillInternalNames(NamedValueItem arg_parsingHandler) {
			PfN mapKeys = TextHelpers.VB(internalNames);
			while (mapKeys.hn()) {
				string mapKeyAsColumnNameKey = (string)mapKeys.hM();
				string columnNameKey = (string)internalNames.N(mapKeyAsColumnNameKey);
				arg_parsingHandler.Uc(mapKeyAsColumnNameKey, arg_parsingHandler.hv(columnNameKey));
			}
		}

		/// <summary>
		/// Writes the query's value into each mirrored column, so every row shows the value the
		/// WHERE clause gave for that column.
		/// </summary>
		private void fillMirroredValues(NamedValueItem arg_parsingHandler) {
			PfN mapKeys = TextHelpers.VB(mirroredValues);
			while (mapKeys.hn()) {
				string mapKeyAsColumnNameKey = (string)mapKeys.hM();
				string columnNameKey = (string)mirroredValues.N(mapKeyAsColumnNameKey);
				arg_parsingHandler.Uc(mapKeyAsColumnNameKey, columnNameKey);
			}
		}

		/// <summary>
		/// Filled by mapColumns during SS and read for every row.
		/// </summary>
		private NameValueMap internalNames = new NameValueMap();
		private NameValueMap aggregateNames = new NameValueMap();
		private NameValueMap mirroredValues = new NameValueMap();
	}
}
