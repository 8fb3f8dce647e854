/*
 * Builds the request for a bound query run: a Bind message normally, or an Execute of the named
 * rowset when the inherited suspend flag was set, which reading clears.
 */
namespace PostgresDriver
{
  internal sealed class BindAndExecCommand : ExtendedQueryCommand
  {

    protected internal override Packet CreateRequestPacket(QueryRequest a)
    {
      Packet r;
      
      if (!this.ConsumeSuspendFlag())
      {
        r = new BindMessage(a.GetRowsetName(), a.GetCursorName(), a.GetEncoding());
      }
      else
      {
        r = new ExecuteMessage(a.GetRowsetName());
      }
      
      return r;
    }
    
    public override string ToString()
    {
    	string s = "Bind and exec with parameters";
    	return s;
    }
    
  }

}
