/*
 * Runs a copy-from exchange: each server message of kind B or W pulls the next chunk from the
 * CopyFromMessage and sends it raw, falling back to the base handler once ReadChunk returns null.
 */
namespace PostgresDriver
{
  internal sealed class CopyFromCommand : QueryCommand<CopyFromMessage>
  {

    /// <summary>
    /// Set on the first Sync, so at most one Sync is sent per command instance.
    /// </summary>
    internal bool copyStarted;

    protected internal override Packet ResolveNext(CopyFromMessage a, Packet ta)
    {
      Packet r;

      if (ta.Descriptor().r(MessageOption.j))
      {
        // Nothing follows a packet flagged j.
        r = null;
      }
      else
      {
        if (!copyStarted && a.GetRowsetName())
        {
          copyStarted = true;
          r = new SyncMessage();
        }
        else
          r = null;
      }

      return r;
    }

    protected internal override Packet HandleMessage22222(CopyFromMessage a, Packet u, IServerMessage x)
    {
      byte[] u1;
      Packet r;
      
      if (x.Dh().r(PacketKind.B) || x.Dh().r(PacketKind.W))
      {
        u1 = a.ReadChunk();
          
        if (u1 != null)
        {
          r = new RawMessage(u1);
          return r;
        }
      }

      r = base.HandleMessage22222(a, u, x);
      return r;
    }
    
    public override string ToString()
    {
    	string s = "Run Copy From";
    	return s;
    }

   }

}
