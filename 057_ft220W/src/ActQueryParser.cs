/*
 * Turns a parsed SQL statement into a request path with $select, $expand, $order and $filter query
 * options. dN collects the selected columns. bZ walks the WHERE tree and writes filter text,
 * passing each simple comparison to UI. UI records sent values in base.W and queues unsendable
 * conditions in base.g with OperationRank.Where. Md then runs bZ, takes a route from QueryRouter
 * for the table in cnt and builds the URL in cnu.
 */
using EvdeFen.Sql;

namespace ft220W {
	internal class ActQueryParser : QueryParserBase {
		/// <summary>
		/// Set by a wildcard or custom-fields column; when it is true, Md leaves out $select and
		/// $expand.
		/// </summary>
		internal bool selectAll = false;
		private dEB selectFields;
		private dEB expandFields;
		private dEB filter;
		private dQB<ComparisonType, string> operators;
		/// <summary>
		/// Names already written to selectFields, so each field or expandable name is listed once.
		/// </summary>
		internal dQC<string> selectedNames = new dQC<string>();
		private dQh pseudoFilters = new dQh();
		private dEB orderBy;
		public ActQueryParser() : base() {
			InitOperators();
			selectFields = new dEB();
			expandFields = new dEB();
			filter = new dEB();
			orderBy = new dEB();
		}
		/// <summary>
		/// filter is reset first because the bZ call writes into it. $filter is added only when bZ
		/// reports the whole criteria tree as handled, so text from a rejected branch is not sent.
		/// When base.W holds an id, or the table is Notes, the path is returned with no options.
		/// </summary>
		public override string Md() {
			filter = new dEB();
			bool hasFilter = (((cnr.GetCriteria() != null) && bZ(cnr.GetCriteria(), null, false)));
			string[] paths = oCm.VE(QueryRouter.GetRoutes(cnt).Operations.A(oYo.Ed(cns)), ";");
			if (paths == null) {
				throw ScriptErrors.E("", "SQL Operation not supported", new object[]{oYo.Ed(cns)});
			}
			cnu = QueryParserBase.i(base.W, paths, true) + "?";
			cnu += (oCm.VU(cnt, "OpportunityNotes") ? "format=auto" : "");
			if ((((base.W.ContainsKey("id") || oCm.VU(cnt, "Notes"))))) {
				return cnu;
			}
			if (!oCm.Ah(selectFields.ToString()) && !selectAll) {
				// A '&' separator goes before each option unless the RO check on '?' says none is
				// needed.
				cnu = cnu + ((oCm.RO(cnu, "?", true) ? "" : "&")) + "$select=" + dEU.W(selectFields, 1);
			}
			if (!oCm.Ah(expandFields.ToString()) && !selectAll) {
				cnu = cnu + ((oCm.RO(cnu, "?", true) ? "" : "&")) + "$expand=" + dEU.W(expandFields, 1);
			}
			if (!oCm.Ah(orderBy.ToString())) {
				cnu = cnu + ((oCm.RO(cnu, "?", true) ? "" : "&")) + "$order=" + orderBy;
			}
			if (hasFilter && !oCm.Ah(filter.ToString())) {
				cnu = cnu + ((oCm.RO(cnu, "?", true) ? "" : "&")) + "$filter=(" + filter.ToString() + ")";
			}
			return cnu;
		}
		/// <summary>
		/// Returns true for every column. Pseudo columns are accepted without being selected. An
		/// OTHER:EXPANDABLE name replaces the field name and goes, lower-cased, into both $expand
		/// and $select. Example: two columns that share the expandable value Owner add 'owner' to
		/// each list once.
		/// </summary>
		public override bool dN(SqlColumn column) {
			if (!(column is SqlWildcardColumn)) {
				ColumnInfo info = S.x(column.GetColumnName());
				if (!oCm.bH(info.GetExtraInfo("other:isPseudo"), false)) {
					string fieldName = ((!oCm.Ah(info.GetExtraInfo("OTHER:FIELDNAME")))) ? info.GetExtraInfo("OTHER:FIELDNAME") : column.GetColumnName();
					string expandable = info.GetExtraInfo("OTHER:EXPANDABLE");
					if (oCm.bH(info.GetExtraInfo("other:isCustomFields"), false)) {
						selectAll = true;
					} else if (!selectedNames.Contains(fieldName) && !selectedNames.Contains(expandable)) {
						if (!oCm.Ah(expandable)) {
							expandFields.lT("," + expandable.ToLower());
							fieldName = expandable;
						}
						selectFields.lT("," + fieldName.ToLower());
						selectedNames.Add(fieldName);
					}
				}
				return true;
			}
			selectAll = true;
			return true;
		}
		public override bool db(SqlOrderSpec order) {
			return false;
		}
		/// <summary>
		/// A compound condition writes '(' left ')+op+(' right ')', where op is the lower-cased
		/// logic operator. It counts as handled only if both sides are. NOT passes isNot=true down,
		/// which makes UI refuse the comparison. An unknown column, or a comparison that oYo.B
		/// cannot split, goes to base.g and yields false.
		/// </summary>
		public override bool bZ(SqlExpression expression, dQC<ColumnValue> items, bool isNot) {
			if (expression is SqlCondition) {
				SqlCondition condition = (SqlCondition)expression;
				dQC<ColumnValue> leftItems = new dQC<ColumnValue>();
				filter.lT("(");
				bool leftHandled = bZ(condition.GetLeft(), leftItems, isNot);
				filter.lT(")+" + ((SqlCondition)expression).GetLogicOp().ToString().ToLower() + "+(");
				bool rightHandled = bZ(condition.GetRight(), items, isNot);
				filter.lT(")");
				return (rightHandled & leftHandled);
			}
			if (expression is SqlConditionNot) {
				return bZ(((SqlConditionNot)expression).GetCondition(), items, true);
			}
			SqlCriteria criteria = (SqlCriteria)expression;
			if (criteria.GetLeft() is SqlGeneralColumn) {
				SqlGeneralColumn generalColumn = (SqlGeneralColumn)criteria.GetLeft();
				try {
					S.x(generalColumn.GetColumnName());
				} catch (ENT) {
					base.g.Add(new EzC(generalColumn, OperationRank.Where));
					return false;
				}
			}
			if (criteria.GetLeft() is SqlFormulaColumn) {
				if (criteria.GetResolvedLeftName().ToUpper().Equals("CONTAINS")) {
					return this.i(criteria);
				}
				return y(criteria);
			}
			ComparisonType op = criteria.GetOperator();
			ogd left = new ogd();
			ogd right = new ogd();
			if (oYo.B(criteria, left, right, S, op, "other:internalname")) {
				return UI(op, left, right, isNot, expression);
			}
			base.g.Add(new EzC(expression, OperationRank.Where));
			return false;
		}
		/// <summary>
		/// When the column has other:insertName, '/json/' plus that name is passed to item.P after
		/// the base handling.
		/// </summary>
		public override void dc(ColumnValue item) {
			base.dc(item);
			string insertName = item.k().GetExtraInfo("other:insertName");
			if (!oCm.Ah(insertName)) {
				item.P("/json/" + insertName);
			}
		}
		/// <summary>
		/// A column with its own other:supportedoperators list is judged by oYo.kU against that
		/// list. Otherwise IS, IS_NOT, LIKE, IN and NOT_IN are refused, CONTAINS needs data type
		/// 16, and data type 3 allows only EQUAL. Example: BIGGER on a type 3 column returns false.
		/// </summary>
		public bool IsOperatorSupported(ComparisonType op, ogd column, string supportedOperators) {
			if (!oCm.Ah(supportedOperators)) {
				return oYo.kU(column.F.GetExtraInfo("other:supportedoperators"), op);
			}
			if (op == ComparisonType.IS || (((op == ComparisonType.IS_NOT || op == ComparisonType.LIKE) || op == ComparisonType.IN) || op == ComparisonType.NOT_IN)) {
				return false;
			}
			if (op == ComparisonType.CONTAINS && column.pr().GetDataType() != 16) {
				return false;
			}
			if (column.pr().GetDataType() == 3 && op != ComparisonType.EQUAL) {
				return false;
			}
			return true;
		}
		/// <summary>
		/// A comparison is sent only for a filterable column with an allowed operator. It is then
		/// stored in base.W under the lower-cased column name. A pseudo column keeps its requested
		/// value in pseudoFilters and is sent as Created not-equal to a fixed timestamp. For custom
		/// or expandable columns, the name is split at its first underscore (index above 0) and
		/// rejoined with '/', except for CONTAINS on a custom column.
		/// </summary>
		public override bool UI(ComparisonType op, ogd left, ogd right, bool isNot, SqlExpression expression) {
			// A negated condition is not sent: it is left for local evaluation.
			bool supported = !isNot;
			if (!supported || !oCm.bH(left.F.GetExtraInfo("other:filterable"), false) || !IsOperatorSupported(op, left, left.F.GetExtraInfo("other:supportedoperators"))) {
				supported = false;
			} else {
				base.W.R(left.F.GetColumnName().ToLower(), new ColumnValue(left.h, right.h, op, left.F));
			}
			if (!supported) {
				base.g.Add(new EzC(expression, OperationRank.Where));
			}
			if (supported) {
				string fieldName = left.h;
				ColumnInfo info = left.pr();
				if (oCm.bH(info.GetExtraInfo("other:isPseudo"), false)) {
					pseudoFilters.i(left.h, right.h);
					fieldName = "Created";
					info = S.x("Created");
					op = ComparisonType.NOT_EQUAL;
					right.h = "1970-01-01T14:49:23Z";
				}
				bool isCustom = oCm.bH(info.GetExtraInfo("other:isCustomFields"), false);
				bool isExpandable = !oCm.Ah(info.GetExtraInfo("OTHER:EXPANDABLE"));
				if ((isCustom || isExpandable)) {
					if (isExpandable) {
						fieldName = info.GetExtraInfo("OTHER:FIELDNAME");
					}
					if (!isCustom || op != ComparisonType.CONTAINS) {
						int underscore = fieldName.IndexOf("_");
						if (underscore > 0) {
							fieldName = dEU.L(fieldName, 0, underscore) + "/" + dEU.s(fieldName, underscore + 1);
						}
					}
				}
				// A null value becomes the literal null, and data type 6 is formatted with the
				// given pattern. Data type 16 that is not marked isGuid is put in single quotes
				// after oCm.Aj. Anything else goes as given, so EQUAL with 5 gives name+eq+5.
				string value;
				if (right.h == null) {
					value = "null";
				} else if (info.GetDataType() == 6) {
					value = oCo.x(right.h, false, true).MM("yyyy-MM-dd'T'HH:mm:ssZ");
				} else if (info.GetDataType() == 16 && !oCm.VU(info.GetExtraInfo("isGuid"), "true")) {
					value = "'" + oCm.Aj(right.h) + "'";
				} else {
					value = right.h;
				}
				if (op == ComparisonType.CONTAINS) {
					filter.lT("contains(").lT(fieldName).lT(",").lT("'" + (right.h == null ? "" : oCm.Aj(right.h)) + "')");
				} else {
					filter.lT(fieldName).lT(operators.A(op)).lT(value);
				}
			}
			return supported;
		}
		/// <summary>
		/// The '+' around each operator stands for a space in the query string. CONTAINS is written
		/// separately by UI as contains(field,'value').
		/// </summary>
		private void InitOperators() {
			operators = new dQB<ComparisonType, string>();
			operators.R(ComparisonType.EQUAL, "+eq+");
			operators.R(ComparisonType.NOT_EQUAL, "+ne+");
			operators.R(ComparisonType.SMALLER, "+lt+");
			operators.R(ComparisonType.BIGGER, "+gt+");
			operators.R(ComparisonType.SMALLER_EQUAL, "+le+");
			operators.R(ComparisonType.BIGGER_EQUAL, "+ge+");
			operators.R(ComparisonType.CONTAINS, "contains");
		}
		public dQh GetPseudoFilters() {
			return pseudoFilters;
		}
	}
}
