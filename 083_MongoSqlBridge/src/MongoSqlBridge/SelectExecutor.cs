using System;
using EvdeFen.Sql;
namespace MongoSqlBridge{internal sealed class SelectExecutor:QueryExecutorBase{public SelectExecutor(EvdeFen.Sql.IDataConnection dataConnection,Connection connection,EvdeFen.Sql.SqlStatement statement):base(dataConnection,connection,statement,null){}
/// <summary>
/// The cursor path is used when T is set or the server reports ServerFeature.t; otherwise the
/// legacy query message is used.
/// </summary>
protected internal override EvdeFen.Sql.IResultSet ExecuteQuery(){if(connectionSettings.T||connectionSettings.f.ug(ServerFeature.t)>=0){return ExecuteCursorQuery();}return ExecuteLegacyQuery();}
/// <summary>
/// The statement is copied with an empty column list, keeping the table, criteria, order, limit and
/// offset, so the filter is built from the criteria alone; the result's columns turn an ORDER BY alias or
/// position into its field. Column picking is done on the client side by the selectors.
/// </summary>
private EvdeFen.Sql.IResultSet ExecuteCursorQuery(){sortSpec=new ProjectionTranslator(connection,connectionSettings);EvdeFen.Sql.SqlSelectStatement select=new EvdeFen.Sql.SqlSelectStatement(null);select.SetTable(statement.GetTable());select.SetColumns(new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>());select.SetCriteria(statement.GetCriteria());select.SetLimitExpr(((EvdeFen.Sql.SqlSelectStatement)statement).GetLimitExpr());select.SetOffsetExpr(((EvdeFen.Sql.SqlSelectStatement)statement).GetOffsetExpr());select.SetOrderBy(((EvdeFen.Sql.SqlSelectStatement)statement).GetOrderBy());sortSpec.uX(select);schemaProvider=new ColumnInfoResolver(connection,connectionInfo,connection.GetCatalogName());EvdeFen.Sql.ColumnInfo[]columns=schemaProvider.GetColumnInfos(collectionName,statement);sortSpec.Columns=columns;ColumnSelector[]selectors=this.CreateColumnSelectors(statement,connectionSettings,columns);EvdeFen.Sql.IResultSet resultSet=new CursorResultSet(columns,new ResultSetEnumerator(new CursorReader(connectionInfo,new CommandFactory(connectionInfo).SendRawBytes(collectionName,MessageFactory.u,0,-1,sortSpec.LN())),selectors),0,connectionSettings);EvdeFen.Sql.IResultSet result=resultSet;return result;}
/// <summary>
/// A LIMIT of 0 returns metadata only. BSON write errors collected in the error buffer are raised
/// together after building rather than one by one.
/// </summary>
private EvdeFen.Sql.IResultSet ExecuteLegacyQuery(){EvdeFen.Sql.SqlQueryStatement query=(EvdeFen.Sql.SqlQueryStatement)statement;ScriptWriter errors=new ScriptWriter();sortSpec=new DocumentRecordBuilder(connection,connectionSettings,errors);cursorSource=new QueryMessage(collectionName,sqlTable.GetName(),connectionSettings.Q,connectionSettings.dpj);if(query.GetLimit()!=-1){cursorSource.Limit=query.GetLimit();}if(query.GetOffset()!=-1){cursorSource.Skip=query.GetOffset();}schemaProvider=new ColumnInfoResolver(connection,connectionInfo,connection.GetCatalogName());FieldSpecs specs=FieldSpecs.Create(query,connectionSettings);if(1==query.GetColumns().Size()){filterSpec=new DefaultFactory(connectionSettings);}else{filterSpec=new MultiScanFactory(connectionSettings,specs.Fields);}EvdeFen.Sql.ColumnInfo[]columns=schemaProvider.GetColumnInfos(collectionName,statement);if(0==query.GetLimit()){return new EmptyResultSet(columns);}sortSpec.uX(statement);cursorSource.Buffer=sortSpec.LN();cursorSource.Body=sortSpec.LC();if(errors.v()>0){string format="Failed to write bson, {0}";object[]args=new object[1];args[0]=errors.ToString();throw ExceptionFactory.y(null,format,args);}return new ResultSetWrapper(columns,new DocumentReader(connectionInfo,cursorSource,filterSpec,false),connectionSettings);}
/// <summary>
/// A formula column named DOCUMENT maps to "$ROOT", so it yields the whole document. Every other
/// column becomes a path split on the first separator character, and X records its output position;
/// "*" becomes one selector for each of the collection's columns (their share of infos).
/// </summary>
private ColumnSelector[] CreateColumnSelectors(EvdeFen.Sql.SqlStatement query,CommandContext context,EvdeFen.Sql.ColumnInfo[]infos){EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>columns=query.GetColumns();ColumnSelector[]selectors=new ColumnSelector[infos.Length];int stars=0;foreach(EvdeFen.Sql.SqlColumn star in columns){if(star is EvdeFen.Sql.SqlWildcardColumn){stars++;}}int at=0;for(int index=0;index<columns.Size();index++){ColumnSelector selector=null;EvdeFen.Sql.SqlColumn column=columns.Get(index);if(column is EvdeFen.Sql.SqlWildcardColumn){for(int n=(infos.Length-columns.Size()+stars)/stars;n>0;n--,at++){selectors[at]=ColumnSelector.m(new string[]{infos[at].GetColumnName()},new string[]{infos[at].GetColumnName()},",",context.dpm[0]);selectors[at].X=at;}continue;}if(column is EvdeFen.Sql.SqlFormulaColumn&&StringHelper.lH("DOCUMENT",column.GetColumnName())){selector=new ColumnSelector();selector.I="$ROOT";selector.X=at;selector.y=column.GetAlias();}else{selector=ColumnSelector.m(new string[]{column.GetColumnName()},new string[]{column.GetAlias()},",",context.dpm[0]);selector.X=at;}selectors[at++]=selector;}ColumnSelector[]result=selectors;return result;}
} }
