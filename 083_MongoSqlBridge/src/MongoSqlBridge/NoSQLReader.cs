/*
 * Reads the rows of a collection-backed table by building a SQL select, translating it into a
 * document command, and then following the returned cursor id with further cursor commands until
 * the id is zero or a reply lacks the next-batch field. PagedRowSource and CursorRowSource gather
 * every batch into one list the first time uE is called, while LazyRowSource fetches one batch at
 * a time as the previous one runs out. CatalogProvider answers column questions by handing a row
 * source to an inner ColumnInfoProvider, and lists views through listCollections. uE must run
 * before uA, because the row cursor is only created inside uE.
 */
namespace MongoSqlBridge
{
	internal class PagedRowSource : RowSourceBase {
		/// <summary>
		/// These three selectors are shared with CursorRowSource, which reads them through the base
		/// class.
		/// </summary>
		protected internal static readonly ColumnSelector RootField = ColumnSelector.r(ColumnInfoProviderBase.g, ColumnInfoProviderBase.g);
		protected internal static readonly ColumnSelector NextField = ColumnSelector.r(ColumnInfoProviderBase.f, ColumnInfoProviderBase.f);
		protected internal static readonly ColumnSelector CursorIdField = ColumnSelector.r(new[] {"cursor.id"}, new[] {"cursor.id"});

		protected internal readonly Connection context;
		protected internal readonly string collectionName, tableName;
		protected internal readonly CommandContext options;
		protected internal readonly ResponseDispatcher session;
		protected internal readonly EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns;

		public PagedRowSource(Connection connection, string table, string pa) : this(connection, table, pa, new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>()) { }

		public PagedRowSource(Connection connection, string table, string pa, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> cols) {
			this.context = connection;
			this.collectionName = table;
			this.columns = cols;
			this.tableName = pa;

			// The command options are read once here, so later changes on the connection do not
			// reach an existing instance.
			this.options = connection.y();
			this.session = connection.x();
		}

		protected internal readonly byte[] buffer = new byte[4096];

		/// <summary>
		/// Builds the full result eagerly: one initial query, then cursor commands until paging
		/// ends, with every non-empty batch appended to the same list.
		/// </summary>
		protected internal virtual ItemList<ResponseElement> ReadAllPages() {
			int to = PageHelper.t(this.context, options, collectionName, tableName);

			EvdeFen.Sql.SqlSelectStatement ss = new EvdeFen.Sql.SqlSelectStatement();
			ss.SetColumns(this.columns);
			ss.SetTable(new EvdeFen.Sql.SqlTable((string)null, collectionName, tableName));
			// For example, with options.dpo of 100 and an offset of 200 from PageHelper.t, the
			// statement carries limit 100 and offset 200.
			ss.SetLimitExpr(new EvdeFen.Sql.SqlValueExpression(new EvdeFen.Sql.SqlValue(EvdeFen.Sql.SqlValueType.NUMBER, options.dpo + "")));
			ss.SetOffsetExpr(new EvdeFen.Sql.SqlValueExpression(new EvdeFen.Sql.SqlValue(EvdeFen.Sql.SqlValueType.NUMBER, to + "")));

			ProjectionTranslator cc = new ProjectionTranslator(null, options);
			cc.uX(ss);

			DocumentListReader causeTree = new CommandFactory(this.context).RunDocumentCommand(collectionName, cc);

			// Both the first batch and the cursor id are taken from the first document of the
			// reply.
			ResponseElement ns = RowHelpers.v(causeTree.t().EE(0), RootField);
			ResponseElement cidNodes = RowHelpers.v(causeTree.t().EE(0), CursorIdField);

			ItemList<ResponseElement> nodes = new ItemList<ResponseElement>();

			// A missing or empty first batch adds nothing, but the loop below still runs if a
			// cursor id is present.
			if (ns != null && ns.r() > 0) {
				ClearParents(ns);
				nodes.b(ns.F());
			}

			// For example, if the first reply has id 42, a cursor command is sent with 42. If that
			// reply then has id 0, its batch is still appended and the next pass stops.
			while (true) {
				// When the reply has no cursor id node, cid counts as 0 and paging stops.
				long cid = cidNodes == null ? 0 : StringHelper.lb(cidNodes.v+"", 0);
				if(cid == 0) break;

				causeTree = new CommandFactory(this.context).SendCursorCommand(collectionName, tableName, cid);

				ResponseElement mb = RowHelpers.v(causeTree.t().EE(0), NextField);
				cidNodes = RowHelpers.v(causeTree.t().EE(0), CursorIdField);

				// A reply without the next-batch field ends paging even if it carried a non-zero
				// id.
				if (mb == null) break;

				if (mb.r() > 0) {
					ClearParents(mb);
					nodes.b(mb.F());

				}
			}
			return nodes;
		}

		/// <summary>
		/// Clears field O on the element, on each of its children and on each grandchild, and field
		/// X on each child. Deeper levels are left as they are, and null input returns at once.
		/// </summary>
		protected internal static void ClearParents(ResponseElement element) {
			if (null == element) {
				return;
			}

			element.O = null;
			int i = 0;
			while (i < element.r()) {
				ResponseElement node = element.I(i);
				node.O = null;
				node.X = null;

				int j = 0;
				while (j < node.r()) {
					ResponseElement mb = node.I(j);
					mb.O = null;

					j ++;
				}
				i ++;
			}
		}

