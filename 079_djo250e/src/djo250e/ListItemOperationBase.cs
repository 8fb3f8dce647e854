using System;
using System.Globalization;

namespace djo250e
{
	internal class ListItemOperationBase
	{
		protected internal void J(OperationContext context) {
			n = context;
			djt = context.Qr();

			TextUtil.HB(context.QQ(), djt, false);
			i = (ID)context.pD("connection");
			e = (EvdeFen.Sql.SqlParser)context.pD("query");
			H = (EvdeFen.Sql.QueryParameterCollection)context.pD("parameters");
			dju = new yBu();
			yBy.c(context, djt, i);
			// Equality conditions from the WHERE clause are copied onto the base request so
			// single-item handlers can read key values by column name.
			L(e, djt);
			djt.sY("preauthenticate", "true");

			djr = TextUtil.aT(i.GetConnectionProperty("continueonerror"), "true");
			if (e != null)
			{
				// Decides between the batched path, fed by the statement's embedded select, and
				// the single-item path in Ih.
				this.A = rQ.jC(e.GetStatement());
			}
			djs = TextUtil.aS(i.GetConnectionProperty("batchsize"), 4000);
			// A batch size outside 1..4999 (including zero or negative) falls back to 4000, so a
			// misconfigured value never disables batching or exceeds the per-request limit this
			// code enforces.
			if (!(djs > 0 && djs <= 4999))
			{
				djs = 4000;
			}
		}

		protected internal virtual void w(OperationContext context, IRowHandler handler, string action, string table) {
			if (this.A)
			{
				y(context, handler, action);
			}
			else
			{
				this.Ih(context, action, table);
			}
		}

		protected internal virtual void Ih(OperationContext context, string action, string table) {

		}

		protected internal virtual void y(OperationContext context, IRowHandler handler, string action) {
			// Also sets the "List" key on the base request, so this must run before that request
			// is copied below.
			attributeMode = ResolveListTarget(djt);

			NamedValues request = context.Qr();
			TextUtil.HB(djt, request, false);
			string operation = this.ResolveAction(request, handler, action);

			nK source = QuerySource(i, e);
			jyy rows = new jyy(source, e, (EvdeFen.Sql.IDataConnection)i);

			if (source != null)
			{
				int count = j(request, handler, source, rows, action, operation);
				// Only a partial final batch is dispatched here; full batches were already sent
				// inside the row loop.
				if (count > 0)
				{
					this.Dispatch(request, handler, action, operation);
				}

				// Every collected response is handed on before any stored error is raised, so
				// results already returned are not lost when processing stops.
				rQ.y((EvdeFen.Sql.ColumnInfo[])null, i.Dj(), P);

				// Raises the first recorded row error unless continue-on-error is set; called only
				// when a source query ran.
				d();
			}

		}

		private nK QuerySource(ID connection, EvdeFen.Sql.SqlParser parser) {
			try
			{
				EvdeFen.Sql.SqlStatement select = this.L(parser);
				string tableName = select.GetTableName();
				jyL provider = connection.Dj();
				return provider.z(EvdeFen.Sql.SqlTable.CreateBuilder(tableName).Build());
			}
			catch (System.Exception)
			{
				throw;
			}
		}

		protected internal virtual int j(NamedValues request, IRowHandler handler, nK source, jyy rows, string action, string operation) {
			int row = 0;
			while (source.TY())
			{
				for (int column = 0; column < rows.brc.Length; column++)
				{
					int index = source.oT(rows.brb[column]);
					// Columns missing from the source result or whose value is not present at this
					// row are skipped, so they are never written to the request.
					if (!(index < 0 || !source.oY(index)))
					{
						EvdeFen.Sql.ColumnInfo info = rows.brc[column];
						string fieldName = this.InternalColumnName(info);
						string value = source.on(index);
						// In attribute mode the field name and format are indexed by column, while
						// the value is indexed by row under an "attr_" prefixed key.
						if (attributeMode)
						{
							request.ID("fieldname", fieldName, column);
							request.ID("format", TextUtil.jv(info.GetDataType()), column);

							string attributeName = "attr_" + fieldName;
							request.ID(attributeName, value, row);

						}
						else
						{
							request.ID(fieldName, value, row);
						}
						sX(request, row);
					}
				}

				row++;
				// Once a full batch is collected it is sent at once; the request is then cleared
				// of every key and reseeded from the base request, so the next batch starts at row
				// index 0 without leftover fields from the previous one.
				if (row == djs)
				{
					request.sY("itemcount", TextUtil.jv(row));
					this.Dispatch(request, handler, action, operation);
					row = 0;
					request.pf("*");

					TextUtil.HB(djt, request, false);
					this.ResolveAction(request, handler, action);
				}
			}

			// Rows left after the last full batch are reported here; a count of zero tells the
			// caller there is nothing more to send, so an exact multiple of the batch size sends
			// no empty trailing request.
			request.sY("itemcount", TextUtil.jv(row));
			return row;
		}

