using System;
using EvdeFen.Sql;
namespace MongoSqlBridge{internal sealed class SingleValueExecutor:QueryExecutorBase{public SingleValueExecutor(IDataConnection dataConnection,Connection connection,SqlStatement statement,QueryParameterCollection parameters):base(dataConnection,connection,statement,parameters){}
/// <summary>
/// Reads only the "n" field of the first reply document and returns it as a one-row, one-column
/// result of type 11. A missing value concatenates to an empty string.
/// </summary>
protected internal override IResultSet ExecuteQuery(){sortSpec=new ScalarRecordBuilder(connection,connectionSettings);cursorSource=new QueryMessage(collectionName,MessageFactory.u,connectionSettings.Q);cursorSource.Limit=-1;sortSpec.uX(statement);cursorSource.Buffer=sortSpec.LN();cursorSource.Body=sortSpec.LC();ColumnSelector selector=ColumnSelector.r(MessageFactory.dpc,MessageFactory.dpc);CursorFactory factory=new SingleScanFactory(connectionSettings,selector);DocumentReader reader=new DocumentReader(connectionInfo,cursorSource,factory);reader.uR();string value=string.Concat(reader.uE(selector.h("n")));reader.uX();EvdeFen.Sql.SqlColumn column=statement.GetColumns().Get(0);EvdeFen.Sql.MetaInfo info=new EvdeFen.Sql.MetaInfo(-1,"",collectionName,null,null,column.GetColumnName(),column.GetAlias(),11,0,TypeSizeResolver.y(11),0,0,false,false,false,true,true,false,false,null,null,null);ResultSource source=new ResultSource(new EvdeFen.Sql.MetaInfo[]{info});Document row=ColumnMetadataFactory.y();row.AY(info.GetColumnName(),value);source.Rows.Add(row);EvdeFen.Sql.IResultSet result=new ResultSetReader(source,true);return result;}
} }