		private RowCursor rowCursor;
		/// <summary>
		/// The first call runs ReadAllPages, and every later call reuses that cursor, so the source
		/// is read only once per instance.
		/// </summary>
		public bool uE() {
			if (null == rowCursor) {
				rowCursor = new RowCursor(ReadAllPages());
			}
			bool hasRow = rowCursor.G();
			return hasRow;
		}

		/// <summary>
		/// Only valid after uE has been called; before that rowCursor is null.
		/// </summary>
		public ResponseElement uA() {
			ResponseElement current = rowCursor.c();
			return current;
		}
	}


	/// <summary>
	/// Same paging as its base, but the select names only tableName and carries no limit or offset.
	/// </summary>
	internal sealed class CursorRowSource : PagedRowSource {
		public CursorRowSource(Connection connection, string table, string pa) : base(connection, table, pa) {}

		protected internal override ItemList<ResponseElement> ReadAllPages() {
			int to = this.context.n();

			EvdeFen.Sql.SqlSelectStatement ss = new EvdeFen.Sql.SqlSelectStatement();
			ss.SetColumns(this.columns);
			ss.SetTable(new EvdeFen.Sql.SqlTable(this.tableName));

			ExtraFieldWriter cc = new ProjectionTranslator(null, options);
			cc.uX(ss);

			DocumentListReader causeTree = new CommandFactory(this.context).RunDocumentCommand(collectionName, cc);

			ItemList<ResponseElement> nodes = new ItemList<ResponseElement>();
			ResponseElement ns = RowHelpers.v(causeTree.t().EE(0), PagedRowSource.RootField);
			ResponseElement cidNodes = RowHelpers.v(causeTree.t().EE(0), PagedRowSource.CursorIdField);
			// With no root batch an empty list is returned. A root batch with zero rows is still
			// passed to nodes.b.
			if (null == ns) {
				return nodes;
			}

			if (ns.r() > 0) {
				PagedRowSource.ClearParents(ns);
			}

			nodes.b(ns.F());

			while (true) {
				long cid = StringHelper.lb(cidNodes.v+"", 0);
				if(cid == 0) break;

				causeTree = new CommandFactory(this.context).SendCursorCommand(collectionName, tableName, cid);

				ResponseElement mb = RowHelpers.v(causeTree.t().EE(0), PagedRowSource.NextField);
				cidNodes = RowHelpers.v(causeTree.t().EE(0), PagedRowSource.CursorIdField);

				if(mb == null) break;

				if(mb.r() > 0) {
					PagedRowSource.ClearParents(mb);
					nodes.b(mb.F());
				}
			}
			return nodes;
		}
	}


	/// <summary>
	/// Row sources here are always LazyRowSource unless w is already set.
	/// </summary>
	internal sealed class CatalogProvider : ColumnInfoProviderBase {
		private readonly ColumnInfoProviderBase innerProvider;

		public CatalogProvider(Connection connection, string pa) : base(connection, pa) {
			this.innerProvider = new ColumnInfoProvider(this.dns, this.P);
		}

		protected internal override EvdeFen.Sql.ColumnInfo[] YX(string t, string pa) {
			RowSourceBase ps;
			// An existing w takes precedence over building a new source.
			if (null != w) {
				ps = w;
			} else {
				if (dnt.dpo == -1) {
					ps = new LazyRowSource(dns, t, pa);
				} else {
					ps = new LazyRowSource(dns, t, pa);
				}
			}
			// The chosen source is given to innerProvider before it is asked for column info.
			innerProvider.y(ps);
			EvdeFen.Sql.ColumnInfo[] info = innerProvider.YX(t, pa);
			return info;
		}

		protected internal override EvdeFen.Sql.ColumnInfo[] Yp(string t, object q) {
			// q must be a SqlStatement, or the cast throws. Its table name and columns shape the
			// LazyRowSource.
			EvdeFen.Sql.SqlStatement ss = (EvdeFen.Sql.SqlStatement) q;
			RowSourceBase ps;
			if (null != w) {
				ps = w;
			} else {
				ps = new LazyRowSource(dns, t, ss.GetTableName());
				((LazyRowSource) ps).SetColumns(ss.GetColumns());
			}
			innerProvider.y(ps);
			EvdeFen.Sql.ColumnInfo[] info = innerProvider.Yp(t, q);
			return info;
		}

