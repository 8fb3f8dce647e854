/*
 * Writes a body made of a payload byte array followed by the null marker. The default payload is
 * the connection password encoded as text, and subclasses supply their own by overriding
 * BuildPayload.
 */
namespace PostgresDriver {
internal class BinaryPayloadMessage : Packet {
  public override PacketFlags Descriptor(){
    PacketFlags ret = MessageOption.K;
    return ret;
  }

  protected internal override int WriteBody(ItemList<byte[]> output, ExecutionBase context){
    byte[] pw = this.BuildPayload(context);
    int size = 0;
    size += PacketBuilderBase.AddBytes(output, pw);
    size += PacketBuilderBase.AddBytes(output, PacketBuilderBase.NullMarker);
    return size;
  }

  protected internal virtual byte[] BuildPayload(ExecutionBase context){
    byte[] result = EncodeText(context.GetConnection().GetPassword());
    return result;
  }
}
}
