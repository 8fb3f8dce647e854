/*
 * Passes the stored cancelKey bytes to the SASL exchange's NextGssToken and writes the returned
 * token unchanged; a context that is not a SaslExchange makes the cast throw.
 */
namespace PostgresDriver {
internal sealed class ByteTransformMessage : Packet {
  private byte[] cancelKey;

  public ByteTransformMessage(byte[] cancelKey){
    this.cancelKey = cancelKey;
  }

  public override PacketFlags Descriptor(){
    PacketFlags ret = MessageOption.K;
    return ret;
  }

  protected internal override int WriteBody(ItemList<byte[]> output, ExecutionBase context){
    byte[] pw = ((SaslExchange) context).NextGssToken(cancelKey);
    int size = PacketBuilderBase.AddBytes(output, pw);
    return size;
  }
}
}
