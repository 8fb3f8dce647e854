/*
 * Its body is empty, so only the descriptor is sent.
 */
namespace PostgresDriver {
internal sealed class TerminateMessage : Packet {
  public override PacketFlags Descriptor(){
    PacketFlags ret = MessageOption.l;
    return ret;
  }

  protected internal override int WriteBody(ItemList<byte[]> output, ExecutionBase context){
    int size = 0;
    return size;
  }
}
}
