// Stand-in for the shared constants and switches of the runtime core of part 082's embedded libraries.
namespace sr240k {
  /// <summary>Shared values: dox the empty byte array, dpc whether only FIPS-approved algorithms may run.</summary>
  public static class VMV {
    public static readonly byte[] dox = new byte[0];

    /// <summary>FIPS mode: off unless the host turns it on.</summary>
    public static bool dpc = false;
  }

  /// <summary>Protocol constants: q the line end as text, T the line-end byte.</summary>
  public static class VGE {
    public const string q = "\n";
    public const byte T = (byte)'\n';
  }
}
