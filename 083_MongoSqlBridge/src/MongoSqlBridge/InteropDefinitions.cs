/*
 * Declares callback delegates and plain structs for interop: callbacks that read, write, transform
 * or look up data, allocate and release handles, and report counts or statuses, plus value-type
 * records for a page header, a name reference and a connection descriptor.
 */
namespace MongoSqlBridge;

internal partial class InteropDefinitions
{
  public delegate InteropDefinitions.xvW ReadCallback(InteropDefinitions.Zn source, uint offset, int length);

  public delegate InteropDefinitions.ZH HandleFactory(int size);

  public delegate void HandleReleaser(InteropDefinitions.ZH handle);

  public delegate int ExecuteCallback(InteropDefinitions.ConnectionDescriptor descriptor, int count, InteropDefinitions.xaF[] fields, long timeout);

  public delegate int WriteCallback(byte[] buffer);

  /// <summary>
  /// The ref parameter lets the callee replace the array, and the caller then sees the new one.
  /// </summary>
  public delegate void RefIntArrayCallback(ref int[] values);

  public delegate byte[] ByteArrayProvider(int length);

  public delegate void HandleAction(InteropDefinitions.xvW handle);

  /// <summary>
  /// As with the int array form, the callee may swap in a new buffer.
  /// </summary>
  public delegate void RefByteArrayCallback(ref byte[] buffer);

  /// <summary>
  /// Passed by ref, so the callee may assign a new record that the caller then holds.
  /// </summary>
  public delegate void RefRecordCallback(ref InteropDefinitions.YW record);

  public delegate void ConnectCallback(InteropDefinitions.xvY connection);

  public delegate InteropDefinitions.xaF FieldTransform(InteropDefinitions.xaF field);

  public delegate byte[] EncryptCallback(InteropDefinitions.YW record, byte[] data, uint seed, int length);

  public delegate int ObjectHandleCallback(object target, InteropDefinitions.xvW handle);

  public delegate int NameLookupCallback(InteropDefinitions.xvi scope, string name, long flags);

  public delegate byte[] ByteTransform(byte[] data, int length);

  public delegate int CountProvider();

  public delegate int ObjectCallback(object target);

  public delegate void VoidCallback();

  public delegate int StatusProvider();

  public delegate void MarkCallback(InteropDefinitions.YW record, int position, short mark);

  public delegate int[] IntArrayProvider(int length);

  public delegate int IntTransform(int value);

  public delegate int ObjectStatusCallback(object target);

  /// <summary>
  /// The name is passed by ref, so the callback may hand back a changed name besides its int
  /// result.
  /// </summary>
  public delegate int NamedLookupCallback(InteropDefinitions.xxv reference, ref string name, InteropDefinitions.Zv context);

  public delegate void ObjectAction(object target);

  public delegate void RefFieldAction(ref InteropDefinitions.xaF field);

  public delegate int LookupCallback(InteropDefinitions.xvi scope, string name, long flags);

  public delegate int TryLookupCallback(InteropDefinitions.xvi scope, string name, long flags);

  /// <summary>
  /// Value type: assignment copies all fields, though Payload, an array, still points at the same
  /// bytes.
  /// </summary>
  public struct PageHeader
  {
    public int Sequence;
    public byte[] Payload;
    public long Offset;
    public uint Checksum;
    public uint Length;
    public ushort Flags;
    public ushort Reserved;
    public ushort PageSize;
    public ushort PageCount;
  }

  public struct NameReference
  {
    public InteropDefinitions.xxv Target;
    public string Alias;
  }

  /// <summary>
  /// Groups an owner, port and address into one value.
  /// </summary>
  public struct ConnectionDescriptor
  {
    public InteropDefinitions.xvq Owner;
    public int Port;
    public string Address;
  }
}
