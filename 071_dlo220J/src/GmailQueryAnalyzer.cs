/*
 * Turns a parsed SQL statement on a Gmail table into request parameters, a request path and, for
 * writes, a body. WHERE conditions arrive through SW, which walks the condition tree. Each
 * comparison goes to cz, which checks it against the column's other: metadata and rewrites its
 * name and value into Gmail search terms. MB then gathers the query-filter parameters into one q
 * string and picks the endpoint. D builds either an encoded RFC 2822 message or a JSON body. The
 * select operation seeds the analyzer with T before N runs and reads the key, attachment and
 * extended-field flags afterwards.
 */
using EvdeFen.Sql;
using dlo220J;
using System.Collections.Generic;

namespace dlo220J {
	class GmailQueryAnalyzer : RequestAnalyzerBase {

		/// <summary>
		/// Separates the parts of every multipart message that D builds; per MIME, no part's
		/// content may contain this line.
		/// </summary>
		private const string MimeBoundary = "####EvdeFen.IHttpService.Boundary.EvdeFen.IHttpService####";

		/// <summary>
		/// Continuation token kept by T when the raw next token is not an id= pair; MB sends it as
		/// the pageToken parameter.
		/// </summary>
		private string pageToken;
		/// <summary>
		/// Parameter built by the last cz call or OR merge. SW reads it right after each recursive
		/// call, because the next call overwrites it.
		/// </summary>
		private RequestParameter evaluatedSearchConditionColumn; // filter search result
		/// <summary>
		/// Key under which SW stores that parameter in R, lowercased: the filter name from cz, or
		/// "OR" once an OR has been merged.
		/// </summary>
		private string evaluatedRootLogicalOperator; // filter search result
		/// <summary>
		/// Set once an equality on the key column of {id} or an "id=" token is seen; the label filter is then
		/// skipped because a single item is fetched.
		/// </summary>
		private bool hasKey = false; // if key exists, no need for paging
		/// <summary>
		/// True while SW is below an OR. In that state cz accepts only query-filter columns, and SW
		/// keeps the leaves out of R so that only the merged OR string is stored.
		/// </summary>
		private bool searchInnerLeaf = false; // used for LogicalOperator detection
		/// <summary>
		/// Set by MX and never reset. The select operation reads it through m() to decide on
		/// follow-up fetches.
		/// </summary>
		private bool hasSelectedExtendedFields = false;
		/// <summary>
		/// Defaults to true. cz overrides it from an IncludeAttachmentData condition, and J()
		/// returns it.
		/// </summary>
		private bool includeAttachmentData = true;


		public GmailQueryAnalyzer(SqlStatement arg_statement, TableColumns arg_schema)
			: base(arg_statement, arg_schema) {

		}

		/// <summary>
		/// Accepts every column. It only records whether any selected column is other than Id or
		/// ThreadId.
		/// </summary>
		override public bool MX(SqlColumn column) {
			hasSelectedExtendedFields = hasSelectedExtendedFields || !TextHelpers.Lr(column.GetColumnName(), "Id") && !TextHelpers.Lr(column.GetColumnName(), "ThreadId");
			return true;
		}

		/// <summary>
		/// Order matters here. labelIds and pageToken enter R before buildSearchQuery, so they stay
		/// plain parameters. The includeattachmentdata entry is removed so that it is never sent.
		/// The label filter applies only to a SELECT on a view that has a label and is not a fetch
		/// by key.
		/// </summary>
		override protected internal void MB() {
			string filterValue = this.u.GetExtraInfo("other:labelId");
			if (!(chf != StatementType.SELECT || TextHelpers.jB(filterValue) || hasKey)) {
				R.Y("labelId", new RequestParameter("labelIds", filterValue));
			}
			if (!TextHelpers.jB(pageToken)) {
				R.Y("pageToken", new RequestParameter("pageToken", pageToken));
			}
			if (R.ContainsKey("includeattachmentdata")) {
				R.Remove("includeattachmentdata");
			}

			buildSearchQuery();
			// The endpoint is chosen from R only after the query filters have moved into q.
			che = RequestAnalyzerBase.A(R, GmailEndpoints.l(chf, this.u.GetTableName()), true, true);
		}

