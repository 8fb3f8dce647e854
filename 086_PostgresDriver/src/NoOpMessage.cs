/*
 * Writes nothing after the descriptor; its body is always empty.
 */
namespace PostgresDriver {
internal sealed class NoOpMessage : Packet {
  public override PacketFlags Descriptor(){
    PacketFlags ret = MessageOption.Q;
    return ret;
  }

  protected internal override int WriteBody(ItemList<byte[]> output, ExecutionBase context){
    int size = 0;
    return size;
  }
}
}
