/*
 * Sends the same portal-or-statement body as CloseMessage under its own descriptor.
 */
namespace PostgresDriver {
internal sealed class DescribeMessage : CloseMessage {

  public DescribeMessage(bool portal, string name) : base(portal, name){
  }

  public override PacketFlags Descriptor(){
    PacketFlags ret = MessageOption.w;
    return ret;
  }
}
}
