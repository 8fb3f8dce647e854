namespace MongoSqlBridge;

/// <summary>
/// The handle and record types the part's native callback signatures name; no file reads a member of them.
/// </summary>
internal partial class InteropDefinitions
{
  public struct xvW { }
  public struct Zn { }
  public struct ZH { }
  public struct xaF { }
  public struct YW { }
  public struct xvY { }
  public struct xvi { }
  public struct xxv { }
  public struct Zv { }
  public struct xvq { }
}
