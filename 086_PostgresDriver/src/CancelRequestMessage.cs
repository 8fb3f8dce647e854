/*
 * Writes a 12-byte body: a constant 32-bit request code, then the process id and the cancel key
 * given at construction, each as a 32-bit integer in that order.
 */
namespace PostgresDriver {
internal sealed class CancelRequestMessage : Packet {
  private int pid;
  private int ckey;

  public CancelRequestMessage(int pid, int ckey){
    this.pid = pid;
    this.ckey = ckey;
  }

  public override PacketFlags Descriptor(){
    PacketFlags ret = MessageOption.o;
    return ret;
  }

  protected internal override int WriteBody(ItemList<byte[]> output, ExecutionBase context){
    int size = 0;
    size += PacketBuilderBase.AddBytes(output, PacketBuilderBase.Int32ToBytes(80877102));
    size += PacketBuilderBase.AddBytes(output, PacketBuilderBase.Int32ToBytes(pid));
    size += PacketBuilderBase.AddBytes(output, PacketBuilderBase.Int32ToBytes(ckey));
    return size;
  }
}
}
