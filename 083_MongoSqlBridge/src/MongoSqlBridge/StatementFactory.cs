/*
 * Builds engine SQL objects: a SELECT naming the given columns over a table, and a table whose
 * name joins path segments. An empty column array gives a SELECT with an empty column list, as the
 * executors use with new ColumnInfo[0].
 */
using EvdeFen.Sql;
namespace MongoSqlBridge{internal sealed class StatementFactory{public static EvdeFen.Sql.SqlStatement CreateSelectStatement(EvdeFen.Sql.ColumnInfo[]columns,EvdeFen.Sql.SqlTable table){EvdeFen.Sql.SqlSelectStatement select=new EvdeFen.Sql.SqlSelectStatement(null);EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>selectColumns=new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();for(int index=0;index<columns.Length;index++){EvdeFen.Sql.ColumnInfo column=columns[index];selectColumns.Add(new EvdeFen.Sql.SqlGeneralColumn(column.GetColumnName()));}select.SetColumns(selectColumns);select.SetTable(table);EvdeFen.Sql.SqlStatement result=select;return result;}
/// <summary>
/// Segments are taken in order, and the separator is written before one only when builder.v() is
/// positive. The enumerator is disposed even if the loop throws.
/// </summary>
public static EvdeFen.Sql.SqlTable JoinTableName(ItemList<string>segments,string separator){ScriptWriter builder=new ScriptWriter();IStringEnumerator<string>enumerator=segments.c();try{while(enumerator.MoveNext()){string segment=enumerator.Current;if(builder.v()>0){builder.gZ(separator);}builder.gZ(segment);}}finally{if(enumerator!=null){enumerator.Dispose();}}EvdeFen.Sql.SqlTable table=new EvdeFen.Sql.SqlTable(builder.ToString());EvdeFen.Sql.SqlTable result=table;return result;}
} }
