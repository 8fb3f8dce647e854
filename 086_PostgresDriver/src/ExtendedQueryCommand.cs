/*
 * Runs a query through the extended protocol, choosing each next message from the kind of the last
 * server message and the flags of the last packet sent. A named rowset turns on a one-time
 * Describe after message kind G, and on kind A with General isolation the command marks itself
 * suspended so the next request resumes with Execute instead of resending the query. ToString
 * reports the portal name only when tracing was on at setup.
 */
using EvdeFen.Sql;

namespace PostgresDriver
{
  internal class ExtendedQueryCommand : QueryCommand<QueryRequest>
  {
  
    private bool bindPending;
    private bool suspended;

    private bool describePending;
    private string portalName;
    
    /// <summary>
    /// Returns the suspend flag and clears it in the finally block, so each suspension drives one
    /// resumed request; IsSuspended reads it without clearing.
    /// </summary>
    protected internal bool ConsumeSuspendFlag()
    {
      try
      {
        return suspended;
      }
      finally
      {
        suspended = false;
      }
    }

    protected internal override Packet CreateInitialMessage22222(QueryRequest a)
    {
      // Only a named rowset needs a Describe; HandleMessage clears this after sending it once.
      this.describePending = !StringChecks.JY(a.GetRowsetName());
      
      Packet r;
      
      if (TraceLog.Enabled) portalName = a.GetRowsetName(); 
      
      r = base.CreateInitialMessage22222(a);
      
      return r;
    }
    
    protected internal override Packet CreateRequestPacket(QueryRequest a)
    {
      Packet r;
      
      // Not suspended: send the query text with its parameters; suspended: resume the rowset with
      // Execute.
      if (!this.ConsumeSuspendFlag())
        r = new CallParameterMessage(a.IsCompleted(), a.GetEncoding(), a.GetCursorName());
      else
        r = new ExecuteMessage(a.GetRowsetName());
        
      return r;
    }
    
    protected internal override Packet HandleMessage22222(QueryRequest a, Packet u, IServerMessage x)
    {
      bool et;
      Packet r;
      
      if (a.GetConnection().IsPending())
      {
        // While the connection is pending, an L arms bindPending and the next G sends a Bind once
        // instead of the usual handling.
        if (x.Dh().r(PacketKind.L))
          bindPending = true;
        else if (x.Dh().r(PacketKind.G) && this.bindPending)
        {
          this.bindPending = false;
          r = new BindMessage(a.GetRowsetName(), a.GetCursorName(), a.GetEncoding());
          return r;
        }
      }
      
      if (x.Dh().r(PacketKind.G) && (this.describePending) && suspended == false)
      {
        this.describePending = false;
        r = new DescribeMessage(true, a.GetRowsetName());
      }
      else
      {
        // L, F, A and N are absorbed with Packet.Empty so the base handler never sees them.
        et = x.Dh().r(PacketKind.L) || x.Dh().r(PacketKind.F) || x.Dh().r(PacketKind.A) || x.Dh().r(PacketKind.N);
        r =  et ? Packet.Empty : base.HandleMessage22222(a, u, x);
      }

      return r;
    }
    
    protected internal override Packet ResolveNext(QueryRequest a, Packet ta)
    {
      Packet r;

      // The follow-up to each flag differs by connection state; after a packet flagged D, for
      // example, a pending connection closes the cursor while a non-pending one binds.
      if (a.GetConnection().IsPending())
      {
        if (ta.Descriptor().r(MessageOption.D))
        {
          r = new CloseMessage(false, a.GetCursorName());
          return r;
        }
        
        if (ta.Descriptor().r(MessageOption.h))
        {
          r = new NoOpMessage();
          return r;
        }
        
        if (ta.Descriptor().r(MessageOption.P))
        {
          r = new ExecuteMessage(a.GetRowsetName());
          return r;
        }
 
        if (ta.Descriptor().r(MessageOption.I))
        {
          r = new NoOpMessage();
          return r;
        }
      }
      else
      {
        if (ta.Descriptor().r(MessageOption.D))
        {
          r = new BindMessage(a.GetRowsetName(), a.GetCursorName(), a.GetEncoding());
          return r;
        }
        
        if (ta.Descriptor().r(MessageOption.P))
        {
          r = new CloseMessage(true, a.GetRowsetName());
          return r;
        }
        
        if (ta.Descriptor().r(MessageOption.h))
        {
          r = new ExecuteMessage(a.GetRowsetName());
          return r;
        }
 
        if (ta.Descriptor().r(MessageOption.I))
        {
          r = new NoOpMessage();
          return r;
        }
      }

      // A packet flagged w is followed by a no-op in either connection state.
      if (ta.Descriptor().r(MessageOption.w))
      {
        r = new NoOpMessage();
      }
      else
      {
        r = base.ResolveNext(a, ta);
      }
      
      return r;
    }

    protected internal override bool TrySend22222(QueryRequest a, IServerMessage ga)
    {
      bool r;
      
      if (ga.Dh().r(PacketKind.A))
      {
        // Recomputed on every A message, so a later A without a named rowset or at another
        // isolation level clears the flag. Returning true when suspended skips the base handler's
        // "Suspended" report.
        suspended = !StringChecks.JY(a.GetRowsetName()) && a.GetConnection().GetIsolation() == IsolationLevel.General;

        if (suspended)
        {
          r = true;
          return r;
        }
      }
        
        r = base.TrySend22222(a, ga);
        return r;
    }
    
    public bool IsSuspended()
    {
    	bool r = suspended;
    	return r;
    }
    
    public override string ToString()
    {
    	string s = StringChecks.JY(portalName) ? "Run query (extended)" : "Run query (extended, portal '" + portalName + "')";
    	return s;
    }
    
  }
  
}