		/// <summary>
		/// Moves every parameter whose column is marked other:queryFilter into q as name:value,
		/// together with any merged OR string, separated by spaces. Other parameters stay in R. For
		/// example, conditions on from and subject give q = from:"x" subject:"y".
		/// </summary>
		private void buildSearchQuery() {
			TextBuilder encodedQuery = new TextBuilder();
			string keyOriginal;
			RequestParameter val;
			string key, val_String;
			foreach (string key_loopVariable in TextHelpers.Bt(R)) {
				keyOriginal = key_loopVariable;
				val = (RequestParameter)R.N(keyOriginal);
				if ((val.o() != null) && TextHelpers.Lg(val.o().GetExtraInfo("other:queryFilter"), false)) {
					key = val.N();
					val_String = val.f();
					encodedQuery.hy(key).hy(":").hy(val_String).hy(" ");
					R.Remove(keyOriginal);
				}
				else if (TextHelpers.Lr(keyOriginal, "OR")) { // OR can be added by processAdvancedFilter only.
					encodedQuery.hy(val.f());
					R.Remove(keyOriginal);
				}
			}
			if (encodedQuery.Y() > 0) {
				R.Y("q", new RequestParameter("q", encodedQuery.ToString().Trim()));
			}
		}

		/// <summary>
		/// Recursive over SqlCondition nodes. A node counts as a leaf only if both of its sides
		/// became request parameters. For an OR whose sides both succeed, the left parameter is
		/// saved before the right side overwrites it, and the two are joined into one
		/// (name:"value")  OR (name:"value") string under the key OR. A nested OR reuses its
		/// already built string as the left part.
		/// </summary>
		override public bool SW(SqlExpression arg_SearchExpression, QDH<RequestParameter> filterArrayList, bool isCaseSensitive) {
			bool isLeafCondition;
			TextBuilder pq_sb;
			bool resultLeft, resultRight;
			string pq_matchType;
			RequestParameter pq_matchParameter;

			if (arg_SearchExpression is SqlCondition) {
				pq_sb = new TextBuilder();
				SqlCondition searchCondition = (SqlCondition)arg_SearchExpression;
				// An AND inside an OR stays inner: its leaves are no parameters every row must meet.
				bool outerLeaf = searchInnerLeaf;
				searchInnerLeaf = outerLeaf || (searchCondition.GetLogicOp() == SqlLogicalOperator.Or);
				resultLeft = SW(searchCondition.GetLeft(), filterArrayList, isCaseSensitive);
				// Saved now, because evaluating the right side replaces both fields.
				pq_matchType = evaluatedRootLogicalOperator;
				pq_matchParameter = evaluatedSearchConditionColumn;

				// Set again before the right side, since a nested OR on the left resets the flag
				// to its own outer value.
				searchInnerLeaf = outerLeaf || (searchCondition.GetLogicOp() == SqlLogicalOperator.Or);
				resultRight = SW(searchCondition.GetRight(), filterArrayList, isCaseSensitive);
				if (searchCondition.GetLogicOp() == SqlLogicalOperator.Or) {
					searchInnerLeaf = outerLeaf;
					if (resultLeft && resultRight) {
						// should use filtername:"filtervalue" format.
						if (TextHelpers.Lr(pq_matchType, "OR")) {
							pq_sb.hy(pq_matchParameter.f());
						}
						else {
							pq_sb.hy("(").hy(pq_matchParameter.N()).hy(":\"").hy(pq_matchParameter.f()).hy("\")");
						}
						pq_sb.hy("  OR ").hy("(").hy(evaluatedSearchConditionColumn.N()).hy(":\"").hy(evaluatedSearchConditionColumn.f()).hy("\")");

						evaluatedRootLogicalOperator = "OR";
						evaluatedSearchConditionColumn = new RequestParameter("", pq_sb.ToString());
					}
				}
				isLeafCondition = resultLeft && resultRight;
			}
			else {
				isLeafCondition = base.SW(arg_SearchExpression, filterArrayList, isCaseSensitive);
			}

			if (isLeafCondition) {
				if (!searchInnerLeaf) {
					// Stored only outside any OR, keyed by the lowercased filter name, or "or" for
					// a merged OR.
					R.Y(evaluatedRootLogicalOperator.ToLower(), evaluatedSearchConditionColumn);
				}
				return processWhere(evaluatedSearchConditionColumn.o(), evaluatedSearchConditionColumn.u());
			}
			return isLeafCondition;
		}

