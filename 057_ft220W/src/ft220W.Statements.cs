using System;
using System.Collections.Generic;

namespace ft220W
{
	using System;
	using System.Collections.Generic;
	using EvdeFen.Sql;

	internal sealed class DeleteExecutor : UpdateExecutor
	{
	  protected internal override void qM()
	  {
		base.qM();
		if (dia && !this.d.pW(oNJ.B) && this.c.GetDelete() != null)
		  throw oNz.C("DeleteStatement", "The provider does not allow the \"{0}\" operation.", (object) "DELETE");
	  }

	  protected internal override int XN(IDataMetadata metadata, SqlStatement statement)
	  {
		// A DELETE with no criteria returns 0 when the provider deletes all rows itself, and the
		// base count is skipped.
		if (this.c.GetStatement().GetCriteria() == null && this.d.Np(DbOptions.SupportDeleteAll, false))
		  return 0;
		return base.XN(metadata, statement);
	  }

	  protected internal override bool lT()
	  {
		if (this.c != null && this.c.GetDelete() != null)
		  return this.c.GetDelete().GetSelect() != null;
		return false;
	  }

	  protected internal override SqlTable RotateEvent()
	  {
		if (this.c != null && this.c.GetDelete() != null && this.c.GetDelete().GetSelect() != null)
		  return this.c.GetDelete().GetSelect().GetTable();
		return (SqlTable) null;
	  }

	  protected internal override string XU(SqlCollection<SqlColumn> columns, ColumnInfo[] keyColumns)
	  {
		SqlCollection<SqlColumn> sqlCollection = new SqlCollection<SqlColumn>();
		foreach (ColumnInfo columnInfo in keyColumns)
		  sqlCollection.Add((SqlColumn) new SqlGeneralColumn(columnInfo.GetColumnName()));
		SqlSelectStatement sqlSelectStatement = new SqlSelectStatement((Dialect) null);
		// The keys are read from a temporary table named after the target, for example Account
		// becomes Account#Temp.
		sqlSelectStatement.SetTable(new SqlTable(this.dhz.GetCatalog(), this.dhz.GetSchema(), this.dhz.GetName() + "#Temp"));
		sqlSelectStatement.SetColumns(sqlCollection);
		SqlDeleteStatement sqlDeleteStatement = new SqlDeleteStatement((Dialect) null);
		sqlDeleteStatement.SetTable(this.dhz);
		sqlDeleteStatement.SetSelect((SqlQueryStatement) sqlSelectStatement);
		SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder();
		sqlBuilder.SetStatement((SqlStatement) sqlDeleteStatement);
		return sqlBuilder.Build();
	  }

	  protected internal override string qZ(SqlCollection<SqlColumn> columns)
	  {
		string tableText = SqlBuilder.CreateBuilder().BuildTable(this.dhz);
		dEB builder = new dEB();
		// No WHERE clause is added, so this form removes every row of the table.
		builder.lT("DELETE FROM ").lT(tableText);
		return builder.ToString();
	  }

	  protected internal override bool lX()
	  {
		// The "General" batch mode always takes the bulk path; any other mode needs BULK_DELETE
		// support for the statement.
		if (!oCm.VU("General", this.d.pR(DbOptions.BatchOperationMode)))
		  return oCm.Vd(this.d.pl(this.c.GetStatement()), "BULK_DELETE");
		return true;
	  }

	  protected internal override int lY()
	  {
		return this.x;
	  }
	}
}

namespace ft220W
{
	using System;
	using System.Collections.Generic;
	using EvdeFen.Sql;

	internal sealed class UpsertExecutor : UpdateExecutor
	{
	  protected internal override void qS()
	  {
		this.Pv();
		if (!this.qZ())
		  return;
		this.dhz = this.Pi();
	  }

	  protected internal override void qM()
	  {
		base.qM();
		if (dia && !this.d.pW(oNJ.q) && this.c.GetUpsert() != null)
		  throw oNz.C("UpsertStatement", "The provider does not allow the \"{0}\" operation.", (object) "UPSERT");
	  }

	  protected internal override bool lX()
	  {
		// Upserts take the bulk path only when BULK_UPSERT is supported and the batch mode is not
		// "General", which is the opposite of the delete rule.
		if (oCm.Vd(this.d.pl(this.c.GetStatement()), "BULK_UPSERT"))
		  return !oCm.VU("General", this.d.pR(DbOptions.BatchOperationMode));
		return false;
	  }

	  protected internal override int XN(IDataMetadata metadata, SqlStatement statement)
	  {
		return 0;
	  }

	  protected internal override bool lT()
	  {
		if (this.c != null && this.c.GetUpsert() != null)
		  return this.c.GetUpsert().GetSelect() != null;
		return false;
	  }

	  protected internal override SqlTable RotateEvent()
	  {
		if (this.c != null && this.c.GetUpsert() != null && this.c.GetUpsert().GetSelect() != null)
		  return this.c.GetUpsert().GetSelect().GetTable();
		return (SqlTable) null;
	  }

