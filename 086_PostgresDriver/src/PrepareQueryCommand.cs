/*
 * Sends a query for preparation with its text, encoding and cursor name, absorbs server messages
 * of kind L, and picks the follow-up from the flags of the packet just sent.
 */
namespace PostgresDriver
{
  internal sealed class PrepareQueryCommand : QueryCommand<QueryRequest>
  {
    
     protected internal override Packet CreateInitialMessage22222(QueryRequest a)
     { 
         Packet r = new CallParameterMessage(a.IsCompleted(), a.GetEncoding(), a.GetCursorName());
         return r;
     }
     
    protected internal override Packet HandleMessage22222(QueryRequest a, Packet u, IServerMessage x)
    {
      Packet r;
      
      if (x.Dh().r(PacketKind.L))
        r = Packet.Empty;
      else
        r = base.HandleMessage22222(a, u, x);
        
      return r;
    }
    
    protected internal override Packet ResolveNext(QueryRequest a, Packet ta)
    {
      Packet r;

      if (ta.Descriptor().r(MessageOption.D))
      {
        // After a packet flagged D, the cursor is closed when the request is single-row-zero or
        // the connection is pending; otherwise a no-op follows.
        if (!a.IsSingleRowZero() && a.GetConnection().IsPending() == false)
          r = new NoOpMessage();
        else
          r = new CloseMessage(false, a.GetCursorName());
      }
      else if (ta.Descriptor().r(MessageOption.h))
      {
        r = new NoOpMessage();
      }
      else
      {
        r = base.ResolveNext(a, ta);
      }

      return r;
    }

    public override string ToString()
    {
    	string s = "Prepare query";
    	return s;
    }

  }
  
}
