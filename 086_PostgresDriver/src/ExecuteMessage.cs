/*
 * Writes the portal name and a 32-bit row limit read from the context's fetch size at write time.
 */
namespace PostgresDriver {
internal sealed class ExecuteMessage : Packet {
  private string portalName;
  private int rowsToFetch;

  public ExecuteMessage(string portalName){
    this.portalName = portalName;
  }

  public override PacketFlags Descriptor(){
    PacketFlags ret = MessageOption.I;
    return ret;
  }

  protected internal override int WriteBody(ItemList<byte[]> output, ExecutionBase context){
    int size = 0;
    size += AddText(output, portalName);
    int mx = context.GetFetchSize();
    // Kept only for ToString, which shows 0 until WriteBody has run.
    rowsToFetch = mx;
    size += PacketBuilderBase.AddBytes(output, PacketBuilderBase.Int32ToBytes(mx));
    return size;
  }

  public override string ToString(){
    string ret = base.ToString() + " (Fetch count = " + rowsToFetch + ")";
    return ret;
  }
}
}