	  protected internal override string pI(SqlCollection<SqlColumn> columns)
	  {
		return (string) null;
	  }

	  protected internal override string XU(SqlCollection<SqlColumn> columns, ColumnInfo[] keyColumns)
	  {
		return (string) null;
	  }

	  protected internal override string qZ(SqlCollection<SqlColumn> columns)
	  {
		return (string) null;
	  }
	}
}

namespace ft220W
{
	using System;
	using System.Collections.Generic;
	using EvdeFen.Sql;

	internal sealed class TUX : UpdateExecutor
	{
	  protected internal override void qS()
	  {
		// When this check is true, the table is not resolved at all.
		if (this.d.Va())
		  return;
		this.Pv();
		if (!this.qZ())
		  return;
		this.dhz = this.Pi();
	  }

	  protected internal override bool lT()
	  {
		return false;
	  }
	}
}

namespace ft220W
{
	using System;
	using System.Collections.Generic;
	using EvdeFen.Sql;

	internal sealed class TUs : TUv
	{
	  protected internal override void qS()
	  {
		this.Pv();
	  }

	  protected internal override IResultSet qq()
	  {
		// A real query runs unless the timeout check fails or the provider can answer schema-only
		// queries itself.
		if (!oXY.L(this.dhy) || this.d.Np(DbOptions.SupportSchemaOnlyQuery, false))
		  return this.lr();
		SqlParser parser = this.c;
		SqlTable table = this.Pi();
		{
		  dQB<string, osa> metadataMap = new dQB<string, osa>();
		  if (table != null && table.GetName() != null)
		  {
			oXa options = new oXa();
			options.n = false;
			options.R = false;
			options.c = false;
			options.F = false;
			ColumnInfo[] columnInfoArray = this.d.m(table.GetCatalog(), table.GetSchema(), table.GetName(), options);
			SqlCollection<SqlColumn> sqlCollection = new SqlCollection<SqlColumn>();
			for (int index = 0; index < columnInfoArray.Length; ++index)
			{
			  if (columnInfoArray[index].GetIsKey())
				sqlCollection.Add((SqlColumn) new SqlGeneralColumn(columnInfoArray[index].GetColumnName()));
			}
			// The statement is rewritten to select only key columns when the table has keys;
			// otherwise the original statement is used with an empty metadata map.
			if (sqlCollection.Size() > 0)
			{
			  SqlSelectStatement sqlSelectStatement = new SqlSelectStatement((Dialect) null);
			  sqlSelectStatement.SetColumns(sqlCollection);
			  sqlSelectStatement.SetTable(this.dhz);
			  parser = new SqlParser((SqlStatement) sqlSelectStatement);
			  metadataMap.R(table.GetName().ToLower(), new osa(columnInfoArray));
			}
		  }
		  // An empty row list is passed, so only the schema comes back and no data is fetched.
		  TIk resultSet = new TIk(this.d, parser.GetStatement(), new dQC<ENI>());
		  resultSet.pb(metadataMap);
		  return (IResultSet) resultSet;
		}
	  }

	  public override void Sw(SqlParser parser)
	  {
	  }

	  protected internal override IResultSet lr()
	  {
		IDataAccess dataAccess = this.z();
		SQLQuery query = new SQLQuery(this.c, v(), (string) null, (string) null);
		int timeout = this.m();
		this.dhw = dataAccess.CreateStatement(query);
		return dataAccess.ExecuteQuery(this.dhw, this.Y, timeout);
	  }
	}
}

namespace ft220W
{
	using System;
	using System.Collections.Generic;
	using EvdeFen.Sql;

	internal sealed class ScopeIdentityExecutor : StatementExecutor
	{
	  private bool isServerSide;

	  protected internal override void qS()
	  {
		IFunction function = this.d.wo().GetFunction((SqlColumn) new SqlFormulaColumn("SCOPE_IDENTITY", new SqlCollection<SqlExpression>()));
		this.isServerSide = function.IsServerSideFunction();
	  }

	  protected internal override IResultSet qq()
	  {
		// When the identity function runs on the server, the work goes to a real query; otherwise
		// an empty result with no columns is returned.
		if (this.isServerSide)
		{
		  QueryExecutor query = new QueryExecutor();
		  query.i((RSSBase) this.d);
		  query.SN(this.c);
		  query.m(1);
		  query.qp();
		  return query.qq();
		}
		return (IResultSet) new TIB(this.d, (IEnumerable<QueryParameter>) null).j(new ColumnInfo[0], new dQo()).L((oaJ) new oaJ(), (RSSResultSet) null, this.c.GetStatement(), true).j();
	  }
	}
}

namespace ft220W
{
	using System;
	using System.Collections.Generic;
	using EvdeFen.Sql;

	internal sealed class LastResultQueryExecutor : QueryExecutor
	{
	  private bool requeryByKey;

