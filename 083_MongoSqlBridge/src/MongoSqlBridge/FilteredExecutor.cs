using System;
using EvdeFen.Sql;
namespace MongoSqlBridge{internal sealed class FilteredExecutor:QueryExecutorBase{public FilteredExecutor(IDataConnection dataConnection,Connection connection,SqlStatement statement,QueryParameterCollection parameters):base(dataConnection,connection,statement,parameters){}
/// <summary>
/// When schemaProvider is null, a basic or extended resolver is chosen from the projection. The rows of the
/// array's items hold the table's columns; the statement's WHERE, ORDER BY, OFFSET/LIMIT and select list are
/// applied to them by the engine's row filter (the find reads the collection's documents whole). A LIMIT of 0
/// returns before the message is built.
/// </summary>
protected internal override IResultSet ExecuteQuery(){EvdeFen.Sql.SqlQueryStatement query=(EvdeFen.Sql.SqlQueryStatement)statement;ProjectionSpec projection=ProjectionSpec.r(sqlTable,connection);sortSpec=new FilteredRecordBuilder(connection,connectionSettings,projection);if(null==schemaProvider){if(projection.e()){schemaProvider=new ColumnResolverBasic(connectionInfo,connection.GetCatalogName());}else{schemaProvider=new ColumnResolverExtended(connectionInfo,connection.GetCatalogName());}}EvdeFen.Sql.ColumnInfo[]columns=schemaProvider.GetColumns(collectionName,sqlTable.GetName());if(0==query.GetLimit()){return EvdeFen.Sql.RowFilter.Apply(new EmptyResultSet(columns),query);}ColumnMapping mapping=ColumnMapping.Create(StatementFactory.CreateSelectStatement(columns,sqlTable),connectionSettings);cursorSource=new QueryMessage(collectionName,projection.R,this.connectionSettings.Q);if(connectionSettings.T||connectionSettings.f.ug(ServerFeature.t)>=0){return EvdeFen.Sql.RowFilter.Apply(ExecuteCursorQuery(projection,mapping,columns),query);}filterSpec=new ProjectionFactory(connectionSettings,projection,mapping.JoinColumns,mapping.MainColumns);sortSpec.uX(StatementFactory.CreateSelectStatement(new EvdeFen.Sql.ColumnInfo[0],sqlTable));cursorSource.Buffer=sortSpec.LN();cursorSource.Body=sortSpec.LC();EvdeFen.Sql.IResultSet resultSet=new DocumentResultSet(columns,new DocumentReader(connectionInfo,cursorSource,filterSpec),connectionSettings);EvdeFen.Sql.IResultSet result=EvdeFen.Sql.RowFilter.Apply(resultSet,query);return result;}
/// <summary>
/// On the cursor path the statement is rebuilt with StatementRecordBuilder, and the join columns
/// are passed to the enumerator for client-side flattening.
/// </summary>
private IResultSet ExecuteCursorQuery(ProjectionSpec projection,ColumnMapping mapping,EvdeFen.Sql.ColumnInfo[]columns){sortSpec=new StatementRecordBuilder(connection,connectionSettings,projection);sortSpec.uX(StatementFactory.CreateSelectStatement(new EvdeFen.Sql.ColumnInfo[0],sqlTable));EvdeFen.Sql.IResultSet resultSet=new CursorResultSet(columns,new ResultSetEnumerator(new CursorReader(connectionInfo,new CommandFactory(connectionInfo).SendRawCommand(collectionName,MessageFactory.u,0,-1,sortSpec.LN(),sortSpec.LC())),mapping.MainColumns,projection.drg,mapping.JoinColumns),0,connectionSettings);EvdeFen.Sql.IResultSet result=resultSet;return result;}
} }
