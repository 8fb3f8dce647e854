/*
 * Builds one MongoDB wire-protocol request in a WireWriter. A header method writes four int32
 * header fields ending with the opcode. Body methods append to the same writer, and FinishMessage
 * captures the bytes and length. The command builders each assemble one BSON command document, and
 * their optional fields depend on CommandContext settings and server features in context.f.
 */
using EvdeFen.Sql;
namespace MongoSqlBridge{internal sealed class WireMessage:IWireMessage{private CommandContext context;private int length;private byte[]buffer;private int opCode;private WireWriter writer=new WireWriter();public WireMessage(CommandContext context){this.context=context;}
/// <summary>
/// buffer stays null until FinishMessage runs, so this returns the last finished message.
/// </summary>
public byte[]GetBuffer(){byte[]result=ColumnBinder.W(buffer,"buffer");return result;}
public int GetLength(){int result=length;return result;}
/// <summary>
/// Always 0; the id actually sent is written into the buffer by CommandExecutor.WriteRequest.
/// </summary>
public int GetRequestId(){int result=0;return result;}
/// <summary>
/// Opcode 2004 is OP_QUERY. With context.Q set and context.dpj clear the flags are 4; with both set
/// they are 20.
/// </summary>
public void WriteQueryHeader(string database,string collection,int skip,int limit){this.WriteHeader(2004);int flags=0;bool flag=!context.Q;if(!flag){flags|=4;}flag=!context.dpj;if(!flag){flags|=16;}writer.LE(flags);writer.G(database+"."+ collection);writer.LE(skip);writer.LE(limit);}
public void WriteQueryAndFields(byte[]query,byte[]fieldsSelector){ColumnBinder.W(query,"query");ColumnBinder.W(fieldsSelector,"fieldsSelector");writer.LV(query);writer.LV(fieldsSelector);}
public void WriteCommandDocument(BsonWriter bsonWriter){ColumnBinder.W(bsonWriter,"bsonWriter");bsonWriter.x(writer);}
public void WriteRawQuery(byte[]query){ColumnBinder.W(query,"query");writer.LV(query);}
public void WriteBsonDocument(BsonWriter bsonWriter){ColumnBinder.W(bsonWriter,"bsonWriter");bsonWriter.x(writer);}
/// <summary>
/// Offset 0 is the messageLength field that WriteHeader left as 0. Anything appended after this
/// call is not part of buffer.
/// </summary>
public void FinishMessage(){buffer=writer.LH();length=writer.Ls();ByteWriter.F(buffer,0,length);}
/// <summary>
/// Here $db is always MessageFactory.V when feature t is non-negative, without WriteDatabaseField's
/// fallback chain.
/// </summary>
public void WriteListDatabasesCommand(){BsonWriter document=new BsonWriter(null);document.c();document.d("listDatabases",16);document.a("1");document.r();bool flag=context.f.ug(ServerFeature.t)<0;if(!flag){document.d("$db",2);document.a(MessageFactory.V);document.r();}flag=StringHelper.fg(context.u);if(!flag){ExtraFieldWriter.O(document,context.u,context.dpk);}document.e();writer.pZ(document.d(),0,document.m());}
public void WriteBuildInfoCommand(){BsonWriter document=new BsonWriter(null);document.c();document.d("buildinfo",1);document.a("1");document.r();this.WriteDatabaseField(document,null);document.e();writer.pZ(document.d(),0,document.m());}
/// <summary>
/// nameOnly and authorizedCollections are added only when context.f.dqg is at least 4. nameOnly is
/// false when context.f.ug(ServerFeature.m) is non-negative and true otherwise.
/// </summary>
public void WriteListCollectionsCommand(string database){BsonWriter document=new BsonWriter(null);document.c();document.d("listCollections",1);document.a("1");document.r();bool flag=context.f.dqg<4;if(!flag){document.d("nameOnly",8);flag=context.f.ug(ServerFeature.m)<0;if(!flag){document.a(false);}else{document.a(true);}document.r();document.d("authorizedCollections",8);document.a(true);document.r();}this.WriteDatabaseField(document,database);flag=StringHelper.fg(context.u);if(!flag){ExtraFieldWriter.O(document,context.u,context.dpk);}document.e();writer.pZ(document.d(),0,document.m());}
public void WriteSqlGetSchemaCommand(string database,string collection){BsonWriter document=new BsonWriter(null);document.c();document.d("sqlGetSchema",2);document.a(collection);document.r();document.d("$db",2);document.a(database);document.r();bool flag=StringHelper.fg(context.u);if(!flag){ExtraFieldWriter.O(document,context.u,context.dpk);}document.e();writer.pZ(document.d(),0,document.m());}
public void WriteSqlGetResultSchemaCommand(string database,string query){BsonWriter document=new BsonWriter(null);document.c();document.d("sqlGetResultSchema",16);document.a(1);document.r();document.d("query",2);document.a(query);document.r();document.d("schemaVersion",16);document.a(1);document.r();document.d("$db",2);document.a(database);document.r();bool flag=StringHelper.fg(context.u);if(!flag){ExtraFieldWriter.O(document,context.u,context.dpk);}document.e();writer.pZ(document.d(),0,document.m());}
public void WriteHelloCommand(){BsonWriter document=new BsonWriter(null);document.c();document.d("hello",16);document.a("1");document.r();this.WriteDatabaseField(document,null);document.e();writer.pZ(document.d(),0,document.m());}
public void WriteCountCommand(string database,string collection){BsonWriter document=new BsonWriter(null);document.c();document.d("count",2);document.a(collection);document.r();this.WriteDatabaseField(document,database);document.e();writer.pZ(document.d(),0,document.m());}
/// <summary>
/// OP_GET_MORE layout: a zero reserved field, the namespace, numberToReturn and the 64-bit
/// cursorId.
/// </summary>
public void WriteGetMoreHeader(string database,string collection,int numberToReturn,long cursorId){this.WriteHeader(2005);writer.LE(0);writer.G(database+"."+collection);writer.LE(numberToReturn);writer.LA(cursorId);}
/// <summary>
/// $db is left out only when the last header was 2004, which already carries the namespace. With no
/// header yet, opCode is 0 and $db is written.
/// </summary>
public void WriteGetMoreCommand(string database,string collection,long cursorId){BsonWriter document=new BsonWriter(null);document.c();document.d("getMore",18);document.a(cursorId);document.r();document.d("collection",2);document.a(collection);document.r();bool flag=context.dpp<=0;if(!flag){document.d("batchSize",16);document.a(context.dpp);document.r();}flag=opCode==2004;if(!flag){document.d("$db",2);document.a(database);document.r();}document.e();writer.pZ(document.d(),0,document.m());}
public void WriteAllCollectionsQuery(string database){WriteQueryHeader(database,MessageFactory.u,0,-1);}
public void WriteEmptyMessageBody(){this.WriteHeader(2013);writer.LE(0);writer.Lw(0);}
/// <summary>
/// Adds $db only when feature t is non-negative. If fg reports the name, context.p is used, or
/// context.S when fg reports p too. MessageFactory.V is the last fallback.
/// </summary>
private void WriteDatabaseField(BsonWriter document,string database){bool flag=context.f.ug(ServerFeature.t)<0;if(!flag){flag=!StringHelper.fg(database);if(!flag){flag=!StringHelper.fg(context.p);if(!flag){database=context.S;}else{database=context.p;}flag=!StringHelper.fg(database);if(!flag){database=MessageFactory.V;}}document.d("$db",2);document.a(database);document.r();}}
/// <summary>
/// Writes length 0, request id -1 and responseTo 0 before the opcode, and records the opcode for
/// WriteGetMoreCommand.
/// </summary>
private void WriteHeader(int code){writer.LE(0);writer.LE(-1);writer.LE(0);writer.LE(code);opCode=code;}
} }
