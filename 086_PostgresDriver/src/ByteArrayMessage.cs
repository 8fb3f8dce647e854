/*
 * Hands the stored bytes to the SASL exchange's ProcessChallenge and writes the result unchanged,
 * with no length or terminator; a context that is not a SaslExchange makes the cast throw.
 */
namespace PostgresDriver {
internal class ByteArrayMessage : Packet {
  protected internal byte[] payload;

  public ByteArrayMessage(byte[] data){
    this.payload = data;
  }

  public override PacketFlags Descriptor(){
    PacketFlags ret = MessageOption.K;
    return ret;
  }

  protected internal override int WriteBody(ItemList<byte[]> output, ExecutionBase context){
    SaslExchange fwContext = (SaslExchange) context;
    byte[] d = fwContext.ProcessChallenge(payload);
    int size = PacketBuilderBase.AddBytes(output, d);
    return size;
  }
}
}
