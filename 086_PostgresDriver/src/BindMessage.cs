/*
 * Builds a bind body that ties a portal to a statement: both names, one format code per parameter,
 * the values, then result-column format codes. The same binary-or-text test is run for the format
 * codes and again for the values, so each value is encoded the way its code announces. When cached
 * row ids and column metadata exist, the chosen result formats are stored back into the parent
 * scope through SetColumns.
 */
namespace PostgresDriver {
using System;
using EvdeFen.Sql;

internal sealed class BindMessage : Packet {
  private string stmt;
  private string name;
  private QueryParameterCollection parameters;
  /// <summary>
  /// Indexed by a type code plus 100; only the seven entries set in the static constructor are
  /// true.
  /// </summary>
  private static bool[] binarySupportedTypes;
  private static byte[] BYTE_1;
  private static byte[] BYTE_0;

  /// <summary>
  /// BYTE_0 is a fresh one-byte array, so its byte is zero, and BYTE_1 holds 1. Both arrays are
  /// shared by every boolean sent in binary, so nothing may write into them.
  /// </summary>
  static BindMessage() {
    binarySupportedTypes = new bool[2200];
    byte[] temp0 = new byte[1];
    temp0[0] = 1;
    BYTE_1 = temp0;
    temp0 = new byte[1];
    BYTE_0 = temp0;
    binarySupportedTypes[101] = true;
    binarySupportedTypes[113] = true;
    binarySupportedTypes[111] = true;
    binarySupportedTypes[110] = true;
    binarySupportedTypes[103] = true;
    binarySupportedTypes[115] = true;
    binarySupportedTypes[108] = true;
  }

  /// <summary>
  /// Types 1 and 13 go in binary even when no cached row ids exist.
  /// </summary>
  private static bool alwaysUseBinaryType(int a) {
    if (a == 1 || a == 13) {
      return true;
    }
    else {
          return false;
    }
  }

  /// <summary>
  /// Codes 1, 3, 8, 10, 11, 13 and 15 map to true; for example 8 becomes index 108. Codes below
  /// -100 or at least 2100 fall outside the table and give false.
  /// </summary>
  private static bool isSupportedBinaryType(int a) {
    a += 100;
    if (a >= 0 && a < binarySupportedTypes.Length && binarySupportedTypes[a]) {
      return true;
    }
    else {
          return false;
    }
  }

  /// <summary>
  /// A null value gives null, which WriteBody sends as length -1. In binary mode numbers become
  /// big-endian bytes, byte arrays pass through, and unlisted types also give null. In text mode
  /// booleans become 1 or 0, and non-strings go through FormatLiteral.
  /// </summary>
  private byte[] serializeParameter(QueryParameter param, bool useBinaryTransfer, ExecutionBase context){
    object o = param.GetOriginalValue();
    byte[] result;
    if (o == null) {
      result = null;
    } else if (useBinaryTransfer) {
      if (o is byte[]) {
        result = (byte[]) o;
      } else if (o is int) {
        result = PacketBuilderBase.Int32ToBytes((int) o);
      } else if (o is short) {
        result = PacketBuilderBase.Int16ToBytes((short) o);
      } else if (o is long) {
        result = PacketBuilderBase.Int64ToBytes((long) o);
      } else if (o is double) {
        result = toBytes((double) o);
      } else if (o is float) {
        result = toBytes((float) o);
      } else if (o is bool) {
        result = (bool) o ? BYTE_1 : BYTE_0;
      } else if (o is Guid) {
        result = PacketBuilderBase.GuidToBytes((Guid) o);
      } else if (o is IReadableStream) {
        IReadableStream strm = (IReadableStream) o;
        result = new byte[strm.Size()];
        int offset = 0;
        int l = 0;
        while (strm.Size() > 0 && l >= 0) {
          l = strm.Read(result, offset, strm.Size());
          offset += l;
        }
      } else {
       result = null;
      }
    } else {
      if (o is DateFormatter) {
        if (param.GetDataType() == 17) {
          ((DateFormatter) o).Format(2);
        } else if (param.GetDataType() == 5) {
          ((DateFormatter) o).Format(1);
        }
      }

      string s;
      if (o is string) {
        s = (string) o;
      } else if (o is bool) {
        s = (bool) o ? "1" : "0";
      } else {
        s = context.GetConnection().FormatLiteral(o, null);
      }

      result = EncodeText(s);
    }

    return result;
  }

