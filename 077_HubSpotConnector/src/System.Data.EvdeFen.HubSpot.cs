/*
 * Builds and runs delete and select statements on top of the EvdeFen SQL layer.
 * DeleteStatementHandler produces delete SQL in one of two forms: a plain DELETE FROM the target,
 * or a delete fed by a select over a companion temp table. DualTableSourceResolver answers queries
 * against a one-row dual table, using column metadata shared by all instances. CachedSelectBase
 * sends a select down a schema-only, function-value, expanded, raw or auto-cache path. The
 * auto-cache path replicates each source table, maps source columns to cache names, and rebuilds
 * result metadata to match. SchemaOnlySelectHandler answers schema-only requests from key columns,
 * and ExcludedColumnRemover drops named columns from criteria.
 */
namespace HubSpotConnector { 
using EvdeFen.Sql;
using System;
using System.Text;
	/// <summary>
	/// Formulates and execute a delete statement
	/// </summary>
	internal class DeleteStatementHandler :tPP {
		/// <summary>
		/// Filled by GetCachedColumns on its first call and reused on every later call, so the
		/// resolver runs once per handler.
		/// </summary>
		private SqlCollection<SqlColumn> cachedColumns;
		public DeleteStatementHandler() {
			((tPo)this).B = DbOptions.DeleteOptimizationBehavior;
		}
		/// <summary>
		/// Checks that the delete statement is supported.
		/// </summary>
		/// <exception cref="System.Exception"></exception>
		public override void ValidateDeleteStatement() {
			base.ValidateDeleteStatement();
			// The check throws only when flag a is set, K lacks capability m, and the parser
			// actually holds a delete. The error names DeleteStatement and DELETE.
			if (this.a && !K.tF(CapabilityFlags.m) && this.cau.GetDelete() != null) {
				throw n("DeleteStatement", "DELETE");
			}
		}
		protected internal override int GetAffectedRowLimit(IDataMetadata metadata, SqlStatement statement) {
			// A delete with no criteria returns 0 instead of the base limit, but only when the
			// SupportDeleteAll option is on (its default is false). Any delete with criteria uses
			// the base limit.
			if (this.cau.GetStatement().GetCriteria() == null && K.GQ(DbOptions.SupportDeleteAll, false)) {
				return 0;
			}
			return base.GetAffectedRowLimit(metadata, statement);
		}
		protected internal override bool HasDeleteSelect() {
			// The null checks run left to right, so the result is true only when the parser, its
			// delete and the delete's select all exist.
			return this.cau != null && this.cau.GetDelete() != null && this.cau.GetDelete().GetSelect() != null;
		}
		protected internal override SqlTable GetDeleteSourceTable() {
			// This uses the same guard as HasDeleteSelect. Without a delete select it returns null
			// rather than throwing.
			if (this.cau != null && this.cau.GetDelete() != null && this.cau.GetDelete().GetSelect() != null) {
				SqlQueryStatement select = this.cau.GetDelete().GetSelect();
				return select.GetTable();
			}
			return null;
		}
		/// <summary>
		/// Builds a DELETE on the target table whose rows come from a SELECT over a table in the
		/// same catalog and schema, named after the target with "#Temp" appended. It selects one
		/// column per key. Example: target Contacts with key Id and no alias gives a select of Id
		/// from Contacts#Temp.
		/// </summary>
		protected internal override string BuildTempTableDeleteSql(SqlCollection<SqlColumn> columns, ColumnInfo[] keyColumns) {
			SqlCollection<SqlColumn> selectColumns = new SqlCollection<SqlColumn>();
			foreach (ColumnInfo keyColumn in keyColumns) {
				// Uses the key's alias unless StringHelper.Qj returns true for it; in that case it
				// uses the key's column name.
				selectColumns.Add((SqlColumn)new SqlGeneralColumn(!StringHelper.Qj(keyColumn.GetColumnAlias())  ? keyColumn.GetColumnAlias() : keyColumn.GetColumnName()));
			}
			// Both statements are built with a null dialect, and the final text comes from
			// SqlBuilder.
			SqlSelectStatement select = new SqlSelectStatement((Dialect)null);
			string tempTableName = this.caw.GetName() + "#Temp";
			select.SetTable(SqlTable.CreateBuilder(this.caw.GetCatalog(), this.caw.GetSchema(), tempTableName).Build());
			select.SetColumns(selectColumns);
			SqlDeleteStatement delete = new SqlDeleteStatement((Dialect)null);
			delete.SetTable(this.caw);
			delete.SetSelect(select);
			SqlBuilder builder = SqlBuilder.CreateBuilder();
			builder.SetStatement(delete);
			return builder.Build();
		}
		/// <summary>
		/// Returns only "DELETE FROM " followed by the table text from SqlBuilder.BuildTable. No
		/// WHERE clause is appended here.
		/// </summary>
		protected internal override string BuildDeleteSql(SqlCollection<SqlColumn> columns) {
			SqlBuilder c = SqlBuilder.CreateBuilder();
			string h = c.BuildTable(this.caw);
			StringBuilder i = new StringBuilder();
			i.Append("DELETE FROM ").Append(h);
			string v = i.ToString();
			return v;
		}
		protected internal override bool UsesBulkDelete() {
			// Returns true when BatchOperationMode compares to "General" through StringHelper.oE.
			// It also returns true when the value K.tE gives for the statement compares to
			// "BULK_DELETE" through StringHelper.op.
			return StringHelper.oE("General", K.tk(DbOptions.BatchOperationMode)) || StringHelper.op(K.tE(this.cau.GetStatement()), "BULK_DELETE");
		}
		protected internal override int GetBatchSize() {
			return this.cby;
		}
		protected internal override SqlCollection<SqlColumn> GetCachedColumns() {
			if (this.cachedColumns == null) {
				// Fetches a Us resolver from S by type and stores its column list, so later calls
				// skip the lookup.
				Us resolver = (Us)((CommandRunner)this).S.Rf(typeof(Us));
				this.cachedColumns = resolver.Ga(((CommandRunner)this).S, this.z(), ((CommandRunner)this).g().GetStatement());
			}
			return this.cachedColumns;
		}
	}
	internal class DualTableSourceResolver :CommandRunner {
		/// <summary>
		/// Static, so every instance shares it. It is filled once under SyncLock.
		/// </summary>
		private static ColumnInfo[] dualColumns;
		protected internal static object SyncLock = new object();
		protected internal SqlTable SourceTable;
		/// <summary>
		/// Modifies the query sent to the provider
		/// </summary>
		/// <exception cref="System.Exception"></exception>
		public override void InitializeSource() {
			// The steps run in order: base setup, then Jh on the parser, then SourceTable from Tl.
			// The source map is then keyed by that table's name with an empty catalog and schema.
			// Asterisk expansion runs only when a select exists and Qj returns false for the table
			// name.
			base.InitializeSource();
			Jh(this.cau);
			this.SourceTable = Tl();
			this.cax = this.BuildSourceMap("", "", this.SourceTable.GetName(), null);
			if (!StringHelper.Qj(this.SourceTable.GetName()) && this.cau.GetSelect() != null) {
				this.j(AsteriskExpander.o(this.cau, (CommandRunner)this));
			}
		}
		/// <summary>
		/// Executes a SELECT query against the dual table
		/// </summary>
		/// <returns>IResultSet object</returns>
		public override IResultSet CreateResultSet() {
			// Returns a single row holding one null value, labeled with the dual table's columns.
			// SourceResolvesFunctions is disabled on the statement metadata attached to the
			// result.
			SqlQueryStatement select = this.cau.GetSelect();
			string alias = this.SourceTable.HasAlias() ? this.SourceTable.GetAlias() : null;
			PropertyGroup dual = this.GetDualMetadata(null, null, "dual");
			PropertyGroup columns = new PropertyGroup();
			foreach (ColumnInfo column in dual.j()) {
				// Each column is labeled with the query's table alias when one exists; otherwise
				// it uses the column's own table name.
				columns.H(MetaInfo.CreateFrom(column.GetOrdinal(), column.GetTableName(), StringHelper.Qj(alias)  ? column.GetTableName() : alias, column.GetColumnName(), column.GetColumnName(), column));
			}
			ValueList row = new ValueList();
			// This single null value makes the result exactly one row, whatever the select asks
			// for.
			row.Add((object)null);
			IResultSet rows = new ResultSetBuilder(this.K, null).q(columns.j(), row).r();
			StatementMetadata metadata = new StatementMetadata(this.K, null, new ColumnInfo[0]);
			metadata.o(DbOptions.SourceResolvesFunctions, "Disable");
			MetadataResultSet result = new MetadataResultSet(this.K, select, rows);
			result.Y(new tCB(rows.GetMetadata()));
			result.m(metadata);
			result.H(false);
			result.H();
			return result;
		}
		/// <summary>
		/// Gets the meta information of the dual table.
		/// </summary>
		/// <param name="catalog">catalog name</param>
		/// <param name="schema">schema name</param>
		/// <param name="table">table name</param>
		/// <param name="joins">joins of the request</param>
		/// <returns>meta information as a dictionary object</returns>
		protected internal virtual LookupDictionary<string, PropertyGroup> BuildSourceMap(string catalog, string schema, string table, ItemList<SqlJoin> joins) {
			LookupDictionary<string, PropertyGroup> map = new LookupDictionary<string, PropertyGroup>();
			// Only names that pass TextHelper.r against "DUAL" get an entry, keyed by the
			// lower-cased name. Every other table yields an empty map.
			if (TextHelper.r(table, "DUAL")) {
				map.t(table.ToLower(), this.GetDualMetadata(catalog, schema, table.ToLower()));
			}
			return map;
		}
		private PropertyGroup GetDualMetadata(string catalog, string schema, string table) {
			// The lock stops concurrent first calls from each filling the array. The arguments of
			// the first caller fix the columns that every later call reuses. Each call still wraps
			// the shared array in a new PropertyGroup.
			lock (SyncLock) {
				if (dualColumns == null) {
					dualColumns = IdentifierEscaper.w(catalog, schema, table);
				}
			}
			return new PropertyGroup(dualColumns);
		}
	}
	/// <summary>
	/// Implements a select statement
	/// </summary>
	internal abstract class CachedSelectBase :CommandRunner {
		/// <summary>
		/// 0 means not yet chosen. PrepareSelect replaces 0 with 1 or 2, and CreateResultSet takes
		/// the auto-cache path only for 2.
		/// </summary>
		protected internal int CacheMode = 0;
		/// <summary>
		/// Executes the query.
		/// </summary>
		/// <returns>IResultSet object</returns>
		protected internal abstract IResultSet ExecuteRaw();
		/// <param name="mode">the cache execution mode</param>
		public void SetCacheMode(int mode) {
			CacheMode = mode;
		}
		protected internal override void ValidateCacheState() {
			// The checks apply only when Mc() has the bit with value 2 set. K being null raises
			// error 240, and K.X() being false raises error 201.
			if ((this.Mc() & 2) > 0) {
				if (this.K == null) {
					throw vq.V(240);
				}
				if (!this.K.X()) {
					throw vq.V(201);
				}
			}
		}
		/// <summary>
		/// Checks the query object before being executed.
		/// </summary>
		/// <exception cref="System.Exception"></exception>
		public override void ValidateSelectInto() {
			base.ValidateSelectInto();
			if (!this.K.WB()) {
				this.TO();
			}
			// SELECT INTO is rejected only when flag a is set and K lacks capability u.
			if (this.a && this.cau.GetStatementType() == StatementType.SELECTINTO && !this.K.tF(CapabilityFlags.u)) {
				throw this.n("SelectIntoStatement", "SELECTINTO");
			}
		}
		/// <summary>
		/// Modifies the query object before being executed.
		/// </summary>
		/// <exception cref="System.Exception"></exception>
		public override void PrepareSelect() {
			// A mode set earlier through SetCacheMode is kept. Example: mode 0, no GetDeleted and
			// autocache true gives 2; if GetDeleted is present or autocache is false, the mode
			// becomes 1.
			if (this.CacheMode == 0) {
				if (this.cau.GetGetDeleted() != null || !this.S.GO("autocache", false)) {
					this.CacheMode = 1;
				} else {
					this.CacheMode = 2;
				}
			}
			if (this.cau.GetSelect() != null && this.cau.GetSelect().GetColumns() != null) {
				new tHI().Modify(this.cau);
			}
			// When cba.p() is true, base preparation is skipped.
			if (!this.cba.p()) {
				base.PrepareSelect();
			}
		}
		/// <summary>
		/// Executes a SELECT query.
		/// </summary>
		/// <returns>IResultSet object</returns>
		public override IResultSet CreateResultSet() {
			// Schema-only requests are handled first. After them come function-value queries, then
			// the B path, then raw execution. Auto-cache runs last.
			bool schemaOnly = Ds.X(this.f);
			if (schemaOnly) {
				// A schema-only query over a function-value source runs the stored procedure only
				// for an ExecSp table. A null result falls through to the later paths.
				if (HasFunctionValueSource(this.cau.GetSelect())) {
					if (this.cau.GetSelect() != null && this.cau.GetSelect().GetTable() != null && StringHelper.oE("ExecSp", this.cau.GetSelect().GetTable().GetName())) {
						IResultSet procedureResult = this.ExecuteStoredProcedure();
						if (procedureResult != null) {
							return procedureResult;
						}
					}
				} else if (!this.S.GQ(DbOptions.SupportSchemaOnlyQuery, false)) {
					// An empty table name means the select reads no table, as in SELECT 1. Every
					// column must then be constant, and the result has no columns and no rows.
					if (this.cau.GetSelect() != null && this.cau.GetSelect().GetTableName().Equals("")) {
						foreach (SqlColumn constantColumn in this.cau.GetSelect().GetColumns()) {
							if (!SqlUtilities.IsConstantColumn(constantColumn)) {
								throw ErrorFactory.q(ErrorSource.STMT, "The table name is not specified.", new object[0]);
							}
						}
						IResultSet emptyRows = new ResultSetBuilder(this.S, null).s(new ColumnInfo[0], new RowCollection<ValueList>()).r();
						StatementMetadata constantMetadata = new StatementMetadata(this.S, null, new ColumnInfo[0]);
						constantMetadata.o(DbOptions.SourceResolvesFunctions, "Disable");
						MetadataResultSet constantResult = new MetadataResultSet(this.S, this.cau.GetStatement(), emptyRows);
						constantResult.Y(new tCB(emptyRows.GetMetadata()));
						constantResult.m(constantMetadata);
						constantResult.H(false);
						constantResult.H();
						return constantResult;
					}
					SqlParser parser = this.cau;
					// Each select column is visited with the resolver. The first error the
					// resolver records is thrown at once and ends the loop.
					tva resolver = new tva(this.S.GQ(DbOptions.FlexibleSchema, false));
					resolver.C(parser.GetStatement().IsJoinQuery());
					resolver.m(this.K.TI());
					SqlCollection<SqlColumn> selectColumns = parser.GetStatement().GetColumns();
					tCz visitor = this.m(this.S, parser.GetStatement());
					for (int columnIndex = 0; columnIndex < selectColumns.Size(); columnIndex++) {
						visitor.X(selectColumns.Get(columnIndex), resolver);
						if (resolver.H() != null) {
							throw resolver.H();
						}
					}
					// Without a target table, the result is built from the resolver's columns with
					// no rows. Otherwise ResultSetBuilder.p uses the parser and the target.
					if (this.caw == null) {
						return new ResultSetBuilder(this.K, null).s(resolver.j().j(), new RowCollection<ValueList>()).r();
					}
					return new ResultSetBuilder(this.S, null).p(this.cau, resolver.j(), null, this.caw);
				}
			}
			// A select whose top-level table is a function-value table runs through a tty access
			// object. The statement is stored in y before execution.
			if (!this.cba.p() && IsFunctionValueQuery(this.cau)) {
				IDataAccess access = new tty(this.K, this.S.fG());
				this.y = access.CreateStatement(new SQLQuery(this.cau, this.m(), (string)null, (string)null));
				return access.ExecuteQuery(this.y, this.l, this.r());
			}
			// When B is set, the result comes from the asterisk-expanded statement over an empty
			// row list, using the source map from cax.
			if (this.B) {
				SqlParser expanded = this.GetExpandedParser();
				tFD dataSource = new tFD(this.S, expanded.GetStatement(), new ItemList<ResultRow>());
				dataSource.cl(this.cax);
				return new ResultSetBuilder(this.S, dataSource).C(new ResultPolicy(), expanded.GetStatement(), true).r();
			}
			string userViewsSchema = this.K.GetConnectionProperty("UserViewsSchemaName");
			// Falls back to "UserViews" when Qj returns true for the UserViewsSchemaName property.
			if (StringHelper.Qj(userViewsSchema)) {
				userViewsSchema = "UserViews";
			}
			UserViewSchemaDetector detector = new UserViewSchemaDetector(userViewsSchema);
			detector.Modify(this.cau);
			// Raw execution is used for schema-only requests, for any table in the user views
			// schema, and for every mode except 2.
			if (schemaOnly || detector.IsSchemaFound() || this.CacheMode != 2) {
				return this.ExecuteRaw();
			}
			SqlCollection<SqlTable> sourceTables = SqlUtilities.GetSourceTables(this.cau.GetStatement());
			// Every source table is replicated before the cache is queried. Any failure is
			// rethrown with the original exception and its text in the message.
			try {
				for (int refreshIndex = 0; refreshIndex < sourceTables.Size(); refreshIndex++) {
					this.RefreshCache(sourceTables.Get(refreshIndex));
				}
			} catch (Exception ex) {
				object[] args = new object[2];
				args[0] = ex;
				args[1] = StringHelper.kP(ex);
				throw ErrorFactory.q((ErrorSource)4, "AutoCache execution failed. Please delete the cache data or disable AutoCache and try again. Error:{0}", args);
			}
			tom cacheQuery = new tom();
			SqlParser cacheParser = (SqlParser)this.cau.Clone();
			CacheDriverInfo driverInfo = CacheDriverInfo.F(this.S.fh(), null, null);
			int tableCount = sourceTables.Size();
			LookupDictionary<string, string> cacheNames = new LookupDictionary<string, string>();
			LookupDictionary<string, ColumnInfo> sourceColumns = new LookupDictionary<string, ColumnInfo>();
			tLP columnRenamer = new tLP();
			// For each column of each source table, this derives a cache name from the names
			// assigned so far. It maps the key built from "Table[Column]" to that name, maps the
			// name back to the source column, and registers the rename. Example: Contacts.Email
			// gives the key from "Contacts[Email]".
			for (int tableIndex = 0; tableIndex < tableCount; tableIndex++) {
				SqlTable table = sourceTables.Get(tableIndex);
				PropertyGroup tableColumns = ColumnLookup.A(this.S, table.GetCatalog(), table.GetSchema(), table.GetName());
				int columnCount = tableColumns.r();
				for (int columnIndex = 0; columnIndex < columnCount; columnIndex++) {
					ColumnInfo column = tableColumns.X(columnIndex);
					string cacheName = tPF.X(cacheNames, table, column.GetColumnName(), driverInfo.cfz, !driverInfo.v);
					string key = StringHelper.js(table.GetFullName() + "[" + column.GetColumnName() + "]");
					cacheNames.t(key, cacheName);
					sourceColumns.t(cacheName, column);
					columnRenamer.L(table.GetCatalog(), table.GetSchema(), table.GetName(), column.GetColumnName());
					columnRenamer.C(table.GetCatalog(), table.GetSchema(), table.GetName(), column.GetColumnName(), cacheName);
				}
			}
			// The renames are applied to a clone, so cau itself keeps the original column names.
			columnRenamer.Modify(cacheParser);
			tLL limiter = new tLL();
			limiter.q(1);
			limiter.Modify(cacheParser);
			cacheQuery.L(this.K);
			cacheQuery.Jf(cacheParser);
			cacheQuery.q(1);
			cacheQuery.MI();
			cacheQuery.F(this.S.Rv(false));
			IResultSet cachedRows = cacheQuery.JG(this.l);
			// Metadata is rebuilt by position. Cached column i pairs with select column i after
			// asterisk expansion, and is labeled by its alias or else its column name.
			ColumnInfo[] cachedMetadata = cachedRows.GetMetadata();
			ColumnInfo[] resultMetadata = new ColumnInfo[cachedMetadata.Length];
			SqlParser resultParser = this.cau;
			if (this.cau.GetSelect() != null && this.cau.GetSelect().IsAsteriskQuery()) {
				resultParser = AsteriskExpander.o(this.cau, (CommandRunner)this);
			}
			SqlCollection<SqlColumn> resultColumns = resultParser.GetStatement().GetColumns();
			for (int resultIndex = 0; resultIndex < cachedMetadata.Length; resultIndex++) {
				SqlColumn selected = resultColumns.Get(resultIndex);
				ColumnInfo cached = cachedMetadata[resultIndex];
				ColumnInfo sourceColumn = sourceColumns.C(cached.GetColumnName());
				string label = selected.HasAlias()  ? selected.GetAlias() : selected.GetColumnName();
				// A cached name with no source column, such as a computed expression, keeps the
				// cached metadata and has no table.
				if (sourceColumn == null) {
					resultMetadata[resultIndex] = MetaInfo.CreateFrom(resultIndex, (string)null, (string)null, selected.GetColumnName(), label, cached);
				} else {
					// A select column without a table takes the source table's name as its alias.
					// Otherwise it takes its table's alias.
					string tableAlias = selected.GetTable() == null  ? sourceColumn.GetTableName() : selected.GetTable().GetAlias();
					resultMetadata[resultIndex] = MetaInfo.CreateFrom(resultIndex, sourceColumn.GetTableName(), tableAlias, selected.GetColumnName(), label, sourceColumn);
				}
			}
			return new tFJ(this.S, cachedRows, resultMetadata);
		}
		public override void AssignStatement(SqlParser parser) {
			base.AssignStatement(parser);
		}
		/// <summary>
		/// Builds a REPLICATE statement for the table, parses it and runs it with an empty
		/// parameter set. CacheTolerance defaults to 600. Empty U and cfv values are filled from
		/// S.ff().
		/// </summary>
		private void RefreshCache(SqlTable table) {
			SqlBuilder builder = SqlBuilder.CreateBuilder();
			SqlReplicateStatement replicate = new SqlReplicateStatement((Dialect)null);
			replicate.SetTable(table);
			builder.SetStatement(replicate);
			tvs replication = new tvs(false);
			replication.L(this.K);
			replication.Jf(SqlParser.Parse(builder.Build()));
			replication.q(1);
			replication.MI();
			PrimaryKeyInfo[] keys = this.K.u(table.GetCatalog(), table.GetSchema(), table.GetName());
			// A table with no primary keys sets flag d on ccw before the replication runs.
			if (keys.Length == 0 && replication.ccw != null) {
				replication.ccw.d = true;
			}
			replication.ccx = this.S.GT("CacheTolerance", 600);
			if (replication.ccw != null && StringHelper.Qj(replication.ccw.U)) {
				replication.ccw.U = this.S.ff().e();
			}
			if (replication.ccw != null && StringHelper.Qj(replication.ccw.cfv)) {
				replication.ccw.cfv = (this.S.ff().d());
			}
			replication.JG(new QueryParameterCollection());
		}
		protected internal SqlParser GetExpandedParser() {
			return this.BuildExpandedParser((string)null);
		}
		/// <summary>
		/// MT runs before the asterisk check. A non-asterisk query returns cau unchanged.
		/// </summary>
		protected internal SqlParser BuildExpandedParser(string name) {
			this.MT();
			SqlParser parser = this.cau;
			if (this.cau.GetSelect() != null && this.cau.GetSelect().IsAsteriskQuery()) {
				parser = AsteriskExpander.o(this.cau, (CommandRunner)this);
			}
			return parser;
		}
		private IResultSet ExecuteStoredProcedure() {
			if (this.cau.GetSelect() != null) {
				SqlQueryStatement select = this.cau.GetSelect();
				SqlTable table = select.GetTable();
				// Only an ExecSp function-value table replaces caw with its first argument.
				// Calling ExecSp without arguments is an error.
				if (table != null && table.IsFunctionValueTable() && StringHelper.oE("ExecSp", table.GetName())) {
					SqlCollection<SqlExpression> values = table.GetTableValueFunction().GetValues();
					if (values != null && values.Size() > 0) {
						this.caw = UN.L(values.Get(0));
					} else {
						throw ErrorFactory.q(ErrorSource.STMT, "There are no parameters specified in the ExecSP TableValueFunction.", new object[0]);
					}
				}
			}
			// UN.F runs with whatever caw holds, including when the table is not ExecSp.
			return UN.F(this.K, this.cau, this.caw);
		}
		/// <summary>
		/// Recurses through nested query tables, so a select from a subquery over a function counts
		/// as a function-value source.
		/// </summary>
		private static bool HasFunctionValueSource(SqlQueryStatement select) {
			if (select != null) {
				SqlTable table = select.GetTable();
				if (table != null) {
					if (table.IsNestedQueryTable()) {
						return HasFunctionValueSource(table.GetQuery());
					}
					if (table.IsFunctionValueTable()) {
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Unlike HasFunctionValueSource, this checks only the top-level table and does not descend
		/// into subqueries.
		/// </summary>
		private static bool IsFunctionValueQuery(SqlParser parser) {
			if (parser.GetSelect() != null) {
				SqlQueryStatement select = parser.GetSelect();
				SqlTable table = select.GetTable();
				if (table != null && table.IsFunctionValueTable()) {
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// schemaFound is set to true when any visited table's schema matches, and nothing resets
		/// it, so each query needs a new instance.
		/// </summary>
		internal sealed class UserViewSchemaDetector :SqlModifier{
			private bool schemaFound;
			private string schemaName;
			public UserViewSchemaDetector(string schemaName) {
				this.schemaName = schemaName;
				this.schemaFound = false;
			}
			public bool IsSchemaFound() {
				return this.schemaFound;
			}
			protected override SqlTable Visit(SqlTable table) {
				if (StringHelper.oE(table.GetSchema(), this.schemaName)) {
					this.schemaFound = true;
				}
				return base.Visit(table);
			}
		}
	}
	/// <summary>
	/// Implements a select statement that only requests the schema
	/// </summary>
	internal class SchemaOnlySelectHandler :CachedSelectBase {
		/// <summary>
		/// Modifies the query sent to the provider.
		/// </summary>
		/// <exception cref="System.Exception"></exception>
		public override void PrepareSelect() {
			// Runs Ts and then TF in place of the base preparation, so CacheMode is never set
			// here.
			this.Ts();
			this.TF();
		}
		/// <summary>
		/// Executes a SELECT query.
		/// </summary>
		/// <returns>IResultSet object</returns>
		public override IResultSet CreateResultSet() {
			bool schemaOnly = Ds.X(this.f);
			// The handler executes raw unless the request is schema-only and K does not support
			// schema-only queries.
			if (!schemaOnly || this.K.GQ(DbOptions.SupportSchemaOnlyQuery, false)) {
				return this.ExecuteRaw();
			}
			SqlParser parser = this.cau;
			SqlTable table = this.Tl();
			LookupDictionary<string, PropertyGroup> sources = new LookupDictionary<string, PropertyGroup>();
			// When the table has key columns, the query becomes a select of just those keys from
			// caw. Example: keys Id and Type give SELECT Id, Type. Its source map is keyed by the
			// lower-cased table name.
			if (table != null && table.GetName() != null) {
				ColumnQueryOptions options = new ColumnQueryOptions();
				options.w = false;
				options.k = false;
				options.o = false;
				options.t = false;
				ColumnInfo[] tableColumns = this.K.C(table.GetCatalog(), table.GetSchema(), table.GetName(), options);
				SqlCollection<SqlColumn> keyColumns = new SqlCollection<SqlColumn>();
				foreach (ColumnInfo column in tableColumns) {
					if (column.GetIsKey()) {
						keyColumns.Add((SqlColumn)new SqlGeneralColumn(column.GetColumnName()));
					}
				}
				if (keyColumns.Size() > 0) {
					SqlSelectStatement keySelect = new SqlSelectStatement((Dialect)null);
					keySelect.SetColumns(keyColumns);
					keySelect.SetTable(this.caw);
					parser = new SqlParser((SqlStatement)keySelect);
					sources.t(table.GetName().ToLower(), new PropertyGroup(tableColumns));
				}
			}
			// With no keys, the original parser and an empty source map are used. The rows are
			// always empty.
			tFD result = new tFD(this.K, parser.GetStatement(), new ItemList<ResultRow>());
			result.cl(sources);
			return result;
		}
		/// <summary>
		/// The body is empty, so base.AssignStatement does not run for this handler.
		/// </summary>
		public override void AssignStatement(SqlParser parser) {
		}
		/// <summary>
		/// Executes the query.
		/// </summary>
		/// <returns>IResultSet object</returns>
		protected internal override IResultSet ExecuteRaw() {
			// The created statement is stored in y, then executed with l and the row limit from
			// r().
			IDataAccess access = this.e();
			SQLQuery query = new SQLQuery(this.cau, this.m(), (string)null, (string)null);
			int limit = this.r();
			y = access.CreateStatement(query);
			return access.ExecuteQuery(this.y, this.l, limit);
		}
	}
	internal class ExcludedColumnRemover :SqlModifier{
		private string[] excludedColumns;
		public ExcludedColumnRemover(string[] excludedColumns) {
			this.excludedColumns = excludedColumns;
		}
		protected override SqlExpression Visit(SqlExpression expression) {
			// Only general columns inside the criteria clause are removed, matched against each
			// excluded name through StringHelper.oE. A removed column becomes null for the caller
			// to collapse.
			if (this._clause == CLAUSE_TYPE.CRITERIA && expression is SqlGeneralColumn) {
				string columnName = ((SqlGeneralColumn)(object)expression).GetColumnName();
				foreach (string excluded in this.excludedColumns) {
					if (StringHelper.oE(excluded, columnName)) {
						return null;
					}
				}
			}
			return base.Visit(expression);
		}
		protected override SqlConditionNode Visit(SqlConditionNode node) {
			if (node is SqlCondition) {
				SqlCondition condition = (SqlCondition)(object)node;
				SqlExpression left = this.Visit(condition.GetLeft());
				SqlExpression right = this.Visit(condition.GetRight());
				// When both sides are unchanged, the same node is returned, so untouched trees are
				// not rebuilt.
				if (left == (object)condition.GetLeft() && right == (object)condition.GetRight()) {
					return condition;
				}
				// A condition keeps whichever sides remain. Example: (Email = 'x') AND (Id = 1)
				// with Email excluded leaves Id = 1 alone.
				if (left != null && right != null) {
					return new SqlCondition(left, condition.GetLogicOp(), right);
				}
				if (left != null) {
					return (SqlConditionNode)(object)left;
				}
				if (right != null) {
					return (SqlConditionNode)(object)right;
				}
				return null;
			}
			if (node is SqlCriteria) {
				SqlCriteria criteria = (SqlCriteria)(object)node;
				SqlExpression left = this.Visit(criteria.GetLeft());
				SqlExpression right = this.Visit(criteria.GetRight());
				if (left == (object)criteria.GetLeft() && right == (object)criteria.GetRight()) {
					return criteria;
				}
				// A comparison loses its whole node if either side was removed. For example, Email
				// = 'x' becomes null.
				if (left != null && right != null) {
					return new SqlCriteria(left, criteria.GetOperator(), right);
				}
				return null;
			}
			return base.Visit(node);
		}
	}
}
