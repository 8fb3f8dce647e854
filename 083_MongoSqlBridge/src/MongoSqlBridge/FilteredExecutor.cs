using System;
using EvdeFen.Sql;
namespace MongoSqlBridge{internal sealed class FilteredExecutor:QueryExecutorBase{public FilteredExecutor(IDataConnection dataConnection,Connection connection,SqlStatement statement,QueryParameterCollection parameters):base(dataConnection,connection,statement,parameters){}
/// <summary>
/// When schemaProvider is null, a basic or extended resolver is chosen from the projection. A LIMIT
/// of 0 returns before the column mapping or the message is built. Limit and offset are applied
/// only on the legacy path.
/// </summary>
protected internal override IResultSet ExecuteQuery(){EvdeFen.Sql.SqlQueryStatement query=(EvdeFen.Sql.SqlQueryStatement)statement;ProjectionSpec projection=ProjectionSpec.r(sqlTable,connection);sortSpec=new FilteredRecordBuilder(connection,connectionSettings,projection);if(null==schemaProvider){if(projection.e()){schemaProvider=new ColumnResolverBasic(connectionInfo,connection.GetCatalogName());}else{schemaProvider=new ColumnResolverExtended(connectionInfo,connection.GetCatalogName());}}EvdeFen.Sql.ColumnInfo[]columns=schemaProvider.GetColumnInfos(collectionName,statement);if(0==query.GetLimit()){return new EmptyResultSet(columns);}ColumnMapping mapping=ColumnMapping.Create(statement,connectionSettings);cursorSource=new QueryMessage(collectionName,projection.R,this.connectionSettings.Q);if(connectionSettings.T||connectionSettings.f.ug(ServerFeature.t)>=0){return ExecuteCursorQuery(projection,mapping,columns);}if(query.GetLimit()!=-1){cursorSource.Limit=query.GetLimit();}if(query.GetOffset()!=-1){cursorSource.Skip=query.GetOffset();}filterSpec=new ProjectionFactory(connectionSettings,projection,mapping.JoinColumns,mapping.MainColumns);sortSpec.uX(statement);cursorSource.Buffer=sortSpec.LN();cursorSource.Body=sortSpec.LC();EvdeFen.Sql.IResultSet resultSet=new DocumentResultSet(columns,new DocumentReader(connectionInfo,cursorSource,filterSpec),connectionSettings);EvdeFen.Sql.IResultSet result=resultSet;return result;}
/// <summary>
/// On the cursor path the statement is rebuilt with StatementRecordBuilder, and the join columns
/// are passed to the enumerator for client-side flattening.
/// </summary>
private IResultSet ExecuteCursorQuery(ProjectionSpec projection,ColumnMapping mapping,EvdeFen.Sql.ColumnInfo[]columns){sortSpec=new StatementRecordBuilder(connection,connectionSettings,projection);sortSpec.uX(statement);EvdeFen.Sql.IResultSet resultSet=new CursorResultSet(columns,new ResultSetEnumerator(new CursorReader(connectionInfo,new CommandFactory(connectionInfo).SendRawCommand(collectionName,MessageFactory.u,0,-1,sortSpec.LN(),sortSpec.LC())),mapping.MainColumns,projection.drg,mapping.JoinColumns),0,connectionSettings);EvdeFen.Sql.IResultSet result=resultSet;return result;}
} }