	  protected internal override void qS()
	  {
		// The cache is consulted here only when the provider cannot answer last-result queries
		// itself; otherwise the query is passed straight through.
		if (!this.d.Np(DbOptions.SupportLastResultQuery, false))
		{
		  base.qS();
		  this.qd();
		  osa keyMetadata = (osa) null;
		  string name = this.dhz == null ? (string) null : this.dhz.GetName();
		  if (this.H != null && name != null)
		  {
			// Metadata keys are lower-cased, matching the keys stored when the schema-only query
			// builds its map.
			string key = name.ToLower();
			if (this.H.ContainsKey((object) key))
			  keyMetadata = this.H.A(key);
		  }
		  SqlQueryStatement select = this.c.GetSelect();
		  if (select != null && select.GetFromLast())
		  {
			dQC<ENI> lastResults = this.GetLastResults();
			if (lastResults != null && lastResults.cw() > 0)
			{
			  ENI lastRow = lastResults.bw(0);
			  if (keyMetadata != null && this.c.GetSelect().GetColumns().Size() > 0)
			  {
				foreach (SqlColumn sqlColumn in this.c.GetSelect().GetColumns())
				{
				  // If any selected column is missing from the first cached row, the cache cannot
				  // answer the query, so the row is re-read from the table by its key values.
				  if (lastRow.hr(sqlColumn.GetColumnName()) == null)
				  {
					this.requeryByKey = true;
					break;
				  }
				}
				if (this.requeryByKey)
				{
				  SqlParser keyQuery = BuildKeyQuery(name, keyMetadata, lastRow);
				  SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder();
				  // FROM LAST is cleared before the statement is rebuilt, so the new query reads
				  // the table and not the cached results.
				  select.SetFromLast(false);
				  sqlBuilder.SetStatement((SqlStatement) select);
				  sqlBuilder.SetCriteria(keyQuery.GetSelect().GetCriteria());
				  // The rebuilt statement replaces the current one, so a later query run uses the
				  // key criteria.
				  this.Q(SqlParser.Parse(sqlBuilder.Build()));
				  return;
				}
			  }
			  else
				throw new ENT("", oNz.R("The table '{0}' was not found in the metadata database.", (object) name));
			}
		  }
		}
	  }

	  protected internal override IResultSet qq()
	  {
		if (this.d.Np(DbOptions.SupportLastResultQuery, false))
		{
		  PassThroughExecutor passThrough = new PassThroughExecutor();
		  passThrough.SN(this.c);
		  passThrough.i((RSSBase) this.d);
		  passThrough.m(this.v());
		  passThrough.qp();
		  return passThrough.qq();
		}
		// The re-query by key was prepared earlier, so the normal base execution is used.
		if (this.requeryByKey)
		  return base.qq();
		dQC<ENI> lastResults;
		// With no metadata store an empty list is used, so the result set is built with no rows
		// instead of null.
		if (this.d.wp() != null)
		  lastResults = this.GetLastResults();
		else
		  lastResults = new dQC<ENI>();
		SqlParser parser = this.c;
		if (this.c.GetSelect() != null && this.c.GetSelect().IsAsteriskQuery())
		  parser = oYd.R(this.c, this);
		TIk resultSet = new TIk(this.d, parser.GetStatement(), lastResults);
		resultSet.pb(this.H);
		return (IResultSet) resultSet;
	  }

	  private dQC<ENI> GetLastResults()
	  {
		string name = this.dhz == null ? (string) null : this.dhz.GetName();
		ToI sqlMetadata = this.d.wp();
		if (sqlMetadata != null)
		{
		  // A named table returns its own cached results; with no table name the general last
		  // results are returned.
		  if (this.dhz != null && !oCm.Ah(name))
			return sqlMetadata.C(name);
		  return sqlMetadata.D();
		}
		return (dQC<ENI>) null;
	  }

	  private static SqlParser BuildKeyQuery(string tableName, osa keyMetadata, ENI lastRow)
	  {
		dEB builder = new dEB();
		// The table and column names are bracketed, so names with spaces still parse.
		builder.lT("SELECT * FROM [").lT(tableName).lT("] WHERE ");
		bool first = true;
		for (int index = 0; index < keyMetadata.v(); ++index)
		{
		  // Only key columns go into the WHERE clause; other metadata columns are skipped.
		  if (keyMetadata.G(index))
		  {
			// " AND " goes only between key columns, so two keys Id=5 and Code=x give "[Id] = 5
			// AND [Code] = 'x'".
			if (!first)
			  builder.lT(" AND ");
			string columnName = keyMetadata.H(index);
			builder.lT("[").lT(columnName).lT("] = ");
			bool quoted;
			// Only the type codes listed here are written bare; every other key type is wrapped in
			// single quotes with embedded quotes doubled, so O'Brien becomes 'O''Brien'.
			switch (keyMetadata.v(index))
			{
			  case 2:
			  case 3:
			  case 7:
			  case 8:
			  case 10:
			  case 11:
			  case 12:
			  case 15:
				quoted = false;
				break;
			  default:
				quoted = true;
				break;
			}
			if (quoted)
			  builder.lT("'").lT(EscapeLiteral(lastRow.hr(columnName))).lT("'");
			else
			  builder.lT(lastRow.hr(columnName));
			first = false;
		  }
		}
		return SqlParser.Parse(builder.ToString());
	  }

