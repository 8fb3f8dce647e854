/*
 * Sends a wire message on a Connection and reads the reply. Each send takes a request id, from
 * connection.n() unless the caller supplies one. It writes that id into the message bytes, passes
 * the id and a new ReplyStream to connection.x().c, then sends the bytes through connection.F. The
 * Execute methods then read a ReplyHeader and drain the stream through the shared 4096-byte
 * readBuffer into a DocumentStream or a DocumentListReader.
 */
using EvdeFen.Sql;
namespace MongoSqlBridge{internal sealed class CommandExecutor{private readonly Connection connection;private readonly byte[]readBuffer=new byte[4096];public CommandExecutor(Connection connection){this.connection=connection;}
public DocumentStream ExecuteToStream(IWireMessage message){int requestId=connection.n();ReplyStream stream=ReplyStream.r(1,connection);WriteRequest(message,requestId,stream);ReplyHeader header=ReplyHeader.r(stream);DocumentStream documents=new DocumentStream(header.uV());ReadIntoStream(stream,documents,header);connection.x().m(header.I().O());DocumentStream result=documents;return result;}
public DocumentListReader ExecuteReadDocuments(IWireMessage message){int requestId=connection.n();ReplyStream stream=ReplyStream.r(1,connection);WriteRequest(message,requestId,stream);ReplyHeader header=ReplyHeader.r(stream);DocumentListReader documents=new DocumentListReader(null);ReadIntoList(stream,documents,header);connection.x().m(header.I().O());DocumentListReader result=documents;return result;}
public ReplyStream SendRequest(IWireMessage message){int requestId=connection.n();ReplyStream stream=ReplyStream.r(1,connection);WriteRequest(message,requestId,stream);ReplyStream result=stream;return result;}
public ReplyStream SendRequestWithId(IWireMessage message,int requestId){ReplyStream stream=ReplyStream.r(1,connection);WriteRequest(message,requestId,stream);ReplyStream result=stream;return result;}
/// <summary>
/// Offset 4 is the requestID field of the MongoDB wire header, so the id sent is the one given
/// here, not the message's own GetRequestId. The stream goes to connection.x().c before
/// connection.F sends the data.
/// </summary>
private void WriteRequest(IWireMessage message,int requestId,ReplyStream stream){byte[]data=message.GetBuffer();ByteWriter.F(data,4,requestId);connection.x().c(requestId,stream);connection.F(data);}
/// <summary>
/// The loop ends only on a count of -1. Positive counts are appended, while 0 or any other negative
/// count just reads again. Each chunk is passed on before the next read reuses readBuffer.
/// </summary>
private void ReadIntoStream(ReplyStream stream,DocumentStream target,ReplyHeader header){while(true){int count=stream.uJ(readBuffer);bool flag=count<=0;if(!flag){target.P(readBuffer,0,count);}flag=!(-1==count);if(!flag){connection.x().m(header.I().O());break;}}}
/// <summary>
/// The loop matches ReadIntoStream, but after -1 it throws unless stream.G() holds, so
/// ExecuteReadDocuments reaches connection.x().m only when this succeeds.
/// </summary>
private void ReadIntoList(ReplyStream stream,DocumentListReader target,ReplyHeader header){int count;bool flag;while(true){count=stream.uJ(readBuffer);flag=count<=0;if(!flag){target.I(readBuffer,0,count);}flag=!(-1==count);if(!flag){break;}}flag=stream.G();if(!flag){string message="Unable to read the documents of reply message response to {0}.";object[]args=new object[1];args[0]=header.I().O();throw ExceptionFactory.y(null,message,args);}}
} }