		protected internal virtual void sX(NamedValues request, int row) {

		}

		public EvdeFen.Sql.SqlStatement L(EvdeFen.Sql.SqlParser parser) {
			EvdeFen.Sql.SqlStatement statement = parser.GetStatement();

			if (statement is EvdeFen.Sql.SqlInsertStatement)
			{
				return parser.GetInsert().GetSelect();
			}
			else if (statement is EvdeFen.Sql.SqlUpdateStatement)
			{
				return parser.GetUpdate().GetSelect();
			}
			else if (statement is EvdeFen.Sql.SqlDeleteStatement)
			{
				return parser.GetDelete().GetSelect();
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Returns true and targets the internal list name when the table metadata supplies one;
		/// without it, only a table named Attachments uses attribute mode.
		/// </summary>
		private bool ResolveListTarget(NamedValues request) {
			string tableName = e.GetStatement().GetTableName();

			if (rQ.jr(n))
			{
				EvdeFen.Sql.TableInfo table = rQ.L(n, tableName, true);
				string internalName = table.GetExtraInfo("InternalTableName");

				if (!TextUtil.jY(internalName))
				{
					request.sY("List", internalName);
					return true;
				}
				else
				{
					return TextUtil.au(tableName, "Attachments");
				}
			}

			return false;
		}

		private string InternalColumnName(EvdeFen.Sql.ColumnInfo column) {

			string name;
			if (!TextUtil.jY(column.GetExtraInfo("internalcolumnname")))
			{
				name = column.GetExtraInfo("internalcolumnname");
			}
			else
			{
				name = column.GetColumnName();
			}
			return name;
		}

		/// <summary>
		/// The handler cast must match the action: spsInsert needs ListItemInsertOperation, spsUpdate ListItemUpdateOperation, spsDelete
		/// ListItemDeleteOperation, otherwise the cast throws. Other actions pass through unchanged.
		/// </summary>
		private string ResolveAction(NamedValues request, IRowHandler handler, string action) {
			if (TextUtil.au(action, "spsInsert"))
			{
				request.sY("continueonerror", ((ListItemInsertOperation)handler).djr);

				return "insert";
			}
			else if (TextUtil.au(action, "spsUpdate"))
			{
				request.sY("continueonerror", ((ListItemUpdateOperation)handler).djr);

				return "update";
			}
			else if (TextUtil.au(action, "spsDelete"))
			{
				request.sY("continueonerror", ((ListItemDeleteOperation)handler).djr);

				return "delete";
			}

			return action;
		}

		private void Dispatch(NamedValues request, IRowHandler handler, string action, string operation) {

			if (TextUtil.au(operation, "insert"))
			{
				n.DX((IOperation)(new yMM()), request, handler);
			}
			else if (TextUtil.au(operation, "update"))
			{
				request.sY("itemid", "placeholder");

				n.DX((IOperation)(new Gjx()), request, handler);
			}
			else if (TextUtil.au(operation, "delete"))
			{
				request.sY("itemid", "placeholder");

				n.DX((IOperation)(new yzC()), request, handler);
			}
			else
			{
				// Actions other than insert, update and delete are routed to view or other list
				// operations by their action name.
				if (IsViewAction(action))
				{
					((QOu)n).DX(yBP.v(action), request, handler);
				}
				else
				{
					((QOu)n).DX(yBw.x(action), request, handler);
				}
			}

		}

		private bool IsViewAction(string action) {
			return (TextUtil.au(action, "spsAddView") || TextUtil.au(action, "spsUpdateView") || TextUtil.au(action, "spsDeleteView"));
		}

		public static bool a(EvdeFen.Sql.TableInfo table) {
			return TextUtil.au("DocumentLibrary", table.GetExtraInfo("other:baseTemplate"));
		}

		public static void L(EvdeFen.Sql.SqlParser parser, NamedValues request)
		{
			if (parser == null)
			{
				return;
			}
			EvdeFen.Sql.SqlStatement statement = parser.GetStatement();
			if (statement != null)
			{
				EvdeFen.Sql.SqlConditionNode criteria = statement.GetCriteria();
				CollectEquals(criteria, request);
			}
		}

		/// <summary>
		/// Only top-level column = literal comparisons joined by AND are collected; anything under
		/// OR, or other operators, is ignored.
		/// </summary>
		private static void CollectEquals(EvdeFen.Sql.SqlConditionNode node, NamedValues request)
		{
			if (node is EvdeFen.Sql.SqlCriteria)
			{
				EvdeFen.Sql.SqlCriteria criteria = (EvdeFen.Sql.SqlCriteria)node;
				if (criteria.GetOperator() == EvdeFen.Sql.ComparisonType.EQUAL)
				{
					if (criteria.GetLeft() is EvdeFen.Sql.SqlGeneralColumn && criteria.GetRight() is EvdeFen.Sql.SqlValueExpression)
					{
						EvdeFen.Sql.SqlGeneralColumn column = (EvdeFen.Sql.SqlGeneralColumn)criteria.GetLeft();
						EvdeFen.Sql.SqlValueExpression valueExpression = (EvdeFen.Sql.SqlValueExpression)criteria.GetRight();
						string value = valueExpression.Evaluate().GetValueAsString("");
						request.sY(column.GetColumnName(), value);
					}
				}
			}
			else if (node is EvdeFen.Sql.SqlCondition)
			{
				EvdeFen.Sql.SqlCondition condition = (EvdeFen.Sql.SqlCondition)node;
				if (condition.GetLogicOp() == EvdeFen.Sql.SqlLogicalOperator.And)
				{
					if (condition.GetLeft() is EvdeFen.Sql.SqlConditionNode)
					{
						CollectEquals((EvdeFen.Sql.SqlConditionNode)condition.GetLeft(), request);
					}

					if (condition.GetRight() is EvdeFen.Sql.SqlConditionNode)
					{
						CollectEquals((EvdeFen.Sql.SqlConditionNode)condition.GetRight(), request);
					}

				}
			}
		}

		protected internal void w(NamedValues response) {
			string errorText = response.po("errortext");
			string errorCode = response.po("errorcode");
			if (!TextUtil.jY(errorText))
			{
				// Only the first error is kept, formatted as "[code] text"; later errors never
				// replace it.
				N = (N == null) ? GjG.w("[" + errorCode + "] " + errorText, new string[]{}) : N;
			}
		}

		protected internal void d() {
			// Any continue-on-error value other than true (including null) makes the stored error
			// fatal.
			if (!TextUtil.aO(djr, true))
			{
				if (N != null)
				{
					throw N;
				}
			}
		}

		protected internal QMz<NamedValues> P = new QMz<NamedValues>();
		protected internal LO N = null;
		protected internal ValueList m = new ValueList();
		protected internal OperationContext n = null;
		protected internal NamedValues djt = null;
		protected internal ID i = null;
		protected internal EvdeFen.Sql.SqlParser e = null;
		protected internal bool A;
		protected internal string djr;
		protected internal int djs = 0;
		protected internal EvdeFen.Sql.QueryParameterCollection H = null;
		protected internal yBu dju = null;
		private bool attributeMode = false;
	}

	internal class yBK : ListItemOperationBase, IRowHandler
	{
		public yBK()
		{
		}

		public void N(OperationContext context, NamedValues request) {

			i = (ID)context.pD("connection");

			((QOu)context).DX(new GAA(), request, this);

			if (responses.y() > 0)
			{
				QFx response = (QFx)responses.S(0);
				if (response.S("cookie") > 0)
				{
					g = response.q("cookie");
				}

				if (response.S("expires") > 0)
				{
					djw = response.q("expires");
				}
				else
				{
					// Without a server-supplied expiry, the expiry is set to one day from now,
					// counted in whole minutes since 1970-01-01.
					long tomorrow = DateTime.UtcNow.AddDays(1).Ticks;
					long epoch = new DateTime(1970, 1, 1).Ticks;
					long minutes = (long)TimeSpan.FromTicks(tomorrow - epoch).TotalMinutes;
					djw = "" + minutes;
				}

			}
			// Responses are cleared after each call so a later call never reads a stale cookie.
			responses.Clear();
		}

		public void oW(NamedValues response) {
			QFx row = ((Qnn)response).x();
			responses.Add(row);
		}

		private ValueList responses = new ValueList();
		public string g;
		public string djw;
	}

	internal class ListItemDeleteOperation : ListItemOperationBase, IOperation, IRowHandler
	{
		public void sC(OperationContext context) {

			J(context);
			string action = "spsDelete";
			string tableName = e.GetStatement().GetTable().GetName();
			if (tableName == null)
			{
				throw GjG.y("The list must be specified.", new string[]{});
			}
			base.w(context, this, action, tableName);
		}

		protected internal override void Ih(OperationContext context, string action, string table) {
			string itemId = "";

			EvdeFen.Sql.TableInfo tableInfo = rQ.L(context, table, false);
			string internalName = tableInfo.GetExtraInfo("internaltablename");

			EvdeFen.Sql.ColumnInfo[] columns = rQ.a((EvdeFen.Sql.IDataConnection)i, table);

			foreach (EvdeFen.Sql.ColumnInfo column in columns)
			{
				string columnName = column.GetColumnName();

				// Only the first key column is used; if its value is absent from the WHERE clause
				// the delete is refused instead of targeting an unknown item.
				if (column.GetIsKey())
				{
					if (this.djt.po(columnName) != null)
					{
						itemId = djt.po(columnName);

						break;
					}
					else
					{
						throw GjG.q("Specify the {0} to delete data from {1}.", new string[] { columnName, table });
					}
				}
			}
			djt.sY("itemid", itemId);


			if (!TextUtil.jY(context.bj("fileref")))
			{
				djt.sY("fileref", context.bj("fileref"));
			}

			djt.sY("list", internalName);

			((QOu)context).CG(new yzC(), djt);
		}

		public string Ir() {
			string result = "";
			return result;
		}

		public void oW(NamedValues response) {
			P.Add(response);
			w(response);
		}

		public ListItemDeleteOperation()
		{
		}
	}

	internal class ListItemInsertOperation : ListItemOperationBase, IOperation, IRowHandler
	{
		public void sC(OperationContext context) {

			J(context);
			string action = "spsInsert";
			string tableName = e.GetStatement().GetTable().GetName();
			if (tableName == null)
			{
				throw GjG.y("The list in which the item is to be inserted must be specified.", new string[]{});
			}
			base.w(context, this, action, tableName);
		}

		protected internal override void Ih(OperationContext context, string action, string table) {
			EvdeFen.Sql.TableInfo tableInfo = rQ.L(context, table, false);
			string id = context.bj("id");
			string internalName = tableInfo.GetExtraInfo("internaltablename");
			djt.sY("id", id);
			djt.sY("list", internalName);
			djt.pf("name");
			djt.pf("value");
			djt.pf("format");

			EvdeFen.Sql.ColumnInfo[] columns = rQ.a((EvdeFen.Sql.IDataConnection)i, table);
			EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> setColumns = e.GetStatement().GetColumns();

			foreach (EvdeFen.Sql.ColumnInfo column in columns)
			{
				string columnName = column.GetColumnName();
				string value = null;

				foreach (EvdeFen.Sql.SqlColumn setColumn in setColumns)
				{
					// A column explicitly set to NULL is sent as an empty value; columns not named
					// in the statement stay null and are skipped.
					if (setColumn is EvdeFen.Sql.SqlGeneralColumn && TextUtil.au(columnName, setColumn.GetColumnName()) && setColumn.GetValueExpr() != null)
					{
						if (setColumn.IsValueNull())
						{
							value = "";
						}
						else
						{
							// Invariant culture keeps numbers and dates independent of the
							// machine's regional settings.
							value = setColumn.GetValueExpr().Evaluate().GetValueAsString("", CultureInfo.InvariantCulture);
						}
						break;
					}
				}

				if (!column.GetIsReadonly() && value != null)
				{
					djt.sY("name#", column.GetExtraInfo("internalcolumnname"));
					djt.sY("value#", value);
					djt.sY("format#", column.GetDataType() + "");
				}
			}
			((QOu)context).CG(new yMM(), djt);
		}

		public string Ir() {
			string result = "";
			return result;
		}

		public void oW(NamedValues response) {
			P.Add(response);
			w(response);
		}

		public ListItemInsertOperation()
		{
		}
	}

	internal class ListItemUpdateOperation : ListItemOperationBase, IOperation, IRowHandler
	{
		public void sC(OperationContext context) {

			J(context);
			string tableName = e.GetStatement().GetTableName();
			string action = "spsUpdate";

			if (tableName == null)
			{
				throw GjG.y("The list must be specified.", new string[]{});
			}

			if (!ValidateUpdate(e.GetStatement()))
			{
				throw GjG.y("The {0} query is invalid. Error: {1}", new string[] { e.GetOriginal(), validationError });
			}
			base.w(context, this, action, tableName);
		}

		protected internal override void Ih(OperationContext context, string action, string table) {
			EvdeFen.Sql.TableInfo tableInfo = rQ.L(context, table, false);
			EvdeFen.Sql.SqlTable sqlTable = e.GetStatement().GetTable();
			string itemId = "";

			string internalName = tableInfo.GetExtraInfo("internaltablename");
			djt.sY("list", internalName);

			// Columns the statement sets to NULL are matched case-insensitively and always sent as
			// empty values, even when another value lookup succeeds.
			string nullColumnList = this.dju.k(e.GetStatement()).ToLower();
			QMz<string> nullColumns = TextUtil.hC(QzS.P(nullColumnList, ","));

			EvdeFen.Sql.ColumnInfo[] columns = rQ.M((EvdeFen.Sql.IDataConnection)i, sqlTable.GetCatalog(), sqlTable.GetSchema(), sqlTable.GetName());


			djt.pf("name");
			djt.pf("value");
			djt.pf("format");

			EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> setColumns = e.GetStatement().GetColumns();

			foreach (EvdeFen.Sql.ColumnInfo column in columns)
			{
				string columnName = column.GetColumnName();
				if (!column.GetIsReadonly())
				{
					string value = rQ.MF(setColumns, columnName);

					if (nullColumns.IndexOf(columnName.ToLower()) != -1)
					{
						djt.sY("name#", column.GetExtraInfo("internalcolumnname"));
						djt.sY("value#", "");
						djt.sY("format#", column.GetDataType() + "");
					}
					else
					{
						if (value != null)
						{
							djt.sY("name#", column.GetExtraInfo("internalcolumnname"));
							djt.sY("value#", value);
							djt.sY("format#", column.GetDataType() + "");
						}
					}
				}
				else
				{
					// Read-only key columns other than FileRef must appear in the WHERE clause to
					// identify the item; the last such key found wins.
					if (column.GetIsKey() && !columnName.Equals("FileRef"))
					{
						if (this.djt.po(columnName) != null)
						{
							itemId = djt.po(columnName);
						}
						else
						{
							throw GjG.q("Specify the {0} column  to update data in the {1} table.", new string[] { columnName, table });
						}
					}
				}

			}
			djt.sY("itemid", itemId);

			((QOu)context).CG(new Gjx(), djt);
		}

		/// <summary>
		/// Accepts only UPDATE statements whose SET targets are plain columns with evaluatable
		/// values, recording the reason in validationError otherwise.
		/// </summary>
		private bool ValidateUpdate(EvdeFen.Sql.SqlStatement statement) {
			validationError = null;
			if (statement is EvdeFen.Sql.SqlUpdateStatement)
			{
				foreach (EvdeFen.Sql.SqlColumn column in statement.GetColumns())
				{
					if (column is EvdeFen.Sql.SqlGeneralColumn)
					{
						EvdeFen.Sql.SqlExpression valueExpression = column.GetValueExpr();
						if (valueExpression != null && !valueExpression.IsEvaluatable())
						{
							this.validationError = Tr.P(GjG.x, "The value in set clause could not be evaluated.", new string[]{});
							return false;
						}
					}
					else
					{
						this.validationError = Tr.P(GjG.x, "The column in set clause MUST be the general column.", new string[]{});
						return false;
					}
				}
			}
			else
			{
				this.validationError = Tr.P(GjG.x, "The statement is not an UPDATE statement.", new string[]{});
				return false;
			}

			return true;
		}

		public string Ir() {
			string result = "";
			return result;
		}

		public void oW(NamedValues response) {
			P.Add(response);
			w(response);
		}

		public ListItemUpdateOperation()
		{
		}

		private string validationError = null;
	}
}
