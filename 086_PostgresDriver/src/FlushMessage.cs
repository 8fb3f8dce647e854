/*
 * Has an empty body, so the message is only its descriptor.
 */
namespace PostgresDriver {
internal sealed class FlushMessage : Packet {
  public override PacketFlags Descriptor(){
    PacketFlags ret = MessageOption.F;
    return ret;
  }

  protected internal override int WriteBody(ItemList<byte[]> output, ExecutionBase context){
    int size = 0;
    return size;
  }
}
}
