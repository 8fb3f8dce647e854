/*
 * Writes no body bytes; the descriptor alone forms the message.
 */
namespace PostgresDriver {
internal sealed class SyncMessage : Packet {
  public override PacketFlags Descriptor(){
    PacketFlags ret = MessageOption.E;
    return ret;
  }

  protected internal override int WriteBody(ItemList<byte[]> output, ExecutionBase context){
    int size = 0;
    return size;
  }
}
}