		// return value indicates DoesCreateRequest
		private bool processWhere(ColumnInfo arg_columnInfo, ComparisonType arg_operator) {
			bool createRequest = !((arg_columnInfo != null) && TextHelpers.Lg(arg_columnInfo.GetExtraInfo("other:isPartialFilter"), false)
								   || arg_operator == ComparisonType.LIKE);
			if (createRequest) {
				d.Add(new PZv(QueryEvaluationBase.i,
							  OperationRank.Where));
			}

			return !((arg_columnInfo != null) && TextHelpers.Lg(arg_columnInfo.GetExtraInfo("other:isPartialFilter"), false)
					|| arg_operator == ComparisonType.LIKE);
		}

		/// <summary>
		/// Rejects the comparison unless the column is other:filterable and the operator is listed
		/// in other:supportedoperators; inside an OR the column must also be a query filter. The
		/// name becomes the column's other:filtername when one is set. The value is then rewritten
		/// by kind: email, date or quoted query text.
		/// </summary>
		override public bool cz(ComparisonType arg_operator, ComparisonSide left, ComparisonSide right, bool isCaseSensitive) {
			string partialFilterString;
			bool isFilterable = TextHelpers.Lg(left.X.GetExtraInfo("other:filterable"), false);
			bool supportedOperator = OperationHelpers.Ij(left.X.GetExtraInfo("other:supportedoperators"), arg_operator);
			bool queryFilter = TextHelpers.Lg(left.X.GetExtraInfo("other:queryFilter"), false);
			bool isEmail = TextHelpers.Lg(left.X.GetExtraInfo("other:isEmail"), false);
			if (!isFilterable || !supportedOperator || (searchInnerLeaf && !queryFilter)) {
				return false;
			}
			left.t = TextHelpers.Lc(left.X.GetExtraInfo("other:filtername"), left.t);

			// special processing for "from:" only
			if (isEmail) {
				// Only a value holding both < and > is cut. The positions just after the first <
				// and at the first > go to PfL.b, and the result replaces the value.
				if (TextHelpers.Jv(right.t, "<", false) && TextHelpers.Jv(right.t, ">", false)) {
					partialFilterString = right.t;
					partialFilterString = PfL.b(partialFilterString, right.t.IndexOf("<") + 1, right.t.IndexOf(">"));
					right.t = partialFilterString;
				}
			}

			// Worked rule for a day D: EQUAL gives after:D-1 before:D+1, BIGGER or BIGGER_EQUAL
			// give after:D-1, and SMALLER or SMALLER_EQUAL give before:D+1. Strict and non-strict
			// comparisons therefore map to the same terms, and other operators leave the value
			// unchanged.
			if (left.X.GetDataType() == DataTypeId.Datetime) {
				// date parsing.
				DateTimeValue tmpDt = new DateTimeValue().C(right.t);
				// Equality becomes a window: after the previous day and before the day two days
				// later than that.
				if (arg_operator == ComparisonType.EQUAL) {
					tmpDt.o(-1); // in gmail api, "after" means exclusive.
					left.t = "after";
					right.t = tmpDt.Wc("yyyy/MM/dd"); // don't use USA style date.
					tmpDt.o(2);
					right.t = right.t + " before:" + tmpDt.Wc("yyyy/MM/dd");
				}
				else if (arg_operator == ComparisonType.BIGGER || arg_operator == ComparisonType.BIGGER_EQUAL) {
					left.t = "after";
					tmpDt.o(-1); // in gmail api, "after" means exclusive.
					right.t = tmpDt.Wc("yyyy/MM/dd");
				}
				else if (arg_operator == ComparisonType.SMALLER || arg_operator == ComparisonType.SMALLER_EQUAL) {
					left.t = "before";
					tmpDt.o(1); // in gmail api, "before" means exclusive.
					right.t = tmpDt.Wc("yyyy/MM/dd");
				}
			}
			else if (queryFilter && chf == StatementType.SELECT) { // allow filtername:"with space"
				// The quotes keep a value that contains spaces as a single search term in q. This
				// is done only for SELECT.
				right.t = "\"" + right.t + "\"";
			}

			evaluatedRootLogicalOperator = left.t;
			evaluatedSearchConditionColumn = new RequestParameter(left.t, right.t, arg_operator, left.X);
			// An equality on the key that fills an endpoint's {id} means one item is fetched by id, so
			// paging and the label filter are not needed (a parent's key, as MessageId, lists its items).
			hasKey |= (left.X.GetIsKey() && arg_operator == ComparisonType.EQUAL && TextHelpers.Lr(left.t, "id"));

			// Parsed with true as the fallback passed to Lg. MB later removes this parameter from
			// the request.
			if (TextHelpers.Lr(left.t, "IncludeAttachmentData")) {
				includeAttachmentData = TextHelpers.Lg(right.t, true);
			}

			return true;
		}

