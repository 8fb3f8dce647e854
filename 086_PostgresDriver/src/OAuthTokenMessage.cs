/*
 * Writes the connection property oauthaccesstoken, read at write time and encoded as text, as the
 * whole body with no terminator after it.
 */
namespace PostgresDriver {
internal sealed class OAuthTokenMessage : Packet {
  public override PacketFlags Descriptor(){
    PacketFlags ret = MessageOption.T;
    return ret;
  }

  protected internal override int WriteBody(ItemList<byte[]> output, ExecutionBase context){
    string token = context.GetConnection().GetDataConnection().GetConnectionProperty("oauthaccesstoken");
    byte[] d = EncodeText(token);
    int size = PacketBuilderBase.AddBytes(output, d);
    return size;
  }
}
}
