using rqo220f;

namespace rqo220f
{
  internal sealed class JsonEncoder
  {
    public JsonEncoder()
    {
    }

    /// <summary>
    /// Encode the string with JSON encoding rules.
    /// </summary>
    public static string P(string value)
    {
      if (value == null) {
        return value;
      }

      TextBuffer builder = new TextBuffer(value.Length);
      L(value, builder);
      return builder.ToString();
    }

    /// <summary>
    /// Escape JSON characters.
    /// </summary>
    public static void L(string value, TextBuffer builder)
    {
      if (value == null || null == builder) {
        return;
      }

      for (int i = 0; i < value.Length; i++) {
        char c = value[i];
        if (c == '"') {
          builder.Iu("\\\"");
        } else if (c == '\n') {
          builder.Iu("\\n");
        } else if (c == '\r') {
          builder.Iu("\\r");
        } else if (c == '\t') {
          builder.Iu("\\t");
        } else if (c == '\b') {
          builder.Iu("\\b");
        } else if (c == '\f') {
          builder.Iu("\\f");
        } else if (c == '/') {
          builder.Iu("\\/");
        } else if (c == '\\') {
          builder.Iu("\\\\");
        } else {
          builder.Iu(c);
        }
      }
    }
  }

}
