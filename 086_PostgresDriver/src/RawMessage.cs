/*
 * Writes the given bytes unchanged as the body, adding no length or terminator, under the same
 * descriptor as ParseMessage.
 */
namespace PostgresDriver {
internal sealed class RawMessage : Packet {
  private byte[] response;

  public RawMessage(byte[] response){
    this.response = response;
  }

  public override PacketFlags Descriptor(){
    PacketFlags ret = MessageOption.a;
    return ret;
  }

  protected internal override int WriteBody(ItemList<byte[]> output, ExecutionBase context){
    int size = PacketBuilderBase.AddBytes(output, response);
    return size;
  }
}
}
