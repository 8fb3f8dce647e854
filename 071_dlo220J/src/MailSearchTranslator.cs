/*
 * Turns a SQL SELECT over a mail table into the parts of an IMAP SEARCH: a criteria string, sort
 * keys, an id list, a row limit and a count alias. A fills these fields once per statement, and
 * the getters read them back afterwards. o walks the WHERE tree recursively, appending search keys
 * to a TextBuilder and adding the expressions it rejects to the collection returned by b.
 * Comparisons on key columns go to idSet instead of the search text.
 */
using System;
using System.Data;
using System.Globalization;
using EvdeFen.Sql;

namespace dlo220J
{
	internal class MailSearchTranslator : SearchTranslatorBase
	{
		/// <summary>
		/// One simple comparison, split into column name E, value text g, column metadata G and
		/// operator N; later branches of o may rewrite g in place.
		/// </summary>
		public sealed class Yx
		{
			public string E;

			public string g;

			public ColumnInfo G;

			public ComparisonType N;

			public Yx(string field, string value, ColumnInfo column, ComparisonType comparison)
			{
				E = field;
				g = value;
				G = column;
				N = comparison;
			}
		}

		/// <summary>
		/// Each operator array lists the SQL operator texts a column kind accepts; a comparison
		/// whose operator is not listed takes none of the branches for that column.
		/// </summary>
		private static string[] basicOperators = new string[3]
		{
			"=",
			"!=",
			"CONTAINS"
		};

		private static string[] flagOperators = new string[2]
		{
			"=",
			"!="
		};

		private static string[] attachmentOperators = new string[2]
		{
			"=",
			"CONTAINS"
		};

		private static string[] idOperators = new string[2]
		{
			"=",
			"!="
		};

		private static string[] dateOperators = new string[5]
		{
			"=",
			"<",
			"<=",
			">",
			">="
		};

		private static string[] sizeOperators = new string[2]
		{
			"<",
			">"
		};

		private bool isGmail;

		/// <summary>
		/// Every EQUAL criterion seen by o is stored here under its lower-cased column name,
		/// including key columns and criteria under an OR.
		/// </summary>
		private PJY<string, Yx> equalFilters = new PJY<string, Yx>();

		private TableColumns table = null;

		private string searchCriteria = null;

		private int limit = -1;

		private string sortCriteria = null;

		private string mailbox = null;

		private string countAlias = null;

		private int rangeStart = -1;

		private int rangeEnd = -1;

		private TextBuilder idSet = new TextBuilder();

		private Pfv unsupported = new Pfv();

		/// <summary>
		/// Number of OR conditions around the expression o is visiting; it is raised before both
		/// children are walked and lowered after them.
		/// </summary>
		private int orDepth = 0;

		public MailSearchTranslator(bool isGmail)
		{
			this.isGmail = isGmail;
		}

		public void r(TableColumns tableInfo)
		{
			table = tableInfo;
		}

		public int f()
		{
			return limit;
		}

		public string N()
		{
			return sortCriteria;
		}

		public string G()
		{
			return mailbox;
		}

		public string m()
		{
			return countAlias;
		}

		public string s()
		{
			return searchCriteria;
		}

		public string k()
		{
			return idSet.ToString();
		}

		public Pfv b()
		{
			return unsupported;
		}

		public void A(SqlParser parser)
		{
			EvdeFen.Sql.StatementType statementType = parser.GetStatementType();
			if (statementType == EvdeFen.Sql.StatementType.SELECT)
			{
				ParseSelect(parser.GetSelect());
			}
		}

		private void ParseSelect(SqlQueryStatement query)
		{
			TextBuilder builder = new TextBuilder();
			ValidateColumns(query.GetColumns());
			if (query.GetCriteria() != null)
			{
				o(query.GetCriteria(), builder, true);
			}
			// searchCriteria must be set before GetCountMailbox runs, because that method checks
			// it.
			searchCriteria = builder.ToString();
			mailbox = GetCountMailbox(query);
			// After the sort keys comes the limit: with no WHERE and no ORDER BY, LIMIT 10 OFFSET
			// 5 gives 15, a negative offset counts as 0, and a negative LIMIT, any WHERE or any
			// ORDER BY leaves -1, meaning no limit.
			sortCriteria = BuildSortCriteria(query);
			// The server's maxitems cuts the rows before the row filter: only a LIMIT (with its OFFSET) of all rows in order goes.
			limit = query.GetCriteria() == null && query.GetOrderBy().Count == 0 && query.GetLimit() >= 0 ? query.GetLimit() + Math.Max(query.GetOffset(), 0) : -1;
		}

