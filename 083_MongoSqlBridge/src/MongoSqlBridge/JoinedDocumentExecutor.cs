/*
 * Runs a shell command as a query. MetaColumnProvider supplies the columns, and the table name
 * joins the command's segments with connectionSettings.dpm. The QueryMessage takes its Buffer and
 * Body from a ListRecordBuilder. The base gets no SQL statement or parameters, and no row filter
 * is applied to the resulting DocumentResultSet.
 */
using System;
using EvdeFen.Sql;
namespace MongoSqlBridge{internal sealed class JoinedDocumentExecutor:QueryExecutorBase{private readonly ShellCommandBase command;public JoinedDocumentExecutor(EvdeFen.Sql.IDataConnection dataConnection,Connection connection,ShellCommandBase command):base(dataConnection,connection,null,null){this.command=command;}
/// <summary>
/// sortSpec is set first because its LN() and LC() later fill the message's Buffer and Body.
/// </summary>
protected internal override EvdeFen.Sql.IResultSet ExecuteQuery(){sortSpec=new ListRecordBuilder(connection,connectionSettings,connectionInfo,command);ColumnInfoProviderBase provider=new MetaColumnProvider(connectionInfo,connection.GetCatalogName(),command);EvdeFen.Sql.ColumnInfo[]columns=provider.GetColumnInfos(collectionName,command);EvdeFen.Sql.SqlTable table=StatementFactory.JoinTableName(command.GetSegments(),connectionSettings.dpm);ProjectionSpec projection=ProjectionSpec.d(table);QueryMessage message=new QueryMessage(collectionName,projection.R,connectionSettings.Q);ColumnMapping mapping=ColumnMapping.Create(StatementFactory.CreateSelectStatement(columns,table),connectionSettings);filterSpec=new ProjectionFactory(connectionSettings,projection.drg,mapping.JoinColumns,mapping.MainColumns);message.Buffer=sortSpec.LN();message.Body=sortSpec.LC();EvdeFen.Sql.IResultSet resultSet=new DocumentResultSet(columns,new DocumentReader(connectionInfo,message,filterSpec),connectionSettings);EvdeFen.Sql.IResultSet result=resultSet;return result;}
} }