  /// <summary>
  /// BitConverter gives host order; reversing all 4 bytes on little-endian hosts gives big-endian
  /// order on any host.
  /// </summary>
  private byte[] toBytes(float a) {
    byte[] b = BitConverter.GetBytes(a);
    if (BitConverter.IsLittleEndian) {
      PacketBuilderBase.ReverseBytes(b, 0, 4);
    }

    return b;
  }

  /// <summary>
  /// Same as the float case, over 8 bytes.
  /// </summary>
  private byte[] toBytes(double a) {
    byte[] b = BitConverter.GetBytes(a);
    if (BitConverter.IsLittleEndian) {
      PacketBuilderBase.ReverseBytes(b, 0, 8);
    }

    return b;
  }

  public BindMessage(string portalName, string stmt, QueryParameterCollection parameters) {
    this.stmt = stmt;
    this.name = portalName;
    this.parameters = parameters;
  }

  public override PacketFlags Descriptor(){
    PacketFlags ret = MessageOption.P;
    return ret;
  }

  protected internal override int WriteBody(ItemList<byte[]> output, ExecutionBase context){
    // Row ids count only when there is exactly one per parameter.
    int[] oids = context.GetParentScope().GetRowIds();
    bool useCacheOids = oids != null && parameters != null && (oids.Length == parameters.Size());
    int size = 0;
    size += AddText(output, name);
    size += AddText(output, stmt);
    short npf = (parameters == null ? (short) 0 : (short) parameters.Size());
    size += PacketBuilderBase.AddBytes(output, PacketBuilderBase.Int16ToBytes(npf));
    if (parameters != null) {
      for(int i = 0; i < parameters.Size(); i++) {
        QueryParameter p = parameters.Get(i);
        // && binds tighter than ||, so type 13 is binary with no cached ids, while type 8 also
        // needs oids[i] to equal 8.
        bool useBinaryFormat = useCacheOids && (oids[i] == p.GetDataType()) && isSupportedBinaryType(oids[i]) || alwaysUseBinaryType(p.GetDataType());
        size += PacketBuilderBase.AddBytes(output, PacketBuilderBase.Int16ToBytes(useBinaryFormat ? (short) 1 : (short) 0));
      }
    }

    size += PacketBuilderBase.AddBytes(output, PacketBuilderBase.Int16ToBytes(npf));
    if (parameters != null) {
      for(int i = 0; i < parameters.Size(); i++) {
        QueryParameter p = parameters.Get(i);
        bool useBinaryFormat = useCacheOids && (oids[i] == p.GetDataType()) && isSupportedBinaryType(oids[i]) || alwaysUseBinaryType(p.GetDataType());
        byte[] bytes = serializeParameter(p, useBinaryFormat, context);
        // Null writes length -1 and an empty array writes 0; neither is followed by data.
        int len = (bytes == null ? (short) -1 : bytes.Length);
        size += PacketBuilderBase.AddBytes(output, PacketBuilderBase.Int32ToBytes(len));
        if (len > 0) {
          size += PacketBuilderBase.AddBytes(output, bytes);
        }
      }
    }

    // Without usable row ids a zero result-format count is sent and the parent scope's columns
    // stay as they were.
    if (!useCacheOids) {
      size += PacketBuilderBase.AddBytes(output, PacketBuilderBase.Int16ToBytes(0));
    } else {
      ColumnInfo[] columns = context.GetParentScope().GetMetadata();
      if (columns == null) {
        size += PacketBuilderBase.AddBytes(output, PacketBuilderBase.Int16ToBytes(0));
      } else {
        // One code per metadata column, using the same table test; rf keeps these codes so
        // SetColumns stores exactly what was sent.
        short rff = (short) columns.Length;
        short[] rf = new short[columns.Length];
        size += PacketBuilderBase.AddBytes(output, PacketBuilderBase.Int16ToBytes(rff));
        for (int i = 0; i < columns.Length; i++) {
          ColumnInfo column = columns[i];
          short format = isSupportedBinaryType(column.GetDataType()) ? (short) 1 : (short) 0;
          rf[i] = format;
          size += PacketBuilderBase.AddBytes(output, PacketBuilderBase.Int16ToBytes(format));
        }

        if (TraceLog.Enabled) {
          TraceLog.WriteLine(6, context.GetConnection(), "Portal: " + name + ", Statement: " + stmt);
        }

        context.GetParentScope().SetColumns(ResultSetBase.CreateColumnSet(columns, false), rf);
      }
    }

    return size;
  }

  public override string ToString(){
    string result = base.ToString() + (parameters == null ? "" : " (Parameters count: " + parameters.Size() + ")");
    return result;
  }
}
}
