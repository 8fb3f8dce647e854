/*
 * Reads the payload as zero-terminated names, starts the SASL exchange with that set, then writes
 * the server message text, a null marker and the length-prefixed bytes returned by
 * BeginAuthentication.
 */
namespace PostgresDriver {
using System.Collections.Generic;
using EvdeFen.Sql;

internal sealed class ParameterNamesMessage : ByteArrayMessage {

  public ParameterNamesMessage(byte[] data) : base(data){
  }

  protected internal override int WriteBody(ItemList<byte[]> output, ExecutionBase context){
    HashSet<string> s = new HashSet<string>();
    int fromIndex = 0;
    for (int i = 0; i < payload.Length; i++) {
      if (payload[i] != 0) {
        continue;
      }
      // An empty name ends the list, so the bytes A, 0, B, 0, 0 give {A, B}; duplicates collapse
      // in the set and bytes after the last zero are ignored.
      if (i == fromIndex) {
        break;
      }
      string c = DecodeText(payload, fromIndex, i - fromIndex);
      s.Add(c);
      fromIndex = i + 1;
    }
    SaslExchange cxt = (SaslExchange) context;
    byte[] m = cxt.BeginAuthentication(s);
    byte[] sb = EncodeText(cxt.GetServerMessage());
    int size = PacketBuilderBase.AddBytes(output, sb);
    size += PacketBuilderBase.AddBytes(output, PacketBuilderBase.NullMarker);
    size += PacketBuilderBase.AddBytes(output, PacketBuilderBase.Int32ToBytes(m.Length));
    size += PacketBuilderBase.AddBytes(output, m);
    return size;
  }
}
}