		/// <summary>
		/// When true, the to, from, subject, content, cc, bcc and attachmentpath parameters (empty
		/// strings when absent) become an RFC 2822 message. That message is encoded with jc and
		/// wrapped as the raw JSON field. When false, every writable parameter becomes one JSON
		/// field.
		/// </summary>
		public string D(bool arg_createRequest) {
			string to, from, subject, content, cc, bcc;
			QDH<string> attachments;
			string rawText;

			if (arg_createRequest) {
				to = getExtraInfo("to");
				from = getExtraInfo("from");
				subject = getExtraInfo("subject");
				content = getExtraInfo("content");
				cc = getExtraInfo("cc");
				bcc = getExtraInfo("bcc");
				attachments = new QDH<string>();
				// Only one path is added. If it names a directory, the static D expands it into
				// the files inside.
				attachments.Add(getExtraInfo("attachmentpath"));
				// new RFC2822 message and encode it.
				rawText = D(to, from, subject, content,
							attachments, cc, bcc);
				return GmailQueryAnalyzer.J(TextHelpers.jc(rawText));
			}
			else {
				JsonDocumentWriter tmpWriter = new JsonDocumentWriter();
				string[] pq_keys = TextHelpers.Bt(base.Q);
				string pq_keyOriginal;
				RequestParameter pq_val;
				foreach (string pq_keyOriginal_loopVariable in pq_keys) {
					pq_keyOriginal = pq_keyOriginal_loopVariable;
					pq_val = (RequestParameter)base.Q.N(pq_keyOriginal);
					// Read-only columns are never written into the body.
					if (pq_val.o().GetIsReadonly()) {
						continue;
					}
					// The API's field: the column's path (criteria.from as /json/criteria/from), else its name in lower camel case; the value in the column's kind.
					tmpWriter.u("/json/" + TextHelpers.Lc(pq_val.o().GetExtraInfo("other:internalname"), char.ToLowerInvariant(pq_val.N()[0]) + pq_val.N().Substring(1)).Replace('.', '/'), pq_val.f(), TN<TX>.k(pq_val.o()));
				}
				return tmpWriter.ToString();
			}
		}

		/// <summary>
		/// Writes the headers, then one text/plain part if content is set, then one base64 part per
		/// attachment file, then the closing boundary. To and Subject are always written. The
		/// subject is encoded with jc inside a =?utf-8?B?...?= encoded word.
		/// </summary>
		public static string D(string arg_to, string arg_from, string arg_subject,
									string arg_contents, QDH<string> arg_attachments,
									string arg_cc, string arg_bcc) {
			TextBuilder result = new TextBuilder();
			result.hy("To: ").hy(headerValue(arg_to)).hy("\n");
			if (!TextHelpers.jB(arg_from)) {
				result.hy("From: ").hy(headerValue(arg_from)).hy("\n");
			}
			if (!TextHelpers.jB(arg_cc)) {
				result.hy("Cc: ").hy(headerValue(arg_cc)).hy("\n");
			}
			if (!TextHelpers.jB(arg_bcc)) {
				result.hy("Bcc: ").hy(headerValue(arg_bcc)).hy("\n");
			}
			arg_subject = TextHelpers.jc(arg_subject);
			result.hy("Subject: ").hy("=?utf-8?B?" + arg_subject + "?=").hy("\n");
			result.hy("MIME-Version: 1.0\n");
			result.hy("Content-Type: multipart/mixed; boundary=\"").hy(MimeBoundary).hy("\"\n\n");
			result.hy("--").hy(MimeBoundary).hy("\n");
			if (!TextHelpers.jB(arg_contents)) {
				result.hy("Content-Type: text/plain; charset=us-ascii\n");
				result.hy("Content-Transfer-Encoding: 7bit\n\n");
				result.hy(arg_contents).hy("\n");
			}
			// attachments
			string oneAttachments;
			string encodedFile;
			// FQ() is read again on every pass, because collectDirectoryFiles appends a
			// directory's files to this same list and the loop then reaches them.
			for (int i = 0; i < arg_attachments.FQ(); ++i) {
				oneAttachments = arg_attachments.jy(i);
				if (TextHelpers.jB(oneAttachments)) {
					continue;
				}
				if (TextHelpers.Bl(oneAttachments)) {
					collectDirectoryFiles(oneAttachments, arg_attachments);
					continue;
				}
				// The name from AttachmentFileName.x is used in both Content-Type and
				// Content-Disposition.
				encodedFile = AttachmentFileName.x(oneAttachments);
				result.hy("--").hy(MimeBoundary).hy("\n");
				result.hy("Content-Type: application/octet-stream; name=").hy(encodedFile).hy("\n");
				result.hy("Content-Transfer-Encoding: base64\n");
				result.hy("Content-Disposition: attachment; filename=").hy(encodedFile).hy("\n\n");
				result.hy(readFileAsBase64(oneAttachments)).hy("\n");
			}
			result.hy("--").hy(MimeBoundary).hy("--").hy("\n");

			return result.ToString();
		}

