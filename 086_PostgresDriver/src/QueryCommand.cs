/*
 * Runs a query and turns server responses into results on the request's parent scope. TrySend22222
 * reads each message by kind: errors, suspension, completion, row data, row descriptions,
 * parameter values and notices, keeping a row count and error and completion flags across calls.
 * Rows are decoded and queued one at a time, and every thousandth row prepares output whose
 * BuildOutput22222 logs progress and counts affected rows; while that output waits,
 * CreateInitialMessage22222 sends it before any new request.
 */
using System;
using EvdeFen.Sql;
using System.Threading;

namespace PostgresDriver
{
  internal class QueryCommand<TRequest> : ProtocolPhase<TRequest>
  where TRequest : CursorRequestBase
  {
    private int fetchedRows;
    private bool errorSeen;
    private bool queryLogged;
    
    private bool completed;
    
    protected internal virtual Packet CreateRequestPacket(TRequest a)
    { Packet r = new QueryMessage(((CursorRequestBase)a).IsCompleted()); return r;  }


    protected internal override void OnSetup22222(TRequest a)
    {
      string q = ((CursorRequestBase)a).IsCompleted();
      
      // The query text is logged once per command instance, even if setup runs again.
      if (!queryLogged)
	a.GetConnection().LogMessage("Query to send: {0}", 3, new object[] { q });
      
      queryLogged = true;
    }

    protected internal override Packet CreateInitialMessage22222(TRequest a)
    {
      Packet r = HasOutput() ? TakeOutput() : CreateRequestPacket(a);
      return r;
    }

    protected internal override Packet HandleMessage22222(TRequest a, Packet u, IServerMessage x)
    {
      bool et;
      Packet r;
      
      // While prepared output waits, no reply packet is produced for the message.
      if (HasOutput())
       r = null;
      else
       { et = x.Dh().r(PacketKind.Q) || x.Dh().r(PacketKind.y) || x.Dh().r(PacketKind.T) ||
 			 x.Dh().r(PacketKind.P) || x.Dh().r(PacketKind.W) || x.Dh().r(PacketKind.d) ||
 			 x.Dh().r(PacketKind.R) || x.Dh().r(PacketKind.E) || x.Dh().r(PacketKind.s);
 	      
         r =  et ? Packet.Empty :  null;

       }
       return r;
    }

    protected internal override bool TrySend22222(TRequest a, IServerMessage l)
    {
      bool k;
      string s;
      IsolationLevel n;
      object[] m;
      string threadId;
      string[] p;
      SqlBuilder2 q;
      EvdeFen.Sql.MetaInfo[] e;
      ResultSetBase.ColumnSet x;	
      short[] h;
      long[] b;

      if (l.Dh().r(PacketKind.E))
      {
        a.GetParentScope().ExecuteQuery(((ErrorResponse)l).c(), null, false);
          errorSeen = true;
          k = true;
      }
      else if (l.Dh().r(PacketKind.A))
      {
        a.GetParentScope().ExecuteQuery("Suspended", null, false);
          k = true;
      }
      else if (l.Dh().r(PacketKind.R))
      {
        s = ((CompletionResponse)l).g();
          a.GetParentScope().ExecuteQuery(null, s, ((CompletionResponse)l).K());
          
          if (((CompletionResponse)l).K()) TraceLog.WriteLine(3, a.GetConnection(), s);
          
          completed = true;
          k = false;
      }
      else if (l.Dh().r(PacketKind.G))
      {
        errorSeen = false;
          n = ((NotificationResponse)l).n();
          a.GetConnection().SetIsolation(n);
          // Returns true only when no completion message has arrived yet for this command.
          k = !completed;
      }
      else if (l.Dh().r(PacketKind.P))
      {
        if (a.IsSingleRowZero())
          k = false;
        else
        {
          // The row is counted before the single-row and busy checks, so rows that are not decoded
          // still advance fetchedRows.
          fetchedRows++;
            
            if (((CursorRequestBase)a).IsSingleRowOne() && fetchedRows > 1)
              k = false;
          else if (a.IsBusy() && (((ExecutionBase)a).IsCompleted() == false))
            k = false;
          else
          {
            try
            {
              // Decoding uses the request encoding with the scope's metadata and row mask; a
              // failure becomes a ProtocolException carrying the original message, tagged with the
              // managed thread id when tracing.
              m = ((RowDataResponse)l).d(a.GetEncoding(), a.GetParentScope().GetMetadata(), a.GetParentScope().GetRowMask());

              a.GetParentScope().EnqueueRow(m);
            }
            catch (System.Exception wa)
            {
              if (TraceLog.Enabled)
              	TraceLog.WriteLine(6, a.GetConnection(), "Broken server packet" + DescribePacket(l));

              s = wa.Message + "(broken server packet)";
              
              if (TraceLog.Enabled)
              {
                threadId = System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
			 
			          s = "[" + threadId + "]:" + s;
              }
			 
              throw new ProtocolException(s);
            }
            
            // The argument is true only on multiples of 1000, such as row 2000 but not row 2001.
            PrepareOutput(fetchedRows % 1000 == 0);
            k = true;
          }
        }
      }
      else
      {
        if (l.Dh().r(PacketKind.d))
        {
          p = ((NoticeResponse)l).E();
            // A notice with parts p0 and p1 is logged as "(p0) p1".
            q = new SqlBuilder2("(").CM(p[0]).CM(") ").CM(p[1]);
            TraceLog.WriteFormatted(4, a.GetConnection(), "Server notice {0}:", new object[] { q.ToString() });
        }
        else if (l.Dh().r(PacketKind.Q))
        {
          e = ((DescriptionResponse)l).o();
            x = ResultSetBase.CreateColumnSet(e, false);
            h = ((DescriptionResponse)l).S();
            
            // A description after an error starts the next result: output is prepared, then taken
            // back with TakeOutput when the scope refuses to queue the result or the request is
            // busy.
            if (errorSeen)
            {
              errorSeen = false;
                
                PrepareOutput(true);
                
                if (!a.GetParentScope().QueueNextResult(x, h) || a.IsBusy())
                  TakeOutput();
            }
            else
              a.GetParentScope().SetColumns(x, h);
              
              // Each description starts a fresh row count.
              fetchedRows = 0;
        }
        else if (l.Dh().r(PacketKind.y))
        {
          b = ((ParameterResponse)l).H();
            a.GetParentScope().SetLongValues(b);
        }

        k = false;
      }
      
      return k;
    }
    
    private string DescribePacket(IServerMessage mb)
    {
      string s = "";
	  return s;
    }
      
    protected internal override bool CheckApplicable22222(TRequest a)
    {
      bool r = HasOutput();
      return r;
    }
    
    protected internal override Packet BuildOutput22222(TRequest a, bool w)
    {
      Packet r;
      if (!w)
        r = null;
      else
      {
        // The first figure is capped at 1000; with 2500 rows fetched the log reads "Fetched 1000
        // rows (total 2500)".
        TraceLog.WriteFormatted(4, a.GetConnection(), "Fetched {0} rows (total {1})", new object[] { (1000 > fetchedRows ? fetchedRows : 1000), fetchedRows });
        a.GetParentScope().CountAffectedRows();
        r = Packet.Empty;
      }
      return r;
    }
    
    public override string ToString()
    {
    	string s = "Run query";
    	return s;
    }

  }
 
}
