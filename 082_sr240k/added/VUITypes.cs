using System;

namespace sr240k {
  internal static partial class ServerPackets {
    /// <summary>
    /// The engine data type of a MySQL column type (as the metadata queries map them): 7
    /// decimal, 2 tinyint, 10 smallint, 11 int, 12 bigint, 15 float, 8 double, 6 date-time, 5
    /// date (YEAR too), 17 time, 3 BIT(1), 1 other BIT and binary data, 16 text.
    /// </summary>
    public static int G(int type, int length, bool unsigned, bool binary) {
      switch (type) {
        case 0: case 246: return 7;
        case 1: return 2;
        case 2: return 10;
        case 3: case 9: return 11;
        case 4: return 15;
        case 5: return 8;
        case 7: case 12: case 17: case 18: return 6;
        case 8: return 12;
        case 10: case 13: case 14: return 5;
        case 11: case 19: return 17;
        case 16: return length <= 1 ? 3 : 1;
        case 255: return 1;
        case 15: case 249: case 250: case 251: case 252: case 253: case 254: return binary ? 1 : 16;
        default: return 16;
      }
    }

    /// <summary>The SQL name of a MySQL column type (SystemDataType).</summary>
    public static string L(int type, int length, bool unsigned, bool binary) {
      switch (type) {
        case 0: case 246: return "DECIMAL";
        case 1: return "TINYINT";
        case 2: return "SMALLINT";
        case 3: return "INT";
        case 9: return "MEDIUMINT";
        case 4: return "FLOAT";
        case 5: return "DOUBLE";
        case 6: return "NULL";
        case 7: case 17: return "TIMESTAMP";
        case 8: return "BIGINT";
        case 10: case 14: return "DATE";
        case 11: case 19: return "TIME";
        case 12: case 18: return "DATETIME";
        case 13: return "YEAR";
        case 16: return "BIT";
        case 245: return "JSON";
        case 247: return "ENUM";
        case 248: return "SET";
        case 249: return binary ? "TINYBLOB" : "TINYTEXT";
        case 250: return binary ? "MEDIUMBLOB" : "MEDIUMTEXT";
        case 251: return binary ? "LONGBLOB" : "LONGTEXT";
        case 252: return binary ? "BLOB" : "TEXT";
        case 15: case 253: return binary ? "VARBINARY" : "VARCHAR";
        case 254: return binary ? "BINARY" : "CHAR";
        case 255: return "GEOMETRY";
        default: return "VARCHAR";
      }
    }

    /// <summary>
    /// The MySQL type number of an SQL type name (as information_schema gives it, length and
    /// UNSIGNED allowed); flag[0] tells whether it is UNSIGNED or binary data.
    /// </summary>
    public static int w(string typeName, bool[] flag) {
      string name = (typeName ?? "").Trim().ToUpperInvariant();
      flag[0] = name.IndexOf("UNSIGNED", StringComparison.Ordinal) >= 0;
      int cut = name.IndexOfAny(new char[] { '(', ' ' });
      string baseName = cut < 0 ? name : name.Substring(0, cut);
      switch (baseName) {
        case "DECIMAL": case "NUMERIC": case "DEC": case "FIXED": return 246;
        case "TINYINT": case "BOOL": case "BOOLEAN": return 1;
        case "SMALLINT": return 2;
        case "INT": case "INTEGER": return 3;
        case "MEDIUMINT": return 9;
        case "FLOAT": return 4;
        case "DOUBLE": case "REAL": return 5;
        case "TIMESTAMP": return 7;
        case "BIGINT": return 8;
        case "DATE": return 10;
        case "TIME": return 11;
        case "DATETIME": return 12;
        case "YEAR": return 13;
        case "BIT": return 16;
        case "JSON": return 245;
        case "ENUM": return 247;
        case "SET": return 248;
        case "TINYBLOB": flag[0] = true; return 249;
        case "TINYTEXT": return 249;
        case "MEDIUMBLOB": flag[0] = true; return 250;
        case "MEDIUMTEXT": return 250;
        case "LONGBLOB": flag[0] = true; return 251;
        case "LONGTEXT": return 251;
        case "BLOB": flag[0] = true; return 252;
        case "TEXT": return 252;
        case "VARBINARY": flag[0] = true; return 253;
        case "BINARY": flag[0] = true; return 254;
        case "CHAR": return 254;
        case "GEOMETRY": case "POINT": case "LINESTRING": case "POLYGON": return 255;
        default: return 253;
      }
    }

    /// <summary>The engine data type of an SQL type name (a routine parameter's).</summary>
    public static int u(string typeName) {
      bool[] flag = new bool[1];
      int type = w(typeName, flag);
      int length = 1;
      int open = typeName == null ? -1 : typeName.IndexOf('(');
      if (open >= 0) {
        int close = typeName.IndexOf(')', open);
        if (close > open) length = Wr.OP(typeName.Substring(open + 1, close - open - 1), 1);
      }
      return G(type, length, flag[0], flag[0]);
    }
  }
}
