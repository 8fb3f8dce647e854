namespace sr240k {
  /// <summary>Reading the server's packets.</summary>
  internal static partial class ServerPackets {
    /// <summary>The largest packet the client takes: 1 GiB, the protocol's limit for max_allowed_packet.</summary>
    public const long C = 1073741824L;
  }
}