	  private static string EscapeLiteral(string value)
	  {
		return value == null ? null : value.Replace("'", "''");
	  }
	}
}

namespace ft220W
{
	using System;
	using System.Collections.Generic;
	using EvdeFen.Sql;

	internal sealed class CreateTableExecutor : StatementExecutor
	{
	  private oNp scriptRunner;
	  private bool generateSchemaFile;

	  protected internal override IResultSet qq()
	  {
		SQLQuery query = new SQLQuery(this.c, this.A, (string) null, (string) null);
		IResultSet resultSet1;
		if (this.generateSchemaFile)
		{
		  resultSet1 = this.CreateSchemaFile();
		}
		else
		{
		  IDataAccess dataAccess = this.z();
		  this.dhw = this.wU(dataAccess, query);
		  resultSet1 = this.z().ExecuteQuery(this.dhw, this.Y, this.dhy);
		}
		// A failure to reset the cache is logged and not thrown, so the DDL result is still
		// returned.
		if (this.d.Np(DbOptions.ResetSchemaCacheOnDDL, false))
		{
		  try
		  {
			this.Pm();
		  }
		  catch (Exception ex)
		  {
			this.d.q("Resetting cache in CREATE TABLE statement is failed. Error: " + oCm.qR(ex), 3, "META", "Cache ");
		  }
		}
		return resultSet1;
	  }

	  protected internal override void qM()
	  {
		base.qM();
		if (dia && !this.d.pW(oNJ.P))
		  throw oNz.C("CreateTableStatement", "The provider does not allow the \"{0}\" operation.", (object) "CREATE");
		string connectionProperty = this.d.GetConnectionProperty("GenerateSchemaFiles");
		bool flag1 = this.d.Nd("_ignore_generateschemafiles", false);
		bool flag2 = oCm.VV("OnCreate", connectionProperty);
		// The internal ignore flag overrides GenerateSchemaFiles=OnCreate.
		this.generateSchemaFile = flag2 && !flag1;
		// Generating a schema file needs a separate permission on top of CREATE, and that
		// permission is checked only when a file will be written.
		if (!this.generateSchemaFile || !dia || this.d.pW(oNJ.S))
		  return;
		throw oNz.C("CreateTableStatement", "The provider does not allow the \"{0}\" operation.", (object) "CREATE SCHEMA");
	  }

	  private IResultSet CreateSchemaFile()
	  {
		SqlCreateTableStatement createTable = this.c.GetCreateTable();
		SqlCollection<SqlColumnDefinition> columnDefinitions = createTable.GetColumnDefinitions();
		oNp runner = GetScriptRunner();
		oNl script = runner.E("CreateUserTable.mirorel");
		if (script != null)
		{
		  omd output = new omd();
		  ENQ context = runner.R((Cell) null, (ENC) output);
		  TNC input = ((TNX) context.dh()).i();
		  SqlTable table = createTable.GetTable();
		  input.YY("CreateNotExist", createTable.GetCreateIfNotExists().ToString() ?? "");
		  if (oCm.Ah(table.GetCatalog()))
			input.YY("CatalogName", this.d.GetCatalogName());
		  else
			input.YY("CatalogName", table.GetCatalog());
		  if (oCm.Ah(table.GetSchema()))
			input.YY("SchemaName", this.d.GetSchemaName());
		  else
			input.YY("SchemaName", table.GetSchema());
		  input.YY("TableName", table.GetName());
		  for (int index = 0; index < columnDefinitions.Size(); ++index)
		  {
			SqlColumnDefinition sqlColumnDefinition = columnDefinitions.Get(index);
			input.rU("ColumnNames#", sqlColumnDefinition.ColumnName, index);
			input.rU("ColumnDataTypes#", sqlColumnDefinition.DataType, index);
			input.rU("ColumnSizes#", sqlColumnDefinition.ColumnSize, index);
			input.rU("ColumnScales#", sqlColumnDefinition.Scale == null ? "" : sqlColumnDefinition.Scale, index);
			input.rU("ColumnIsKeys#", sqlColumnDefinition.IsKey.ToString() ?? "", index);
			input.rU("ColumnIsNulls#", sqlColumnDefinition.IsNullable.ToString() ?? "", index);
			input.rU("ColumnDefaults#", sqlColumnDefinition.DefaultValue, index);
			input.rU("ColumnAutoIncrements#", sqlColumnDefinition.AutoIncrement, index);
		  }
		  input.YY("location", this.d.VC());
		  runner.s(context, script);
		  dQC<ENI> results = output.D();
		  int affectedTables = 0;
		  // The script reports AffectedTables in its first row, with 0 when it is missing; only a
		  // positive count registers the new table.
		  if (results.cw() > 0)
			affectedTables = oCm.bC(results.bw(0).hr("AffectedTables"), 0);
		  if (affectedTables > 0)
			this.d.UM(table.GetCatalog(), table.GetSchema(), table.GetName());
		}
		return (IResultSet) new TIB(this.d, (IEnumerable<QueryParameter>) null).j(0).j();
	  }

