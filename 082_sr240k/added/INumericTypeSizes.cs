using EvdeFen.Sql;

namespace sr240k {
  /// <summary>
  /// The sizes of the engine's numeric data types: O the column size in bytes, e the digits
  /// (precision), b the digits after the point (scale).
  /// </summary>
  internal interface INumericTypeSizes {
    int O(int dataType);
    int e(int dataType);
    int b(int dataType);
  }

  /// <summary>
  /// The sizes of the .NET types the numeric data types read into: tinyint (2, 14) 1 byte and 3
  /// digits, smallint (10, 18) 2 and 5, int (11, 19) 4 and 10, bigint (12) 8 and 19 (20
  /// unsigned), float (15) 4 and 7, double (8) 8 and 15, decimal (7) 16 and 28; others 0.
  /// </summary>
  internal sealed class NumericTypeSizes : INumericTypeSizes {
    private readonly object source;

    public NumericTypeSizes(object source) {
      this.source = source;
    }

    public int O(int dataType) {
      switch (dataType) {
        case 2: case 14: return 1;
        case 10: case 18: return 2;
        case 11: case 19: case 15: return 4;
        case 12: case 20: case 8: return 8;
        case 7: return 16;
        default: return 0;
      }
    }

    public int e(int dataType) {
      switch (dataType) {
        case 2: case 14: return 3;
        case 10: case 18: return 5;
        case 11: case 19: return 10;
        case 12: return 19;
        case 20: return 20;
        case 15: return 7;
        case 8: return 15;
        case 7: return 28;
        default: return 0;
      }
    }

    public int b(int dataType) {
      switch (dataType) {
        case 15: return 7;
        case 8: return 15;
        case 7: return 28;
        default: return 0;
      }
    }
  }

  /// <summary>
  /// A connection that brings its own value converters (mk for values, mh for text), transport
  /// option (OK) and type sizes (OE).
  /// </summary>
  internal interface rr : IDataConnection {
    ValueConverter mk();
    ValueConverter mh();
    string OK();
    INumericTypeSizes OE();

    /// <summary>A switch setting of the connection ("true"/"false", ...); the default when it is not set.</summary>
    bool DW(string name, bool defaultValue);
  }
}