		private void ValidateColumns(SqlCollection<SqlColumn> columns)
		{
			foreach (SqlColumn current in columns)
			{
				if (!(current is SqlWildcardColumn) && current is SqlGeneralColumn)
				{
					table.q(current.GetColumnName());
				}
			}
		}

		/// <summary>
		/// Only ORDER BY columns whose metadata matches date, to, from, cc, subject or size are
		/// used; others, and those for which q throws ProviderException, are dropped. A non-zero
		/// order adds REVERSE, so Date with order 1 then Subject with order 0 give "REVERSE DATE
		/// SUBJECT". With no usable column the result stays null.
		/// </summary>
		private string BuildSortCriteria(SqlQueryStatement query)
		{
			string result = null;
			foreach (SqlOrderSpec current in query.GetOrderBy())
			{
				if (!(current.GetExpr() is SqlGeneralColumn sqlGeneralColumn))
				{
					continue;
				}
				ColumnInfo columnInfo = null;
				try
				{
					columnInfo = table.q(sqlGeneralColumn.GetColumnName());
				}
				catch (ProviderException)
				{
				}
				if (columnInfo == null)
				{
					continue;
				}
				string columnName = columnInfo.GetColumnName();
				string[] array = new string[6]
				{
					"date",
					"to",
					"from",
					"cc",
					"subject",
					"size"
				};
				for (int index = 0; index < array.Length; index++)
				{
					if (!TextHelpers.Lr(columnName, array[index]))
					{
						continue;
					}
					string prefix = ((current.GetOrder() == 0) ? "" : "REVERSE ");
					result += (string.IsNullOrEmpty(result) ? (prefix + columnName.ToUpper()) : (" " + prefix + columnName.ToUpper()));
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns whether the whole expression was expressed; isRoot suppresses the leading space.
		/// AND sides are joined by a space, which is IMAP's implicit AND, so A AND (B OR C) with
		/// all three handled gives "A OR (B) (C)".
		/// </summary>
		public bool o(SqlExpression expression, TextBuilder builder, bool isRoot)
		{
			if (expression is SqlCondition sqlCondition)
			{
				TextBuilder left = new TextBuilder();
				TextBuilder right = new TextBuilder();
				// A key under an OR is no equality every row meets: it reads no ids (orDepth), the row filter applies it.
				orDepth += sqlCondition.GetLogicOp() == SqlLogicalOperator.Or ? 1 : 0;
				bool leftHandled = o(sqlCondition.GetLeft(), left, false);
				bool rightHandled = o(sqlCondition.GetRight(), right, false);
				orDepth -= sqlCondition.GetLogicOp() == SqlLogicalOperator.Or ? 1 : 0;
				if (sqlCondition.GetLogicOp() == SqlLogicalOperator.Or)
				{
					// If either branch produced no text, IMAP cannot narrow by this OR, so the
					// whole OR goes to unsupported even when the other branch worked.
					if (left.Y() > 0 && right.Y() > 0)
					{
						if (builder.Y() > 0)
						{
							builder.hy(" ");
						}
						builder.hy("OR (" + left.ToString() + ") (" + right.ToString() + ")");
					}
					else
					{
						unsupported.Add(expression);
						return false;
					}
				}
				else
				{
					builder.hy(left.ToString());
					if (left.Y() > 0 && right.Y() > 0)
					{
						builder.hy(" ");
					}
					builder.hy(right.ToString());
				}
				return leftHandled && rightHandled;
			}
			if (expression is SqlFormulaColumn sqlFormulaColumn)
			{
				return AppendFormula(sqlFormulaColumn, builder);
			}
			if (expression is SqlCriteria sqlCriteria)
			{
				ComparisonType comparison = sqlCriteria.GetOperator();
				if (comparison == ComparisonType.IS && sqlCriteria.GetLeft() is SqlFormulaColumn && TextHelpers.Lr(((SqlFormulaColumn)sqlCriteria.GetLeft()).GetColumnName(), "CONTAINS"))
				{
					return AppendFormula((SqlFormulaColumn)sqlCriteria.GetLeft(), builder);
				}
				ComparisonSide valuePart = new ComparisonSide();
				ComparisonSide columnPart = new ComparisonSide();
				if (!OperationHelpers.X(sqlCriteria, columnPart, valuePart, table, sqlCriteria.GetOperator(), null))
				{
					unsupported.Add(expression);
					return false;
				}
				if (TextHelpers.jB(valuePart.t) && (valuePart.vF() == null || valuePart.vF().FQ() == 0))
				{
					unsupported.Add(expression);
					return false;
				}
				Yx criterion = new Yx(columnPart.vS(), valuePart.vS(), columnPart.vj(), sqlCriteria.GetOperator());
				if (criterion.N == ComparisonType.EQUAL)
				{
					equalFilters.k(criterion.E.ToLower(), criterion);
				}
				// Key columns outside every OR feed idSet instead of the search text, and nothing
				// is appended to builder for them.
				if (criterion.G.GetIsKey() && orDepth == 0)
				{
					bool handled = AppendIdFilter(criterion, valuePart);
					if (!handled)
					{
						unsupported.Add(expression);
					}
					return handled;
				}
				string search = "";
				string operatorText = ((SqlCriteria)expression).GetOperatorAsString();
				bool isImap = TextHelpers.Lr(criterion.G.GetExtraInfo(MailTableBase.l), "imap");
				bool isBasic = TextHelpers.Lr(criterion.G.GetExtraInfo(MailTableBase.u), "basic");
				bool hasSpecialHandling = TextHelpers.Lg(criterion.G.GetExtraInfo(MailTableBase.u), false);
				if (isBasic || isImap)
				{
					if (isBasic && TextHelpers.LE(basicOperators, operatorText) && !hasSpecialHandling)
					{
						search = BuildTextSearch(criterion);
					}
					else if (TextHelpers.Lr(criterion.E, "Flags") && TextHelpers.LE(flagOperators, operatorText))
					{
						// A flag key is written only when JG accepts the value against the pieces
						// oA gives from the "values" extra info; if 'Seen' is accepted, Flags !=
						// 'Seen' becomes "NOT SEEN".
						if (TextHelpers.JG(TextHelpers.oA(criterion.G.GetExtraInfo("values"), ","), criterion.g, true))
						{
							criterion.g = criterion.g.ToUpper();
							search = ((criterion.N == ComparisonType.NOT_EQUAL) ? "NOT " : "") + criterion.g;
						}
					}
					else if (TextHelpers.Lr(criterion.E, "Labels") && TextHelpers.LE(flagOperators, operatorText))
					{
						if (criterion.N == ComparisonType.NOT_EQUAL)
						{
							search += "NOT ";
						}
						search = search + "X-GM-LABELS " + TextHelpers.jD(criterion.g);
					}
					else if (TextHelpers.Lr(criterion.E, "Date") && TextHelpers.LE(dateOperators, operatorText))
					{
						string date = DateTimeValue.J(criterion.g, false, true).Wc("dd-MMM-yyyy");
						if (criterion.N == ComparisonType.NOT_EQUAL)
						{
							search = search + "NOT ON \"" + date + "\"";
						}
						else if (operatorText.Equals("="))
						{
							search = search + "ON \"" + date + "\"";
						}
						else
						{
							// < and <= give the same key, BEFORE the date or ON it, and > and >=
							// likewise use SINCE or ON, so the day itself is included in both
							// cases.
							if (operatorText.Contains("<") || operatorText.Contains("<="))
							{
								search = search + "OR (BEFORE \"" + date + "\") (ON \"" + date + "\")";
							}
							else if (operatorText.Contains(">") || operatorText.Contains(">="))
							{
								search = search + "OR (SINCE \"" + date + "\") (ON \"" + date + "\")";
							}
						}
					}
					else if (TextHelpers.Lr(criterion.E, "Size") && TextHelpers.LE(sizeOperators, operatorText))
					{
						long size;
						// NumberStyles.None accepts digits only: "1024" passes, while "-5", " 10"
						// or "1,000" send the criterion to unsupported. The reformat turns "007"
						// into "7".
						if (!long.TryParse(criterion.g, NumberStyles.None, CultureInfo.InvariantCulture, out size))
						{
							unsupported.Add(expression);
							return false;
						}
						criterion.g = size.ToString(CultureInfo.InvariantCulture);
						if (operatorText.Equals("<"))
						{
							search = search + "SMALLER " + criterion.g;
						}
						else
						{
							search = search + "LARGER " + criterion.g;
						}
					}
					else if (TextHelpers.Lr(criterion.E, "HasAttachments") && criterion.N == ComparisonType.EQUAL)
					{
						// Any value for which Lg returns false gives the negated Gmail raw query.
						if (TextHelpers.Lg(criterion.g, false))
						{
							search += "X-GM-RAW \"has:attachment\"";
						}
						else
						{
							search += "X-GM-RAW \"-has:attachment\"";
						}
					}
					else if (TextHelpers.Lr(criterion.E, "Attachments") && TextHelpers.LE(attachmentOperators, operatorText))
					{
						if (criterion.N == ComparisonType.NOT_EQUAL)
						{
							search = search + "X-GM-RAW " + TextHelpers.jD("-filename:" + criterion.g);
						}
						else
						{
							search = search + "X-GM-RAW " + TextHelpers.jD("filename:" + criterion.g);
						}
					}
					else if (TextHelpers.Lr(criterion.E, "ThreadId") && TextHelpers.LE(idOperators, operatorText) && isGmail)
					{
						if (criterion.N == ComparisonType.NOT_EQUAL)
						{
							search += "NOT ";
						}
						// The X-GM-THRID and X-GM-MSGID keys are only reached in Gmail mode, which
						// the constructor sets from isGmail.
						search = search + "X-GM-THRID " + TextHelpers.jD(criterion.g);
					}
					else if (TextHelpers.Lr(criterion.E, "MsgId") && TextHelpers.LE(idOperators, operatorText) && isGmail)
					{
						if (criterion.N == ComparisonType.NOT_EQUAL)
						{
							search += "NOT ";
						}
						search = search + "X-GM-MSGID " + TextHelpers.jD(criterion.g);
					}
				}
				else
				{
					unsupported.Add(expression);
					return false;
				}
				// A space separates this key from earlier text unless the builder is empty,
				// already ends in "(" or a space, or this is the root call.
				if (builder.Y() > 0 && builder.T(builder.Y() - 1) != '(' && builder.T(builder.Y() - 1) != ' ' && !isRoot)
				{
					builder.hy(" ");
				}
				builder.hy(search);
				return true;
			}
			unsupported.Add(expression);
			return false;
		}

		/// <summary>
		/// Writes CONTAINS(col, 'v') as the upper-cased column name, a space and jD of the value,
		/// and returns false without writing anything for other formulas. The first parameter must
		/// be a plain column and the second a value expression, or the casts throw.
		/// </summary>
		private bool AppendFormula(SqlFormulaColumn formula, TextBuilder builder)
		{
			bool isContains = TextHelpers.Lr(formula.GetColumnName(), "CONTAINS");
			if (isContains)
			{
				SqlGeneralColumn sqlGeneralColumn = (SqlGeneralColumn)formula.GetParameters().Get(0);
				SqlValueExpression sqlValueExpression = (SqlValueExpression)formula.GetParameters().Get(1);
				builder.hy(sqlGeneralColumn.GetColumnName().ToUpper()).hy(" ");
				builder.hy(TextHelpers.jD(sqlValueExpression.GetParameterValue().ToString()));
			}
			return isContains;
		}

		/// <summary>
		/// The prefix is BODY for MessageBody and otherwise the upper-cased column name, with NOT
		/// first for !=. When the column's M extra info is true, the prefix is repeated per piece,
		/// so Subject = 'a; b' gives SUBJECT jD(a) SUBJECT jD(b) if oA yields a and b.
		/// </summary>
		private string BuildTextSearch(Yx criterion)
		{
			string text = "";
			if (criterion.N == ComparisonType.NOT_EQUAL)
			{
				text += "NOT ";
			}
			if (TextHelpers.Lr(criterion.E, "MessageBody"))
			{
				text += "BODY ";
			}
			else
			{
				text = text + criterion.E.ToUpper() + " ";
			}
			if (TextHelpers.Lg(criterion.G.GetExtraInfo(MailTableBase.M), false))
			{
				criterion.g = JoinValues(criterion.g, text);
			}
			else
			{
				criterion.g = TextHelpers.jD(criterion.g);
			}
			text += criterion.g;
			return text;
		}

		/// <summary>
		/// Returns true for the comparisons in the list given to Ij. Lists and equalities append
		/// comma-separated ids, while &gt;=, &gt;, &lt;= and &lt; only set a bound; ids are
		/// appended once both bounds exist, and then both reset to -1. Example: if LA yields 3 for
		/// Id &gt; 3 and 7 for Id &lt; 7, the bounds become 4 and 6 and "4,5,6" is appended. A lone
		/// bound appends nothing.
		/// </summary>
		private bool AppendIdFilter(Yx criterion, ComparisonSide values)
		{
			if (OperationHelpers.Ij("=,IN,>=,<=,>,<", criterion.N))
			{
				if (values.vF() != null && values.vF().FQ() > 0)
				{
					using (PfA<string> enumerator = values.vF().C())
					{
						while (enumerator.MoveNext())
						{
							string item = enumerator.Current;
							idSet.hy((idSet.Y() == 0) ? item : ("," + item));
						}
					}
				}
				else if (!TextHelpers.jB(criterion.g))
				{
					if (criterion.N == ComparisonType.EQUAL)
					{
						idSet.hy((idSet.Y() == 0) ? criterion.g : ("," + criterion.g));
					}
					else if (criterion.N == ComparisonType.BIGGER_EQUAL)
					{
						rangeStart = TextHelpers.LA(criterion.g, -1);
					}
					else if (criterion.N == ComparisonType.SMALLER_EQUAL)
					{
						rangeEnd = TextHelpers.LA(criterion.g, -1);
					}
					else if (criterion.N == ComparisonType.BIGGER)
					{
						rangeStart = TextHelpers.LA(criterion.g, -2) + 1;
					}
					else if (criterion.N == ComparisonType.SMALLER)
					{
						rangeEnd = TextHelpers.LA(criterion.g, -2) - 1;
					}
				}
				if (rangeStart > -1 && rangeEnd > -1)
				{
					for (int id = rangeStart; id <= rangeEnd; id++)
					{
						idSet.hy(((idSet.Y() == 0) ? "" : ",") + id);
					}
					rangeStart = (rangeEnd = -1);
				}
				return true;
			}
			return false;
		}

		private string JoinValues(string values, string prefix)
		{
			TextBuilder builder = new TextBuilder();
			string[] array = TextHelpers.oA(values, "; ");
			foreach (string value in array)
			{
				if (builder.Y() > 0)
				{
					builder.hy(" " + prefix);
				}
				builder.hy(TextHelpers.jD(value));
			}
			return builder.ToString();
		}

		/// <summary>
		/// Acts only when there is no WHERE clause, on a COUNT column whose single argument is Id
		/// or *. It saves that column's alias in countAlias and returns null when no such column
		/// exists.
		/// </summary>
		private string GetCountMailbox(SqlQueryStatement query)
		{
			if (query.GetCriteria() == null)
			{
				foreach (SqlColumn current in query.GetColumns())
				{
					if (current is SqlFormulaColumn && TextHelpers.Lr("COUNT", current.GetColumnName()) && ((SqlFormulaColumn)current).GetParameters().Size() == 1)
					{
						SqlExpression sqlExpression = ((SqlFormulaColumn)current).GetParameters().Get(0);
						if ((sqlExpression is SqlGeneralColumn && TextHelpers.Lr(((SqlGeneralColumn)sqlExpression).GetColumnName(), "Id")) || sqlExpression is SqlWildcardColumn)
						{
							countAlias = current.GetAlias();
							if (searchCriteria == null)
							{
								return "ALLMAIL";
							}
							return "UNREAD";
						}
					}
				}
			}
			return null;
		}
	}
}