		protected internal override EvdeFen.Sql.TableInfo[] uw(string database) {
			// When this feature check fails, no views are reported at all.
			if (dnt.f.ug(ServerFeature.g) < 0) {
				return new EvdeFen.Sql.TableInfo[0];
			} else {
				CommandFactory cc = new CommandFactory(this.dns);

				// Selector order fixes the columns: index 0 is the name and index 1 is the type.
				ResultSetEnumerator rs = cc.RunCursorCommand("listCollections", ColumnSelector.O(new[] {"name", "type"}, new[] {"name", "type"}), new object[] {database});
				ItemList<string> views = new ItemList<string>();
				while (rs.MoveNext()) {
					string type = (string) rs.GetValue(1);
					// Only entries whose type matches VIEW are kept. Ordinary collections are
					// skipped.
					if (StringHelper.lH("VIEW", type)) {
						views.Add((string) rs.GetValue(0));
					}
				}

				EvdeFen.Sql.TableInfo[] infos = new EvdeFen.Sql.TableInfo[views.AK()];
				int i = 0;
				while (i < infos.Length) {
					string viewName = views.EE(i);

					EvdeFen.Sql.TableInfo info = new EvdeFen.Sql.TableInfo(P, database, viewName, "VIEW", null, null, false, ColumnInfoProviderBase.t);
					infos[i] = info;
					i ++;
				}
				return infos;
			}
		}
	}

	/// <summary>
	/// Fetches one batch at a time, keeping the cursor id between calls to uE so that the next
	/// batch is requested only when the current one is exhausted.
	/// </summary>
	internal sealed class LazyRowSource : RowSourceBase {
		private static readonly ColumnSelector RootField = ColumnSelector.r(ColumnInfoProviderBase.g, ColumnInfoProviderBase.g);
		private static readonly ColumnSelector NextField = ColumnSelector.r(ColumnInfoProviderBase.f, ColumnInfoProviderBase.f);
		private static readonly ColumnSelector CursorIdField = ColumnSelector.r(new[] {"cursor.id"}, new[] {"cursor.id"});

		private readonly Connection connection;
		private readonly string collectionName, tableName;
		private ResponseElement cursorIdNode;
		private RowCursor rowCursor;
		private EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();

		public LazyRowSource(Connection c, string t, string d) {
			connection = c;
			collectionName = t;
			tableName = d;
		}

		public void SetColumns(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> cols) {
			columns = cols;
		}

		public bool uE() {
			if (null == this.rowCursor) {
				// The first query is built only while rowCursor is null. If it returns no rows,
				// rowCursor stays null and the next call queries again.
				int to = PageHelper.t(connection, connection.y(), collectionName, tableName);

				EvdeFen.Sql.SqlSelectStatement ss = new EvdeFen.Sql.SqlSelectStatement();
				ss.SetColumns(this.columns);
				ss.SetTable(new EvdeFen.Sql.SqlTable((string)null, collectionName, tableName));
				// The limit is set only for a positive dpo, while the offset is always set.
				if(connection.y().dpo > 0) {
					ss.SetLimitExpr(new EvdeFen.Sql.SqlValueExpression(new EvdeFen.Sql.SqlValue(EvdeFen.Sql.SqlValueType.NUMBER, connection.y().dpo + "")));
				} ss.SetOffsetExpr(new EvdeFen.Sql.SqlValueExpression(new EvdeFen.Sql.SqlValue(EvdeFen.Sql.SqlValueType.NUMBER, to + "")));

				ProjectionTranslator cc = new ProjectionTranslator(null, connection.y());
				cc.uX(ss);

				DocumentListReader causeTree = new CommandFactory(connection).RunDocumentCommand(collectionName, cc);

				ResponseElement ns = RowHelpers.v(causeTree.t().EE(0), RootField);
				this.cursorIdNode = RowHelpers.v(causeTree.t().EE(0), CursorIdField);
				if (null == ns) {
					return false;
				}

				if (ns.r() == 0) {
					return false;
				}
				ClearParents(ns);
				this.rowCursor = new RowCursor(ns.F());
			}

			// Rows left in the current batch are served before any network call.
			if (this.rowCursor.G()) {
				return true;
			}

			// At most one further batch is fetched per call. A zero id, a missing next field or an
			// empty batch returns false.
			long cid = StringHelper.lb(this.cursorIdNode.v+"", 0);
			if(cid == 0) return false;

			DocumentListReader nextTree = new CommandFactory(connection).SendCursorCommand(collectionName, tableName, cid);

			ResponseElement mb = RowHelpers.v(nextTree.t().EE(0), NextField);
			this.cursorIdNode = RowHelpers.v(nextTree.t().EE(0), CursorIdField);

			if(mb == null) {
				return false;
			}
			if(mb.r() == 0) {
				return false;
			}
			
			ClearParents(mb);
			// The new batch replaces the old cursor, so earlier rows are no longer reachable
			// through uA.
			rowCursor = new RowCursor(mb.F());
			return rowCursor.G();
		}
		
		/// <summary>
		/// Same clearing as PagedRowSource.ClearParents: O on three levels and X on the children.
		/// </summary>
		private static void ClearParents(ResponseElement element) {
			if (null == element) {
				return;
			}

			element.O = null;
			int i = 0;
			while (i < element.r()) {
				ResponseElement node = element.I(i);
				node.O = null;
				node.X = null;

				int j = 0;
				while (j < node.r()) {
					ResponseElement mb = node.I(j);
					mb.O = null;

					j ++;
				}
				i ++;
			}
		}

		public ResponseElement uA() {
			ResponseElement current = rowCursor.c();
			return current;
		}
	}
}