	  private oNp GetScriptRunner()
	  {
		// The script runner is created on first use and reused after that.
		if (this.scriptRunner == null)
		  this.scriptRunner = new oNp(this.dhv, this.z());
		return this.scriptRunner;
	  }
	}
}

namespace ft220W
{
	using System;
	using System.Collections.Generic;
	using EvdeFen.Sql;

	internal sealed class DropTableExecutor : StatementExecutor
	{
	  protected internal override IResultSet qq()
	  {
		SQLQuery query = new SQLQuery(this.c, this.A, (string) null, (string) null);
		IDataAccess dataAccess = this.z();
		this.dhw = this.wU(dataAccess, query);
		IResultSet resultSet = dataAccess.ExecuteQuery(this.dhw, this.Y, this.dhy);
		if (this.d.Np(DbOptions.ResetSchemaCacheOnDDL, false))
		{
		  try
		  {
			this.Pm();
		  }
		  catch (Exception ex)
		  {
			this.d.q("Resetting cache in DROP TABLE statement is failed. Error: " + oCm.qR(ex), 3, "META", "Cache ");
		  }
		}
		return resultSet;
	  }

	  protected internal override void qM()
	  {
		base.qM();
		if (dia && !this.d.pW(oNJ.P))
		  throw oNz.C("DropTableStatement", "The provider does not allow the \"{0}\" operation.", (object) "DROP");
	  }
	}
}

namespace ft220W
{
	using System;
	using System.Collections.Generic;
	using EvdeFen.Sql;

	internal sealed class AlterTableExecutor : StatementExecutor
	{
	  protected internal override void qM()
	  {
		base.qM();
		if (dia && !this.d.pW(oNJ.P))
		  throw oNz.C("AlterTableStatement", "The provider does not allow the \"{0}\" operation.", (object) "ALTER");
	  }

	  protected internal override IResultSet qq()
	  {
		SQLQuery query = new SQLQuery(this.c, this.A, (string) null, (string) null);
		IDataAccess dataAccess = this.z();
		this.dhw = this.wU(dataAccess, query);
		return dataAccess.ExecuteQuery(this.dhw, this.Y, this.dhy);
	  }
	}
}

namespace ft220W
{
	using System;
	using System.Collections.Generic;
	using EvdeFen.Sql;

	internal sealed class UpdateViewExecutor : StatementExecutor
	{
	  protected internal override void qM()
	  {
		base.qM();
		if (!dia || this.d.pW(oNJ.K))
		  return;
		// "Unknown" names the operation when the statement is none of the local view forms.
		string operation = "Unknown";
		if (this.c.GetCreateView() != null)
		  operation = "CREATE LOCAL VIEW";
		else if (this.c.GetAlterView() != null)
		  operation = "ALTER LOCAL VIEW";
		else if (this.c.GetDrop() != null && oCm.VU(this.c.GetDrop().DropTargetType(), "LOCAL VIEW"))
		  operation = "DROP LOCAL VIEW";
		throw oNz.C("UpdateViewStatement", "The provider does not allow the \"{0}\" operation.", (object) operation);
	  }

	  protected internal override IResultSet qq()
	  {
		SQLQuery query = new SQLQuery(this.c, this.A, (string) null, (string) null);
		IDataAccess dataAccess = this.z();
		this.dhw = dataAccess.CreateStatement(query);
		return dataAccess.ExecuteQuery(this.dhw, this.Y, this.dhy);
	  }
	}
}

namespace ft220W
{
	using System;
	using System.Collections.Generic;
	using EvdeFen.Sql;

	internal sealed class PassThroughExecutor : QueryExecutor
	{
	  protected internal override void qS()
	  {
	  }

	  protected internal override IDataStatement wU(IDataAccess dataAccess, SQLQuery query)
	  {
		IDataStatement dataStatement = base.wU(dataAccess, query);
		// Pass-through is set only when the base returned a statement.
		if (dataStatement != null)
		  dataStatement.SetQueryPassThrough(true);
		return dataStatement;
	  }

	  protected internal override IResultSet qq()
	  {
		return this.lr();
	  }

	  protected internal override IResultSet SU(IResultSet resultSet)
	  {
		// Results are returned as they are, with no post-processing.
		return resultSet;
	  }
	}
}

