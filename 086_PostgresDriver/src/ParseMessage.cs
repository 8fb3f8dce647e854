/*
 * Writes the query through AddStringField with its flag false, under the same descriptor
 * RawMessage uses.
 */
namespace PostgresDriver {
internal sealed class ParseMessage : Packet {
  private string query;

  public ParseMessage(string query){
    this.query = query;
  }

  public override PacketFlags Descriptor(){
    PacketFlags ret = MessageOption.a;
    return ret;
  }

  protected internal override int WriteBody(ItemList<byte[]> output, ExecutionBase context){
    int size = AddStringField(output, query, false);
    return size;
  }
}
}
