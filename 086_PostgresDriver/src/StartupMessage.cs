/*
 * Builds the startup body as name and value text pairs: user, database, client_encoding, an
 * optional idp_type and any session settings, ended by the null marker. The protocol version is
 * written last but prepended, so it comes first in the output.
 */
namespace PostgresDriver {
using EvdeFen.Sql;

internal sealed class StartupMessage : Packet {
  private int protocolVersion;

  public StartupMessage():this(196608){
  }

  protected internal  StartupMessage(int protocolVersion){
    this.protocolVersion = protocolVersion;
  }

  public override PacketFlags Descriptor(){
    PacketFlags ret = MessageOption.n;
    return ret;
  }

  protected internal override int WriteBody(ItemList<byte[]> output, ExecutionBase context){
    int size = 0;
    size += writeString("user", context.GetConnection().GetUser(), output);
    string db = context.GetConnection().GetDatabase();
    string schema = context.GetConnection().GetCluster();
    // A non-empty cluster goes before the database name, so cluster c1 and database sales send
    // c1.sales.
    size += writeString("database", StringChecks.IsNullOrEmpty(schema) ? db : schema + "." + db, output);
    size += writeString("client_encoding", context.GetConnection().GetEncoding(), output);
    if (DataAccessFactory.isRegistered) {
      string authscheme = context.GetConnection().GetDataConnection().GetConnectionProperty("authscheme");
      // idp_type is added only when DataAccessFactory is registered and authscheme equals AzureAD
      // in any letter case.
      if (StringChecks.EqualsIgnoreCase(authscheme, "AzureAD")) {
        size += writeString("idp_type", "AzureAD", output);
      }
    }
    var list = context.GetConnection().GetSessionSettings();
    if (list != null) {
      using (SequenceEnumerator<string[]> settings = list.Enumerate()) {
        while (settings.MoveNext()) {
          string[] c = settings.Current;
          // Each setting supplies its name at index 0 and its value at index 1.
          size += writeString(c[0], c[1], output);
        }
      }
    }
    size += PacketBuilderBase.AddBytes(output, PacketBuilderBase.NullMarker);
    size += PacketBuilderBase.PrependBytes(output, PacketBuilderBase.Int32ToBytes(protocolVersion));
    return size;
  }

  /// <summary>
  /// A pair whose value is null or empty is skipped entirely and adds zero bytes.
  /// </summary>
  private int writeString(string name, string value, ItemList<byte[]> output) {
    if (value == null || string.IsNullOrEmpty(value)) {
      return 0;
    }
    int size = 0;
    size += AddText(output, name);
    size += AddText(output, value);
    return size;
  }
}
}
