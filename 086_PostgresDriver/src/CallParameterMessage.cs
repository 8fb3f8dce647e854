/*
 * Writes a portal name, a statement, a 16-bit count and then one 32-bit type code per parameter,
 * taken from the connection's type mapping.
 */
namespace PostgresDriver {
using EvdeFen.Sql;

internal sealed class CallParameterMessage : Packet {
  private string statement;
  private string portalName;
  private QueryParameterCollection parameters;

  public CallParameterMessage(string statement, QueryParameterCollection parameters, string portalName){
    this.statement = statement;
    this.portalName = portalName;
    this.parameters = parameters;
  }

  public override PacketFlags Descriptor(){
    PacketFlags ret = MessageOption.D;
    return ret;
  }

  protected internal override int WriteBody(ItemList<byte[]> output, ExecutionBase context){
    int size = 0;
    size += AddText(output, portalName);
    size += AddText(output, statement);
    int n;
    if (parameters == null) {
      n = 0;
    } else {
      n = parameters.Size();
      // For a QueryRequest with IsSingleRowZero set, one null entry in the collection drops the
      // count to zero, so no type codes follow.
      if (context is QueryRequest && ((QueryRequest) context).IsSingleRowZero()) {
        foreach (QueryParameter p in parameters) {
          if (p == null) {
            n = 0;
            break;
          }
        }
      }
    }
    size += PacketBuilderBase.AddBytes(output, PacketBuilderBase.Int16ToBytes((short) n));
    if (n > 0) {
      foreach (QueryParameter p in parameters) {
        size += PacketBuilderBase.AddBytes(output, PacketBuilderBase.Int32ToBytes(findDataType(p, context.GetConnection())));
      }
    }
    return size;
  }

  /// <summary>
  /// Only a parameter whose direction is 2 gets a code from GetTypeOid; any other direction sends
  /// 0.
  /// </summary>
  private int findDataType(QueryParameter p, PostgresConnection context){
    int n;
    if (p.GetDirection() != 2) {
      n = 0;
    } else {
      n = context.GetTypeOid(p.GetDataType());
    }

    return n;
  }
}
}