namespace ft220W
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using EvdeFen.Sql;

	internal sealed class TempTableInsertExecutor : StatementExecutor
	{
	  private TTU tempTable;
	  private ValueFormatter[] valueFormatters;

	  public override IDataStatement qo()
	  {
		// Checks and setup run in this order before the temporary-store statement is created; null
		// is returned, so nothing is sent to the data source.
		this.qM();
		this.qK();
		this.qS();
		this.dhw = (IDataStatement) new oNC(this.d, new SQLQuery(this.c, 1));
		return (IDataStatement) null;
	  }

	  protected internal override void qS()
	  {
		if (this.c.GetStatement() == null)
		  return;
		string tableName = this.c.GetStatement().GetTableName();
		if (tableName == null)
		  return;
		string name = Tds.pU(tableName);
		// The normalized name replaces the table name, and the catalog and schema are kept.
		this.dhz = new SqlTable(this.dhz.GetCatalog(), this.dhz.GetSchema(), name);
		if (oCm.VU("LastResultInfo", name))
		{
		  oYk lastResultInfo = this.d.XN();
		  if (!lastResultInfo.A("LastResultInfo"))
			lastResultInfo.i();
		}
		// A clone is edited, so the parser passed in keeps its original table.
		SqlParser clone = (SqlParser) this.c.Clone();
		clone.GetStatement().SetTable(this.dhz);
		this.c = clone;
		if (this.c.GetInsert() == null)
		  return;
		osa metadata = this.GetTableMetadata();
		SqlCollection<SqlColumn> columns = this.c.GetInsert().GetColumns();
		int count = columns.Size();
		this.valueFormatters = new ValueFormatter[count];
		this.tempTable = this.d.wM().y().R(this.dhz, true);

		for (int index = 0; index < count; ++index)
		{
		  SqlColumn column = columns.Get(index);
		  this.tempTable.C(column);
		  // Formatters are created only for literal string values in columns found in the metadata
		  // with the listed types; the array index matches the insert column index.
		  if (!column.IsValueParameter() && column.EvaluateValue().GetOriginalValue() is string && (metadata != null && metadata.W(column.GetColumnName())))
		  {
			ColumnInfo columnInfo = metadata.x(column.GetColumnName());
			int dataType = columnInfo.GetDataType();
			if (7 == dataType || 8 == dataType || (15 == dataType || 6 == dataType) || 5 == dataType)
			{
			  int scale = columnInfo.GetScale();
			  this.valueFormatters[index] = new ValueFormatter(this.d.Xc(), this.d.Xb(), dataType, scale);
			}
		  }
		}
	  }

	  protected internal override IResultSet qq()
	  {
		ToY tempStore = this.d.wM().y();
		SqlStatement statement = this.c.GetStatement();
		if (statement is SqlInsertStatement)
		{
		  if (((SqlInsertStatement) statement).GetSelect() != null)
			return this.InsertFromSelect((SqlInsertStatement) statement, this.tempTable);
		  return this.InsertValues((SqlInsertStatement) statement, this.tempTable);
		}
		if (statement is SqlCreateTableStatement)
		{
		  tempStore.k((SqlCreateTableStatement) statement);
		  return (IResultSet) new TIB(this.d, (IEnumerable<QueryParameter>) null).j(0).j();
		}
		if (statement is SqlDeleteStatement)
		{
		  tempStore.u((SqlDeleteStatement) statement);
		  return (IResultSet) new TIB(this.d, (IEnumerable<QueryParameter>) null).j(0).j();
		}
		if (statement is SqlDropStatement)
		{
		  tempStore.j((SqlDropStatement) statement);
		  return (IResultSet) new TIB(this.d, (IEnumerable<QueryParameter>) null).j(0).j();
		}
		this.dhw = tempStore.CreateStatement(new SQLQuery(this.c, this.A, (string) null, (string) null));
		return tempStore.ExecuteQuery(this.dhw, this.Y, this.dhy);
	  }

	  private IResultSet InsertValues(SqlInsertStatement insert, TTU table)
	  {
		if (this.tempTable != null)
		{
		  SqlCollection<SqlColumn> columns = insert.GetColumns();
		  int parameterIndex = 0;
		  dQo row = new dQo(table.i());
		  row.P(table.i());
		  for (int nIdx = 0; nIdx < columns.Size(); ++nIdx)
		  {
			SqlColumn sqlColumn = columns.Get(nIdx);
			int position = table.t(sqlColumn.GetColumnName());
			string value = (string) null;
			if (sqlColumn.IsValueParameter())
			{
			  // Parameters are used in the order the parameter columns appear; too few parameters,
			  // or a null one, throws with the parameter name.
			  if (parameterIndex >= this.Y.Size())
				throw new ENT("EvdeFenStatement", oNz.R("Unable to bind the parameter: {0}.", (object) ((SqlValueExpression) sqlColumn.GetValueExpr()).GetParameterName()));
			  QueryParameter queryParameter = this.Y.Get(parameterIndex++);
			  if (queryParameter == null)
				throw new ENT("EvdeFenStatement", oNz.R("Unable to bind the parameter: {0}.", (object) ((SqlValueExpression) sqlColumn.GetValueExpr()).GetParameterName()));
			  value = SqlValue.GetValueAsString(queryParameter.GetOriginalValue(), (string) null, this.d.XT(), CultureInfo.CurrentCulture);
			}
			else
			  value = this.GetColumnValue(sqlColumn, nIdx);
			// A null value is stored as Tal.X and not as a raw null.
			row.C(position, value == null ? Tal.X : value);
		  }
		  table.W(row);
		}
		// One affected row is reported whether or not a row was written.
		return (IResultSet) new TIB(this.d, (IEnumerable<QueryParameter>) null).j(1).j();
	  }

	  private IResultSet InsertFromSelect(SqlInsertStatement insert, TTU table)
	  {
		if (this.tempTable != null)
		{
		  SqlQueryStatement select = insert.GetSelect();
		  IResultSet resultSet = new oYE().TK(this.d, new SqlParser((SqlStatement) select)).ST(this.Y);
		  while (resultSet.Next())
		  {
			int valueIndex = 0;
			// The wildcard is expanded again for each source row, and values are taken by position
			// in that expanded order.
			SqlCollection<SqlColumn> columns = this.ExpandColumns(select);
			dQo row = new dQo(table.i());
			row.P(table.i());
			for (int index = 0; index < columns.Size(); ++index)
			{
			  SqlColumn sqlColumn = columns.Get(index);
			  int position = table.t(sqlColumn.GetColumnName());
			  string value = (string) resultSet.GetValue(valueIndex++, 16);
			  row.C(position, value);
			}
			table.W(row);
		  }
		}
		// One affected row is reported however many rows were copied.
		return (IResultSet) new TIB(this.d, (IEnumerable<QueryParameter>) null).j(1).j();
	  }

	  private osa GetTableMetadata()
	  {
		string name = this.dhz.GetName();
		string tableName = name != null ? Tds.pU(name) : name;
		oXa options = new oXa();
		options.R = true;
		options.n = false;
		options.c = false;
		try
		{
		  return new osa(this.d.m(this.dhz.GetCatalog(), this.dhz.GetSchema(), tableName, options));
		}
		catch (Exception ex)
		{
		  // A metadata failure is logged and null is returned, so no value formatters are applied.
		  this.d.q(oCm.qR(ex), 1, "META", "Cache ");
		}
		return (osa) null;
	  }

	  private string GetColumnValue(SqlColumn column, int index)
	  {
		SqlValue sqlValue = column.EvaluateValue();
		object originalValue = sqlValue.GetOriginalValue();
		if (sqlValue.GetValueType() == SqlValueType.NULL)
		  return (string) null;
		// A string literal in a column with a formatter is parsed and then reformatted for the
		// column's type and scale.
		if (originalValue is string && this.valueFormatters[index] != null)
		  return this.valueFormatters[index].A((string) originalValue);
		return sqlValue.GetValueAsString((string) null);
	  }

	  private SqlCollection<SqlColumn> ExpandColumns(SqlQueryStatement query)
	  {
		SqlCollection<SqlColumn> sqlCollection = new SqlCollection<SqlColumn>();
		SqlCollection<SqlColumn> columns = query.GetColumns();
		for (int index = 0; index < columns.Size(); ++index)
		{
		  SqlColumn column = columns.Get(index);
		  if (column is SqlWildcardColumn)
		  {
			ColumnInfo[] columnInfoArray;
			// For a wildcard, temporary source tables supply their own column list; other tables
			// take the columns from the provider.
			if (SqlUtilities.IsTempTable(query.GetTableName()))
			{
			  columnInfoArray = this.tempTable.A();
			}
			else
			{
			  SqlTable table = query.GetTable();
			  columnInfoArray = this.d.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());
			}
			foreach (ColumnInfo columnInfo in columnInfoArray)
			  sqlCollection.Add((SqlColumn) new SqlGeneralColumn(columnInfo.GetColumnName()));
		  }
		  else
			sqlCollection.Add(column);
		}
		return sqlCollection;
	  }
	}
}

