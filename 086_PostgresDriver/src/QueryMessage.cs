/*
 * Writes the query text as the whole body.
 */
namespace PostgresDriver {
internal sealed class QueryMessage : Packet {
  private string query;

  public QueryMessage(string query){
    this.query = query;
  }

  public override PacketFlags Descriptor(){
    PacketFlags ret = MessageOption.j;
    return ret;
  }

  protected internal override int WriteBody(ItemList<byte[]> output, ExecutionBase context){
    int size = AddText(output, query);
    return size;
  }

  public override string ToString(){
    // ToString shows up to 20 characters whole; a 25-character query becomes its first 19
    // characters plus " ...", and null shows a placeholder.
    string qry = query == null ? "null query !!!" : query;
    if (qry.Length > 20) {
      qry = qry.Substring(0, 19) + " ...";
    }

    string ret = base.ToString() + " : " + qry;
    return ret;
  }
}
}
