/*
 * Writes one character for the target kind, P for a portal or S for a statement, then the name as
 * text; DescribeMessage reuses this body and changes only the descriptor.
 */
namespace PostgresDriver {
internal class CloseMessage : Packet {
  private bool portal;
  private string name;

  public CloseMessage(bool portal, string name){
    this.portal = portal;
    this.name = name;
  }

  public override PacketFlags Descriptor(){
    PacketFlags ret = MessageOption.h;
    return ret;
  }

  protected internal override int WriteBody(ItemList<byte[]> output, ExecutionBase context){
    byte[] code = EncodeString(portal ? "P" : "S");
    int size = 0;
    size += PacketBuilderBase.AddBytes(output, code);
    // A null name is sent as an empty string.
    size += AddText(output, name == null ? "" : name);
    return size;
  }

  public override string ToString(){
    string ret = base.ToString() + " (" + (portal ? "Portal '" : "Statement '") + name + "')";
    return ret;
  }
}
}