		/// <summary>
		/// Replaces CR and LF with spaces, so a value cannot end its header line and start a new
		/// one. Null is returned as null.
		/// </summary>
		private static string headerValue(string arg_value) {
			if (arg_value == null) {
				return null;
			}
			return arg_value.Replace("\r", " ").Replace("\n", " ");
		}

		/// <summary>
		/// Adds only the entries matching "*" that are not directories, so only one level is
		/// expanded. Any failure becomes an AttachmentFileException carrying the original message.
		/// </summary>
		private static void collectDirectoryFiles(string arg_path_withoutHeaderPart, QDH<string> arg_attachmentFileList) {
			try {
				string[] subFiles = TextHelpers.w(arg_path_withoutHeaderPart, "*");
				foreach (string onePath_loopVariable in subFiles) {
					string onePath = onePath_loopVariable;
					if (!TextHelpers.Bl(onePath)) {
						arg_attachmentFileList.Add(onePath);
					}
				}
			}
			catch (System.Exception ex) {
				throw new AttachmentFileException(ErrorMessageText.J(ex));
			}
		}

		/// <summary>
		/// Reads the whole file into a buffer sized by the file's length and encodes it with
		/// TextHelpers.jI. Any failure is rethrown as a ProviderException.
		/// </summary>
		private static string readFileAsBase64(string arg_file) {
			PvG tmpReader = null;
			ByteCollector tmpWriter = new ByteCollector();
			PfS fItem = new PfS(arg_file);
			byte[] tmp_buffer = new byte[((int)fItem.H())];
			try {
				tmpReader = new PvG(fItem);
				tmpReader.m(tmp_buffer);
				tmpWriter.A(tmp_buffer, 0, tmp_buffer.Length);
				return TextHelpers.jI(tmpWriter.H());
			}
			catch (System.Exception ex) {
				throw new ProviderException("", TextHelpers.gM(ex));
			}
		}

		/// <summary>
		/// The caller does the encoding; this method only places the string under /json/raw.
		/// </summary>
		public static string J(string arg_stringToEncodeBySafeBase64) {
			JsonDocumentWriter tmpWriter = new JsonDocumentWriter();
			tmpWriter.u("/json/raw", arg_stringToEncodeBySafeBase64, TN<TX>.v);
			string returnResult = tmpWriter.ToString();
			return returnResult;
		}

		/// <summary>
		/// Returns the parameter's value from Q, or an empty string when the column was not given.
		/// </summary>
		private string getExtraInfo(string arg_infoName) {
			RequestParameter resultString = (RequestParameter)base.Q.N(arg_infoName);
			string returnResult;
			if (resultString != null) {
				returnResult = resultString.f();
			}
			else {
				returnResult = "";
			}
			return returnResult;
		}

		/// <summary>
		/// A token that JK matches against id= is split on = into a key parameter, and the query
		/// becomes a fetch by key. For example, id=abc adds parameter id with value abc. Any other
		/// token is kept as the page token.
		/// </summary>
		public void T(string arg_RawNextToken) {
			string[] kvPair;
			if (TextHelpers.JK(arg_RawNextToken, "id=", false)) {
				kvPair = TextHelpers.oA(arg_RawNextToken, "=");
				R.Y(kvPair[0], new RequestParameter(kvPair[0], kvPair[1]));
				hasKey = true;
			}
			else {
				pageToken = arg_RawNextToken;
			}
		}

		public bool o() {
			return hasKey;
		}

		public bool J() {
			return includeAttachmentData;
		}

		public bool m() {
			return hasSelectedExtendedFields;
		}
	}
}