namespace ft220W
{
	using System;

	internal sealed class ValueFormatter
	{
	  private ogQ formatter;
	  private ogQ parser;
	  private int dataType;
	  private int scale;

	  public ValueFormatter(ogQ formatter, ogQ parser, int dataType, int scale)
	  {
		this.formatter = formatter;
		// Both the formatter and the parser get Dh(true) before use.
		this.formatter.Dh(true);
		this.parser = parser;
		this.parser.Dh(true);
		this.dataType = dataType;
		this.scale = scale;
	  }

	  public string A(string value)
	  {
		// The value is parsed with the column type and scale first, and the parsed value is then
		// formatted.
		return this.formatter.Dy(this.parser.C(value, this.dataType, this.scale));
	  }
	}
}

namespace ft220W
{
	using System;
	using System.Collections.Generic;
	using EvdeFen.Sql;

	internal sealed class TId
	{
	  /// <summary>
	  /// This gathers every plain column that the condition refers to, including columns inside
	  /// functions, operations, subqueries and joined tables.
	  /// </summary>
	  public static dQC<SqlColumn> E(SqlConditionNode condition)
	  {
		dQC<SqlColumn> columns = new dQC<SqlColumn>();
		AddCondition(columns, condition);
		return columns;
	  }

	  private static void AddColumn(dQC<SqlColumn> columns, SqlColumn column)
	  {
		if (column is SqlFormulaColumn)
		{
		  foreach (SqlExpression expression in ((SqlFormulaColumn) column).GetParameters())
			AddExpression(columns, expression);
		}
		else if (column is SqlSubQueryColumn || column is SqlOperationColumn)
		  AddExpression(columns, column.GetExpr());
		else
		{
		  // Only general columns are collected; literals and other column kinds add nothing.
		  if (!(column is SqlGeneralColumn))
			return;
		  columns.Add(column);
		}
	  }

