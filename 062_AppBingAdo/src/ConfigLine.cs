/*
 * Parses one name=value configuration line into a name, an optional value and an optional
 * bracketed qualifier, and converts the value to bool or int on request. A conversion failure
 * throws ConfigException with code 202.
 */
using System;
namespace App.BingAdo {
  class ConfigLine {
    private const int PROPERTY_FORMAT = 202;

    public ConfigLine(String parm) : this(parm, false) {}

    private String name = "";
    private String value = "";
    private bool noValue = false;

    private int position = -1;
    private String qualifier = "";
    public ConfigLine(String parm, bool parseValue) {
      // Null or empty input leaves name and value empty and noValue false.
      if (parm == null || parm.Length == 0) {
        return;
      }
      int idx = parm.IndexOf("=");
      if (idx == -1) {
        noValue = true;
        name = parm.Trim();
      } else {
        name = StringHelper.K(parm, 0, idx).Trim();
        if (idx < parm.Length - 1) {
          value = StringHelper.s(parm, idx + 1).Trim();
        }
        // For a quoted value the range starts after the opening quote and stops before a closing
        // one when present; escapes are only handled for quoted values.
        if (value.StartsWith("\"")) {
          int end = value.Length;
          if (value[end - 1] == '"') {
            end--;
          }
          value = StringHelper.K(value, 1, end);
          if (parseValue) {
            TextBuilder sb = new TextBuilder();
            for (int i = 0; i < value.Length; i++) {
              // A backslash is skipped and the next character mapped: r, n and t become CR, LF and
              // tab, anything else stays itself; a backslash in last position is passed on
              // unchanged.
              if (value[i] == '\\' && i + 1 < value.Length) {
                i++;
                if (value[i] == 'r') {
                  sb.jH('\r');
                } else if (value[i] == 'n') {
                  sb.jH('\n');
                } else if (value[i] == 't') {
                  sb.jH('\t');
                } else {
                  sb.jH(value[i]);
                }
              } else {
                sb.jH(value[i]);
              }
            }
            value = sb.ToString();
          }
        }
      }
      // A bracketed part of the name moves into qualifier, e.g. "Port[2]" gives name "Port" and
      // qualifier "2"; a missing ']' makes the qualifier run to the end of the name.
      idx = name.IndexOf("[");
      if (idx != -1) {
        int idx2 = name.IndexOf("]", idx);
        if (idx2 < 0) {
          idx2 = name.Length;
        }
        if (idx2 != idx) {
          qualifier = StringHelper.K(name, idx + 1, idx2).Trim();
        }
        name = StringHelper.K(name, 0, idx) + (idx2 == name.Length ? "" : StringHelper.s(name, idx2 + 1));
      }
    }

    public bool HasNoValue() {
      return noValue;
    }

    public bool NameEquals(String str) {
      return EncodingUtil.EqualsIgnoreCase(name, str);
    }
    public String GetName() {
      return name;
    }
    public String GetValue() {
      return value;
    }
    public String GetRawValue() {
      return value;
    }

    public bool AsBool() {
      // Matching ignores case and surrounding spaces, so " YES " is true.
      String _value = value.ToLower().Trim();
      if (_value.Equals("1") || _value.Equals("yes") || _value.Equals("true")) {
        return true;
      }
      if (_value.Equals("0") || _value.Equals("no") || _value.Equals("false")) {
        return false;
      }
      throw new ConfigException(PROPERTY_FORMAT,"Error parsing boolean value \"" + name + "\": [" + value + "]");
    }

    public int AsInt() {
      String _value = value.ToLower().Trim();
      try {
        // The 0x test runs after lowercasing, so 0X1F also goes through ParseHex.
        if (_value.StartsWith("0x")) {
          return (int)EncodingUtil.ParseHex(StringHelper.s(_value, 2));
        } else {
          return Int32.Parse(_value);
        }
      } catch( Exception ) {
        throw new ConfigException(PROPERTY_FORMAT,"Error parsing integer value \"" + name + "\": [" + value + "]");
      }
    }
  }
}
