/*
 * Drives closing a named statement: it opens with a Describe message for the cursor name, answers
 * server messages of kind N with Packet.Empty and all others with null, and follows an outgoing
 * packet flagged w with a no-op message.
 */
using EvdeFen.Sql;

namespace PostgresDriver
{
  internal sealed class CloseStatementCommand : ProtocolPhase<CursorRequest>
  {
 
    protected internal override Packet CreateInitialMessage22222(CursorRequest a)
    {
      Packet r;
        
      // The trace text is built only when tracing is enabled.
      if (TraceLog.Enabled) TraceLog.WriteLine(6, a.GetConnection(), "Closing statement: " + a.GetCursorName());
        
      r = new DescribeMessage(false, a.GetCursorName());
      
      return r;
    }
    
    protected internal override Packet HandleMessage22222(CursorRequest a, Packet u, IServerMessage x)
    {
      Packet r;
      
      if (x.Dh().r(PacketKind.N))
        r = Packet.Empty;
      else
        r = null;

      return r;
    }

    protected internal override Packet ResolveNext(CursorRequest a, Packet b)
    {
      Packet r;
      
      if (b.Descriptor().r(MessageOption.w))
      {
        r = new NoOpMessage();
      }
      else
      {
        r = base.ResolveNext(a, b);
      }
   
      return r;
    }
    
    public override string ToString()
    {
    	string s = "Close statement";
    	return s;
    }

  }
  
}