	  private static void AddTable(dQC<SqlColumn> columns, SqlTable table)
	  {
		AddQuery(columns, table.GetQuery());
		SqlJoin join = table.GetJoin();
		if (join == null)
		  return;
		AddCondition(columns, join.GetCondition());
		AddTable(columns, join.GetTable());
		if (table.GetTableValueFunction() != null)
		{
		  foreach (SqlExpression expression in table.GetTableValueFunction().GetValues())
			AddExpression(columns, expression);
		}
	  }

	  private static void AddQuery(dQC<SqlColumn> columns, SqlQueryStatement query)
	  {
		if (query is SqlSelectUnionStatement)
		{
		  SqlSelectUnionStatement selectUnionStatement = (SqlSelectUnionStatement) query;
		  AddQuery(columns, selectUnionStatement.GetLeft());
		  AddQuery(columns, selectUnionStatement.GetRight());
		}
		else
		{
		  if (!(query is SqlSelectStatement))
			return;
		  SqlSelectStatement sqlSelectStatement = (SqlSelectStatement) query;
		  foreach (SqlColumn column in sqlSelectStatement.GetColumns())
			AddColumn(columns, column);
		  AddCondition(columns, sqlSelectStatement.GetCriteria());
		  foreach (SqlTable table in sqlSelectStatement.GetTables())
			AddTable(columns, table);
		}
	  }

	  private static void AddExpression(dQC<SqlColumn> columns, SqlExpression expression)
	  {
		if (expression is SqlColumn)
		{
		  AddColumn(columns, (SqlColumn) expression);
		}
		else
		{
		  if (expression is SqlSubQueryExpression)
		  {
			AddQuery(columns, ((SqlSubQueryExpression) expression).GetQuery());
		  }
		  else
		  {
			if (expression is SqlOperationExpression)
			{
			  SqlOperationExpression operationExpression = (SqlOperationExpression) expression;
			  AddExpression(columns, operationExpression.GetLeft());
			  AddExpression(columns, operationExpression.GetRight());
			}
			else if (expression is SqlConditionNode)
			  AddCondition(columns, (SqlConditionNode) expression);
			else
			{
			  if (!(expression is SqlExpressionList))
				return;
			  foreach (SqlExpression item in ((SqlExpressionList) expression).GetExprList())
				AddExpression(columns, item);
			}
		  }
		}
	  }

	  private static void AddCondition(dQC<SqlColumn> columns, SqlConditionNode condition)
	  {
		if (condition is SqlCondition)
		{
		  SqlCondition sqlCondition = (SqlCondition) condition;
		  AddExpression(columns, sqlCondition.GetLeft());
		  AddExpression(columns, sqlCondition.GetRight());
		}
		else if (condition is SqlConditionNot)
		{
		  AddExpression(columns, ((SqlConditionNot) condition).GetCondition());
		}
		else if (condition is SqlConditionExists)
		{
		  AddQuery(columns, ((SqlConditionExists) condition).GetSubQuery());
		}
		else
		{
		  if (condition is SqlConditionInSelect)
		  {
			SqlConditionInSelect conditionInSelect = (SqlConditionInSelect) condition;
			AddExpression(columns, conditionInSelect.GetLeft());
			SqlExpression right = conditionInSelect.GetRight();
			if (right == null)
			  return;
			AddQuery(columns, ((SqlSubQueryExpression) right).GetQuery());
		  }
		  else
		  {
			if (!(condition is SqlCriteria))
			  return;
			SqlCriteria sqlCriteria = (SqlCriteria) condition;
			if (sqlCriteria.GetLeft() != null)
			{
			  AddExpression(columns, sqlCriteria.GetLeft());
			  // With the PREDICT TRUE operator the right operand is not gathered.
			  if (!oCm.VU("PREDICT TRUE", sqlCriteria.GetCustomOp()))
				AddExpression(columns, sqlCriteria.GetRight());
			}
			// The escape expression is gathered even when the left side is null.
			AddExpression(columns, sqlCriteria.GetEscape());
		  }
		}
	  }
	}
}
